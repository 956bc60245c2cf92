using CalvaRia.Model;
using SqlSugar;

namespace CalvaRia
{
    /// <summary>
    /// 已映射数据模型
    /// </summary>
    public class LongRasterModel
    {
        /// <summary>
        /// 巷道灯号
        /// </summary>
        public int Lzh { get; set; }
        /// <summary>
        /// 光栅最大值
        /// </summary>
        public int Max { get; set; }
        /// <summary>
        /// 光栅最小值
        /// </summary>
        public int Min { get; set; }
    }
    /// <summary>
    /// 已映射数据模型
    /// </summary>
    public class LongRasterModelToFht
    {
        /// <summary>
        /// 巷道号
        /// </summary>
        public int Lzh { get; set; }
        /// <summary>
        /// 光栅地址
        /// </summary>
        public int Gsh { get; set; }
        /// <summary>
        /// 光栅格数
        /// </summary>
        public string Jwh { get; set; }
    }
    /// <summary>
    /// 单据与贴签主表
    /// </summary>
    public class dzbq_hz : BiaoQianHcHz
    {
    }
    /// <summary>
    /// 单据与贴签子表
    /// </summary>
    public class dzbq_mx : BiaoQianHcMx
    {
    }
}
