/*
 * Writes a firmware file to the handheld in SET_SOFT frames of up to UART_BUF_LEN (1024) bytes.
 * btnWrite_Click opens the file, fills mCommu.mFileInfo and starts upgradeThread. The thread reads
 * the chunk at offset, sends it, advances only after a reply, and posts byte progress through
 * updateWidget. The final update re-enables the buttons, marks the transfer idle and closes the
 * file. These controls have their own switch, updateButtonState, separate from changeWidgetState.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace zxUser
{
    public partial class Main : Form
    {
        private Thread mUpgradeThread;

        private void updateButtonState(bool enable)
        {
            btnComOpen.Enabled = enable;
            btnWrite.Enabled = enable;
            btnSelect.Enabled = enable;
            softFilePath.Enabled = enable;
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = System.Environment.CurrentDirectory + "\\";
            fileDialog.Filter = "程序文件|*.bin|所有文件|*.*";
            fileDialog.RestoreDirectory = true;
            fileDialog.FilterIndex = 1;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                softFilePath.Text = fileDialog.FileName;
            }
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            long len;
            if (!UART_IsOpen())
            {
                MessageBox.Show("请先打开串口", "提示");
                return;
            }
            if (softFilePath.Text.Length == 0)
            {
                MessageBox.Show("请先选择程序文件", "提示");
                return;
            }
            try
            {
                // If the file cannot be opened, the method returns before any control is disabled.
                mCommu.mFileInfo.fs = File.OpenRead(softFilePath.Text);
            }
            catch
            {
                MessageBox.Show("打开程序文件失败", "提示");
                return;
            }
            updateButtonState(false);
            if (mCommu.mFileInfo.fs != null)
            {
                len = mCommu.mFileInfo.fs.Length;
                processPercent.Text = "0/" + len.ToString();
                progressBar1.Value = 0;  										//重新初始化进度条
                progressBar1.Minimum = 0;										//设置进度条初始最小值
                progressBar1.Maximum = (int)len;
            }

            mCommu.mFileInfo.fileSize = (int)mCommu.mFileInfo.fs.Length;
            mCommu.mFileInfo.curNo = 0;
            // The frame count is the ceiling of fileSize / 1024: 2500 bytes gives (2500 + 1023) /
            // 1024 = 3 frames of 1024, 1024 and 452 bytes.
            mCommu.mFileInfo.total = (ushort)((mCommu.mFileInfo.fileSize + UART_BUF_LEN - 1) / UART_BUF_LEN);
            mCommu.mFileInfo.offset = 0;
            mCommu.mFileInfo.failCount = 0;
            // SET_SOFT is the value upgradeThread's loop tests.
            mCommu.mFileInfo.packetType = packetType_en.SET_SOFT;

            processPercent.Text = "0/" + mCommu.mFileInfo.fileSize.ToString();

            progressBar1.Value = 0;  										//重新初始化进度条
            progressBar1.Minimum = 0;										//设置进度条初始最小值
            progressBar1.Maximum = mCommu.mFileInfo.fileSize;
            mUpgradeThread = new System.Threading.Thread(new System.Threading.ThreadStart(upgradeThread));
            mUpgradeThread.IsBackground = true;
            mUpgradeThread.Start();
        }

        //根据入口参数更新进度条显示
        private void updateWidget(string showStr, bool changeState)
        {
            // 进度显示
            if (processPercent.InvokeRequired)
            {
                updateWidgetDelegate delegate1 = new updateWidgetDelegate(updateWidget);
                processPercent.BeginInvoke(delegate1, new object[] { showStr, changeState });
            }
            else
            {
                // Progress is counted in bytes, and Value is offset, which never exceeds fileSize,
                // the bar's Maximum.
                processPercent.Text = mCommu.mFileInfo.offset.ToString() + "/" + mCommu.mFileInfo.fileSize.ToString();
                progressBar1.Value = mCommu.mFileInfo.offset;
                if (changeState)
                {
                    updateButtonState(true);
                    mCommu.mFileInfo.packetType = packetType_en.TYPE_TOTAL;
                    // The stream is closed here, on the UI thread, by the thread's final update.
                    mCommu.mFileInfo.fs.Close();

                }
            }
        }

        // 升级线程入口
        private void upgradeThread()
        {
            bool state;
            ushort readLen;
            int sendLen;
            byte[] SendBuf = new byte[UART_BUF_LEN + 100];
            while (mCommu.mFileInfo.packetType == packetType_en.SET_SOFT)
            {
                // 读取升级文件内容
                mCommu.mFileInfo.fs.Seek(mCommu.mFileInfo.offset, SeekOrigin.Begin);
                // Seeking to offset on every pass means a chunk whose frame timed out is read and
                // sent again unchanged.
                readLen = (ushort)mCommu.mFileInfo.fs.Read(SendBuf, 0, UART_BUF_LEN);
                sendLen = mCommu.COMMU_BuildReqPacket(packetType_en.SET_SOFT, mCommu.mFileInfo.curNo, mCommu.mFileInfo.total, readLen, SendBuf);
                UART_Write(mCommu.mPacketBuf, sendLen);
                state = UART_WaitSem(1000);
                if (state)
                {
                    // 客户端接收数据
                    UART_GetRecvData(ref mCommu.mPacketBuf);
                    packetInfo_st PacketInfo = (packetInfo_st)mCommu.COMMU_BytesToStruct(mCommu.mPacketBuf, typeof(packetInfo_st));
                    // The next frame number is the device's echo plus one; offset moves on only
                    // after a reply, so unacknowledged bytes are resent.
                    mCommu.mFileInfo.curNo = (ushort)(PacketInfo.curNo + 1);
                    mCommu.mFileInfo.offset += readLen;
                    if (mCommu.mFileInfo.curNo >= mCommu.mFileInfo.total)
                    {
                        // After the last frame there is no intermediate update; the final update
                        // below shows offset against fileSize.
                        break;
                    }
                    updateWidget("", false);
                }
                else
                {
                    // 错误处理
                    mCommu.mFileInfo.failCount++;
                    // Three timeouts in total end the write. Success and failure both end with the
                    // same final update, whose progress shows how many bytes were acknowledged.
                    if (mCommu.mFileInfo.failCount >= 3)
                    {
                        break;
                    }
                }
            }
            updateWidget("", true);
        }

    }
}
