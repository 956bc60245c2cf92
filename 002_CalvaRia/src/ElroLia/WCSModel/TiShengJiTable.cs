using SqlSugar;
namespace ElroLia.WCSModel
{
    /// <summary>
    /// One row per lift, keyed by the lift number stored in column TsjBh. It holds one PLC binding
    /// address for each of three floors, plus the report station IP and serial.
    /// </summary>
    public class TiShengJiTable
    {
        /// <summary>
        /// 提升机编号
        /// 
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, ColumnName = "TsjBh")]
        public string LiftNo
        {
            get;set;
        }

        /// <summary>
        /// 一楼PLC绑定地址
        /// </summary>
        [SugarColumn(ColumnName = "YiLPLC")]
        public int FirstLevelPlc { get; set; }


        /// <summary>
        /// 二楼PLC绑定地址
        /// </summary>
        [SugarColumn(ColumnName = "ErLPLC")]
        public int SecondLevelPlc { get; set; }

        /// <summary>
        /// 三楼PLC绑定地址
        /// </summary>
        [SugarColumn(ColumnName = "SanLPLC")]
        public int ThirdLevelPlc { get; set; }

        /// <summary>
        /// 上报机IP
        /// </summary>
        [SugarColumn(ColumnName = "SmqIP")]
        public string SmqIp { get; set; }

        /// <summary>
        /// 上报机序号
        /// </summary>
        [SugarColumn(ColumnName = "XuHao")]
        public int SmqSerialNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }


        /// <summary>
        /// 提升机接口URL
        /// </summary>
        public string Url { get; set; }
    }
}
