using SqlSugar;

namespace ElroLia.WCSModel
{
    /// <summary>
    /// One row per FHT port, keyed by the string ID. Its routing addresses are kept in FhtHlxTable
    /// under the same Fht value.
    /// </summary>
    public class FhtTable
    {
        /// <summary>
        /// ID
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, ColumnName = "ID")]
        public string Id { get; set; }

        /// <summary>
        /// FHT口
        /// </summary>
        public string Fht { get; set; }

        /// <summary>
        /// FHT口名
        /// </summary>
        public string FhtMch { get; set; }

        /// <summary>
        /// FHT口状态
        /// </summary>
        public string FhtState { get; set; }
    }
}
