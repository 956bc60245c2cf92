/*
 * Defines byte-packed structs for marshalling to unmanaged memory. Each struct pairs an address
 * and small byte settings, and most of them carry a 300-byte inline message buffer. Pack = 1
 * places the fields back to back with no padding, so the field order and types alone fix every
 * offset. Nothing in this file fills or sends these structs, so their layout is the whole
 * contract.
 */
using System;
using System.Runtime.InteropServices;


namespace ObviVel
{
    /// <summary>
    /// A1 byte
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct A1_infor
    {
        /// <summary>
        /// With Pack = 1, addr sits at offset 0, the four setting bytes at 4 to 7, msg at 8 and len
        /// at 308, for 312 bytes in all.
        /// </summary>
        public Int32 addr;
        public Byte modem_no;
        public Byte HUD_Color;
        public Byte Bk_Color;
        public Byte Text_Color;

        /// <summary>
        /// ByValArray embeds exactly 300 bytes inline, so msg should be allocated at that size to
        /// match the declared length when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;

        public Int32 len;
    }
    /// <summary>
    /// IP设置
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IP_INFOR
    {
        /// <summary>
        /// msg sits at offset 0 and len at 300, for 304 bytes in all.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;

        public Int32 len;
    }

    /// <summary>
    /// The explicit U4 and U1 marshalling matches the field types. Addr and len are unsigned here,
    /// unlike the Int32 fields of the other structs, and the struct is 310 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NewDTData
    {
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Addr;
        [MarshalAs(UnmanagedType.U1)]
        public Byte modem_no;
        [MarshalAs(UnmanagedType.U1)]
        public Byte LEDSet;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 len;
    }




    /// <summary>
    /// This struct is 308 bytes and ends at msg, with no length field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NumCMD_infor
    {
        public Int32 addr;
        public Byte modem_no;
        public Byte display_setting;
        public Byte display_setting_Press;
        public Byte NumCount;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;
    }

    /// <summary>
    /// 测试 byte参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TEST
    {
        /// <summary>
        /// msg sits at offset 6 and len at 306, for 310 bytes.
        /// </summary>
        public Int32 iNum;

        public Byte chNum;
        public Byte chNum2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;

        public Int32 len;
    }
    /// <summary>
    /// 图片命令设置
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct displaypic_infor
    {
        /// <summary>
        /// This struct has no buffer and is 16 bytes. The two Int32 line fields sit at offsets 8
        /// and 12 because the four bytes before them are not padded.
        /// </summary>
        public Int32 addr;
        public Byte cleanPic;

        public Byte picIndex;
        public Byte x_Pixel;

        public Byte y_Pixel;
        public Int32 x_line;

        public Int32 y_line;
    }

    /// <summary>
    /// 扩展数据发送设置
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct extSend_infor
    {
        public Int32 addr;
        public Byte com_no;
        /// <summary>
        /// data_len is an Int16 at offset 5, left unaligned by Pack = 1, and the struct is 307
        /// bytes.
        /// </summary>
        public Int16 data_len;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;
    }
    /// <summary>
    /// M2 byte
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct m2_infor
    {
        /// <summary>
        /// The layout matches p3_infor: msg at offset 6, len at 306, 310 bytes.
        /// </summary>
        public Int32 addr;
        public Byte modem_no;
        public Byte led_setting;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;

        public Int32 len;
    }

    /// <summary>
    /// P3 byte
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct p3_infor
    {
        /// <summary>
        /// msg sits at offset 6 and len at 306, for 310 bytes.
        /// </summary>
        public Int32 addr;
        public Byte modem_no;
        public Byte display_setting;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;

        public Int32 len;
    }
    /// <summary>
    /// P4 byte
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct p4_infor
    {
        /// <summary>
        /// The extra setting byte moves msg to offset 7 and len to 307, for 311 bytes.
        /// </summary>
        public Int32 addr;
        public Byte modem_no;
        public Byte display_setting;
        public Byte display_setting_Press;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;

        public Int32 len;
    }

    /// <summary>
    /// P5 byte
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct p5_infor
    {
        public Int32 addr;
        public Byte modem_no;
        public Byte display_setting;
        public Byte display_setting_Press;
        /// <summary>
        /// flag is a 4-byte inline array at offset 7, ahead of msg at 11 and len at 311, for 315
        /// bytes in all.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] flag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;
        public int len;
    }


    /// <summary>
    /// S byte
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct s_infor
    {
        /// <summary>
        /// Here the length comes second and bCmd sits just before msg. The struct is 309 bytes with
        /// no trailing len.
        /// </summary>
        public Int32 iAddr;
        public Int32 iLen;
        public Byte bCmd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
        public Byte[] msg;
    }

}
