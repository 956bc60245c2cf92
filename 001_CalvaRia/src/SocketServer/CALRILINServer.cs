/*
 * Links a lamp layer to a remote task service over HTTP. DisplayLemp formats the text for a lamp
 * and records it, then Light posts a task for that location to HttpHelper.Url. The service reports
 * back through the TCP listener that StartListen opens. ReceiveMessage parses each JSON callback
 * and pushes one PTLData per item onto a shared static queue, which the caller drains by polling
 * NewRcvMsg. StartListen must run before any callback can arrive, and Close stops the accept loop
 * and releases the socket.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalvaRia;
using CalvaRia.Bel;
namespace SocketServer
{
    internal class CALRILINServer
    {
        /// <summary>
        /// StartListen recreates this on each call, and Close cancels it so the accept loop exits.
        /// </summary>
        CancellationTokenSource cancellation = new CancellationTokenSource();


        /// <summary>
        /// This is non-null while listening, and StartListen returns early when it is set, so a
        /// second call does not bind again.
        /// </summary>
        private  Socket serverSocket;

        private Thread svrThread;

        /// <summary>
        /// The property is static and forwarded to HttpHelper.Url, so every instance shares one
        /// base address.
        /// </summary>
        public static string Url {
            get {
                return HttpHelper.Url;
            }
            set
            {
                HttpHelper.Url = value;
            }
        }
        /// <summary>
        /// StartListen sets these from the file CALRILINHelper, read as ip:port. Without that file
        /// they must be assigned before StartListen, or the parsing there throws.
        /// </summary>
        public string IP { get; set; }
        public string Port { get; set; }

        public event Action<string> Mie;
        /// <summary>
        /// The queue is static, so all instances share it. ReceiveMessage tasks enqueue
        /// concurrently and NewRcvMsg dequeues, which ConcurrentQueue allows without locks.
        /// </summary>
        private static ConcurrentQueue<CalvaRia.Model.PTLData> Queue = new ConcurrentQueue<CalvaRia.Model.PTLData>();

        /// <summary>
        /// 点亮
        /// </summary>
        public bool Light(string locationId,int num,int gwid)
        {
            // gwid becomes stationNo and locationId is the lamp address text, the same two values
            // ReceiveMessage parses back from the callback.
            var client = new HttpHelper();
            var m = new Calrilin.CalrilinTaskModel
            {
                stationNo = gwid.ToString(),
                containerNo = locationId,
                opUserId = "",
                list = new List<Calrilin.CalrilinTaskItem>()
                {
                    new Calrilin.CalrilinTaskItem()
                    {
                        // taskNo starts with locationId and an underscore, so ReceiveMessage can
                        // split on '_' to recover the address. For example, 12_ plus a millisecond
                        // timestamp maps back to Address 12.
                        endflag = 0,
                        locationId = locationId,
                        planQuantity = num,
                        taskNo = locationId+"_"+DateTime.Now.ToString("yyyyMMddHHmmssfff")
                    }
                }
            };
            client.ActionMethod = "/dps/exeuteTaskNote";
            var parmStr = Newtonsoft.Json.JsonConvert.SerializeObject(m);
            // The request and reply are logged only when FrmMain.isShowMx is 1, while failures are
            // logged regardless.
            if (FrmMain.isShowMx == 1)
            {
                QueTips.Tips.Enqueue(new QueueModel() { Type = 1, Msg = "亮灯发送内容:" + HttpHelper.Url+client.ActionMethod + "\r\n"+ parmStr + "\r\n" });
            }
            // Exceptions from Post or from deserializing the reply are not caught here;
            // DisplayLemp catches and logs them.
            var str = client.Post(parmStr);
            if (FrmMain.isShowMx == 1)
            {
                QueTips.Tips.Enqueue(new QueueModel() { Type = 1, Msg = "亮灯接收内容" + str + "\r\n" });
            }
            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<Calrilin.ApiReturnModel<object>>(str);
            var msg = result.msg;
            if(!result.success)
            {
                QueTips.Tips.Enqueue(new QueueModel() { Type = 1, Msg = "亮灯接收异常" + msg + "\r\n" });
            }

            // This returns the service's success flag, which DisplayLemp ignores.
            return result.success;
        }
        /// <summary>
        /// Only sShowData, not the formatted text, goes to Light. The text is kept in
        /// LightDataRecord under the key Gwid_iNodeAddr.
        /// </summary>
        public void DisplayLemp(int Gwid, int iNodeAddr, string CaseUnit, int sShowData, string Ldbs, int channel, short iStrInterval, int iLEDColor)
        {
            try
            {
                string str;
                // C and F append a padded number, H appends dashes, and N, M and W drop CaseUnit.
                // For example, C with A and 7 gives "CA  7", and F with A and 7 gives "FA-07".
                switch (Ldbs)
                {
                    case "P": str = Ldbs + CaseUnit; break;
                    case "C": str = Ldbs + CaseUnit + sShowData.ToString().PadLeft(3, ' '); break;
                    case "H": str = Ldbs + CaseUnit + "---"; break;
                    case "F": str = Ldbs + CaseUnit + "-" + sShowData.ToString().PadLeft(2, '0'); break;
                    case "N": str = Ldbs + sShowData.ToString().PadLeft(5, ' '); break;
                    case "M": str = Ldbs + sShowData.ToString().PadLeft(5, ' '); break;
                    case "W": str = Ldbs + sShowData.ToString().PadLeft(5, ' '); break;
                    default: str = Ldbs + CaseUnit + sShowData; break;
                }
                // Short results are right-aligned in six characters, so "CA  7" becomes " CA  7";
                // longer text is kept as is.
                if (str.Length < 6)
                {
                    str = str.PadLeft(6, ' ');
                }
                // Address 0 is formatted but neither stored nor sent.
                if (iNodeAddr != 0)
                {                    //存储该灯数据，灯灭时由于会连刷。所以不真正于发生字符
                    LightDataRecord.GateLempData[Gwid.ToString() + "_" + iNodeAddr.ToString()].Data = str;

                    // A value of -3 means record only: the text is stored but no request is
                    // posted.
                    if (iStrInterval == -3)
                    {
                    }
                    else
                    {
                        Light(iNodeAddr.ToString(),sShowData,Gwid);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from Light, is logged and swallowed, so the caller
                // gets no signal.
                QueTips.Tips.Enqueue(new QueueModel() { Type = 2, Msg = "CALRILINHelper亮灯异常：" + ex.Message});
            }

        }

      
        /// <summary>
        /// The caller polls this method. It returns 1 after filling the ref arguments from one
        /// queued item, or 0 when the queue is empty. UID is never written. rData is N plus the
        /// count right-aligned in five characters, so a count of 3 gives "N    3".
        /// </summary>
        public int NewRcvMsg(ref int Gwid, ref int iNodeAddr, ref string rData, ref string UID, ref string cmdType)
        {
            try
            {
                CalvaRia.Model.PTLData c;
                if (Queue.TryDequeue(out c))
                {
                    // A null entry is still consumed and is reported as no message.
                    if (c == null)
                    {
                        return 0;
                    }
                    else
                    {
                        {
                            Gwid = c.GateID;
                            iNodeAddr = c.Address;
                            cmdType = c.Status;
                            rData = "N" + c.Count.ToString().PadLeft(5, ' ');
                        }
                    }
                }
                else
                {
                    return 0;
                } 
                
                return 1;
            }
            catch (Exception ex)
            {
                QueTips.Tips.Enqueue(new QueueModel() { Type = 2, Msg = "接收信息:" + ex.Message});
                return 0;
            }
      
        }

      

        public void StartListen()
        {
            // The file is read on every call, before the listening check, so IP and Port can
            // change even while already listening. Its text must contain a colon, or the [1] index
            // throws.
            if (File.Exists("CALRILINHelper"))
            {
                var ipPort = File.ReadAllText("CALRILINHelper");
                IP = ipPort.Split(':')[0];
                Port = ipPort.Split(':')[1];
            }
            if (serverSocket != null)
            {
                return;
            }
            IPEndPoint ipEp = new IPEndPoint(IPAddress.Parse(IP), int.Parse(Port));
            QueTips.Tips.Enqueue(new QueueModel() { Type = 1, Msg = "启动PLG监听"+IP+":"+Port+"\r\n" });
            serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            serverSocket.Bind(ipEp);
            serverSocket.Listen(10);
            cancellation = new CancellationTokenSource();
            svrThread = new Thread(() =>
            {
                // Each accepted connection runs on its own task so one client does not block
                // Accept. Accept errors are logged and the loop retries until cancellation is
                // requested.
                while (!cancellation.IsCancellationRequested)
                {
                    try
                    {
                        var ListenSocket = serverSocket.Accept();
                    
                        Task.Factory.StartNew(() =>
                        {
                            ReceiveMessage(ListenSocket);
                        });
                    }
                    catch(Exception ex)
                    {
                        QueTips.Tips.Enqueue(new QueueModel() { Type = 2, Msg = "接收信号"+ex.Message + "\r\n" });
                    }
                   
                }
            }); ;
            // The thread is a background thread, so it does not keep the process alive.
            svrThread.IsBackground = true;
            svrThread.Start();
        }

        private void ReceiveMessage(Socket listenSocket)
        {
            var handler = listenSocket;
            try
            {
                // A request larger than this 64 KB buffer is cut to what fits.
                byte[] buffer = new byte[1024 * 64];
                //n是每次接收到的长度
                int n = handler.Receive(buffer);
                // The head and the body may come in separate segments: read on until the head is
                // complete and the body holds the bytes its Content-Length gives.
                string head = Encoding.ASCII.GetString(buffer, 0, n);
                // The loop stops when the request is whole, when the buffer is full, or when the
                // peer closes and Receive returns 0.
                while (n < buffer.Length && !IsWhole(head))
                {
                    int r = handler.Receive(buffer, n, buffer.Length - n, SocketFlags.None);
                    if (r == 0)
                        break;
                    n += r;
                    head = Encoding.ASCII.GetString(buffer, 0, n);
                }
                // This decodes the whole buffer rather than only n bytes. The zero bytes of the
                // unused tail are stripped on the next line.
                string str = Encoding.UTF8.GetString(buffer);
                str = str.Replace("\0", "");
                var msg = "";
                // The body is taken as the text after the last CRLF, so the JSON is expected on
                // one line. A request with no body yields an empty msg and no queued items.
                var list = str.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                if (list.Length > 0)
                {
                    msg = list[list.Length - 1];
                }

                Calrilin.NotifyTaskModel task = null;
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    QueTips.Tips.Enqueue(new QueueModel() { Type = 1, Msg = "接收到灭灯信号" + msg + "\r\n" });
                    // A malformed body, a missing list, or a non-numeric stationNo or address
                    // throws into the catch below, which replies with success false. Items
                    // enqueued before the failure stay queued.
                    task = Newtonsoft.Json.JsonConvert.DeserializeObject<Calrilin.NotifyTaskModel>(msg);
                    foreach (var item in task.list)
                    {
                        var locationId = item.taskNo.Split('_')[0];
                        // Each item becomes one PTLData with Status "right", its address taken
                        // from taskNo and actorQuantity as the count that NewRcvMsg reports.
                        Queue.Enqueue(new CalvaRia.Model.PTLData()
                        {
                            Status = "right",
                            Address = int.Parse(locationId),
                            Count = item.actorQuantity,
                            GateID = int.Parse(task.stationNo),
                        });
                    }
                }

                // The reply echoes the parsed task and reports success even when the body was
                // empty and task is null.
                var respJson = new Calrilin.ApiReturnModel<Calrilin.NotifyTaskModel>
                {
                    success = true,
                    code = 0,
                    data = task,
                    msg = ""
                };

                var responseJson = Newtonsoft.Json.JsonConvert.SerializeObject(respJson);
                QueTips.Tips.Enqueue(new QueueModel() { Type = 1, Msg = "接收到灭灯信号反馈信息" + responseJson + "\r\n" });



                // The response is written as a status line, then headers, then a lone CRLF that
                // ends the head, then the body. Content-Length counts the UTF-8 bytes of the JSON.
                var responseHead = "HTTP/1.1 200 OK\r\n";
                var bHead = Encoding.UTF8.GetBytes(responseHead);
                var bJson = Encoding.UTF8.GetBytes(responseJson);
                var headLine = $"Content-Type:application/json;charset=UTF-8\r\nConnection:close\r\nContent-Length:{bJson.Length}\r\n";
                var bLine = Encoding.UTF8.GetBytes(headLine);
                handler.Send(bHead);
                handler.Send(bLine);
                handler.Send(new byte[] { 0x0D, 0x0A });
                handler.Send(bJson);
                handler.Close();
            }
            catch (Exception ex)
            {
                QueTips.Tips.Enqueue(new QueueModel() { Type = 2, Msg = "处理信号" + ex.Message + "\r\n" });
                // The error reply uses the same framing with success false and code -1. If sending
                // that fails as well, the socket is simply closed.
                try
                {
                    var respJson = new Calrilin.ApiReturnModel<Calrilin.NotifyTaskModel>
                    {
                        success = false,
                        code = -1,
                        data = null,
                        msg = ex.Message
                    };

                    var responseJson = Newtonsoft.Json.JsonConvert.SerializeObject(respJson);


                    var responseHead = "HTTP/1.1 200 OK\r\n";
                    var bHead = Encoding.UTF8.GetBytes(responseHead);
                    var bJson = Encoding.UTF8.GetBytes(responseJson);
                    var headLine = $"Content-Type:text/html;charset=UTF-8\r\nConnection:close\r\nContent-Length:{bJson.Length}\r\n";
                    var bLine = Encoding.UTF8.GetBytes(headLine);
                    handler.Send(bHead);
                    handler.Send(bLine);
                    handler.Send(new byte[] { 0x0D, 0x0A });
                    handler.Send(bJson);
                    handler.Close();
                }
                catch
                {
                    handler.Close();
                }
            }
      

        }

        /// <summary>
        /// True once the request's head has ended and its body holds the bytes its Content-Length
        /// gives (none without one). ASCII text, so one character is one byte.
        /// </summary>
        private static bool IsWhole(string request)
        {
            // For example, a head ending at index 100 with Content-Length 20 needs a request
            // length of at least 124. The regex takes the first such header it finds anywhere in
            // the text.
            int end = request.IndexOf("\r\n\r\n");
            var m = System.Text.RegularExpressions.Regex.Match(request, @"Content-Length:\s*(\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return end >= 0 && request.Length - end - 4 >= (m.Success ? int.Parse(m.Groups[1].Value) : 0);
        }

        public void Close()
        {
            // Every step is wrapped, so Close never throws.
            try
            {
                // Cancel runs first, so the accept loop sees the flag and exits once Accept fails
                // on the closed socket.
                cancellation.Cancel();
                if (serverSocket != null)
                {
                    try
                    {
                        // Shutdown can throw on a listening socket that was never connected, and
                        // ignoring that lets the close still run.
                        serverSocket.Shutdown(SocketShutdown.Both);
                    }
                    catch { }

                    serverSocket.Close();
                    serverSocket.Dispose();
                    // Clearing the field lets a later StartListen bind again.
                    serverSocket = null;

                }
                if (svrThread != null && svrThread.IsAlive)
                {
                    #pragma warning disable SYSLIB0006 // 类型或成员已过时
                    svrThread.Abort();
                    #pragma warning restore SYSLIB0006 // 类型或成员已过时
                    svrThread = null;
                }
            }
            catch { }
        }
    }
}
