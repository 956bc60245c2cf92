namespace CalvaRia.Bel
{
    /// <summary>
    /// PTL数据
    /// </summary>
    public class PTLData
    {
        /// <summary>
        /// 格口ID
        /// </summary>
        public int GateID { get; set; }
        /// <summary>
        /// 电子标签地址
        /// </summary>
        public int Address { get; set; }
        /// <summary>
        /// 格口分拣总数
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// 当次分拣数
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// 当次完成数
        /// </summary>
        public string Status { get; set; }
    }
}
