// Stand-in for the lift's (提升机) HTTP endpoint AGV/TiShengJiWcsReportHandler.ashx that WPFWCSTaskHelper posts
// its reports to: {TaskType: "0" status / "1" scan, LouCeng: 0 scan, 1 exit, 2/3 entrances, Value}. It keeps every
// report and answers {Msg_code, Msg_info}: 0 accepted, 4003 the same value again for that TaskType and floor
// (重复上传), 4001 a report it cannot read; any other path is 404.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace LiftHttp
{
    public class LiftEndpoint : IDisposable
    {
        public const string Method = "AGV/TiShengJiWcsReportHandler.ashx";
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> last = new Dictionary<string, string>();

        /// <summary>Every report received (TaskType, LouCeng, Value, Msg_code answered), in order.</summary>
        public List<(string TaskType, int LouCeng, string Value, int Code)> Reports { get; } = new List<(string, int, string, int)>();

        /// <summary>The base address to put into TiShengJiTable.Url.</summary>
        public string Url { get; }

        public LiftEndpoint(int port, string ip = "127.0.0.1")
        {
            Url = "http://" + ip + ":" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Answer(listener.GetContext()); }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        private void Answer(HttpListenerContext ctx)
        {
            int code;
            string info;
            if (ctx.Request.Url.AbsolutePath.Trim('/') != Method)
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
            try
            {
                var body = JObject.Parse(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                string taskType = (string)body["TaskType"], value = (string)body["Value"];
                int louCeng = (int)body["LouCeng"];
                lock (Reports)
                {
                    string key = taskType + "|" + louCeng;
                    code = last.TryGetValue(key, out var old) && old == value ? 4003 : 0;
                    info = code == 0 ? "成功" : "重复上传";
                    last[key] = value;
                    Reports.Add((taskType, louCeng, value, code));
                }
            }
            catch (Exception ex)
            {
                code = 4001;
                info = "参数错误：" + ex.Message;
            }
            var bytes = Encoding.UTF8.GetBytes(new JObject { ["Msg_code"] = code, ["Msg_info"] = info }.ToString());
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            // Stop first: Close alone leaves IsListening true, and the serving thread would go on calling GetContext
            listener.Stop();
            listener.Close();
        }
    }
}
