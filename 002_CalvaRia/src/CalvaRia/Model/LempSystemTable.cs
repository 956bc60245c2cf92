using SqlSugar;

namespace CalvaRia.Model
{
    /// <summary>
    /// 电子货位标签表，对照电子货位表
    /// </summary>
    public class LempContectTable:Model.BaseModel
    {
        /// <summary>
        /// 电子货位
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, IsNullable = false)]
        public int Id { get; set; }
        /// <summary>
        /// 拣货分组
        /// </summary>
        [SugarColumn(Length = 50, IsNullable = false)]
        public string FenZu { get; set; }
        /// <summary>
        /// 巷道号
        /// </summary>
        [SugarColumn(Length = 50, IsNullable = false)]
        public string XiangDao { get; set; }
        /// <summary>
        /// 网关ID
        /// </summary>
        [SugarColumn(IsNullable = false)]
        public int GatewayID { get; set; }
        /// <summary>
        /// 通讯地址
        /// </summary>
        [SugarColumn(Length = 50, IsNullable = false)]
        public string NodeAddr { get; set; }
        /// <summary>
        /// 格位号
        /// </summary>
        [SugarColumn(Length = 50)]
        public string Jwh { get; set; }
        /// <summary>
        /// 第3方通讯地址，一般为1
        /// </summary>
        public int ThirdAddr { get; set; } = 1;
        /// <summary>
        /// 0 无线，1 巷道灯，3复核台拣完灯
        /// </summary>
        [SugarColumn(IsNullable = false)]
        public int TaskType { get; set; }
        /// <summary>
        /// 号码类型和颜色(一窗标/02珊瑚色、一窗标/03珊瑚色、一窗标/04珊瑚色、二窗标/24珊瑚色)
        /// </summary>
        [SugarColumn(IsNullable = false)]
        public int LempType { get; set; }
        /// <summary>
        /// 是否启用光栅感应
        /// </summary>
        public bool IsRfid { get; set; } = false;
        /// <summary>
        /// 数码管闪烁频率
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// 行
        /// </summary>
        public string Hang { get; set; }
        /// <summary>
        /// 列
        /// </summary>
        public string Lie { get; set; }
        /// <summary>
        /// 汉显显示颜色
        /// </summary>
        public int? Color { get; set; }
        /// <summary>
        /// 是否拣货完成的时候才灭灯
        /// </summary>
        public bool IsBj { get; set; }=false;
    }
    /// <summary>
    /// 拣货分组表
    /// </summary>
    public class LempFenZuTable:Model.BaseModel
    {
        /// <summary>
        /// 自增
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        [SugarColumn(IsPrimaryKey=true)]
        public string FenZu { get; set; }
        /// <summary>
        /// 分组一个小序号
        /// </summary>
        public int XuHao { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

    }
}
