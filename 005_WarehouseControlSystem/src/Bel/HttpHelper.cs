/*
 * Posts a JSON string with WebClient and returns the reply text. The target is Url alone, or Url
 * and Method joined by exactly one slash. When IsLog is set, it appends the address, request and
 * reply to a per-day file under Log\Http in the base directory.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace WarehouseControlSystem.Bel
{
    /// <summary>
    /// HTTP 接口调用：POST JSON 到 Url + Method
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// 是否记录请求和返回到 Log\Http\yyyyMMdd.log
        /// </summary>
        public bool IsLog { get; set; }
        public string Url { get; set; }
        public string Method { get; set; }
        private static readonly object logLock = new object();

        public string Post(string json)
        {
            string url = string.IsNullOrEmpty(Method) ? Url : Url.TrimEnd('/') + "/" + Method.TrimStart('/');
            string result;
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString throws when the request fails, so failed calls are never logged.
                result = client.UploadString(url, "POST", json);
            }
            if (IsLog)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "Http");
                Directory.CreateDirectory(path);
                // The static lock makes appends from all instances and threads take turns, so
                // their entries don't mix in the shared day file.
                lock (logLock) File.AppendAllText(Path.Combine(path, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("HH:mm:ss.fff") + " " + url + "\r\n" + json + "\r\n" + result + "\r\n");
            }
            return result;
        }
    }
}
