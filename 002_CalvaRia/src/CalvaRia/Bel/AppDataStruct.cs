namespace CalvaRia.Bel
{
    /// <summary>
    /// 程序枚举类型
    /// </summary>
    public enum EBqCj
    {
        /// <summary>
        /// 标签厂家
        /// </summary>
        ShangShang=0,
        /// <summary>
        /// 标签厂家用于显示订单和拣货
        /// </summary>
        FenveDex=1,
        /// <summary>
        /// 标签厂家 用于DPS
        /// </summary>
        HzHaoFang=2,
        /// <summary>
        /// 标签厂家 用于DPS
        /// </summary>
        SzRyb=3,
        /// <summary>
        /// 标签厂家 用于DPS
        /// </summary>
        CALRILIN=4,
    }
}

namespace CalvaRia.Model
{
    /// <summary>
    /// 复核分组表的工作状态
    /// </summary>
    public enum EFzTState
    {
        /// <summary>
        /// 默认状态，未映射
        /// </summary>
        Default=10,
        /// <summary>
        /// 需要上传
        /// </summary>
        NeedSendToWork=5,
        /// <summary>
        /// 已发送
        /// </summary>
        SendToWork = 1,
        /// <summary>
        /// 需要显示
        /// </summary>
        ToShowFht=2,
        /// <summary>
        /// 正在显示
        /// </summary>
        ShowFht = 3,
        /// <summary>
        /// 拍灭
        /// </summary>
        PaiMieFht = 4,
        /// <summary>
        /// 工作完成
        /// </summary>
        TaskOver = 9,
    }
}
