/*
 * These are the JSON shapes exchanged with the task service: a task model posted to light a
 * location, a notify model received back, and a return model that wraps both replies.
 */
using System.Collections.Generic;

namespace SocketServer.Calrilin
{
    public class CalrilinTaskItem
    {
        public string taskNo { get; set; }
        public string locationId { get; set; }
        public int planQuantity { get; set; }
        /// <summary>
        /// 可选参数，预扫是否结束， 默认为0,非0扫描结束后系统不再等待，把完成量发给PLG
        /// </summary>
        public int endflag { get; set; }
    }
    public class CalrilinTaskModel
    {
        public string stationNo { get; set; }
        public string containerNo { get; set; }
        public string opUserId { get; set; }
        public List<CalrilinTaskItem> list { get; set; }
    }

    /// <summary>
    /// taskNo comes back in the form locationId_timestamp, and only the part before the first
    /// underscore is used as the address.
    /// </summary>
    public class NotifyTaskItem
    {
        public string taskNo { get; set; }
        public int planQuantity { get; set; }
        public int actorQuantity { get; set; }
    }
    /// <summary>
    /// stationNo carries the gate id as text, and the receiver parses it with int.Parse.
    /// </summary>
    public class NotifyTaskModel
    {
        public string stationNo { get; set; }

        public List<NotifyTaskItem> list { get; set; }
    }
    /// <summary>
    /// success, code and msg report the outcome, and data carries the payload, which may be null.
    /// </summary>
    public class ApiReturnModel<T>
    {
        public bool success { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public T data { get; set; }
    }
}
