/*
 * Defines the byte frame exchanged with the handheld and builds request frames in that layout. A
 * frame is an 8-byte header (head, type, frame number, frame total, payload length), then the
 * payload, then a checksum byte and a tail byte. packetInfo_st mirrors that layout byte for byte,
 * so Marshal can copy it to and from arrays. COMMU_BuildReqPacket fills the shared mPacketBuf,
 * which the serial code sends and then reuses as the receive buffer, so a frame must be sent
 * before the next build overwrites it. mFileInfo holds the progress of whichever multi-frame
 * transfer is running.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace zxUser
{
    /// <summary>
    /// The value travels in the frame's type byte. TYPE_TOTAL is the upper bound that
    /// COMMU_BuildReqPacket checks, and the update methods in Main also store it in
    /// mFileInfo.packetType to mark that no transfer is running.
    /// </summary>
    public enum packetType_en : byte
    {
        REQUEST = 0,				// 请求数据
        RESPONSE = 0X80,			// 应答

        TIMEOUT = 0XFD,				// 超时响应
        CHECK_FAILED = 0XFE,		// 校验失败响应
        CHECK_MISMATCH = 0XFF,		// 命令与校验不匹配响应

        SET_SOFT = 0X30,		    // 向手持机写软件
        SET_BOOT = 0X31,		    // 向启动区写程序
        ENTER_SET_SOFT = 0X32,	    // 发送进入升级软件模式请求
        REST_CEU = 0X33,		    // 复位CEU

        GET_SENSOR_F0 = 0X20,		// 获取传感器初频
        SET_SENSOR_F0 = 0X21,		// 设置传感器初频
        CLEAN_SENSOR_F0 = 0X22,		// 清空传感器初频

        UPLOAD_SENSOR_DATA = 0X10,	// 上传实时传感器数据
        SET_SN_F0 = 0X11,			// 设置传感器编号和初频
        UPDATE_TIME = 0X12,			// 同步日期
		ENTER_USB_MODE = 0X13,			// 进入USB通讯模式
		EXIT_USB_MODE = 0X14,			// 退出USB通讯模式

        CLEAN_DATA = 0X0F,			// 清空数据记录
        GET_DATA = 0X0E,			// 获取数据记录

        TYPE_TOTAL = 0X34,          // 在所有请求类型之后
    };

    /// <summary>
    /// Pack = 1 removes padding, so the marshaled size is 1 + 1 + 2 + 2 + 2 + 1130 + 1 + 1 = 1140
    /// bytes, equal to mPacketBuf, and every header field sits at its wire offset; multi-byte
    /// fields are written in the host's byte order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct packetInfo_st
    {
        public byte head;                           // 帧头
        public packetType_en type;                  // 报文类型
        public ushort curNo;                        // 当前帧号
        public ushort total;                        // 帧总数
        public ushort length;                       // 数据长度
        /// <summary>
        /// Once marshaled, the array always spans DATA_MAX_LEN bytes, which puts checksum and tail
        /// at offsets 1138 and 1139. A real frame carries them straight after the payload, so the
        /// builder writes those two bytes by hand, and readers in Main use only the header fields
        /// and data.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Communication.DATA_MAX_LEN)]
        public byte[] data;                         // 报文数据单元
        public byte checksum;                       // 校验和
        public byte tail;                           // 帧尾
    }

    // 数据头结构
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DataHead_st
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] sn;                           // 传感器ASCII编码，不足8位在前侧补位0
        /// <summary>
        /// Main uses this byte as an index into its six-entry unit table, so the device is expected
        /// to send 0 to 5.
        /// </summary>
        public byte unit;                           // 0-兆帕，1-千牛，2-kN,3-拉力,4-应变,5-毫米
    };

    // 传感器数据结构
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REC_DATA_ST
    {
        /// <summary>
        /// The fields marshal to 8 + 1 + 4 × 4 + 4 = 29 bytes, read from the start of a GET_DATA
        /// reply payload.
        /// </summary>
        public DataHead_st head;
        public float F;                             // 周率
        public float M;                             // 模数
        public float W;                             // 物理量
        public float T;                               // 温度
        /// <summary>
        /// Main turns this back into text with getDateString, and btn_update_time sets the device
        /// clock on the same base.
        /// </summary>
        public UInt32 time;                         // 秒级时间戳,基准时间2016/1/1 00:00:00
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REC_INFO_ST
    {
        /// <summary>
        /// The fields marshal to 8 + 4 = 12 bytes, used both to read GET_SENSOR_F0 replies and to
        /// build SET_SENSOR_F0 payloads.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] sn;				            // 序列号
        public float f0;							// 传感器初频
    }


    /// <summary>
    /// Shared by the UI thread and a worker thread during a transfer. curNo and total count frames,
    /// offset and fileSize count bytes (used by the firmware write), failCount counts timeouts, and
    /// packetType names the running transfer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct fileInfo_st
    {
        public FileStream fs;                       // 文件描述符
        public int fileSize;                        // 文件大小
        public int offset;                          // 当前偏移
        public ushort curNo;                        // 当前帧号
        public ushort total;                        // 总帧数
        public int failCount;                       // 失败计数
        public packetType_en packetType;            // 操作类型   
    }

    /// <summary>
    /// A one-slot mailbox between the serial receive callback and the thread waiting for a reply.
    /// The callback fills recvBuf, sets recvLen and releases sem; a nonzero recvLen means a reply
    /// is waiting to be taken.
    /// </summary>
    public class uartInfo_st
    {
        public System.Threading.Semaphore sem;            // 信号量
        public byte[] recvBuf;                      // 接收数据缓存,由于不同报文的数据长度不同，因此必须有一个缓存
        public int recvLen;						    // 缓存中数据有效长度
    };

    public class Communication
    {
        public const int DATA_MAX_LEN = 1130;               // 数据头6字节+最大数据长度1024+10字节冗余
        private const byte PACKET_HEAD = 0xAA;              // 帧头
        private const byte PACKET_TAIL = 0x55;              // 帧尾
        private const int PACKET_HEAD_LEN = 8;              // 帧头长度 头部8个字节 head 1字节 + type 1字节 + curNo 2字节 + total 2字节 + length 2字节
        private const int PACKET_TAIL_LEN = 2;              // 帧尾长度 尾部 CS 1个字节 + 帧尾1个字节
        public fileInfo_st mFileInfo;                       // 文件描述符

        /// <summary>
        /// Holds the request just built and is then overwritten from index 0 by the reply, so bytes
        /// past the reply still hold whatever the request left there.
        /// </summary>
        public byte[] mPacketBuf = new byte[PACKET_HEAD_LEN + DATA_MAX_LEN + PACKET_TAIL_LEN];

        // 将byte[]数据转结构体
        public object COMMU_BytesToStruct(byte[] RawDataFrame, Type type)
        {
            // RawDataFrame must hold at least Marshal.SizeOf(type) bytes, or Marshal.Copy throws;
            // the unmanaged block is freed in finally even when copying or conversion throws.
            int RawDatasize = Marshal.SizeOf(type);
            IntPtr buffer = Marshal.AllocHGlobal(RawDatasize);
            try
            {
                Marshal.Copy(RawDataFrame, 0, buffer, RawDatasize);
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public int COMMU_StructToBytes(object StuData, ref byte[] DataBytes)
        {
            // DataBytes must already hold the marshaled size; the returned size, for example 12
            // for REC_INFO_ST, is what f0DownloadThread sends as the payload length.
            int RawDatasize = Marshal.SizeOf(StuData);
            IntPtr buffer = Marshal.AllocHGlobal(RawDatasize);
            try
            {
                Marshal.StructureToPtr(StuData, buffer, false);
                Marshal.Copy(buffer, DataBytes, 0, RawDatasize);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return RawDatasize;
        }

        // 组建请求包(单条记录)
        public int COMMU_BuildReqPacket(packetType_en type, UInt16 curNo, UInt16 total, UInt16 length, byte[] data)
        {
            // data is allocated at full length before marshaling, so the fixed 1130-byte array
            // field has every byte to copy and unused payload bytes are zero.
            packetInfo_st packetInfo = new packetInfo_st();
            packetInfo.data = new byte[DATA_MAX_LEN];
            // 首先填充数据
            if (type < packetType_en.TYPE_TOTAL)
            {
                packetInfo.head = PACKET_HEAD;
                packetInfo.type = type;
                packetInfo.curNo = curNo;
                packetInfo.total = total;
                packetInfo.length = length;
                // Only length bytes are copied, so data must hold at least that many and length
                // must not exceed DATA_MAX_LEN.
                if ((null != data) && (0 != length))
                {
                    Array.Copy(data, packetInfo.data, length);
                }
                packetInfo.checksum = 0;
                packetInfo.tail = PACKET_TAIL;
                // 转化成byte[]
                COMMU_StructToBytes(packetInfo, ref mPacketBuf);
                // 校验和按本帧的帧头与数据计算，与帧尾紧跟在数据之后
                for (int i = 0; i < PACKET_HEAD_LEN + length; i++)
                {
                    // The byte sum wraps modulo 256 across the header and payload. For
                    // UPDATE_TIME, 0xAA + 0x12 + length 0x04 = 0xC0, then the four time bytes are
                    // added and only the low 8 bits are kept.
                    packetInfo.checksum += mPacketBuf[i];
                }
                // The checksum and tail go right after the payload. With a 4-byte payload they
                // land at indexes 12 and 13, and the frame is the 14 bytes the method returns.
                mPacketBuf[PACKET_HEAD_LEN + length] = packetInfo.checksum;
                mPacketBuf[PACKET_HEAD_LEN + length + 1] = packetInfo.tail;
            }
            else
            {
                // Types at or above TYPE_TOTAL, such as the reply codes RESPONSE and TIMEOUT,
                // build no frame: only the first byte is cleared, and the returned length is still
                // computed from length.
                mPacketBuf[0] = 0;
            }
            return PACKET_HEAD_LEN + length + PACKET_TAIL_LEN;		// 帧头 + 数据长度 + 帧尾2字节
        }
    }
}
