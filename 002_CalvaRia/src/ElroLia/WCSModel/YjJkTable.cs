using SqlSugar;

namespace ElroLia.WCSModel
{
    /// <summary>
    /// 一楼提升机口表
    /// </summary>
    public class YjJkTable
    {
        /// <summary>
        /// 一楼PLC口ID
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, ColumnName = "ID")]
        public string Id { get; set; }

        /// <summary>
        ///  PLC通讯地址
        /// </summary>
        public string Plc { get; set; }

        /// <summary>
        /// 口备注/绑定提升机备注
        /// </summary>
        public string Remark { get; set; }
    }
}
