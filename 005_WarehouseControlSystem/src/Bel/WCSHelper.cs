/*
 * Talks Modbus TCP to a PLC over one TcpClient. Write sends function 06 for one register;
 * ReadOther sends 03 and unpacks big-endian 16-bit words, and Read turns them into signed values.
 * Every exchange runs through Request under locker. Request numbers each frame, reconnects when
 * the link is down, and closes the connection on any I/O error so the next call reconnects. The
 * constructor connects at once and throws if the PLC can't be reached.
 */
using System;
using System.Net.Sockets;

namespace WarehouseControlSystem.Bel
{
    /// <summary>
    /// PLC通讯（Modbus TCP 客户端）：03 读保持寄存器、06 写单个寄存器。
    /// 一个实例由所有扫描器线程和定时器共用，每次收发在锁内完成。
    /// </summary>
    public class WCSHelper : IDisposable
    {
        private readonly object locker = new object();
        private readonly string ip;
        private readonly int port;
        private TcpClient client;
        private NetworkStream stream;
        /// <summary>
        /// It rises with every frame and wraps from 65535 to 0; it is only compared with the id
        /// echoed in the reply.
        /// </summary>
        private ushort transactionId;

        public WCSHelper(string ip, int port)
        {
            this.ip = ip;
            this.port = port;
            Connect();
        }

        private void Connect()
        {
            client = new TcpClient();
            client.Connect(ip, port);
            // The timeouts make a stalled read or write throw after 3 s instead of blocking every
            // thread waiting on locker.
            client.ReceiveTimeout = 3000;
            client.SendTimeout = 3000;
            stream = client.GetStream();
        }

        /// <summary>
        /// 写单个保持寄存器（十进制文本），成功返回 true
        /// </summary>
        public bool Write(byte deviceId, ushort addr, string value)
        {
            try
            {
                // The text is parsed as an int and cut to 16 bits, so "-1" sends 0xFFFF and
                // "65536" sends 0. Bad text or any PLC error returns false instead of throwing.
                ushort v = unchecked((ushort)int.Parse(value.Trim()));
                lock (locker)
                {
                    Request(deviceId, 6, addr, v);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读保持寄存器（有符号16位）
        /// </summary>
        public int[] Read(byte deviceId, ushort addr, ushort len)
        {
            ushort[] raw = ReadOther(deviceId, addr, len);
            int[] res = new int[raw.Length];
            for (int i = 0; i < raw.Length; i++)
            {
                // Casting to short reads the word as signed: 0xFFFE becomes -2, while 0x7FFF stays
                // 32767.
                res[i] = (short)raw[i];
            }
            return res;
        }

        /// <summary>
        /// 读保持寄存器原值（无符号16位，如电子秤重量，单位0.01）
        /// </summary>
        public ushort[] ReadOther(byte deviceId, ushort addr, ushort len)
        {
            byte[] data;
            lock (locker)
            {
                // For function 03, the last frame field carries the register count instead of a
                // value.
                data = Request(deviceId, 3, addr, len);
            }
            ushort[] res = new ushort[len];
            for (int i = 0; i < len; i++)
            {
                // data[0] is the byte count, so register i's high byte is at 1+2i and its low byte
                // at 2+2i; for example, bytes 02 01 2C give 0x012C = 300.
                res[i] = (ushort)(data[1 + i * 2] << 8 | data[2 + i * 2]);
            }
            return res;
        }

        /// <summary>
        /// 发送一帧并返回应答中功能码之后的内容；连接断开时先重连
        /// </summary>
        private byte[] Request(byte deviceId, byte function, ushort addr, ushort value)
        {
            byte[] pdu;
            try
            {
                if (client == null || !client.Connected)
                {
                    Close();
                    Connect();
                }
                ushort tid = ++transactionId;
                // The frame is the transaction id, protocol id 0, and length 6 (unit id plus five
                // PDU bytes), then unit id, function, address and value, all big-endian.
                byte[] frame = { (byte)(tid >> 8), (byte)tid, 0, 0, 0, 6, deviceId, function,
                    (byte)(addr >> 8), (byte)addr, (byte)(value >> 8), (byte)value };
                stream.Write(frame, 0, frame.Length);
                byte[] head = ReadExactly(7);
                // Header bytes 4–5 give the length of everything after them, which includes the
                // unit id, so subtracting 1 leaves the function byte and its data.
                pdu = ReadExactly((head[4] << 8 | head[5]) - 1);
                // A different id means this reply answers an older request, such as one that timed
                // out, so the connection is dropped instead of reading out of step.
                if ((head[0] << 8 | head[1]) != tid)
                {
                    throw new Exception("PLC应答序号不符");
                }
            }
            catch
            {
                // 连接出错后丢弃，下次调用时重连
                Close();
                throw;
            }
            // A Modbus exception reply sets the function code's high bit, so pdu[0] differs and
            // pdu[1] holds the exception code. The frame was fully read, so the connection stays
            // open.
            if (pdu[0] != function)
            {
                throw new Exception("PLC返回异常码" + pdu[1]);
            }
            byte[] res = new byte[pdu.Length - 1];
            Array.Copy(pdu, 1, res, 0, res.Length);
            return res;
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so this loops until count bytes arrive; a
        /// return of 0 means the PLC closed the socket.
        /// </summary>
        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int n = stream.Read(buffer, offset, count - offset);
                if (n == 0)
                {
                    throw new Exception("PLC连接已断开");
                }
                offset += n;
            }
            return buffer;
        }

        /// <summary>
        /// Both fields end null, and Request's null check then reconnects on the next call.
        /// </summary>
        private void Close()
        {
            stream?.Dispose();
            client?.Close();
            stream = null;
            client = null;
        }

        public void Dispose()
        {
            lock (locker)
            {
                Close();
            }
        }
    }
}
