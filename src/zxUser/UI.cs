/*
 * Designer-built layout of the Main form. It creates the controls and wires each button and event
 * to its handler in the other Main files. serialPort1 is set to 19200 baud with 512-byte buffers
 * and 50 ms read and write timeouts, and its DataReceived event is hooked up;
 * ReceivedBytesThreshold is set to 10 only outside Mono. timerCheckVer starts enabled with a 1000
 * ms interval and drives the version check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace zxUser
{
    public partial class Main : Form
    {
        /// <summary>
        /// components owns serialPort1 and timerCheckVer, because both were created with it as
        /// their container, so disposing it releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.timerCheckVer = new System.Windows.Forms.Timer(this.components);
            this.comNo = new System.Windows.Forms.ComboBox();
            this.btnComRefresh = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnComOpen = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.excel_dir = new System.Windows.Forms.TextBox();
            this.btn_select_dir = new System.Windows.Forms.Button();
            this.btn_upload = new System.Windows.Forms.Button();
            this.btn_open_file = new System.Windows.Forms.Button();
            this.btn_select_file = new System.Windows.Forms.Button();
            this.excel_path = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btn_open_curve = new System.Windows.Forms.Button();
            this.btn_update_time = new System.Windows.Forms.Button();
            this.btn_clean = new System.Windows.Forms.Button();
            this.upload_state = new System.Windows.Forms.Label();
            this.upload_progress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.f0_state = new System.Windows.Forms.Label();
            this.btnCleanF0 = new System.Windows.Forms.Button();
            this.btnDownloadF0 = new System.Windows.Forms.Button();
            this.progressBar_f0 = new System.Windows.Forms.ProgressBar();
            this.f0_progress = new System.Windows.Forms.Label();
            this.btnUploadF0 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.f0_file = new System.Windows.Forms.TextBox();
            this.btnSelectF0File = new System.Windows.Forms.Button();
            this.btn_help = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.processPercent = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.btnSelect = new System.Windows.Forms.Button();
            this.softFilePath = new System.Windows.Forms.TextBox();
            this.btnWrite = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // serialPort1
            // 
            this.serialPort1.BaudRate = 19200;
            this.serialPort1.ReadBufferSize = 512;
            this.serialPort1.ReadTimeout = 50;
            if (Type.GetType("Mono.Runtime") == null)    // Mono 未实现该属性
            {
                this.serialPort1.ReceivedBytesThreshold = 10;
            }
            this.serialPort1.WriteBufferSize = 512;
            this.serialPort1.WriteTimeout = 50;
            this.serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
            // 
            // timerCheckVer
            // 
            this.timerCheckVer.Enabled = true;
            this.timerCheckVer.Interval = 1000;
            this.timerCheckVer.Tick += new System.EventHandler(this.timerCheckVer_Tick);
            // 
            // comNo
            // 
            this.comNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comNo.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comNo.FormattingEnabled = true;
            this.comNo.Location = new System.Drawing.Point(270, 474);
            this.comNo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comNo.Name = "comNo";
            this.comNo.Size = new System.Drawing.Size(75, 28);
            this.comNo.TabIndex = 42;
            // 
            // btnComRefresh
            // 
            this.btnComRefresh.BackColor = System.Drawing.Color.Transparent;
            this.btnComRefresh.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnComRefresh.ForeColor = System.Drawing.Color.Black;
            this.btnComRefresh.Location = new System.Drawing.Point(443, 471);
            this.btnComRefresh.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnComRefresh.Name = "btnComRefresh";
            this.btnComRefresh.Size = new System.Drawing.Size(79, 33);
            this.btnComRefresh.TabIndex = 43;
            this.btnComRefresh.Text = "刷新串口";
            this.btnComRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnComRefresh.UseVisualStyleBackColor = false;
            this.btnComRefresh.Click += new System.EventHandler(this.btnComRefresh_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(216, 477);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 20);
            this.label1.TabIndex = 44;
            this.label1.Text = "串口:";
            // 
            // btnComOpen
            // 
            this.btnComOpen.BackColor = System.Drawing.Color.Transparent;
            this.btnComOpen.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnComOpen.ForeColor = System.Drawing.Color.Black;
            this.btnComOpen.Location = new System.Drawing.Point(356, 471);
            this.btnComOpen.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnComOpen.Name = "btnComOpen";
            this.btnComOpen.Size = new System.Drawing.Size(79, 33);
            this.btnComOpen.TabIndex = 45;
            this.btnComOpen.Text = "打开串口";
            this.btnComOpen.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnComOpen.UseVisualStyleBackColor = false;
            this.btnComOpen.Click += new System.EventHandler(this.btnComOpen_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 20);
            this.label2.TabIndex = 46;
            this.label2.Text = "导入目录:";
            // 
            // excel_dir
            // 
            this.excel_dir.Location = new System.Drawing.Point(93, 9);
            this.excel_dir.Name = "excel_dir";
            this.excel_dir.Size = new System.Drawing.Size(324, 26);
            this.excel_dir.TabIndex = 47;
            // 
            // btn_select_dir
            // 
            this.btn_select_dir.Location = new System.Drawing.Point(423, 8);
            this.btn_select_dir.Name = "btn_select_dir";
            this.btn_select_dir.Size = new System.Drawing.Size(75, 28);
            this.btn_select_dir.TabIndex = 48;
            this.btn_select_dir.Text = "选择目录";
            this.btn_select_dir.UseVisualStyleBackColor = true;
            this.btn_select_dir.Click += new System.EventHandler(this.btn_select_dir_Click);
            // 
            // btn_upload
            // 
            this.btn_upload.Location = new System.Drawing.Point(423, 69);
            this.btn_upload.Name = "btn_upload";
            this.btn_upload.Size = new System.Drawing.Size(75, 28);
            this.btn_upload.TabIndex = 49;
            this.btn_upload.Text = "导入";
            this.btn_upload.UseVisualStyleBackColor = true;
            this.btn_upload.Click += new System.EventHandler(this.btn_upload_Click);
            // 
            // btn_open_file
            // 
            this.btn_open_file.Location = new System.Drawing.Point(143, 186);
            this.btn_open_file.Name = "btn_open_file";
            this.btn_open_file.Size = new System.Drawing.Size(75, 28);
            this.btn_open_file.TabIndex = 53;
            this.btn_open_file.Text = "查看文件";
            this.btn_open_file.UseVisualStyleBackColor = true;
            this.btn_open_file.Click += new System.EventHandler(this.btn_open_file_Click);
            // 
            // btn_select_file
            // 
            this.btn_select_file.Location = new System.Drawing.Point(423, 152);
            this.btn_select_file.Name = "btn_select_file";
            this.btn_select_file.Size = new System.Drawing.Size(75, 28);
            this.btn_select_file.TabIndex = 52;
            this.btn_select_file.Text = "选择文件";
            this.btn_select_file.UseVisualStyleBackColor = true;
            this.btn_select_file.Click += new System.EventHandler(this.btn_select_file_Click);
            // 
            // excel_path
            // 
            this.excel_path.Location = new System.Drawing.Point(95, 153);
            this.excel_path.Name = "excel_path";
            this.excel_path.Size = new System.Drawing.Size(322, 26);
            this.excel_path.TabIndex = 51;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 156);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(68, 20);
            this.label3.TabIndex = 50;
            this.label3.Text = "数据文件:";
            // 
            // btn_open_curve
            // 
            this.btn_open_curve.Location = new System.Drawing.Point(295, 186);
            this.btn_open_curve.Name = "btn_open_curve";
            this.btn_open_curve.Size = new System.Drawing.Size(75, 28);
            this.btn_open_curve.TabIndex = 54;
            this.btn_open_curve.Text = "查看曲线";
            this.btn_open_curve.UseVisualStyleBackColor = true;
            this.btn_open_curve.Click += new System.EventHandler(this.btn_open_curve_Click);
            // 
            // btn_update_time
            // 
            this.btn_update_time.Location = new System.Drawing.Point(104, 471);
            this.btn_update_time.Name = "btn_update_time";
            this.btn_update_time.Size = new System.Drawing.Size(79, 33);
            this.btn_update_time.TabIndex = 66;
            this.btn_update_time.Text = "同步时间";
            this.btn_update_time.UseVisualStyleBackColor = true;
            this.btn_update_time.Click += new System.EventHandler(this.btn_update_time_Click);
            // 
            // btn_clean
            // 
            this.btn_clean.Location = new System.Drawing.Point(423, 111);
            this.btn_clean.Name = "btn_clean";
            this.btn_clean.Size = new System.Drawing.Size(75, 28);
            this.btn_clean.TabIndex = 57;
            this.btn_clean.Text = "清空记录";
            this.btn_clean.UseVisualStyleBackColor = true;
            this.btn_clean.Click += new System.EventHandler(this.btn_clean_Click);
            // 
            // upload_state
            // 
            this.upload_state.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.upload_state.Location = new System.Drawing.Point(191, 106);
            this.upload_state.Name = "upload_state";
            this.upload_state.Size = new System.Drawing.Size(135, 31);
            this.upload_state.TabIndex = 56;
            this.upload_state.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // upload_progress
            // 
            this.upload_progress.Location = new System.Drawing.Point(139, 48);
            this.upload_progress.Name = "upload_progress";
            this.upload_progress.Size = new System.Drawing.Size(231, 20);
            this.upload_progress.TabIndex = 55;
            this.upload_progress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(95, 71);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(322, 23);
            this.progressBar.TabIndex = 67;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.pictureBox1.Location = new System.Drawing.Point(0, 296);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(543, 1);
            this.pictureBox1.TabIndex = 68;
            this.pictureBox1.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.f0_state);
            this.groupBox1.Controls.Add(this.btnCleanF0);
            this.groupBox1.Controls.Add(this.btnDownloadF0);
            this.groupBox1.Controls.Add(this.progressBar_f0);
            this.groupBox1.Controls.Add(this.f0_progress);
            this.groupBox1.Controls.Add(this.btnUploadF0);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.f0_file);
            this.groupBox1.Controls.Add(this.btnSelectF0File);
            this.groupBox1.Location = new System.Drawing.Point(12, 303);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(518, 160);
            this.groupBox1.TabIndex = 69;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "传感器初频";
            // 
            // f0_state
            // 
            this.f0_state.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.f0_state.Location = new System.Drawing.Point(189, 57);
            this.f0_state.Name = "f0_state";
            this.f0_state.Size = new System.Drawing.Size(135, 31);
            this.f0_state.TabIndex = 74;
            this.f0_state.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnCleanF0
            // 
            this.btnCleanF0.Location = new System.Drawing.Point(424, 125);
            this.btnCleanF0.Name = "btnCleanF0";
            this.btnCleanF0.Size = new System.Drawing.Size(75, 28);
            this.btnCleanF0.TabIndex = 73;
            this.btnCleanF0.Text = "清空初频";
            this.btnCleanF0.UseVisualStyleBackColor = true;
            this.btnCleanF0.Click += new System.EventHandler(this.btnCleanF0_Click);
            // 
            // btnDownloadF0
            // 
            this.btnDownloadF0.Location = new System.Drawing.Point(283, 125);
            this.btnDownloadF0.Name = "btnDownloadF0";
            this.btnDownloadF0.Size = new System.Drawing.Size(103, 28);
            this.btnDownloadF0.TabIndex = 72;
            this.btnDownloadF0.Text = "下载到手持机";
            this.btnDownloadF0.UseVisualStyleBackColor = true;
            this.btnDownloadF0.Click += new System.EventHandler(this.btnDownloadF0_Click);
            // 
            // progressBar_f0
            // 
            this.progressBar_f0.Location = new System.Drawing.Point(126, 93);
            this.progressBar_f0.Name = "progressBar_f0";
            this.progressBar_f0.Size = new System.Drawing.Size(292, 23);
            this.progressBar_f0.TabIndex = 71;
            // 
            // f0_progress
            // 
            this.f0_progress.Location = new System.Drawing.Point(6, 93);
            this.f0_progress.Name = "f0_progress";
            this.f0_progress.Size = new System.Drawing.Size(114, 20);
            this.f0_progress.TabIndex = 69;
            this.f0_progress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnUploadF0
            // 
            this.btnUploadF0.Location = new System.Drawing.Point(126, 125);
            this.btnUploadF0.Name = "btnUploadF0";
            this.btnUploadF0.Size = new System.Drawing.Size(103, 28);
            this.btnUploadF0.TabIndex = 68;
            this.btnUploadF0.Text = "上传到电脑";
            this.btnUploadF0.UseVisualStyleBackColor = true;
            this.btnUploadF0.Click += new System.EventHandler(this.btnUploadF0_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 20);
            this.label4.TabIndex = 49;
            this.label4.Text = "初频文件:";
            // 
            // f0_file
            // 
            this.f0_file.Location = new System.Drawing.Point(94, 25);
            this.f0_file.Name = "f0_file";
            this.f0_file.Size = new System.Drawing.Size(324, 26);
            this.f0_file.TabIndex = 50;
            // 
            // btnSelectF0File
            // 
            this.btnSelectF0File.Location = new System.Drawing.Point(424, 24);
            this.btnSelectF0File.Name = "btnSelectF0File";
            this.btnSelectF0File.Size = new System.Drawing.Size(75, 28);
            this.btnSelectF0File.TabIndex = 51;
            this.btnSelectF0File.Text = "选择文件";
            this.btnSelectF0File.UseVisualStyleBackColor = true;
            this.btnSelectF0File.Click += new System.EventHandler(this.btnSelectF0File_Click);
            // 
            // btn_help
            // 
            this.btn_help.Location = new System.Drawing.Point(12, 471);
            this.btn_help.Name = "btn_help";
            this.btn_help.Size = new System.Drawing.Size(79, 33);
            this.btn_help.TabIndex = 70;
            this.btn_help.Text = "使用说明";
            this.btn_help.UseVisualStyleBackColor = true;
            this.btn_help.Click += new System.EventHandler(this.btn_help_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.pictureBox2.Location = new System.Drawing.Point(0, 219);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(543, 1);
            this.pictureBox2.TabIndex = 71;
            this.pictureBox2.TabStop = false;
            // 
            // processPercent
            // 
            this.processPercent.BackColor = System.Drawing.Color.Transparent;
            this.processPercent.Location = new System.Drawing.Point(349, 229);
            this.processPercent.Name = "processPercent";
            this.processPercent.Size = new System.Drawing.Size(153, 19);
            this.processPercent.TabIndex = 76;
            this.processPercent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(31, 227);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(311, 23);
            this.progressBar1.TabIndex = 75;
            // 
            // btnSelect
            // 
            this.btnSelect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSelect.ForeColor = System.Drawing.Color.Black;
            this.btnSelect.Location = new System.Drawing.Point(349, 264);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 28);
            this.btnSelect.TabIndex = 74;
            this.btnSelect.Text = "选择程序";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // softFilePath
            // 
            this.softFilePath.Location = new System.Drawing.Point(31, 265);
            this.softFilePath.MaxLength = 20;
            this.softFilePath.Name = "softFilePath";
            this.softFilePath.ShortcutsEnabled = false;
            this.softFilePath.Size = new System.Drawing.Size(311, 26);
            this.softFilePath.TabIndex = 73;
            // 
            // btnWrite
            // 
            this.btnWrite.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnWrite.ForeColor = System.Drawing.Color.Black;
            this.btnWrite.Location = new System.Drawing.Point(436, 264);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(75, 28);
            this.btnWrite.TabIndex = 72;
            this.btnWrite.Text = "写入";
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 235);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(17, 48);
            this.label5.TabIndex = 77;
            this.label5.Text = "升级";
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(542, 510);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.processPercent);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.softFilePath);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.btn_help);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.excel_path);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btn_clean);
            this.Controls.Add(this.btn_select_file);
            this.Controls.Add(this.btn_open_file);
            this.Controls.Add(this.upload_state);
            this.Controls.Add(this.btn_open_curve);
            this.Controls.Add(this.btn_update_time);
            this.Controls.Add(this.upload_progress);
            this.Controls.Add(this.btnComOpen);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.excel_dir);
            this.Controls.Add(this.comNo);
            this.Controls.Add(this.btn_select_dir);
            this.Controls.Add(this.btnComRefresh);
            this.Controls.Add(this.btn_upload);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.IO.Ports.SerialPort serialPort1;
        /// <summary>
        /// Holds whichever F0 upload or download thread was started most recently.
        /// </summary>
        public System.Threading.Thread mF0Thread;
        private System.Windows.Forms.Timer timerCheckVer;
        private System.Windows.Forms.ComboBox comNo;
        private System.Windows.Forms.Button btnComRefresh;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.Button btnComOpen;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox excel_dir;
        private System.Windows.Forms.Button btn_select_dir;
        private System.Windows.Forms.Button btn_upload;
        private System.Windows.Forms.Button btn_open_file;
        private System.Windows.Forms.Button btn_select_file;
        private System.Windows.Forms.TextBox excel_path;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btn_open_curve;
        private System.Windows.Forms.Button btn_update_time;
        private System.Windows.Forms.Label upload_progress;
        private System.Windows.Forms.Label upload_state;
        private System.Windows.Forms.Button btn_clean;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox f0_file;
        private System.Windows.Forms.Button btnSelectF0File;
        private System.Windows.Forms.Button btnDownloadF0;
        private System.Windows.Forms.ProgressBar progressBar_f0;
        private System.Windows.Forms.Label f0_progress;
        private System.Windows.Forms.Button btnUploadF0;
        private System.Windows.Forms.Button btnCleanF0;
        private System.Windows.Forms.Label f0_state;
        private System.Windows.Forms.Button btn_help;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label processPercent;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.TextBox softFilePath;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Label label5;
    }
}
