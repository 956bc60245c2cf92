using System.Collections.Concurrent;

namespace CalvaRia.Bel
{
    /// <summary>
    /// 提示信息队列，FrmMain.timer1_Tick 取出后显示到对应窗格并写日志
    /// </summary>
    public class QueTips
    {
        public static ConcurrentQueue<QueueModel> Tips = new ConcurrentQueue<QueueModel>();
    }

    /// <summary>
    /// 提示信息：Type 0 拣货窗格，1 播种窗格，2 标签窗格
    /// </summary>
    public class QueueModel
    {
        public int Type { get; set; }
        public string Msg { get; set; }
    }

    /// <summary>
    /// 提示类型，值即 QueueModel.Type
    /// </summary>
    public enum TipMSGType
    {
        Info = 0,
        Exception = 2,
    }

    /// <summary>
    /// NewRcvMsg 返回值：0 无信息，1 有标签信息
    /// </summary>
    public enum PTLResult
    {
        NoMessage = 0,
        Ok = 1,
    }
}
