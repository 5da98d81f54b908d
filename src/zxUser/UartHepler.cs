/*
 * Serial link to the handheld, built around a one-reply mailbox in mUartInfo. UART_Write clears
 * any stale reply and sends a frame. serialPort1_DataReceived gathers the reply bytes and releases
 * the semaphore; SerialPort raises it, or under Mono UART_PollThread calls it. The sender then
 * waits with UART_WaitSem and takes the bytes with UART_GetRecvData. Calls must follow that order,
 * and with one buffer and one semaphore only one request can be outstanding.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace zxUser
{
    public partial class Main : Form
    {
        public uartInfo_st mUartInfo;

        //串口操作部分//
        void UART_Init()
        {
            mUartInfo = new uartInfo_st();
            // Initial count 0 and maximum 1, so at most one reply signal can be pending.
            mUartInfo.sem = new Semaphore(0, 1);
            mUartInfo.recvBuf = new byte[UART_BUF_LEN];
            UART_Refresh();
        }

        //检测已经被系统识别的串口
        private void UART_Refresh()
        {
            string[] PortNames = SerialPort.GetPortNames();
            comNo.Items.Clear();
            foreach (string PortName in PortNames)
            {
                comNo.Items.Add(PortName);
            }
            if (comNo.Items.Count > 0)
            {
                // The first port is preselected. With no ports the box has no selection, and
                // UART_Open then receives an empty name and fails.
                comNo.SelectedIndex = 0;
            }
        }

        // 打开串口
        public bool UART_Open(string comName)
        {
            if (comName.Length == 0)
            {
                return false;
            }
            // Asking for the port that is already open keeps the existing connection.
            if (serialPort1.IsOpen && serialPort1.PortName.Equals(comName))
            {
                return true;
            }
            if (serialPort1.IsOpen)
            {
                try
                {
                    serialPort1.Close();
                }
                catch
                {
                }
            }
            serialPort1.PortName = comName;
            try
            {
                // Open errors are swallowed; the result is reported through IsOpen below.
                serialPort1.Open();
            }
            catch
            {
            }
            // Mono 不触发 DataReceived 事件，用后台线程查询接收数据
            if (serialPort1.IsOpen && Type.GetType("Mono.Runtime") != null)
            {
                // The poll thread runs while the port is open and ends when it closes or on any
                // exception.
                Thread pollThread = new Thread(UART_PollThread);
                pollThread.IsBackground = true;
                pollThread.Start();
            }
            return serialPort1.IsOpen;
        }

        // 关闭串口
        public bool UART_Close()
        {
            if (serialPort1.IsOpen)
            {
                try
                {
                    serialPort1.Close();
                }
                catch
                {
                }
            }
            return true;
        }


        // 串口接收数据回调
        public void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            int recvLen = 0;
            int tempRecvLen = 0;
            byte[] tempRecvBuf;
            do
            {
                // Reads whatever is buffered and pauses 20 ms after each chunk, giving the rest of
                // the frame time to arrive. A 22-byte reply arriving as 10 and then 12 bytes is
                // gathered into one 22-byte reply, and the loop ends when nothing more is waiting.
                int avaDataLen = serialPort1.BytesToRead;
                if (avaDataLen == 0)
                {
                    break;
                }
                tempRecvBuf = new byte[avaDataLen];
                tempRecvLen = serialPort1.Read(tempRecvBuf, 0, avaDataLen);
                // 如果临时数据缓冲区已经有数据了，那么不做任何事
                // 如果没有数据，那么将串口收到的数据拷贝到临时缓存
                if (tempRecvLen > 0 && mUartInfo.recvLen == 0)
                {
                    // Bytes that arrive while an earlier reply is still untaken (recvLen nonzero)
                    // are read from the port and dropped.
                    Array.Copy(tempRecvBuf, 0, mUartInfo.recvBuf, recvLen, tempRecvLen);
                    recvLen += tempRecvLen;
                    Thread.Sleep(20);
                }
            } while (tempRecvLen > 0);
            // 只有收到数据后才释放该信号
            if (recvLen > 0)
            {
                // The semaphore is released once per gathered burst, not once per chunk.
                mUartInfo.recvLen = recvLen;
                mUartInfo.sem.Release();			                //收到响应，释放信号量
            }
        }

        // Mono 下的接收线程：串口打开期间有数据就调用接收回调
        private void UART_PollThread()
        {
            try
            {
                while (serialPort1.IsOpen)
                {
                    if (serialPort1.BytesToRead > 0)
                    {
                        // The sender and event arguments are not used by the callback, so null is
                        // passed.
                        serialPort1_DataReceived(serialPort1, null);
                    }
                    Thread.Sleep(5);
                }
            }
            catch
            {
            }
        }

        // 返回串口打开状态
        public bool UART_IsOpen()
        {
            return serialPort1.IsOpen;
        }

        //返回串口名
        public string UART_OpenComName()
        {
            return serialPort1.PortName;
        }

        // 串口发送数据
        public void UART_Write(byte[] data, int length)
        {
            // 为什么要调用这个函数？
            // 因为上一批命令的响应数据，有可能因为太慢而在这一批数据之后才到达。
            // 再次读的时候数据就乱了。因此发命令之前就来等一下有没有遗留的数据，有就把它收掉
            mUartInfo.sem.WaitOne(10);
            mUartInfo.recvLen = 0;                  // 将上次接收到数据标志清除，防止残留的数据进入下一次解析
            try
            {
                if (serialPort1.IsOpen)
                {
                    // Write exceptions are swallowed, so a failed send shows up only as a timeout
                    // in UART_WaitSem.
                    serialPort1.Write(data, 0, length);
                }
            }
            catch
            {
            }
        }

        // 等待响应信号量
        public bool UART_WaitSem(int waitMs)
        {
            // Returns true only if a reply signal arrives within waitMs, and consumes that signal.
            return mUartInfo.sem.WaitOne(waitMs);
        }

        // 取接收到的数据
        public int UART_GetRecvData(ref byte[] recvBuf)
        {
            int length = 0;
            // With nothing pending it returns 0 and leaves recvBuf untouched. Clearing recvLen
            // reopens the mailbox for the next reply, and bytes in recvBuf past length keep their
            // old content.
            if (mUartInfo.recvLen > 0)
            {
                length = mUartInfo.recvLen;
                mUartInfo.recvLen = 0;
                Array.Copy(mUartInfo.recvBuf, 0, recvBuf, 0, length);
            }
            return length;
        }
    }
}
