/*
 * The initializer runs at construction, so each model keeps the bendian current then; later
 * changes leave it unchanged.
 */
using CalvaRia.Bel;
namespace CalvaRia.Model
{
    public class BaseModel
    {
        public string bendian { get; set; } = GlobalSetting.bendian;
    }
}
