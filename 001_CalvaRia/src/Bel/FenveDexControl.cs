/*
 * Talks to the FenveDex pick-to-light gateways through one static FenveDexGlobalFun instance:
 * OpenAPI starts a gateway and remaps its status code, and Stop resets and ends every gateway
 * listed in LightTaskHelper.GatewayState. NewRcvMsg is polled for replies. It copies a 32-byte
 * reply from native memory and uses the first byte to pick one of three parsers, which extract the
 * gateway number, node address and text. ShowData_One turns one tag on or off through LedOn or
 * LedOff, then stores the shown text in LightDataRecord.GateLempData. That store must already hold
 * an entry for the key "gateway_node".
 */
using CalvaRia.Model;
using ObviVel;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace CalvaRia.Bel
{
    /// <summary>
    /// Wraps the FenveDex gateway API; replies are polled through NewRcvMsg and parsed from a 32-byte
    /// buffer.
    /// </summary>
    public class FenveDexControl
    {
        /// <summary>
        /// One static instance shared by the static OpenAPI and every FenveDexControl object, so
        /// all instances drive the same native gateway state.
        /// </summary>
        private static FenveDexGlobalFun GlobalFun = new FenveDexGlobalFun();
        /// <summary>
        /// 打开API函数
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="IP"></param>
        /// <param name="Port"></param>
        /// <returns></returns>
        public static int OpenAPI(int ID, string IP, int Port)
        {
            // Passes IntPtr.Zero as the first argument, so no window or handle is supplied to the
            // native start call.
            int state = GlobalFun.PickUp_Start(IntPtr.Zero, ID, IP, Port);
            // The order of these two remaps matters: a native 7 is moved to 99 first, so the 0 to
            // 7 remap that follows cannot be confused with it. A native 7 returns 99, a native 0
            // returns 7, and any other code is returned unchanged.
            if (state == 7)
            {
                state = 99;
            }
            if (state == 0)
                state = 7;//该网关不再运行中,可能为用户主动点击的关闭pda程序
            return state;
        }
        /// <summary>
        /// 设置事件模式
        /// </summary>
        public void setEventWay()
        {
            // Sets event mode to false and reads it back. Any exception from either native call is
            // discarded, so this method never throws.
            try
            {
                FenveDexGlobalFun.SetEventWay(false);
                bool isEventWay = FenveDexGlobalFun.GetEventWay();
            }
            catch (Exception) { }
        }
        public void Stop()
        {
            // Calls PickUp_Init and then PickUp_End for each gateway ID key; the reset always
            // comes before the end call.
            foreach (var item in LightTaskHelper.GatewayState.Keys)
            {
                GlobalFun.PickUp_Init(item);
                GlobalFun.PickUp_End(item);
            }
        }

        /// <summary>
        /// 接受海数信息
        /// </summary>
        /// <param name="gatewayID"></param>
        /// <param name="nodeAddr"></param>
        /// <param name="data"></param>
        /// <param name="UID"></param>
        /// <param name="cmdType"></param>
        /// <returns></returns>
        public int NewRcvMsg(ref int gatewayID, ref int nodeAddr, ref string data, ref string UID, ref string cmdType)
        {
            // Stays 0 when the pointer is null, the first byte is 'O' or unrecognised, or a 'c'
            // reply carries bs "1". It is 9 for any other 'c' reply and 1 for 'd', 't' and 'u'
            // replies.
            int read = 0;
            byte[] rcvMsg = new byte[32];
            string bs = "";
            string tyData = "";
            IntPtr ptr = FenveDexGlobalFun.GetReturnContent();
            if (ptr != IntPtr.Zero)
            {
                // Always copies exactly 32 bytes from the pointer, whatever length the native side
                // wrote.
                Marshal.Copy(ptr, rcvMsg, 0, rcvMsg.Length);
                switch (rcvMsg[0])
                {
                    case (byte)'O':
                        break;
                    case (byte)'c':
                        // Here gatewayID receives the parsed bh and nodeAddr the parsed address.
                        // bs starts empty and stays empty unless byte 6 is an ASCII digit, and
                        // empty also counts as not "1".
                        GetTYString(rcvMsg, ref gatewayID, ref nodeAddr, ref bs);
                        if (bs != "1")
                        {
                            cmdType = "cs";
                            read = 9;
                        }
                        break;
                    case (byte)'d':
                        // Fills gatewayID, nodeAddr, tyData (the text between 0x1F markers) and bs
                        // (bytes 7 to 10, trimmed).
                        GetString(rcvMsg, 0, rcvMsg.Length, ref gatewayID, ref nodeAddr, ref tyData, ref bs);
                        // Zero-pads the text to at least five characters after the prefix; PadLeft
                        // never truncates. With bs "A" and tyData "12", data becomes "A00012".
                        data = bs + tyData.PadLeft(5, '0');
                        cmdType = "right";
                        read = 1;
                        break;
                    case (byte)'t':
                    case (byte)'u':
                        // The parsed text goes straight into data with no prefix or padding,
                        // unlike the 'd' case.
                        GetSMQString(rcvMsg, 0, rcvMsg.Length, ref gatewayID, ref nodeAddr, ref data);
                        // The offset is added only for 't' and 'u' replies: an ASCII address of
                        // "0005" comes back as 195.
                        nodeAddr = nodeAddr + 190;
                        cmdType = "right";
                        read = 1;
                        break;
                }
            }
            return read;
        }

        /// <summary>
        /// Writes each byte as lowercase two-digit hex followed by a space, including after the
        /// last byte. For {0x0A, 0xFF} it returns "0a ff ".
        /// </summary>
        public static string Bytes2StringSpace(byte[] arrByte, int offset, int len)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = offset; i < len + offset; i++)
            {
                byte tem = arrByte[i];
                sb.Append(tem > 0x0F ? Convert.ToString(tem, 16) : "0" + Convert.ToString(tem, 16));
                sb.Append(" ");
            }
            return sb.ToString();
        }
        private void GetString(byte[] arrByte, int offset, int len, ref int bh, ref int addr, ref string data, ref string Ldbs)
        {
            // Bytes 1 to 4 are read as ASCII decimal digits. int.Parse throws on anything else,
            // and nothing here or in NewRcvMsg catches it.
            addr = int.Parse(Encoding.ASCII.GetString(new byte[] { arrByte[1], arrByte[2], arrByte[3], arrByte[4] }));
            StringBuilder sb = new StringBuilder();
            bool dataStart = false;
            bool bhStart = false;
            // The first 0x1F opens the text, the second closes it and arms bh, and a third would
            // reopen it. Only the bytes between markers are appended.
            for (int i = offset; i < len + offset; i++)
            {
                byte tem = arrByte[i];
                if (tem == 0x1F)//起始结束
                {
                    dataStart = !dataStart;
                    if (!dataStart)
                        bhStart = true;
                }
                else
                {
                    if (dataStart)
                        sb.Append((char)arrByte[i]);
                    if (bhStart)
                    {
                        // Takes the byte's numeric value, not the digit it encodes: byte 0x03
                        // gives 3, while ASCII '3' (0x33) gives 51.
                        bh = int.Parse(arrByte[i].ToString());
                        bhStart = false;
                    }
                }
            }
            data = sb.ToString();
            // Bytes 7 to 10 are read by fixed position, separate from the marker scan, so they may
            // overlap the delimited text.
            var s = new StringBuilder(4);
            s.Append((char)arrByte[7]);
            s.Append((char)arrByte[8]);
            s.Append((char)arrByte[9]);
            s.Append((char)arrByte[10]);
            Ldbs = s.ToString().Trim();
        }
        private void GetSMQString(byte[] arrByte, int offset, int len, ref int bh, ref int addr, ref string data)
        {
            addr = int.Parse(Encoding.ASCII.GetString(new byte[] { arrByte[1], arrByte[2], arrByte[3], arrByte[4] }));

            StringBuilder sb = new StringBuilder();
            bool dataStart = false;
            bool bhStart = false;
            for (int i = offset; i < len + offset; i++)
            {
                byte tem = arrByte[i];
                // A 0x2C byte only switches text collection on, never off, so repeated commas keep
                // it on and are not appended.
                if (tem == 0x2C)//数据起始结束符
                {
                    dataStart = true;
                }
                else if (tem == 0xFF)
                {
                    dataStart = false;
                    bhStart = true;
                }
                else
                {
                    if (bhStart)
                    {
                        bh = int.Parse(arrByte[i].ToString());
                        bhStart = false;
                    }

                    if (dataStart)
                        sb.Append((char)arrByte[i]);
                }
            }
            data = sb.ToString();
        }
        private void GetTYString(byte[] arrByte, ref int bh, ref int addr, ref string bs)
        {
            addr = int.Parse(Encoding.ASCII.GetString(new byte[] { arrByte[1], arrByte[2], arrByte[3], arrByte[4] }));
            // Only bytes from 0x30 to 0x39 (ASCII '0' to '9') are accepted. Here the digit
            // character is parsed, so '3' gives 3, unlike the raw-byte value used in GetString and
            // GetSMQString. A non-digit leaves bh or bs unchanged.
            if (arrByte[7] > 0x2F && arrByte[7] < 0x3A)
                bh = int.Parse(((char)arrByte[7]).ToString());

            if (arrByte[6] > 0x2F && arrByte[6] < 0x3A)
                bs = ((char)arrByte[6]).ToString();


        }

        /// <summary>
        /// Builds one p5_infor record and sends it through PickUp_P5. The flag supplies at most
        /// four control bytes, and the text is encoded with Encoding.Default into a 300-byte
        /// buffer.
        /// </summary>
        private void LedOn(int gatewayId, int nodeaddr, string flag, string data)
        {
            int modeNo = 1;//模块号0-255
            int intDspType = 0x92;//显示方式
            int intDspTypePress = 0xC2;//显示方式
            int addrCount = 1;//设置绑定灯数
            string comSFlag = flag;
            //初始化标签数据
            p5_infor[] arrSetControlData = new p5_infor[addrCount];
            // addrCount is 1, so only nodeaddr itself is set; a larger count would address
            // consecutive nodes from nodeaddr upward.
            for (int k = 0; k < addrCount; k++)
            {
                arrSetControlData[k].addr = nodeaddr + k;//起始地址
                arrSetControlData[k].display_setting = Convert.ToByte(intDspType);//显示方式 0 -255
                arrSetControlData[k].display_setting_Press = Convert.ToByte(intDspTypePress);//显示方式 0 -255
                arrSetControlData[k].len = Encoding.Default.GetBytes(data).Length;//要显示的长度
                arrSetControlData[k].modem_no = Convert.ToByte(modeNo);//拨号ID
                arrSetControlData[k].flag = new byte[4];//控制方式

                // Characters past the fourth are ignored, and a shorter flag leaves the remaining
                // bytes zero. Each char is cast to byte, keeping only its low 8 bits.
                for (int j = 0; j < comSFlag.Length; j++)
                {
                    if (j < 4)
                    {
                        arrSetControlData[k].flag[j] = (byte)comSFlag[j];
                    }
                }
                arrSetControlData[k].msg = new byte[300];//要显示的内容
                byte[] msg1 = Encoding.Default.GetBytes(data);
                // Throws if the encoded text exceeds 300 bytes. ShowData_One catches that.
                Array.Copy(msg1, arrSetControlData[k].msg, arrSetControlData[k].len);//要显示的内容
            }
            GlobalFun.PickUp_P5(gatewayId, arrSetControlData, (byte)addrCount);
        }
        /// <summary>
        /// Sends a fixed text of seven commas with display setting 0x80, through the P3 call rather
        /// than the P5 call used by LedOn.
        /// </summary>
        private void LedOff(int gatewayId, int nodeaddr)
        {
            string data = ",,,,,,,";
            int intDspType = 0x80;//显示方式
            int addrCount = 1;//设置绑定灯数
            p3_infor[] arrSetControlData = new p3_infor[addrCount];
            for (int k = 0; k < addrCount; k++)
            {
                arrSetControlData[k].addr = nodeaddr + k;//起始地址
                arrSetControlData[k].display_setting = Convert.ToByte(intDspType);//显示方式 0 -255
                arrSetControlData[k].len = Encoding.Default.GetBytes(data).Length;//要显示的长度
                arrSetControlData[k].modem_no = Convert.ToByte(1);//拨号ID
                arrSetControlData[k].msg = new byte[300];//要显示的内容
                byte[] msg1 = Encoding.Default.GetBytes(data);
                Array.Copy(msg1, arrSetControlData[k].msg, arrSetControlData[k].len);//要显示的内容
            }
            GlobalFun.PickUp_P3(gatewayId, arrSetControlData, Convert.ToByte(addrCount));
        }
        /// <summary>
        /// 亮灯
        /// </summary>
        /// <param name="Gwid"></param>
        /// <param name="iNodeAddr"></param>
        /// <param name="Ldbs"></param>
        /// <param name="iStrInterval"></param>
        /// <param name="data"></param>
        public void ShowData_One(int Gwid, int iNodeAddr, string Ldbs, short iStrInterval, string data)
        {
            try
            {
                // A value of -3 selects the off path; any other value lights the tag.
                if (iStrInterval == -3)
                {
                    LedOff(Gwid, iNodeAddr);
                }
                else
                {
                    LedOn(Gwid, iNodeAddr, Ldbs, data);
                }

                // Runs after both on and off, but only if the device call did not throw. The
                // dictionary indexer throws KeyNotFoundException when the key is absent, and that
                // is reported below like a device error.
                LightDataRecord.GateLempData[(Gwid.ToString() + "_" + iNodeAddr.ToString())].Data = (Ldbs + "00000");
            }
            catch (Exception ex)
            {

                // Failures are queued as Type 2 tips rather than rethrown.
                QueTips.Tips.Enqueue(new QueueModel()
                {
                    Type = 2,
                    Msg = "FenveDexControl亮灯异常：" + ex.Message
                });
            }
        }

        /// <summary>
        /// 动灯
        /// </summary>
        /// <param name="Gwid"></param>
        /// <param name="iNodeAddr"></param>
        /// <param name="iStrInterval"></param>
        public void ShowLangDeng(int Gwid, int iNodeAddr, short iStrInterval)
        {
            // A value of -3 maps to type 0 and anything else to 3. Unlike ShowData_One, no
            // exception is caught here.
            int type = iStrInterval == -3 ? 0 : 3;
            FenveDexGlobalFun.PickupSysnew_T(Gwid, iNodeAddr, type);
        }


    }
}
