using SqlSugar;

namespace ElroLia.WCSModel
{
    /// <summary>
    /// FHT流向表
    /// </summary>
    public class FhtHlxTable
    {
        /// <summary>
        /// ID
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, ColumnName = "ID")]
        public int Id { get; set; }

        /// <summary>
        /// FHT口
        /// </summary>
        public string Fht { get; set; }

        /// <summary>
        /// 转向地址
        /// </summary>
        public int Addr { get; set; }

    }
}
