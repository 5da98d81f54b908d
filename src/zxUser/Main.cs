/*
 * Main form logic for a handheld on a serial port. Every operation builds a request with mCommu,
 * sends it with UART_Write and waits up to 1000 ms on UART_WaitSem for the reply posted by the
 * receive callback. Single-request commands run on the UI thread. Multi-frame transfers run on a
 * background thread that walks mCommu.mFileInfo frame by frame, reads or writes Excel files
 * through mExcelObj, and reports progress through BeginInvoke-based update methods. A transfer
 * disables the controls with changeWidgetState, and its final update re-enables them and marks
 * mFileInfo idle.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace zxUser
{
    public partial class Main : Form
    {
        public static string[] mSensorField = {"传感器编号","频率","频模","物理量","温度","采集时间"};
        /// <summary>
        /// The working directory at startup plus a trailing separator, so file names can be
        /// appended directly.
        /// </summary>
        static string mRunDir = System.Environment.CurrentDirectory + System.IO.Path.DirectorySeparatorChar;
        const string VersionUrl = "http://updates.example/pcTools/upgrade/";
        const string DownloadUrl = "http://updates.example/pcTools/zxUser/";
        const string UpgradeExeName = "upgrade.exe";
        const string appFileName = "zxUser.exe";
        const string iniFileName = "config.ini";

        const string titleName = "蓝湾测控  ";
        const string swVerName = "1.4";

        private Upgrade mUpgrade = new Upgrade(mRunDir);

        /// <summary>
        /// Size of the serial receive buffer; Upgrade.cs also uses it as the firmware chunk size
        /// per frame.
        /// </summary>
        private const int UART_BUF_LEN = 1024;

        public Excel mExcelObj;
        public Communication mCommu;
        private static string mLastSelectDir = System.Environment.CurrentDirectory;
        public string mSelectComName = "";

        /// <summary>
        /// The seven headings match SENSOR_DATA_FIELD_NUM and the record layout built in
        /// workThread. mUnitString is indexed by the unit byte of each record.
        /// </summary>
        private static string[] mSensorDataHead = {"传感器编号","频率","频模","物理量","单位","温度","采集时间"};
        private static string[] mUnitString = {"MPa","KN","KN","KN","με","mm"};
        private const int SENSOR_DATA_FIELD_NUM = 7;
        private const int SENSOR_F0_FIELD_NUM = 2;
        private static string[] mSensorF0Head = { "传感器编号", "初频" };
        public Thread mWorkThread;

        /// <summary>
        /// The three progress update methods use this signature to re-queue themselves on the UI
        /// thread.
        /// </summary>
        private delegate void updateWidgetDelegate(string showStr, bool changeState);

        public Main()
        {
            // 双缓冲
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            InitializeComponent();

            this.Text = titleName + swVerName;

            // UART_Init fills the comNo list, so it must run after InitializeComponent has created
            // that control.
            UART_Init();
            mCommu = new Communication();

            mExcelObj = new Excel();
        }

        /// <summary>
        /// Closes the port and disposes the form, then Environment.Exit ends the whole process,
        /// including any worker thread still running.
        /// </summary>
        void MainExit()
        {
            UART_Close();
            Dispose(true);
            Environment.Exit(0);
        }


        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close is cancelled and replaced by MainExit, which ends the process itself;
            // closes for any other reason go ahead normally.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;	//取消关闭窗体
                MainExit();
            }
        }

        /// <summary>
        /// btnComOpen is included so the port cannot be closed in the middle of a transfer. The
        /// firmware-write controls are switched separately by updateButtonState.
        /// </summary>
        private void changeWidgetState(bool state)
        {
            excel_dir.Enabled = state;
            btn_select_dir.Enabled = state;
            btn_upload.Enabled = state;
            btn_clean.Enabled = state;

            excel_path.Enabled = state;
            btn_select_file.Enabled = state;
            btn_open_file.Enabled = state;
            btn_open_curve.Enabled = state;

            btn_update_time.Enabled = state;

            f0_file.Enabled = state;
            btnSelectF0File.Enabled = state;
            btnUploadF0.Enabled = state;
            btnDownloadF0.Enabled = state;
            btnCleanF0.Enabled = state;

            btnComOpen.Enabled = state;
        }

        private void btn_update_time_Click(object sender, EventArgs e)
        {
            byte[] time = new byte[4];
            int length;
            UInt32 timestamp;
            DateTime startDate = new DateTime(2016, 1, 1, 0, 0, 0);
            if (!UART_IsOpen())
            {
                MessageBox.Show("请先打开串口", "提示");
                return;
            }
            DateTime curDate = DateTime.Now;
            // The cast keeps whole seconds elapsed since startDate.
            timestamp = (uint)(curDate - startDate).TotalSeconds;
            // The four bytes go low byte first, so 0x12345678 is sent as 78 56 34 12.
            time[0] = (byte)(timestamp);
            time[1] = (byte)((timestamp >> 8) & 0xff);
            time[2] = (byte)((timestamp >> 16) & 0xff);
            time[3] = (byte)((timestamp >> 24) & 0xff);
            // Builds a 4-byte payload, so the frame is 8 + 4 + 2 = 14 bytes.
            length = mCommu.COMMU_BuildReqPacket(packetType_en.UPDATE_TIME, 0, 0, 4, time);
            UART_Write(mCommu.mPacketBuf, length);
            // Any reply within 1000 ms counts as success, and its content is not examined; the
            // wait blocks the UI thread.
            if (UART_WaitSem(1000))
            {
                MessageBox.Show("时间同步成功", "提示");
            }
            else
            {
                MessageBox.Show("时间同步失败", "提示");
            }
        }

        /// <summary>
        /// Sends an empty-payload request (a 10-byte frame). Returns false at once if the port is
        /// closed; otherwise it returns whether any reply arrives within 1000 ms.
        /// </summary>
        private bool enterUsbMode()
        {
            if (!UART_IsOpen())
            {
                return false;
            }
            int length = mCommu.COMMU_BuildReqPacket(packetType_en.ENTER_USB_MODE, 0, 0, 0, null);
            UART_Write(mCommu.mPacketBuf, length);
            return UART_WaitSem(1000);
        }

        private bool exitUsbMode()
        {
            if (!UART_IsOpen())
            {
                return false;
            }
            int length = mCommu.COMMU_BuildReqPacket(packetType_en.EXIT_USB_MODE, 0, 0, 0, null);
            UART_Write(mCommu.mPacketBuf, length);
            return UART_WaitSem(1000);
        }

        private void btnComOpen_Click(object sender, EventArgs e)
        {
            // Whether the port is open is read from the button text, which the two branches below
            // switch.
            if (btnComOpen.Text.Equals("打开串口"))
            {
                if (!UART_Open(comNo.Text))
                {
                    MessageBox.Show("打开串口失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // If the handheld does not answer the mode request, the port is closed again, so
                // the button stays in its open state.
                if (!enterUsbMode())
                {
                    UART_Close();
                    MessageBox.Show("手持机进入USB通讯模式失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                btnComOpen.Text = "关闭串口";
                btnComRefresh.Enabled = false;
                comNo.Enabled = false;
            }
            else
            {
                // The exit request goes out while the port is still open; its result is ignored,
                // so the port closes either way.
                exitUsbMode();
                UART_Close();
                btnComOpen.Text = "打开串口";
                btnComRefresh.Enabled = true;
                comNo.Enabled = true;
            }
        }

        private void btnComRefresh_Click(object sender, EventArgs e)
        {
            UART_Refresh();
        }

        private void btn_help_Click(object sender, EventArgs e)
        {
            openFile(mRunDir + "使用说明.pdf");
        }

        // 用桌面的默认程序打开文件；Linux 上的 Mono 不把已存在的非可执行文件交给 xdg-open，这里直接交给它
        private void openFile(string fileName)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // The quotes keep a path with spaces as a single argument.
                System.Diagnostics.Process.Start("xdg-open", "\"" + fileName + "\"");
            }
            else
            {
                System.Diagnostics.Process.Start(fileName);
            }
        }

        private void btn_select_dir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                mLastSelectDir = folderDialog.SelectedPath;
                // The trailing separator lets workThread build file paths as directory + serial +
                // ".xlsx".
                excel_dir.Text = folderDialog.SelectedPath + System.IO.Path.DirectorySeparatorChar;
            }
        }

        private void btn_select_file_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            // The dialog starts in the directory last chosen for imports.
            fileDialog.InitialDirectory = mLastSelectDir + "\\";
            fileDialog.Filter = "记录文件|*.xlsx";
            fileDialog.RestoreDirectory = true;
            fileDialog.FilterIndex = 1;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                excel_path.Text = fileDialog.FileName;
            }
        }

        private void btn_open_file_Click(object sender, EventArgs e)
        {
            if (excel_path.Text.Length == 0)
            {
                MessageBox.Show("请先选择记录文件", "提示");
                return;
            }
            openFile(excel_path.Text);
        }

        private void btn_open_curve_Click(object sender, EventArgs e)
        {
            if (excel_path.Text.Length == 0)
            {
                MessageBox.Show("请先选择记录文件", "提示");
                return;
            }
            // The button stays disabled while the modal curve dialog is open and is re-enabled
            // when the dialog returns.
            btn_open_curve.Enabled = false;
            Curve curve = new Curve(this, excel_path.Text);
            curve.ShowDialog();
            btn_open_curve.Enabled = true;
        }

        private void btn_clean_Click(object sender, EventArgs e)
        {
            if (!UART_IsOpen())
            {
                MessageBox.Show("请先打开串口", "提示");
                return;
            }
            if (DialogResult.Yes != MessageBox.Show("确认清空手持机中的数据？", "询问", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }
            // The clear request runs synchronously on the UI thread, with the controls disabled
            // until the reply or the timeout.
            changeWidgetState(false);
            upload_state.Text = "正在清空...";
            upload_state.ForeColor = Color.Black;
            int length = mCommu.COMMU_BuildReqPacket(packetType_en.CLEAN_DATA, 0, 0, 0, null);
            UART_Write(mCommu.mPacketBuf, length);
            if (UART_WaitSem(1000))
            {
                upload_state.Text = "清空成功";
                upload_state.ForeColor = Color.LimeGreen;
            }
            else
            {
                upload_state.Text = "清空失败";
                upload_state.ForeColor = Color.Red;
            }
            changeWidgetState(true);
        }

        private void btn_upload_Click(object sender, EventArgs e)
        {
            if (!UART_IsOpen())
            {
                MessageBox.Show("请先打开串口", "提示");
                return;
            }
            if (excel_dir.Text.Length == 0)
            {
                MessageBox.Show("请先选择导入目录", "提示");
                return;
            }
            changeWidgetState(false);
            upload_state.Text = "正在导入...";
            upload_state.ForeColor = Color.Black;
            // The state is reset before the worker starts. packetType GET_DATA is what
            // workThread's loop tests, and the zeroed curNo and total make the first request ask
            // for frame 0.
            mCommu.mFileInfo.fileSize = 0;
            mCommu.mFileInfo.curNo = 0;
            mCommu.mFileInfo.total = 0;
            mCommu.mFileInfo.offset = 0;
            mCommu.mFileInfo.failCount = 0;
            mCommu.mFileInfo.packetType = packetType_en.GET_DATA;
            mWorkThread = new System.Threading.Thread(new System.Threading.ThreadStart(workThread));
            // A background thread, so it does not keep the process alive on exit.
            mWorkThread.IsBackground = true;
            mWorkThread.Start();
        }

        // 更新导入进度显示
        private void uploadUpdateWidget(string showStr, bool changeState)
        {
            // Called from worker threads; BeginInvoke queues the call on the UI thread without
            // waiting, so the worker continues at once.
            if (upload_progress.InvokeRequired)
            {
                updateWidgetDelegate delegate1 = new updateWidgetDelegate(uploadUpdateWidget);
                upload_progress.BeginInvoke(delegate1, new object[] { showStr, changeState });
            }
            else
            {
                upload_state.Text = showStr;
                // The colour is chosen by exact text, so these strings must stay identical to
                // those workThread passes.
                if (showStr.Equals("导入完成"))
                {
                    upload_state.ForeColor = Color.LimeGreen;
                }
                else if (showStr.Equals("导入失败"))
                {
                    upload_state.ForeColor = Color.Red;
                }
                else
                {
                    upload_state.ForeColor = Color.Black;
                }
                // mFileInfo is read when the queued call runs, so the numbers shown may be newer
                // than when the call was queued.
                upload_progress.Text = mCommu.mFileInfo.curNo.ToString() + "/" + mCommu.mFileInfo.total.ToString();
                progressBar.Minimum = 0;
                // Maximum is set before Value, so Value stays in range, for example 5 against a
                // Maximum of 10.
                progressBar.Maximum = mCommu.mFileInfo.total;
                progressBar.Value = mCommu.mFileInfo.curNo;
                // Only the final call re-enables the controls and marks mFileInfo idle with
                // TYPE_TOTAL.
                if (changeState)
                {
                    changeWidgetState(true);
                    mCommu.mFileInfo.packetType = packetType_en.TYPE_TOTAL;
                }
            }
        }

        // 秒级时间戳转日期字符串,基准时间2016/1/1 00:00:00
        private string getDateString(uint seconds)
        {
            // The inverse of the timestamp built in btn_update_time: 86400 seconds gives the base
            // plus one day at 00:00:00, formatted with a four-digit year.
            DateTime date = new DateTime(2016, 1, 1);
            date = date.AddSeconds(seconds);
            return date.ToString("yyyy/MM/dd HH:mm:ss");
        }

        // 导入数据线程入口
        private void workThread()
        {
            // Pulls one record per frame. Each request carries the frame number wanted next and
            // the total from the previous reply, starting from 0 and 0. The reply's curNo + 1
            // becomes the next request, so the device's echo drives progress: a reply for frame 4
            // of 10 leads to a request for 5, and the loop ends once the record of frame 9 is
            // written. Each record is appended to its sensor's workbook in the import directory.
            bool state;
            int sendLen;
            string[] record = new string[SENSOR_DATA_FIELD_NUM];
            string endStr = "导入完成";
            while (mCommu.mFileInfo.packetType == packetType_en.GET_DATA)
            {
                sendLen = mCommu.COMMU_BuildReqPacket(packetType_en.GET_DATA, mCommu.mFileInfo.curNo, mCommu.mFileInfo.total, 0, null);
                UART_Write(mCommu.mPacketBuf, sendLen);
                state = UART_WaitSem(1000);
                if (state)
                {
                    UART_GetRecvData(ref mCommu.mPacketBuf);
                    packetInfo_st PacketInfo = (packetInfo_st)mCommu.COMMU_BytesToStruct(mCommu.mPacketBuf, typeof(packetInfo_st));
                    mCommu.mFileInfo.curNo = (ushort)(PacketInfo.curNo + 1);
                    mCommu.mFileInfo.total = PacketInfo.total;
                    // A total of 0 means the handheld has no records. curNo is reset so the
                    // progress reads 0/0, and the run still ends with the completion text.
                    if (PacketInfo.total == 0)
                    {
                        mCommu.mFileInfo.curNo = 0;
                        break;
                    }
                    // The payload starts with the 29-byte REC_DATA_ST.
                    REC_DATA_ST recData = (REC_DATA_ST)mCommu.COMMU_BytesToStruct(PacketInfo.data, typeof(REC_DATA_ST));
                    // The serial bytes are decoded with the system default code page and trailing
                    // NULs are removed; the same text names the workbook the record goes to.
                    record[0] = Encoding.Default.GetString(recData.head.sn).Trim('\0');
                    if (!mExcelObj.EXCEL_IsExists(excel_dir.Text + record[0] + ".xlsx"))
                    {
                        mExcelObj.EXCEL_Create(excel_dir.Text + record[0] + ".xlsx", mSensorDataHead);
                    }
                    // The floats are formatted with the current culture.
                    record[1] = recData.F.ToString().Trim('\0');
                    record[2] = recData.M.ToString().Trim('\0');
                    record[3] = recData.W.ToString().Trim('\0');
                    record[4] = mUnitString[recData.head.unit];
                    record[5] = recData.T.ToString().Trim('\0');
                    record[6] = getDateString(recData.time);
                    mExcelObj.EXCEL_Write(excel_dir.Text + record[0] + ".xlsx", record);
                    // The loop stops right after the last record, so the final progress comes from
                    // the closing update below.
                    if (mCommu.mFileInfo.curNo >= mCommu.mFileInfo.total)
                    {
                        break;
                    }
                    uploadUpdateWidget("正在导入...", false);
                }
                else
                {
                    // failCount is never reset on success, so three timeouts anywhere in the run
                    // end it. After a timeout the same frame is requested again, since curNo is
                    // unchanged.
                    mCommu.mFileInfo.failCount++;
                    if (mCommu.mFileInfo.failCount >= 3)
                    {
                        endStr = "导入失败";
                        break;
                    }
                }
            }
            // The closing update re-enables the controls and marks the transfer idle; the last
            // workbook written is then passed to EXCEL_Close.
            uploadUpdateWidget(endStr, true);
            mExcelObj.EXCEL_Close(excel_dir.Text + record[0] + ".xlsx");
        }

        private void btnSelectF0File_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = System.Environment.CurrentDirectory + "\\";
            fileDialog.Filter = "初频文件|*.xlsx";
            fileDialog.RestoreDirectory = true;
            fileDialog.FilterIndex = 1;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                f0_file.Text = fileDialog.FileName;
            }
        }

        private void btnCleanF0_Click(object sender, EventArgs e)
        {
            if (!UART_IsOpen())
            {
                MessageBox.Show("请先打开串口", "提示");
                return;
            }
            if (DialogResult.Yes != MessageBox.Show("确认清空手持机中的初频数据？", "询问", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }
            changeWidgetState(false);
            f0_state.Text = "正在清空...";
            f0_state.ForeColor = Color.Black;
            int length = mCommu.COMMU_BuildReqPacket(packetType_en.CLEAN_SENSOR_F0, 0, 0, 0, null);
            UART_Write(mCommu.mPacketBuf, length);
            if (UART_WaitSem(1000))
            {
                f0_state.Text = "清空成功";
                f0_state.ForeColor = Color.LimeGreen;
            }
            else
            {
                f0_state.Text = "清空失败";
                f0_state.ForeColor = Color.Red;
            }
            changeWidgetState(true);
        }

        private void btnUploadF0_Click(object sender, EventArgs e)
        {
            if (!UART_IsOpen())
            {
                MessageBox.Show("请先打开串口", "提示");
                return;
            }
            if (f0_file.Text.Length == 0)
            {
                MessageBox.Show("请先选择文件", "提示");
                return;
            }
            changeWidgetState(false);
            f0_state.Text = "正在上传...";
            f0_state.ForeColor = Color.Black;
            mCommu.mFileInfo.fileSize = 0;
            mCommu.mFileInfo.curNo = 0;
            mCommu.mFileInfo.total = 0;
            mCommu.mFileInfo.offset = 0;
            mCommu.mFileInfo.failCount = 0;
            // This direction reads F0 entries from the handheld into the chosen file;
            // GET_SENSOR_F0 is the value f0UploadThread's loop tests.
            mCommu.mFileInfo.packetType = packetType_en.GET_SENSOR_F0;
            mF0Thread = new System.Threading.Thread(new System.Threading.ThreadStart(f0UploadThread));
            mF0Thread.IsBackground = true;
            mF0Thread.Start();
        }

        private void btnDownloadF0_Click(object sender, EventArgs e)
        {
            if (!UART_IsOpen())
            {
                MessageBox.Show("请先打开串口", "提示");
                return;
            }
            if (f0_file.Text.Length == 0)
            {
                MessageBox.Show("请先选择文件", "提示");
                return;
            }
            changeWidgetState(false);
            f0_state.Text = "正在下载...";
            f0_state.ForeColor = Color.Black;
            // mFileInfo is not reset here, because f0DownloadThread resets it after reading the
            // file.
            mF0Thread = new System.Threading.Thread(new System.Threading.ThreadStart(f0DownloadThread));
            mF0Thread.IsBackground = true;
            mF0Thread.Start();
        }

        // 更新初频进度显示
        private void f0UpdateWidget(string showStr, bool changeState)
        {
            if (f0_progress.InvokeRequired)
            {
                updateWidgetDelegate delegate1 = new updateWidgetDelegate(f0UpdateWidget);
                f0_progress.BeginInvoke(delegate1, new object[] { showStr, changeState });
            }
            else
            {
                f0_state.Text = showStr;
                // Matching on part of the text covers the completion and failure messages of both
                // the upload and the download threads.
                if (showStr.Contains("完成"))
                {
                    f0_state.ForeColor = Color.LimeGreen;
                }
                else if (showStr.Contains("失败"))
                {
                    f0_state.ForeColor = Color.Red;
                }
                else
                {
                    f0_state.ForeColor = Color.Black;
                }
                f0_progress.Text = mCommu.mFileInfo.curNo.ToString() + "/" + mCommu.mFileInfo.total.ToString();
                progressBar_f0.Minimum = 0;
                progressBar_f0.Maximum = mCommu.mFileInfo.total;
                progressBar_f0.Value = mCommu.mFileInfo.curNo;
                if (changeState)
                {
                    changeWidgetState(true);
                    mCommu.mFileInfo.packetType = packetType_en.TYPE_TOTAL;
                }
            }
        }

        // 上传初频线程入口
        private void f0UploadThread()
        {
            // Walks the frames the same way workThread does, but each reply holds a 12-byte
            // REC_INFO_ST, and every entry goes to the single chosen file.
            bool state;
            int sendLen;
            string[] record = new string[SENSOR_F0_FIELD_NUM];
            string endStr = "上传完成";
            while (mCommu.mFileInfo.packetType == packetType_en.GET_SENSOR_F0)
            {
                sendLen = mCommu.COMMU_BuildReqPacket(mCommu.mFileInfo.packetType, mCommu.mFileInfo.curNo, mCommu.mFileInfo.total, 0, null);
                UART_Write(mCommu.mPacketBuf, sendLen);
                state = UART_WaitSem(1000);
                if (state)
                {
                    UART_GetRecvData(ref mCommu.mPacketBuf);
                    packetInfo_st PacketInfo = (packetInfo_st)mCommu.COMMU_BytesToStruct(mCommu.mPacketBuf, typeof(packetInfo_st));
                    mCommu.mFileInfo.curNo = (ushort)(PacketInfo.curNo + 1);
                    mCommu.mFileInfo.total = PacketInfo.total;
                    if (PacketInfo.total == 0)
                    {
                        mCommu.mFileInfo.curNo = 0;
                        break;
                    }
                    REC_INFO_ST recInfo = (REC_INFO_ST)mCommu.COMMU_BytesToStruct(PacketInfo.data, typeof(REC_INFO_ST));
                    record[0] = Encoding.Default.GetString(recInfo.sn).Trim('\0');
                    // A missing file is created with the two-column header; an existing empty one
                    // gets the header as its first row; otherwise the header is assumed present.
                    if (!mExcelObj.EXCEL_IsExists(f0_file.Text))
                    {
                        mExcelObj.EXCEL_Create(f0_file.Text, mSensorF0Head);
                    }
                    else if (mExcelObj.EXCEL_IsEmpty(f0_file.Text))
                    {
                        mExcelObj.EXCEL_Write(f0_file.Text, mSensorF0Head);
                    }
                    record[1] = recInfo.f0.ToString().Trim('\0');
                    // EXCEL_WriteEx overwrites the row whose serial matches case-insensitively, or
                    // appends a new one, so uploading again replaces F0 values instead of adding
                    // duplicates.
                    mExcelObj.EXCEL_WriteEx(f0_file.Text, record);
                    if (mCommu.mFileInfo.curNo >= mCommu.mFileInfo.total)
                    {
                        break;
                    }
                    f0UpdateWidget("正在上传...", false);
                }
                else
                {
                    mCommu.mFileInfo.failCount++;
                    if (mCommu.mFileInfo.failCount >= 3)
                    {
                        endStr = "上传失败";
                        break;
                    }
                }
            }
            f0UpdateWidget(endStr, true);
        }

        // 下载初频线程入口
        private void f0DownloadThread()
        {
            // Sends each row of the F0 file to the handheld as one SET_SENSOR_F0 frame. The
            // reply's curNo + 1 chooses the next row, and a timeout sends the same row again.
            // EXCEL_Read treats the first row as column names, so every table row is data.
            bool state;
            ushort dataLen;
            int sendLen;
            byte[] dataBuf = new byte[40];
            packetInfo_st PacketInfo;
            REC_INFO_ST recInfo = new REC_INFO_ST();
            DataTable table = mExcelObj.EXCEL_Read(f0_file.Text, mSensorF0Head, null);
            mCommu.mFileInfo.fileSize = 0;
            mCommu.mFileInfo.curNo = 0;
            // An unreadable file gives a total of 0, so the loop below never runs.
            mCommu.mFileInfo.total = (ushort)(null == table ? 0 : table.Rows.Count);
            mCommu.mFileInfo.offset = 0;
            mCommu.mFileInfo.failCount = 0;
            mCommu.mFileInfo.packetType = packetType_en.SET_SENSOR_F0;
            recInfo.sn = new byte[8];
            string endStr = (null == table) ? "下载失败" : "下载完成";   // 读不出初频文件时为失败
            while (mCommu.mFileInfo.packetType == packetType_en.SET_SENSOR_F0 && mCommu.mFileInfo.curNo < mCommu.mFileInfo.total)
            {
                // The serial is fitted into 8 bytes: the buffer is cleared first, so shorter text
                // is padded with zeros at the end and longer text is cut. For example, "AB12"
                // becomes 41 42 31 32 00 00 00 00.
                byte[] sn = Encoding.Default.GetBytes(table.Rows[mCommu.mFileInfo.curNo][0].ToString());
                Array.Clear(recInfo.sn, 0, recInfo.sn.Length);
                Array.Copy(sn, recInfo.sn, Math.Min(sn.Length, recInfo.sn.Length));
                // The F0 cell is parsed with the current culture; a non-numeric value stops the
                // run with the failure text.
                if (!float.TryParse(table.Rows[mCommu.mFileInfo.curNo][1].ToString(), out recInfo.f0))
                {
                    endStr = "下载失败";
                    break;
                }
                // dataLen is 12, so each frame is 8 + 12 + 2 = 22 bytes.
                dataLen = (ushort)mCommu.COMMU_StructToBytes(recInfo, ref dataBuf);
                sendLen = mCommu.COMMU_BuildReqPacket(mCommu.mFileInfo.packetType, mCommu.mFileInfo.curNo, mCommu.mFileInfo.total, dataLen, dataBuf);
                UART_Write(mCommu.mPacketBuf, sendLen);
                state = UART_WaitSem(1000);
                if (state)
                {
                    UART_GetRecvData(ref mCommu.mPacketBuf);
                    PacketInfo = (packetInfo_st)mCommu.COMMU_BytesToStruct(mCommu.mPacketBuf, typeof(packetInfo_st));
                    // The row sent next is the device's echoed frame number plus one.
                    mCommu.mFileInfo.curNo = (ushort)(PacketInfo.curNo + 1);
                    if (mCommu.mFileInfo.curNo >= mCommu.mFileInfo.total)
                    {
                        break;
                    }
                    f0UpdateWidget("正在下载...", false);
                }
                else
                {
                    mCommu.mFileInfo.failCount++;
                    if (mCommu.mFileInfo.failCount >= 3)
                    {
                        endStr = "下载失败";
                        break;
                    }
                }
            }
            f0UpdateWidget(endStr, true);
        }

    }
}
