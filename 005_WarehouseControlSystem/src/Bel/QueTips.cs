/*
 * Static concurrent queues let background threads pass messages toward the UI without extra
 * locking. One queue serves the WinForms form and one the WPF window; each item carries the text
 * plus its own kind of details.
 */
using System.Collections.Concurrent;

namespace WarehouseControlSystem.Bel
{
    /// <summary>
    /// 后台线程发往界面的提示队列
    /// </summary>
    public static class QueTips
    {
        /// <summary>
        /// WinForms 主窗体的提示（Type 0 显示并记日志）
        /// </summary>
        public static ConcurrentQueue<QueueModel> Tips = new ConcurrentQueue<QueueModel>();
        /// <summary>
        /// WPF 主窗体的提示
        /// </summary>
        public static ConcurrentQueue<QueueWpfModel> WPFTips = new ConcurrentQueue<QueueWpfModel>();
    }

    public class QueueModel
    {
        public int Type { get; set; }
        public string Msg { get; set; }
    }

    public class QueueWpfModel
    {
        /// <summary>
        /// 扫码器/提升机序号，空为整体状态
        /// </summary>
        public string Xh { get; set; }
        public string Msg { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string Tm { get; set; }
        public string TipsTime { get; set; }
        /// <summary>
        /// The fields are filled by the producer and read by whichever window drains WPFTips.
        /// </summary>
        public string smqMsg { get; set; }
        public bool IsRight { get; set; }
        public EMsgType MsgType { get; set; }
    }
}
