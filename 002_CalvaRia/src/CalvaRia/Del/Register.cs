/*
 * Asks a registration server over TCP whether the JPS, DPS or WCS module is registered. Each Get
 * method sends a pipe-separated request that names the module and the current date. It then
 * DES-decrypts the Base64 reply and parses its seventh pipe-separated field as a bool. IP and Port
 * must be set before any call. A connect failure, timeout or decrypt error yields an empty string,
 * so the method returns false.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace CalvaRia.Del
{
    public class Register
    {
        public string IP = "";
        public string Port = "";
        public bool GetRegJPS()
        {
            // The request reads GetRegStr|date as yyyy-MM-dd|1.0|JPS; the three methods differ
            // only in the final module tag.
            string rr = SendSocketClient("GetRegStr" + "|" + DateTime.Now.ToString("yyyy-MM-dd") + "|" + "1.0" + "|JPS");
            string ip=DesDecrypt(rr, "REPLACE_WITH_DES_KEY");
            if (!string.IsNullOrEmpty(ip))
            {
                var listr = ip.Split('|');
                // Index 6 must exist and hold True or False; otherwise bool.Parse or the indexer
                // throws out to the caller.
                return bool.Parse(listr[6]);
            }
            else
            {
                return false;
            }
        }

        public bool GetRegDPS()
        {
            string rr = SendSocketClient("GetRegStr" + "|" + DateTime.Now.ToString("yyyy-MM-dd") + "|" + "1.0" + "|DPS");
            string ip = DesDecrypt(rr, "REPLACE_WITH_DES_KEY");
            if (!string.IsNullOrEmpty(ip))
            {
                var listr = ip.Split('|');
                return bool.Parse(listr[6]);
            }
            else
            {
                return false;
            }
        }

        public bool GetRegWCS()
        {
            string rr = SendSocketClient("GetRegStr" + "|" + DateTime.Now.ToString("yyyy-MM-dd") + "|" + "1.0" + "|WCS");
            string ip = DesDecrypt(rr, "REPLACE_WITH_DES_KEY");
            if (!string.IsNullOrEmpty(ip))
            {
                var listr = ip.Split('|');
                return bool.Parse(listr[6]);
            }
            else
            {
                return false;
            }
        }

        private string SendSocketClient(string rData)
        {
            try
            {
                // The wait handle is static and shared by every Register instance; resetting it
                // first keeps an earlier signal from ending this wait.
                TimeoutObject.Reset();
                IPEndPoint point = new IPEndPoint(IPAddress.Parse(IP), int.Parse(Port));
                Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // The callback runs whether or not the connect succeeded, so it only ends the
                // wait; success is checked through Connected.
                client.BeginConnect(point, new AsyncCallback((ar) => {
                    TimeoutObject.Set();
                }), client);
                if (TimeoutObject.WaitOne(1000, false))
                {
                    if (client.Connected)
                    {
                        byte[] data = Encoding.Unicode.GetBytes(rData);
                        if (client != null)
                        {
                            client.Send(data);
                        }
                        byte[] bytes = new byte[1024];
                        int num = client.Receive(bytes);
                        // The whole 1024-byte buffer is decoded as UTF-16, and unfilled zero bytes
                        // become NUL characters, which Replace strips. One Receive reads at most
                        // 512 characters.
                        string text = Encoding.Unicode.GetString(bytes);
                        text = text.Replace("\0", "");
                        client.Close();
                        return text;
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return "";
            }
        }

        private static byte[] IV = new byte[]
        {
          0,
          0,
          0,
          0,
          0,
          0,
          0,
          0
        };

        /// <summary>
        /// Base64-decodes the text, then DES-decrypts it using the first eight characters of the
        /// key as UTF-8 bytes and the static IV. The plaintext is returned as UTF-8. A key shorter
        /// than eight characters or malformed input returns an empty string.
        /// </summary>
        private string DesDecrypt(string strText, string sDecrKey)
        {
            string @string;
            try
            {
                byte[] array = Convert.FromBase64String(strText);
                byte[] bytes = Encoding.UTF8.GetBytes(sDecrKey.Substring(0, 8));
                DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateDecryptor(bytes, Register.IV), CryptoStreamMode.Write);
                cryptoStream.Write(array, 0, array.Length);
                cryptoStream.FlushFinalBlock();
                @string = Encoding.UTF8.GetString(memoryStream.ToArray(), 0, memoryStream.ToArray().Length);
                return @string;
            }
            catch
            {
                return "";
            }
        }
        private static readonly ManualResetEvent TimeoutObject = new ManualResetEvent(false);
    }
}
