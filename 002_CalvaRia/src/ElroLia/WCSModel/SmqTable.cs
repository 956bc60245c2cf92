using SqlSugar;


namespace ElroLia.WCSModel
{
    /// <summary>
    /// 上报机数据库表
    /// </summary>
    public class SMQTable
    {
        /// <summary>
        /// 上报机序号
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, ColumnName = "SMQXh")]
        public string SmqSerialNo { get; set; }

        /// <summary>
        /// 上报机IP
        /// </summary>
        [SugarColumn(ColumnName = "SMQIP")]
        public string SmqIp { get; set; }

        /// <summary>
        /// 反馈地址(交换区)
        /// </summary>
        [SugarColumn(ColumnName = "Fbk")]
        public int FeedbackPort { get; set; }
        /// <summary>
        /// 反馈类型
        /// </summary>
        public int FbkType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 挂接存储过称
        /// </summary>
        public string Proc { get; set; }

    }
    /// <summary>
    /// 反馈口类型,用于上报机数据库表内
    /// </summary>
    public enum EFbkType
    {
        /// <summary>
        /// 派箱
        /// </summary>
        派箱 = 0,
        /// <summary>
        /// 拣货口
        /// </summary>
        拣货口 = 1,
        /// <summary>
        /// 复核口
        /// </summary>
        复核口 = 2,
        /// <summary>
        /// 自动分配复核口
        /// </summary>
        自动分配复核口 = 7,
        /// <summary>
        /// 集货口
        /// </summary>
        集货口 = 3,
        /// <summary>
        /// PLC电子秤集货口
        /// </summary>
        PLC电子秤集货口 = 8,
        /// <summary>
        /// 入库口
        /// </summary>
        入库口 = 4,
        /// <summary>
        /// TCP电子秤
        /// </summary>
        TCP电子秤 = 5,
        /// <summary>
        /// TCP电子秤集货口
        /// </summary>
        TCP电子秤集货口 = 6
    }
}
