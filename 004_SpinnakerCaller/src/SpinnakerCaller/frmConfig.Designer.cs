namespace SpinnakerCaller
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
            this.pbView = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbPixFmt = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbAutoWB = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbWBR = new System.Windows.Forms.TrackBar();
            this.label4 = new System.Windows.Forms.Label();
            this.tbWBG = new System.Windows.Forms.TrackBar();
            this.lblGamma = new System.Windows.Forms.Label();
            this.tbGamma = new System.Windows.Forms.TrackBar();
            this.label5 = new System.Windows.Forms.Label();
            this.edtExposure = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.edtGain = new System.Windows.Forms.TextBox();
            this.btnApplyExpoAndGain = new System.Windows.Forms.Button();
            this.rbTriggerOff = new System.Windows.Forms.RadioButton();
            this.rbTriggerOn = new System.Windows.Forms.RadioButton();
            this.btnSoftTrigger = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbTriggerSource = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.edtDelay = new System.Windows.Forms.TextBox();
            this.btnSetHardTrigger = new System.Windows.Forms.Button();
            this.chkFlipH = new System.Windows.Forms.CheckBox();
            this.chkFlipV = new System.Windows.Forms.CheckBox();
            this.edtROI = new System.Windows.Forms.TextBox();
            this.btnROI = new System.Windows.Forms.Button();
            this.btnDelROI = new System.Windows.Forms.Button();
            this.btnRectify = new System.Windows.Forms.Button();
            this.btnDelRectify = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbGamma)).BeginInit();
            this.SuspendLayout();
            // 
            // pbView
            // 
            this.pbView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbView.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbView.Location = new System.Drawing.Point(12, 12);
            this.pbView.Name = "pbView";
            this.pbView.Size = new System.Drawing.Size(640, 480);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(664, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 20);
            this.label1.Text = "像素格式";
            // 
            // cmbPixFmt
            // 
            this.cmbPixFmt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPixFmt.Location = new System.Drawing.Point(750, 12);
            this.cmbPixFmt.Name = "cmbPixFmt";
            this.cmbPixFmt.Size = new System.Drawing.Size(230, 21);
            this.cmbPixFmt.SelectedIndexChanged += new System.EventHandler(this.cmbPixFmt_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(664, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 20);
            this.label2.Text = "白平衡";
            // 
            // cmbAutoWB
            // 
            this.cmbAutoWB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAutoWB.Location = new System.Drawing.Point(750, 44);
            this.cmbAutoWB.Name = "cmbAutoWB";
            this.cmbAutoWB.Size = new System.Drawing.Size(230, 21);
            this.cmbAutoWB.SelectedIndexChanged += new System.EventHandler(this.cmbAutoWB_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(664, 79);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 20);
            this.label3.Text = "白平衡 R";
            // 
            // tbWBR
            // 
            this.tbWBR.AutoSize = false;
            this.tbWBR.Minimum = 1;
            this.tbWBR.Maximum = 8;
            this.tbWBR.Value = 1;
            this.tbWBR.Location = new System.Drawing.Point(750, 76);
            this.tbWBR.Name = "tbWBR";
            this.tbWBR.Size = new System.Drawing.Size(230, 30);
            this.tbWBR.ValueChanged += new System.EventHandler(this.tbWB_ValueChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(664, 115);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 20);
            this.label4.Text = "白平衡 G";
            // 
            // tbWBG
            // 
            this.tbWBG.AutoSize = false;
            this.tbWBG.Minimum = 1;
            this.tbWBG.Maximum = 8;
            this.tbWBG.Value = 1;
            this.tbWBG.Location = new System.Drawing.Point(750, 112);
            this.tbWBG.Name = "tbWBG";
            this.tbWBG.Size = new System.Drawing.Size(230, 30);
            this.tbWBG.ValueChanged += new System.EventHandler(this.tbWB_ValueChanged);
            // 
            // lblGamma
            // 
            this.lblGamma.Location = new System.Drawing.Point(664, 151);
            this.lblGamma.Name = "lblGamma";
            this.lblGamma.Size = new System.Drawing.Size(80, 20);
            this.lblGamma.Text = "Gamma";
            // 
            // tbGamma
            // 
            this.tbGamma.AutoSize = false;
            this.tbGamma.Minimum = 3;
            this.tbGamma.Maximum = 40;
            this.tbGamma.Value = 10;
            this.tbGamma.Location = new System.Drawing.Point(750, 148);
            this.tbGamma.Name = "tbGamma";
            this.tbGamma.Size = new System.Drawing.Size(230, 30);
            this.tbGamma.ValueChanged += new System.EventHandler(this.tbGamma_ValueChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(664, 187);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 20);
            this.label5.Text = "曝光(us)";
            // 
            // edtExposure
            // 
            this.edtExposure.Location = new System.Drawing.Point(750, 184);
            this.edtExposure.Name = "edtExposure";
            this.edtExposure.Size = new System.Drawing.Size(70, 21);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(826, 187);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(40, 20);
            this.label6.Text = "增益";
            // 
            // edtGain
            // 
            this.edtGain.Location = new System.Drawing.Point(866, 184);
            this.edtGain.Name = "edtGain";
            this.edtGain.Size = new System.Drawing.Size(44, 21);
            // 
            // btnApplyExpoAndGain
            // 
            this.btnApplyExpoAndGain.Location = new System.Drawing.Point(916, 182);
            this.btnApplyExpoAndGain.Name = "btnApplyExpoAndGain";
            this.btnApplyExpoAndGain.Size = new System.Drawing.Size(64, 25);
            this.btnApplyExpoAndGain.Text = "应用";
            this.btnApplyExpoAndGain.Click += new System.EventHandler(this.btnApplyExpoAndGain_Click);
            // 
            // rbTriggerOff
            // 
            this.rbTriggerOff.Location = new System.Drawing.Point(664, 220);
            this.rbTriggerOff.Name = "rbTriggerOff";
            this.rbTriggerOff.Size = new System.Drawing.Size(80, 20);
            this.rbTriggerOff.Text = "连续采集";
            this.rbTriggerOff.CheckedChanged += new System.EventHandler(this.applyTrigger);
            // 
            // rbTriggerOn
            // 
            this.rbTriggerOn.Location = new System.Drawing.Point(750, 220);
            this.rbTriggerOn.Name = "rbTriggerOn";
            this.rbTriggerOn.Size = new System.Drawing.Size(80, 20);
            this.rbTriggerOn.Text = "触发";
            this.rbTriggerOn.CheckedChanged += new System.EventHandler(this.applyTrigger);
            // 
            // btnSoftTrigger
            // 
            this.btnSoftTrigger.Location = new System.Drawing.Point(916, 216);
            this.btnSoftTrigger.Name = "btnSoftTrigger";
            this.btnSoftTrigger.Size = new System.Drawing.Size(64, 25);
            this.btnSoftTrigger.Text = "软触发";
            this.btnSoftTrigger.Click += new System.EventHandler(this.btnSoftTrigger_Click);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(664, 251);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 20);
            this.label7.Text = "触发源";
            // 
            // cmbTriggerSource
            // 
            this.cmbTriggerSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTriggerSource.Location = new System.Drawing.Point(750, 248);
            this.cmbTriggerSource.Name = "cmbTriggerSource";
            this.cmbTriggerSource.Size = new System.Drawing.Size(70, 21);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(826, 251);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(40, 20);
            this.label8.Text = "延迟";
            // 
            // edtDelay
            // 
            this.edtDelay.Location = new System.Drawing.Point(866, 248);
            this.edtDelay.Name = "edtDelay";
            this.edtDelay.Size = new System.Drawing.Size(44, 21);
            // 
            // btnSetHardTrigger
            // 
            this.btnSetHardTrigger.Location = new System.Drawing.Point(916, 246);
            this.btnSetHardTrigger.Name = "btnSetHardTrigger";
            this.btnSetHardTrigger.Size = new System.Drawing.Size(64, 25);
            this.btnSetHardTrigger.Text = "应用";
            this.btnSetHardTrigger.Click += new System.EventHandler(this.applyTrigger);
            // 
            // chkFlipH
            // 
            this.chkFlipH.Location = new System.Drawing.Point(664, 282);
            this.chkFlipH.Name = "chkFlipH";
            this.chkFlipH.Size = new System.Drawing.Size(100, 20);
            this.chkFlipH.Text = "水平翻转";
            this.chkFlipH.CheckedChanged += new System.EventHandler(this.chkFlip_CheckedChanged);
            // 
            // chkFlipV
            // 
            this.chkFlipV.Location = new System.Drawing.Point(770, 282);
            this.chkFlipV.Name = "chkFlipV";
            this.chkFlipV.Size = new System.Drawing.Size(100, 20);
            this.chkFlipV.Text = "垂直翻转";
            this.chkFlipV.CheckedChanged += new System.EventHandler(this.chkFlip_CheckedChanged);
            // 
            // edtROI
            // 
            this.edtROI.ReadOnly = true;
            this.edtROI.Location = new System.Drawing.Point(664, 314);
            this.edtROI.Name = "edtROI";
            this.edtROI.Size = new System.Drawing.Size(170, 21);
            // 
            // btnROI
            // 
            this.btnROI.Location = new System.Drawing.Point(840, 312);
            this.btnROI.Name = "btnROI";
            this.btnROI.Size = new System.Drawing.Size(68, 25);
            this.btnROI.Text = "设置ROI";
            this.btnROI.Click += new System.EventHandler(this.btnROI_Click);
            // 
            // btnDelROI
            // 
            this.btnDelROI.Location = new System.Drawing.Point(912, 312);
            this.btnDelROI.Name = "btnDelROI";
            this.btnDelROI.Size = new System.Drawing.Size(68, 25);
            this.btnDelROI.Text = "清除ROI";
            this.btnDelROI.Click += new System.EventHandler(this.btnDelROI_Click);
            // 
            // btnRectify
            // 
            this.btnRectify.Location = new System.Drawing.Point(664, 346);
            this.btnRectify.Name = "btnRectify";
            this.btnRectify.Size = new System.Drawing.Size(100, 25);
            this.btnRectify.Text = "校正";
            this.btnRectify.Click += new System.EventHandler(this.btnRectify_Click);
            // 
            // btnDelRectify
            // 
            this.btnDelRectify.Location = new System.Drawing.Point(770, 346);
            this.btnDelRectify.Name = "btnDelRectify";
            this.btnDelRectify.Size = new System.Drawing.Size(100, 25);
            this.btnDelRectify.Text = "清除校正";
            this.btnDelRectify.Click += new System.EventHandler(this.btnDelRectify_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(800, 467);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 25);
            this.btnOK.Text = "确定";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(895, 467);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.Text = "取消";
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // frmConfig
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(992, 504);
            this.Controls.Add(this.pbView);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbPixFmt);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbAutoWB);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbWBR);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbWBG);
            this.Controls.Add(this.lblGamma);
            this.Controls.Add(this.tbGamma);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.edtExposure);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.edtGain);
            this.Controls.Add(this.btnApplyExpoAndGain);
            this.Controls.Add(this.rbTriggerOff);
            this.Controls.Add(this.rbTriggerOn);
            this.Controls.Add(this.btnSoftTrigger);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cmbTriggerSource);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.edtDelay);
            this.Controls.Add(this.btnSetHardTrigger);
            this.Controls.Add(this.chkFlipH);
            this.Controls.Add(this.chkFlipV);
            this.Controls.Add(this.edtROI);
            this.Controls.Add(this.btnROI);
            this.Controls.Add(this.btnDelROI);
            this.Controls.Add(this.btnRectify);
            this.Controls.Add(this.btnDelRectify);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "相机设置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmConfig_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pbView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbGamma)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pbView;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbPixFmt;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbAutoWB;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TrackBar tbWBR;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TrackBar tbWBG;
        private System.Windows.Forms.Label lblGamma;
        private System.Windows.Forms.TrackBar tbGamma;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox edtExposure;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox edtGain;
        private System.Windows.Forms.Button btnApplyExpoAndGain;
        private System.Windows.Forms.RadioButton rbTriggerOff;
        private System.Windows.Forms.RadioButton rbTriggerOn;
        private System.Windows.Forms.Button btnSoftTrigger;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cmbTriggerSource;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox edtDelay;
        private System.Windows.Forms.Button btnSetHardTrigger;
        private System.Windows.Forms.CheckBox chkFlipH;
        private System.Windows.Forms.CheckBox chkFlipV;
        private System.Windows.Forms.TextBox edtROI;
        private System.Windows.Forms.Button btnROI;
        private System.Windows.Forms.Button btnDelROI;
        private System.Windows.Forms.Button btnRectify;
        private System.Windows.Forms.Button btnDelRectify;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Timer timer;
    }
}
