using System.Collections.Generic;

namespace CalvaRia.Model
{
    /// <summary>
    /// 任务数据模型
    /// </summary>
    public class TaskDataModel
    {
        /// <summary>
        /// 件数补数
        /// </summary>
        public int jkbs { get; set; }
        /// <summary>
        /// 自身ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 拣货单任务号
        /// </summary>
        public string Job_No { get; set; }
        /// <summary>
        /// 巷道号
        /// </summary>
        public string Lzh { get; set; }
        /// <summary>
        /// 分组
        /// </summary>
        public string Fenzu { get; set; }
        /// <summary>
        /// 贴标信息头
        /// </summary>
        public dzbq_hz dzbqHz { get; set; }
        /// <summary>
        /// 贴标信息行
        /// </summary>
        public List<dzbq_mx> dzbqMx { get; set; }
    }
}
