namespace ElroLia.WCSModel
{
    /// <summary>
    /// 上报任务类
    /// </summary>
    public class SmqMessageTask
    {

        /// <summary>
        /// 交换区号码
        /// </summary>
        public string SmqData
        {
            // The value is stored as given, so an empty or null exchange-area number passes
            // through unchanged. A task pairs it with one report station and one feedback port.
            get;set;
        }

        /// <summary>
        /// 平台IP地址
        /// </summary>
        public string SmqIp { get; set; }

        /// <summary>
        /// 上报机序号
        /// </summary>
        public string SmqSerialNo { get; set; }

        /// <summary>
        /// 反馈口地址
        /// </summary>
        public int FeedbackPort { get; set; }

        /// <summary>
        /// 反馈口类型
        /// </summary>
        public EFbkType fbkType { get; set; } 

       
    }
}
