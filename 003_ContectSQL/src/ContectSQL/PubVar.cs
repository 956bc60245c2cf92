/*
 * Declares an empty public class with only a parameterless constructor.
 */
namespace ContectSQL
{
    public class PubVar
    {
        public PubVar() { }
    }
}
