/*
 * Plain transfer shapes with no mapping attributes: an IP and port pair, and PTLData, which
 * carries a gate id, address, count, and text data and status.
 */
namespace CalvaRia.Model
{
    /// <summary>
    ///  IP数据模型
    /// </summary>
    public class IPDataModel
    {
        /// <summary>
        /// IP地址
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 端口地址
        /// </summary>
        public int Port { get; set; }
    }
    /// <summary>
    /// Address and Count are plain ints with no range checks here.
    /// </summary>
    public class PTLData
    {
        public int GateID { get; set; }
        public int Address { get; set; }
        public int Count { get; set; }
        public string Data { get; set; }
        public string Status { get; set; }
    }
}
