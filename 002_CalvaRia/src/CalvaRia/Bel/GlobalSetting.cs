/*
 * Static settings shared across the process; BaseModel copies bendian, and LempTypeList branches
 * on cj.
 */
namespace CalvaRia.Bel
{
    public class GlobalSetting
    {
        public static EBqCj cj { get; set; }
        public static string bendian { get; set; }
    }
}
