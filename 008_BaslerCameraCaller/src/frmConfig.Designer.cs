namespace BaslerCameraCaller
{
    partial class frmConfig
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblPixFmt = new System.Windows.Forms.Label();
            this.cmbPixFmt = new System.Windows.Forms.ComboBox();
            this.grpWB = new System.Windows.Forms.GroupBox();
            this.cmbWBMode = new System.Windows.Forms.ComboBox();
            this.lblWB = new System.Windows.Forms.Label();
            this.nudWBR = new System.Windows.Forms.NumericUpDown();
            this.nudWBG = new System.Windows.Forms.NumericUpDown();
            this.nudWBB = new System.Windows.Forms.NumericUpDown();
            this.lblGamma = new System.Windows.Forms.Label();
            this.nudGamma = new System.Windows.Forms.NumericUpDown();
            this.lblExposure = new System.Windows.Forms.Label();
            this.nudExposure = new System.Windows.Forms.NumericUpDown();
            this.lblGain = new System.Windows.Forms.Label();
            this.nudGain = new System.Windows.Forms.NumericUpDown();
            this.grpTrigger = new System.Windows.Forms.GroupBox();
            this.chkTrigger = new System.Windows.Forms.CheckBox();
            this.cmbTriggerSource = new System.Windows.Forms.ComboBox();
            this.lblDelay = new System.Windows.Forms.Label();
            this.nudDelay = new System.Windows.Forms.NumericUpDown();
            this.btnSoftTrigger = new System.Windows.Forms.Button();
            this.chkFlipH = new System.Windows.Forms.CheckBox();
            this.chkFlipV = new System.Windows.Forms.CheckBox();
            this.grpROI = new System.Windows.Forms.GroupBox();
            this.edtROI = new System.Windows.Forms.TextBox();
            this.btnROI = new System.Windows.Forms.Button();
            this.btnDelROI = new System.Windows.Forms.Button();
            this.grpRectify = new System.Windows.Forms.GroupBox();
            this.btnRectify = new System.Windows.Forms.Button();
            this.btnDelRectify = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pbView = new System.Windows.Forms.PictureBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.grpWB.SuspendLayout();
            this.grpTrigger.SuspendLayout();
            this.grpROI.SuspendLayout();
            this.grpRectify.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPixFmt
            // 
            this.lblPixFmt.AutoSize = true;
            this.lblPixFmt.Location = new System.Drawing.Point(12, 15);
            this.lblPixFmt.Name = "lblPixFmt";
            this.lblPixFmt.TabIndex = 0;
            this.lblPixFmt.Text = "像素格式";
            // 
            // cmbPixFmt
            // 
            this.cmbPixFmt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPixFmt.Location = new System.Drawing.Point(80, 12);
            this.cmbPixFmt.Name = "cmbPixFmt";
            this.cmbPixFmt.Size = new System.Drawing.Size(162, 20);
            this.cmbPixFmt.TabIndex = 1;
            this.cmbPixFmt.SelectedIndexChanged += new System.EventHandler(this.cmbPixFmt_SelectedIndexChanged);
            // 
            // grpWB
            // 
            this.grpWB.Controls.Add(this.cmbWBMode);
            this.grpWB.Controls.Add(this.lblWB);
            this.grpWB.Controls.Add(this.nudWBR);
            this.grpWB.Controls.Add(this.nudWBG);
            this.grpWB.Controls.Add(this.nudWBB);
            this.grpWB.Location = new System.Drawing.Point(12, 40);
            this.grpWB.Name = "grpWB";
            this.grpWB.Size = new System.Drawing.Size(230, 80);
            this.grpWB.TabIndex = 2;
            this.grpWB.Text = "白平衡";
            // 
            // cmbWBMode
            // 
            this.cmbWBMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWBMode.Location = new System.Drawing.Point(8, 20);
            this.cmbWBMode.Name = "cmbWBMode";
            this.cmbWBMode.Size = new System.Drawing.Size(214, 20);
            this.cmbWBMode.TabIndex = 0;
            this.cmbWBMode.SelectedIndexChanged += new System.EventHandler(this.paramChanged);
            // 
            // lblWB
            // 
            this.lblWB.AutoSize = true;
            this.lblWB.Location = new System.Drawing.Point(8, 52);
            this.lblWB.Name = "lblWB";
            this.lblWB.TabIndex = 1;
            this.lblWB.Text = "R/G/B";
            // 
            // nudWBR
            // 
            this.nudWBR.DecimalPlaces = 2;
            this.nudWBR.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nudWBR.Location = new System.Drawing.Point(48, 49);
            this.nudWBR.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudWBR.Name = "nudWBR";
            this.nudWBR.Size = new System.Drawing.Size(56, 21);
            this.nudWBR.TabIndex = 2;
            this.nudWBR.ValueChanged += new System.EventHandler(this.paramChanged);
            // 
            // nudWBG
            // 
            this.nudWBG.DecimalPlaces = 2;
            this.nudWBG.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nudWBG.Location = new System.Drawing.Point(107, 49);
            this.nudWBG.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudWBG.Name = "nudWBG";
            this.nudWBG.Size = new System.Drawing.Size(56, 21);
            this.nudWBG.TabIndex = 3;
            this.nudWBG.ValueChanged += new System.EventHandler(this.paramChanged);
            // 
            // nudWBB
            // 
            this.nudWBB.DecimalPlaces = 2;
            this.nudWBB.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nudWBB.Location = new System.Drawing.Point(166, 49);
            this.nudWBB.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudWBB.Name = "nudWBB";
            this.nudWBB.Size = new System.Drawing.Size(56, 21);
            this.nudWBB.TabIndex = 4;
            this.nudWBB.ValueChanged += new System.EventHandler(this.paramChanged);
            // 
            // lblGamma
            // 
            this.lblGamma.AutoSize = true;
            this.lblGamma.Location = new System.Drawing.Point(12, 133);
            this.lblGamma.Name = "lblGamma";
            this.lblGamma.TabIndex = 3;
            this.lblGamma.Text = "Gamma";
            // 
            // nudGamma
            // 
            this.nudGamma.DecimalPlaces = 2;
            this.nudGamma.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nudGamma.Location = new System.Drawing.Point(100, 130);
            this.nudGamma.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
            this.nudGamma.Name = "nudGamma";
            this.nudGamma.Size = new System.Drawing.Size(142, 21);
            this.nudGamma.TabIndex = 4;
            this.nudGamma.ValueChanged += new System.EventHandler(this.paramChanged);
            // 
            // lblExposure
            // 
            this.lblExposure.AutoSize = true;
            this.lblExposure.Location = new System.Drawing.Point(12, 161);
            this.lblExposure.Name = "lblExposure";
            this.lblExposure.TabIndex = 5;
            this.lblExposure.Text = "曝光(us)";
            // 
            // nudExposure
            // 
            this.nudExposure.Increment = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudExposure.Location = new System.Drawing.Point(100, 158);
            this.nudExposure.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.nudExposure.Name = "nudExposure";
            this.nudExposure.Size = new System.Drawing.Size(142, 21);
            this.nudExposure.TabIndex = 6;
            this.nudExposure.ValueChanged += new System.EventHandler(this.paramChanged);
            // 
            // lblGain
            // 
            this.lblGain.AutoSize = true;
            this.lblGain.Location = new System.Drawing.Point(12, 189);
            this.lblGain.Name = "lblGain";
            this.lblGain.TabIndex = 7;
            this.lblGain.Text = "增益";
            // 
            // nudGain
            // 
            this.nudGain.DecimalPlaces = 1;
            this.nudGain.Location = new System.Drawing.Point(100, 186);
            this.nudGain.Name = "nudGain";
            this.nudGain.Size = new System.Drawing.Size(142, 21);
            this.nudGain.TabIndex = 8;
            this.nudGain.ValueChanged += new System.EventHandler(this.paramChanged);
            // 
            // grpTrigger
            // 
            this.grpTrigger.Controls.Add(this.chkTrigger);
            this.grpTrigger.Controls.Add(this.cmbTriggerSource);
            this.grpTrigger.Controls.Add(this.lblDelay);
            this.grpTrigger.Controls.Add(this.nudDelay);
            this.grpTrigger.Controls.Add(this.btnSoftTrigger);
            this.grpTrigger.Location = new System.Drawing.Point(12, 214);
            this.grpTrigger.Name = "grpTrigger";
            this.grpTrigger.Size = new System.Drawing.Size(230, 80);
            this.grpTrigger.TabIndex = 9;
            this.grpTrigger.Text = "触发";
            // 
            // chkTrigger
            // 
            this.chkTrigger.AutoSize = true;
            this.chkTrigger.Location = new System.Drawing.Point(8, 22);
            this.chkTrigger.Name = "chkTrigger";
            this.chkTrigger.TabIndex = 0;
            this.chkTrigger.Text = "触发开";
            this.chkTrigger.CheckedChanged += new System.EventHandler(this.paramChanged);
            // 
            // cmbTriggerSource
            // 
            this.cmbTriggerSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTriggerSource.Location = new System.Drawing.Point(90, 20);
            this.cmbTriggerSource.Name = "cmbTriggerSource";
            this.cmbTriggerSource.Size = new System.Drawing.Size(132, 20);
            this.cmbTriggerSource.TabIndex = 1;
            this.cmbTriggerSource.SelectedIndexChanged += new System.EventHandler(this.paramChanged);
            // 
            // lblDelay
            // 
            this.lblDelay.AutoSize = true;
            this.lblDelay.Location = new System.Drawing.Point(8, 52);
            this.lblDelay.Name = "lblDelay";
            this.lblDelay.TabIndex = 2;
            this.lblDelay.Text = "延迟(us)";
            // 
            // nudDelay
            // 
            this.nudDelay.Location = new System.Drawing.Point(66, 49);
            this.nudDelay.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.nudDelay.Name = "nudDelay";
            this.nudDelay.Size = new System.Drawing.Size(84, 21);
            this.nudDelay.TabIndex = 3;
            this.nudDelay.ValueChanged += new System.EventHandler(this.paramChanged);
            // 
            // btnSoftTrigger
            // 
            this.btnSoftTrigger.Location = new System.Drawing.Point(156, 47);
            this.btnSoftTrigger.Name = "btnSoftTrigger";
            this.btnSoftTrigger.Size = new System.Drawing.Size(66, 23);
            this.btnSoftTrigger.TabIndex = 4;
            this.btnSoftTrigger.Text = "软触发";
            this.btnSoftTrigger.Click += new System.EventHandler(this.btnSoftTrigger_Click);
            // 
            // chkFlipH
            // 
            this.chkFlipH.AutoSize = true;
            this.chkFlipH.Location = new System.Drawing.Point(12, 302);
            this.chkFlipH.Name = "chkFlipH";
            this.chkFlipH.TabIndex = 10;
            this.chkFlipH.Text = "水平翻转";
            this.chkFlipH.CheckedChanged += new System.EventHandler(this.paramChanged);
            // 
            // chkFlipV
            // 
            this.chkFlipV.AutoSize = true;
            this.chkFlipV.Location = new System.Drawing.Point(120, 302);
            this.chkFlipV.Name = "chkFlipV";
            this.chkFlipV.TabIndex = 11;
            this.chkFlipV.Text = "垂直翻转";
            this.chkFlipV.CheckedChanged += new System.EventHandler(this.paramChanged);
            // 
            // grpROI
            // 
            this.grpROI.Controls.Add(this.edtROI);
            this.grpROI.Controls.Add(this.btnROI);
            this.grpROI.Controls.Add(this.btnDelROI);
            this.grpROI.Location = new System.Drawing.Point(12, 328);
            this.grpROI.Name = "grpROI";
            this.grpROI.Size = new System.Drawing.Size(230, 52);
            this.grpROI.TabIndex = 12;
            this.grpROI.Text = "ROI";
            // 
            // edtROI
            // 
            this.edtROI.Location = new System.Drawing.Point(8, 20);
            this.edtROI.Name = "edtROI";
            this.edtROI.ReadOnly = true;
            this.edtROI.Size = new System.Drawing.Size(120, 21);
            this.edtROI.TabIndex = 0;
            // 
            // btnROI
            // 
            this.btnROI.Location = new System.Drawing.Point(132, 19);
            this.btnROI.Name = "btnROI";
            this.btnROI.Size = new System.Drawing.Size(44, 23);
            this.btnROI.TabIndex = 1;
            this.btnROI.Text = "设置";
            this.btnROI.Click += new System.EventHandler(this.btnROI_Click);
            // 
            // btnDelROI
            // 
            this.btnDelROI.Location = new System.Drawing.Point(178, 19);
            this.btnDelROI.Name = "btnDelROI";
            this.btnDelROI.Size = new System.Drawing.Size(44, 23);
            this.btnDelROI.TabIndex = 2;
            this.btnDelROI.Text = "删除";
            this.btnDelROI.Click += new System.EventHandler(this.btnDelROI_Click);
            // 
            // grpRectify
            // 
            this.grpRectify.Controls.Add(this.btnRectify);
            this.grpRectify.Controls.Add(this.btnDelRectify);
            this.grpRectify.Location = new System.Drawing.Point(12, 386);
            this.grpRectify.Name = "grpRectify";
            this.grpRectify.Size = new System.Drawing.Size(230, 52);
            this.grpRectify.TabIndex = 13;
            this.grpRectify.Text = "畸变纠正";
            // 
            // btnRectify
            // 
            this.btnRectify.Location = new System.Drawing.Point(8, 19);
            this.btnRectify.Name = "btnRectify";
            this.btnRectify.Size = new System.Drawing.Size(100, 23);
            this.btnRectify.TabIndex = 0;
            this.btnRectify.Text = "设  置";
            this.btnRectify.Click += new System.EventHandler(this.btnRectify_Click);
            // 
            // btnDelRectify
            // 
            this.btnDelRectify.Location = new System.Drawing.Point(122, 19);
            this.btnDelRectify.Name = "btnDelRectify";
            this.btnDelRectify.Size = new System.Drawing.Size(100, 23);
            this.btnDelRectify.TabIndex = 1;
            this.btnDelRectify.Text = "删  除";
            this.btnDelRectify.Click += new System.EventHandler(this.btnDelRectify_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(12, 456);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 32);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "确  定";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(142, 456);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 32);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "取  消";
            // 
            // pbView
            // 
            this.pbView.BackColor = System.Drawing.Color.Black;
            this.pbView.Location = new System.Drawing.Point(254, 12);
            this.pbView.Name = "pbView";
            this.pbView.Size = new System.Drawing.Size(640, 480);
            this.pbView.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbView.TabIndex = 16;
            // 
            // timer
            // 
            this.timer.Interval = 50;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // frmConfig
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(906, 504);
            this.Controls.Add(this.pbView);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpRectify);
            this.Controls.Add(this.grpROI);
            this.Controls.Add(this.chkFlipV);
            this.Controls.Add(this.chkFlipH);
            this.Controls.Add(this.grpTrigger);
            this.Controls.Add(this.nudGain);
            this.Controls.Add(this.lblGain);
            this.Controls.Add(this.nudExposure);
            this.Controls.Add(this.lblExposure);
            this.Controls.Add(this.nudGamma);
            this.Controls.Add(this.lblGamma);
            this.Controls.Add(this.grpWB);
            this.Controls.Add(this.cmbPixFmt);
            this.Controls.Add(this.lblPixFmt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Basler 相机配置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmConfig_FormClosing);
            this.grpWB.ResumeLayout(false);
            this.grpWB.PerformLayout();
            this.grpTrigger.ResumeLayout(false);
            this.grpTrigger.PerformLayout();
            this.grpROI.ResumeLayout(false);
            this.grpROI.PerformLayout();
            this.grpRectify.ResumeLayout(false);
            this.grpRectify.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblPixFmt;
        private System.Windows.Forms.ComboBox cmbPixFmt;
        private System.Windows.Forms.GroupBox grpWB;
        private System.Windows.Forms.ComboBox cmbWBMode;
        private System.Windows.Forms.Label lblWB;
        private System.Windows.Forms.NumericUpDown nudWBR;
        private System.Windows.Forms.NumericUpDown nudWBG;
        private System.Windows.Forms.NumericUpDown nudWBB;
        private System.Windows.Forms.Label lblGamma;
        private System.Windows.Forms.NumericUpDown nudGamma;
        private System.Windows.Forms.Label lblExposure;
        private System.Windows.Forms.NumericUpDown nudExposure;
        private System.Windows.Forms.Label lblGain;
        private System.Windows.Forms.NumericUpDown nudGain;
        private System.Windows.Forms.GroupBox grpTrigger;
        private System.Windows.Forms.CheckBox chkTrigger;
        private System.Windows.Forms.ComboBox cmbTriggerSource;
        private System.Windows.Forms.Label lblDelay;
        private System.Windows.Forms.NumericUpDown nudDelay;
        private System.Windows.Forms.Button btnSoftTrigger;
        private System.Windows.Forms.CheckBox chkFlipH;
        private System.Windows.Forms.CheckBox chkFlipV;
        private System.Windows.Forms.GroupBox grpROI;
        private System.Windows.Forms.TextBox edtROI;
        private System.Windows.Forms.Button btnROI;
        private System.Windows.Forms.Button btnDelROI;
        private System.Windows.Forms.GroupBox grpRectify;
        private System.Windows.Forms.Button btnRectify;
        private System.Windows.Forms.Button btnDelRectify;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PictureBox pbView;
        private System.Windows.Forms.Timer timer;
    }
}
