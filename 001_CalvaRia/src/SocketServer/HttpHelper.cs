/*
 * Posts a JSON string to the static Url joined with this instance's ActionMethod and returns the
 * reply body read as UTF-8. Url is shared by all instances.
 */
using System.IO;
using System.Net;
using System.Text;

namespace SocketServer
{
    /// <summary>
    /// HTTP 请求：POST json 到 Url + ActionMethod，返回应答内容
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// 设备地址，例如 http://ip:port
        /// </summary>
        public static string Url { get; set; }

        /// <summary>
        /// 接口路径，例如 /dps/exeuteTaskNote
        /// </summary>
        public string ActionMethod { get; set; }

        public string Post(string json)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + ActionMethod);
            request.Method = "POST";
            request.ContentType = "application/json;charset=utf-8";
            byte[] data = Encoding.UTF8.GetBytes(json);
            // ContentLength counts UTF-8 bytes, not characters, so Chinese text counts 3 bytes per
            // character.
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
