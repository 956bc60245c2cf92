// Stand-in for the CALRILIN (PLG) light device (EBqCj.CALRILIN) that SocketServer.CALRILINServer drives over
// HTTP: it listens at Url (IPINDEX row, e.g. http://127.0.0.1:port), takes POST /dps/exeuteTaskNote
// (stationNo, containerNo, list of taskNo/locationId/planQuantity), keeps what each location shows (Tasks) and
// answers {"success":true}. A press is fed in with Confirm: the device posts the confirmation
// (stationNo, list of taskNo/planQuantity/actorQuantity) as an HTTP callback to the program's listener
// (the "ip:port" of its CALRILINHelper file).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CalrilinPlg
{
    public class PlgDevice : IDisposable
    {
        /// <summary>One lit location as last told by the program.</summary>
        public class TaskState
        {
            public string TaskNo;
            public string StationNo;
            public int PlanQuantity;
        }

        /// <summary>Lit locations by locationId; a confirmed one is removed.</summary>
        public ConcurrentDictionary<string, TaskState> Tasks = new ConcurrentDictionary<string, TaskState>();
        private readonly HttpListener listener = new HttpListener();

        public PlgDevice(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                bool ok = false;
                string msg = "";
                try
                {
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    if (ctx.Request.Url.AbsolutePath != "/dps/exeuteTaskNote") throw new Exception("unknown path " + ctx.Request.Url.AbsolutePath);
                    JObject m = JObject.Parse(body);
                    foreach (JToken item in m["list"])
                    {
                        Tasks[(string)item["locationId"]] = new TaskState
                        {
                            TaskNo = (string)item["taskNo"],
                            StationNo = (string)m["stationNo"],
                            PlanQuantity = (int)item["planQuantity"]
                        };
                    }
                    ok = true;
                }
                catch (Exception ex) { msg = ex.Message; }
                byte[] resp = Encoding.UTF8.GetBytes(new JObject { ["success"] = ok, ["code"] = ok ? 0 : -1, ["msg"] = msg, ["data"] = null }.ToString());
                ctx.Response.ContentType = "application/json;charset=UTF-8";
                ctx.Response.ContentLength64 = resp.Length;
                ctx.Response.OutputStream.Write(resp, 0, resp.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// The operator confirms actorQuantity on a lit location: the callback is posted to the program's
        /// listener (host:port) in one write, and the listener's answer is returned.
        /// </summary>
        public string Confirm(string listenerHostPort, string locationId, int actorQuantity)
        {
            if (!Tasks.TryRemove(locationId, out TaskState t)) throw new InvalidOperationException("location " + locationId + " is not lit");
            string body = new JObject
            {
                ["stationNo"] = t.StationNo,
                ["list"] = new JArray { new JObject { ["taskNo"] = t.TaskNo, ["planQuantity"] = t.PlanQuantity, ["actorQuantity"] = actorQuantity } }
            }.ToString(Newtonsoft.Json.Formatting.None);
            byte[] b = Encoding.UTF8.GetBytes(body);
            string[] hp = listenerHostPort.Split(':');
            using (var client = new TcpClient(hp[0], int.Parse(hp[1])))
            {
                NetworkStream s = client.GetStream();
                byte[] req = Encoding.UTF8.GetBytes("POST / HTTP/1.1\r\nHost: " + listenerHostPort + "\r\nContent-Type: application/json\r\nContent-Length: " + b.Length + "\r\n\r\n");
                // the head, then the body in a segment of its own, as HTTP clients may send them
                s.Write(req, 0, req.Length);
                Thread.Sleep(100);
                s.Write(b, 0, b.Length);
                return new StreamReader(s, Encoding.UTF8).ReadToEnd();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
