// Stand-in for the conveyor PLC that the WCS (WCSHelper) drives over Modbus TCP: a server holding
// 65536 holding registers, answering function codes 03 (read holding registers) and 06 (write single
// register), the two WCSHelper sends; any other code gets exception 01. It keeps what the
// program wrote (Registers, Writes) and lets a test or a person set registers (as the PLC would).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PlcModbus
{
    public class ModbusTcpServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly ushort[] registers = new ushort[65536];
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private volatile bool running;

        /// <summary>Every write as (address, value), in order.</summary>
        public List<(ushort Addr, ushort Value)> Writes { get; } = new List<(ushort, ushort)>();
        /// <summary>Called after each write (address, value).</summary>
        public event Action<ushort, ushort> Written;

        public ModbusTcpServer(int port, string ip = "127.0.0.1")
        {
            listener = new TcpListener(IPAddress.Parse(ip), port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public ushort this[int addr]
        {
            get { lock (registers) return registers[addr]; }
            set { lock (registers) registers[addr] = value; }
        }

        public void Start()
        {
            listener.Start();
            running = true;
            new Thread(() =>
            {
                while (running)
                {
                    try
                    {
                        var client = listener.AcceptTcpClient();
                        lock (clients) clients.Add(client);
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                    catch { }
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                while (running)
                {
                    byte[] head = ReadExactly(stream, 7);
                    if (head == null) break;
                    byte[] pdu = ReadExactly(stream, (head[4] << 8 | head[5]) - 1);
                    if (pdu == null) break;
                    byte[] answer = Handle(pdu);
                    byte[] frame = new byte[7 + answer.Length];
                    Array.Copy(head, frame, 4);
                    frame[4] = (byte)((answer.Length + 1) >> 8);
                    frame[5] = (byte)(answer.Length + 1);
                    frame[6] = head[6];
                    Array.Copy(answer, 0, frame, 7, answer.Length);
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch { }
            finally
            {
                client.Close();
                lock (clients) clients.Remove(client);
            }
        }

        private byte[] Handle(byte[] pdu)
        {
            byte fc = pdu[0];
            int addr = pdu[1] << 8 | pdu[2];
            int arg = pdu[3] << 8 | pdu[4];
            if (fc == 3 && arg >= 1 && arg <= 125 && addr + arg <= 65536)
            {
                byte[] res = new byte[2 + arg * 2];
                res[0] = 3;
                res[1] = (byte)(arg * 2);
                for (int i = 0; i < arg; i++)
                {
                    ushort v = this[addr + i];
                    res[2 + i * 2] = (byte)(v >> 8);
                    res[3 + i * 2] = (byte)v;
                }
                return res;
            }
            if (fc == 6)
            {
                Write((ushort)addr, (ushort)arg);
                return new[] { pdu[0], pdu[1], pdu[2], pdu[3], pdu[4] };
            }
            // A read whose range runs past register 65535 gets exception 03 here, the code Modbus
            // gives a bad quantity. The Modbus standard answers a bad start address or range with
            // exception 02.
            return new[] { (byte)(fc | 0x80), (byte)(fc == 3 ? 3 : 1) };
        }

        private void Write(ushort addr, ushort value)
        {
            this[addr] = value;
            lock (Writes) Writes.Add((addr, value));
            Written?.Invoke(addr, value);
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int n = stream.Read(buffer, offset, count - offset);
                if (n == 0) return null;
                offset += n;
            }
            return buffer;
        }

        public void Dispose()
        {
            running = false;
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Close());
                clients.Clear();
            }
        }
    }
}
