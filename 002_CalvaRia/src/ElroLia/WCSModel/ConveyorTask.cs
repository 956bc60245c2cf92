using SqlSugar;
namespace ElroLia.WCSModel
{
    /// <summary>
    /// 输送线任务表
    /// </summary>
    public class ConveyorTaskTable
    {
        /// <summary>
        /// ID 后期为自增列 操作时不知道列名的前提下 禁止insert
        /// </summary>
        [SugarColumn(IsPrimaryKey = true)]
        public int ID { get; set; }

        /// <summary>
        /// 分播口地址
        /// </summary>
        public string Fht { get; set; }

        /// <summary>
        /// 箱子条码
        /// </summary>
        public string Lzh { get; set; }

        /// <summary>
        /// 0未接到 1接到未累计 2完成
        /// </summary>
        public int jkbs { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public string DoneTime { get; set; }
    }

    /// <summary>
    /// 任务表结构
    /// </summary>
    public class ConveyorTask
    {
        /// <summary>
        /// 当前线箱子条码 用于转运箱子
        /// </summary>
        public string Lzh { get; set; }
        /// <summary>
        /// 任务顺序
        /// </summary>
        public int[] nowTaskIndex { get; set; }
    }
}
