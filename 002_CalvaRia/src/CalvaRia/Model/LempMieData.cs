/*
 * Message shapes for a label gateway. LempMieData turns a label off by node address, gateway and
 * UID. LempLiangData lights one, with its case and piece digits, separator and dot masks, and
 * buzzer settings. DataModel carries reported data, and ThirdAddr defaults to 1 in both outgoing
 * shapes. LempContectData extends a label table row with an in-memory State: 0 not off, 1 turning
 * off, 2 done. NodeAddr is an int here but a string in LempContectTable, so building a message
 * from a table row needs a conversion.
 */
namespace CalvaRia.Model
{
    /// <summary>
    /// 灭灯数据，发送给Gateway网关
    /// </summary>
    public class LempMieData
    {
        /// <summary>
        /// 网关 通讯地址
        /// </summary>
        public int NodeAddr { get; set; }
        /// <summary>
        /// 第三方通讯地址 一般置为1
        /// </summary>
        public int ThirdAddr { get; set; } = 1;
        /// <summary>
        /// 传输数据
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// 电子便签的唯一标识
        /// </summary>
        public string UID { get; set; }
        /// <summary>
        /// 网关ID
        /// </summary>
        public int GatewayID { get; set; }
    }
    /// <summary>
    /// 量灯数据，发送给Gateway网关
    /// </summary>
    public class LempLiangData
    {
        /// <summary>
        /// 通讯地址
        /// </summary>
        public int NodeAddr { get; set; }
        /// <summary>
        /// 第三方地址 一般置为1
        /// </summary>
        public int ThirdAddr { get; set; } = 1;
        /// <summary>
        /// 网关号 ID
        /// </summary>
        public int GatewayID { get; set; }
        /// <summary>
        /// 箱位 整数 1 2 3
        /// </summary>
        public string CaseUnit { get; set; }
        /// <summary>
        /// 件位数 整数
        /// </summary>
        public int PieceUnit { get; set; }
        /// <summary>
        /// 箱位与件位之间的间隔
        /// </summary>
        public short Interval { get; set; }
        /// <summary>
        /// 量灯数据 1 2 3
        /// </summary>
        public string Ldbs { get; set; }
        /// <summary>
        /// 显示的串联点，格式为：00010000000000000000表示第一位需要显示串联点。
        /// </summary>
        public string DdxsqStr { get; set; }
        /// <summary>
        /// 设置前置小数点的位置，1：表示第一位需要显示小数点,0：表示不显示小数点
        /// </summary>
        public string Dot { get; set; }
        /// <summary>
        /// 是否开启蜂鸣器，开启是true，否则false。蜂鸣器是电子标签自带的报警装置，由于该网关还带出库，在库内工作的时候蜂鸣器始终是开启的。
        /// </summary>
        public bool IsFmq { get; set; }
        /// <summary>
        /// 蜂鸣器状态为IsFmq=true的时候才起作用。0：常响，1：间隔200ms，2：间隔400ms，3：间隔600ms，4：间隔800ms，5：间隔1000ms，6：间隔1500ms，7：间隔3000ms
        /// </summary>
        public int FmqState { get; set; }
        /// <summary>
        /// 电子便签的电量、信号强度和Flash擦写次数等综合信息
        /// </summary>
        public string Information { get; set; }
        /// <summary>
        /// 电子标签的UID唯一标识
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// A plain string with no default, so it is null until set.
        /// </summary>
        public string DwSign { get; set; }
    }
    /// <summary>
    /// 上报信号数据
    /// </summary>
    public class DataModel
    {
        /// <summary>
        /// Reported payload kept as raw text, paired with an int ID; nothing here parses it.
        /// </summary>
        public string Data { get; set; }
        public int ID { get; set; }
    }
    /// <summary>
    /// 系统所有电子货位号码和网关地址
    /// </summary>
    public class LempContectData : LempContectTable
    {
        /// <summary>
        /// 扩展 0未灭，1正灭，2完成
        /// </summary>
        public int State { get; set; }
    }
}
