/*
 * Declares one contract, OpenDap, mapping an integer gid to an integer result.
 */
namespace CalvaRia.Bel
{
    internal interface LedBase
    {
        int OpenDap(int gid);
    }
}
