using CalvaRia.Model;
using System.Collections.Concurrent;

namespace CalvaRia.Bel
{
    /// <summary>
    /// Last display text per tag, keyed "gatewayID_nodeAddr".
    /// </summary>
    class LightDataRecord
    {
        /// <summary>
        /// 记录上一次的亮灯值
        /// </summary>
        public static ConcurrentDictionary<string, DataModel> GateLempData = new ConcurrentDictionary<string, DataModel>();
    }
}
