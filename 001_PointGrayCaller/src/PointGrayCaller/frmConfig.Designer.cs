namespace PointGrayCaller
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.cmbAutoWB = new System.Windows.Forms.ComboBox();
            this.tbWBG = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.tbWBR = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.edtGammaB = new System.Windows.Forms.TextBox();
            this.edtGammaG = new System.Windows.Forms.TextBox();
            this.edtGammaR = new System.Windows.Forms.TextBox();
            this.tbGammaB = new System.Windows.Forms.TrackBar();
            this.label4 = new System.Windows.Forms.Label();
            this.tbGammaG = new System.Windows.Forms.TrackBar();
            this.label5 = new System.Windows.Forms.Label();
            this.tbGammaR = new System.Windows.Forms.TrackBar();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.edtExposure = new System.Windows.Forms.TextBox();
            this.edtGain = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkFlipV = new System.Windows.Forms.CheckBox();
            this.chkFlipH = new System.Windows.Forms.CheckBox();
            this.btnApplyExpoAndGain = new System.Windows.Forms.Button();
            this.pnlView = new System.Windows.Forms.Panel();
            this.pbView = new System.Windows.Forms.PictureBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rbTriggerOff = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnSoftTrigger = new System.Windows.Forms.Button();
            this.cmbTriggerSource = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.btnSetHardTrigger = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.edtDelay = new System.Windows.Forms.TextBox();
            this.rbTriggerOn = new System.Windows.Forms.RadioButton();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.btnDelROI = new System.Windows.Forms.Button();
            this.btnROI = new System.Windows.Forms.Button();
            this.edtROI = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cmbPixFmt = new System.Windows.Forms.ComboBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.btnStartStop = new System.Windows.Forms.Button();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.btnDelRectify = new System.Windows.Forms.Button();
            this.btnRectify = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.btnInit = new System.Windows.Forms.Button();
            this.btnFitScreen = new System.Windows.Forms.Button();
            this.lblShine = new System.Windows.Forms.Label();
            this.lblZoom = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBR)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbGammaB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbGammaG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbGammaR)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.pnlView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbView)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.cmbAutoWB);
            this.groupBox1.Controls.Add(this.tbWBG);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tbWBR);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.ForeColor = System.Drawing.Color.White;
            this.groupBox1.Location = new System.Drawing.Point(12, 38);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(247, 122);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "白平衡";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(24, 21);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(29, 12);
            this.label12.TabIndex = 6;
            this.label12.Text = "自动";
            // 
            // cmbAutoWB
            // 
            this.cmbAutoWB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAutoWB.FormattingEnabled = true;
            this.cmbAutoWB.Items.AddRange(new object[] {
            "Off",
            "On",
            "OnePush"});
            this.cmbAutoWB.Location = new System.Drawing.Point(59, 17);
            this.cmbAutoWB.Name = "cmbAutoWB";
            this.cmbAutoWB.Size = new System.Drawing.Size(167, 20);
            this.cmbAutoWB.TabIndex = 1;
            this.cmbAutoWB.SelectedIndexChanged += new System.EventHandler(this.cmbAutoWB_SelectedIndexChanged);
            // 
            // tbWBG
            // 
            this.tbWBG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWBG.AutoSize = false;
            this.tbWBG.Location = new System.Drawing.Point(33, 67);
            this.tbWBG.Maximum = 1024;
            this.tbWBG.Name = "tbWBG";
            this.tbWBG.Size = new System.Drawing.Size(208, 21);
            this.tbWBG.TabIndex = 2;
            this.tbWBG.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbWBG.ValueChanged += new System.EventHandler(this.tbWBG_ValueChanged);
            this.tbWBG.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbWBG_MouseUp);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(11, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "G";
            // 
            // tbWBR
            // 
            this.tbWBR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWBR.AutoSize = false;
            this.tbWBR.Location = new System.Drawing.Point(33, 45);
            this.tbWBR.Maximum = 1024;
            this.tbWBR.Name = "tbWBR";
            this.tbWBR.Size = new System.Drawing.Size(208, 21);
            this.tbWBR.TabIndex = 1;
            this.tbWBR.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbWBR.ValueChanged += new System.EventHandler(this.tbWBR_ValueChanged);
            this.tbWBR.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbWBR_MouseUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "R";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.edtGammaB);
            this.groupBox2.Controls.Add(this.edtGammaG);
            this.groupBox2.Controls.Add(this.edtGammaR);
            this.groupBox2.Controls.Add(this.tbGammaB);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.tbGammaG);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.tbGammaR);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.ForeColor = System.Drawing.Color.White;
            this.groupBox2.Location = new System.Drawing.Point(12, 166);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(247, 92);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Gamma";
            // 
            // edtGammaB
            // 
            this.edtGammaB.Location = new System.Drawing.Point(214, 66);
            this.edtGammaB.Name = "edtGammaB";
            this.edtGammaB.Size = new System.Drawing.Size(29, 21);
            this.edtGammaB.TabIndex = 7;
            this.edtGammaB.Text = "1";
            this.edtGammaB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtGammaB_KeyPress);
            // 
            // edtGammaG
            // 
            this.edtGammaG.Location = new System.Drawing.Point(214, 43);
            this.edtGammaG.Name = "edtGammaG";
            this.edtGammaG.Size = new System.Drawing.Size(29, 21);
            this.edtGammaG.TabIndex = 8;
            this.edtGammaG.Text = "1";
            this.edtGammaG.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtGammaG_KeyPress);
            // 
            // edtGammaR
            // 
            this.edtGammaR.Location = new System.Drawing.Point(214, 21);
            this.edtGammaR.Name = "edtGammaR";
            this.edtGammaR.Size = new System.Drawing.Size(29, 21);
            this.edtGammaR.TabIndex = 9;
            this.edtGammaR.Text = "1";
            this.edtGammaR.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtGammaR_KeyPress);
            // 
            // tbGammaB
            // 
            this.tbGammaB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbGammaB.AutoSize = false;
            this.tbGammaB.Location = new System.Drawing.Point(43, 66);
            this.tbGammaB.Maximum = 40;
            this.tbGammaB.Minimum = 1;
            this.tbGammaB.Name = "tbGammaB";
            this.tbGammaB.Size = new System.Drawing.Size(172, 21);
            this.tbGammaB.TabIndex = 4;
            this.tbGammaB.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbGammaB.Value = 1;
            this.tbGammaB.ValueChanged += new System.EventHandler(this.tbGammaB_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 71);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(11, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "B";
            // 
            // tbGammaG
            // 
            this.tbGammaG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbGammaG.AutoSize = false;
            this.tbGammaG.Location = new System.Drawing.Point(43, 43);
            this.tbGammaG.Maximum = 40;
            this.tbGammaG.Minimum = 1;
            this.tbGammaG.Name = "tbGammaG";
            this.tbGammaG.Size = new System.Drawing.Size(172, 21);
            this.tbGammaG.TabIndex = 2;
            this.tbGammaG.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbGammaG.Value = 1;
            this.tbGammaG.ValueChanged += new System.EventHandler(this.tbGammaG_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 48);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(11, 12);
            this.label5.TabIndex = 3;
            this.label5.Text = "G";
            // 
            // tbGammaR
            // 
            this.tbGammaR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbGammaR.AutoSize = false;
            this.tbGammaR.Location = new System.Drawing.Point(43, 21);
            this.tbGammaR.Maximum = 40;
            this.tbGammaR.Name = "tbGammaR";
            this.tbGammaR.Size = new System.Drawing.Size(172, 21);
            this.tbGammaR.TabIndex = 1;
            this.tbGammaR.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbGammaR.Value = 10;
            this.tbGammaR.ValueChanged += new System.EventHandler(this.tbGammaR_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(5, 26);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.TabIndex = 1;
            this.label6.Text = "R/Gray";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(97, 26);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 2;
            this.label7.Text = "曝光";
            // 
            // edtExposure
            // 
            this.edtExposure.Location = new System.Drawing.Point(127, 20);
            this.edtExposure.Name = "edtExposure";
            this.edtExposure.Size = new System.Drawing.Size(50, 21);
            this.edtExposure.TabIndex = 3;
            //
            // edtGain
            //
            this.edtGain.Location = new System.Drawing.Point(127, 42);
            this.edtGain.Name = "edtGain";
            this.edtGain.Size = new System.Drawing.Size(50, 21);
            this.edtGain.TabIndex = 5;
            //
            // label8
            //
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(97, 46);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.TabIndex = 4;
            this.label8.Text = "增益";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.chkFlipV);
            this.groupBox3.Controls.Add(this.chkFlipH);
            this.groupBox3.Controls.Add(this.btnApplyExpoAndGain);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.edtGain);
            this.groupBox3.Controls.Add(this.edtExposure);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.ForeColor = System.Drawing.Color.White;
            this.groupBox3.Location = new System.Drawing.Point(12, 363);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(247, 74);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "明暗调节";
            // 
            // chkFlipV
            // 
            this.chkFlipV.AutoSize = true;
            this.chkFlipV.Location = new System.Drawing.Point(8, 45);
            this.chkFlipV.Name = "chkFlipV";
            this.chkFlipV.Size = new System.Drawing.Size(72, 16);
            this.chkFlipV.TabIndex = 18;
            this.chkFlipV.Text = "垂直翻转";
            this.chkFlipV.UseVisualStyleBackColor = true;
            this.chkFlipV.CheckedChanged += new System.EventHandler(this.chkFlipV_CheckedChanged);
            // 
            // chkFlipH
            // 
            this.chkFlipH.AutoSize = true;
            this.chkFlipH.Location = new System.Drawing.Point(8, 26);
            this.chkFlipH.Name = "chkFlipH";
            this.chkFlipH.Size = new System.Drawing.Size(72, 16);
            this.chkFlipH.TabIndex = 17;
            this.chkFlipH.Text = "水平翻转";
            this.chkFlipH.UseVisualStyleBackColor = true;
            this.chkFlipH.CheckedChanged += new System.EventHandler(this.chkFlipH_CheckedChanged);
            // 
            // btnApplyExpoAndGain
            // 
            this.btnApplyExpoAndGain.BackColor = System.Drawing.Color.Brown;
            this.btnApplyExpoAndGain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApplyExpoAndGain.Location = new System.Drawing.Point(182, 20);
            this.btnApplyExpoAndGain.Name = "btnApplyExpoAndGain";
            this.btnApplyExpoAndGain.Size = new System.Drawing.Size(59, 43);
            this.btnApplyExpoAndGain.TabIndex = 6;
            this.btnApplyExpoAndGain.Text = "应用";
            this.btnApplyExpoAndGain.UseVisualStyleBackColor = false;
            this.btnApplyExpoAndGain.Click += new System.EventHandler(this.btnApplyExpoAndGain_Click);
            // 
            // pnlView
            // 
            this.pnlView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlView.BackColor = System.Drawing.Color.Silver;
            this.pnlView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlView.Controls.Add(this.pbView);
            this.pnlView.Location = new System.Drawing.Point(269, 7);
            this.pnlView.Name = "pnlView";
            this.pnlView.Size = new System.Drawing.Size(617, 582);
            this.pnlView.TabIndex = 7;
            // 
            // pbView
            // 
            this.pbView.BackColor = System.Drawing.Color.White;
            this.pbView.Location = new System.Drawing.Point(0, 0);
            this.pbView.Name = "pbView";
            this.pbView.Size = new System.Drawing.Size(10, 10);
            this.pbView.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbView.TabIndex = 0;
            this.pbView.TabStop = false;
            this.pbView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlView_MouseDown);
            this.pbView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlView_MouseMove);
            this.pbView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlView_MouseUp);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.BackColor = System.Drawing.Color.Brown;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(12, 557);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 32);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确  定";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.BackColor = System.Drawing.Color.Brown;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(102, 557);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(69, 32);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取  消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // rbTriggerOff
            // 
            this.rbTriggerOff.AutoSize = true;
            this.rbTriggerOff.Location = new System.Drawing.Point(8, 20);
            this.rbTriggerOff.Name = "rbTriggerOff";
            this.rbTriggerOff.Size = new System.Drawing.Size(59, 16);
            this.rbTriggerOff.TabIndex = 1;
            this.rbTriggerOff.TabStop = true;
            this.rbTriggerOff.Text = "触发关";
            this.rbTriggerOff.UseVisualStyleBackColor = true;
            this.rbTriggerOff.CheckedChanged += new System.EventHandler(this.rbTriggerOff_CheckedChanged);
            this.rbTriggerOff.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rbTriggerOff_MouseUp);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnSoftTrigger);
            this.groupBox4.Controls.Add(this.cmbTriggerSource);
            this.groupBox4.Controls.Add(this.label13);
            this.groupBox4.Controls.Add(this.btnSetHardTrigger);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.edtDelay);
            this.groupBox4.Controls.Add(this.rbTriggerOn);
            this.groupBox4.Controls.Add(this.rbTriggerOff);
            this.groupBox4.ForeColor = System.Drawing.Color.White;
            this.groupBox4.Location = new System.Drawing.Point(12, 264);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(247, 93);
            this.groupBox4.TabIndex = 10;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "触发模式";
            // 
            // btnSoftTrigger
            // 
            this.btnSoftTrigger.BackColor = System.Drawing.Color.Brown;
            this.btnSoftTrigger.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSoftTrigger.Location = new System.Drawing.Point(182, 43);
            this.btnSoftTrigger.Name = "btnSoftTrigger";
            this.btnSoftTrigger.Size = new System.Drawing.Size(59, 23);
            this.btnSoftTrigger.TabIndex = 12;
            this.btnSoftTrigger.Text = "软触发";
            this.btnSoftTrigger.UseVisualStyleBackColor = false;
            this.btnSoftTrigger.Click += new System.EventHandler(this.btnSoftTrigger_Click);
            // 
            // cmbTriggerSource
            // 
            this.cmbTriggerSource.FormattingEnabled = true;
            this.cmbTriggerSource.Items.AddRange(new object[] {
            "Software",
            "Line0",
            "Line1"});
            this.cmbTriggerSource.Location = new System.Drawing.Point(125, 66);
            this.cmbTriggerSource.Name = "cmbTriggerSource";
            this.cmbTriggerSource.Size = new System.Drawing.Size(56, 20);
            this.cmbTriggerSource.TabIndex = 11;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(107, 70);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(17, 12);
            this.label13.TabIndex = 10;
            this.label13.Text = "源";
            // 
            // btnSetHardTrigger
            // 
            this.btnSetHardTrigger.BackColor = System.Drawing.Color.Brown;
            this.btnSetHardTrigger.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetHardTrigger.Location = new System.Drawing.Point(182, 66);
            this.btnSetHardTrigger.Name = "btnSetHardTrigger";
            this.btnSetHardTrigger.Size = new System.Drawing.Size(59, 23);
            this.btnSetHardTrigger.TabIndex = 9;
            this.btnSetHardTrigger.Text = "设定";
            this.btnSetHardTrigger.UseVisualStyleBackColor = false;
            this.btnSetHardTrigger.Click += new System.EventHandler(this.btnSetHardTrigger_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 70);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(53, 12);
            this.label9.TabIndex = 4;
            this.label9.Text = "延迟(us)";
            // 
            // edtDelay
            // 
            this.edtDelay.Location = new System.Drawing.Point(60, 66);
            this.edtDelay.Name = "edtDelay";
            this.edtDelay.Size = new System.Drawing.Size(44, 21);
            this.edtDelay.TabIndex = 5;
            this.edtDelay.Text = "0";
            // 
            // rbTriggerOn
            // 
            this.rbTriggerOn.AutoSize = true;
            this.rbTriggerOn.Location = new System.Drawing.Point(8, 42);
            this.rbTriggerOn.Name = "rbTriggerOn";
            this.rbTriggerOn.Size = new System.Drawing.Size(59, 16);
            this.rbTriggerOn.TabIndex = 2;
            this.rbTriggerOn.TabStop = true;
            this.rbTriggerOn.Text = "触发开";
            this.rbTriggerOn.UseVisualStyleBackColor = true;
            this.rbTriggerOn.CheckedChanged += new System.EventHandler(this.rbTriggerOn_CheckedChanged);
            this.rbTriggerOn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rbTriggerOn_MouseUp);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.btnDelROI);
            this.groupBox5.Controls.Add(this.btnROI);
            this.groupBox5.Controls.Add(this.edtROI);
            this.groupBox5.ForeColor = System.Drawing.Color.White;
            this.groupBox5.Location = new System.Drawing.Point(12, 444);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(247, 52);
            this.groupBox5.TabIndex = 11;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "ROI";
            // 
            // btnDelROI
            // 
            this.btnDelROI.BackColor = System.Drawing.Color.Brown;
            this.btnDelROI.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelROI.Location = new System.Drawing.Point(198, 19);
            this.btnDelROI.Name = "btnDelROI";
            this.btnDelROI.Size = new System.Drawing.Size(46, 23);
            this.btnDelROI.TabIndex = 7;
            this.btnDelROI.Text = "删除";
            this.btnDelROI.UseVisualStyleBackColor = false;
            this.btnDelROI.Click += new System.EventHandler(this.btnDelROI_Click);
            // 
            // btnROI
            // 
            this.btnROI.BackColor = System.Drawing.Color.Brown;
            this.btnROI.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnROI.Location = new System.Drawing.Point(152, 19);
            this.btnROI.Name = "btnROI";
            this.btnROI.Size = new System.Drawing.Size(46, 23);
            this.btnROI.TabIndex = 6;
            this.btnROI.Text = "设置";
            this.btnROI.UseVisualStyleBackColor = false;
            this.btnROI.Click += new System.EventHandler(this.btnROI_Click);
            // 
            // edtROI
            // 
            this.edtROI.Location = new System.Drawing.Point(6, 20);
            this.edtROI.Name = "edtROI";
            this.edtROI.ReadOnly = true;
            this.edtROI.Size = new System.Drawing.Size(141, 21);
            this.edtROI.TabIndex = 3;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(12, 11);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(53, 12);
            this.label10.TabIndex = 1;
            this.label10.Text = "像素格式";
            // 
            // cmbPixFmt
            // 
            this.cmbPixFmt.FormattingEnabled = true;
            this.cmbPixFmt.Location = new System.Drawing.Point(71, 7);
            this.cmbPixFmt.Name = "cmbPixFmt";
            this.cmbPixFmt.Size = new System.Drawing.Size(135, 20);
            this.cmbPixFmt.TabIndex = 1;
            this.cmbPixFmt.SelectedIndexChanged += new System.EventHandler(this.cmbPixFmt_SelectedIndexChanged);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // btnStartStop
            // 
            this.btnStartStop.BackColor = System.Drawing.Color.Brown;
            this.btnStartStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStartStop.ForeColor = System.Drawing.Color.White;
            this.btnStartStop.Location = new System.Drawing.Point(209, 6);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(53, 22);
            this.btnStartStop.TabIndex = 14;
            this.btnStartStop.Text = "停止";
            this.btnStartStop.UseVisualStyleBackColor = false;
            this.btnStartStop.Click += new System.EventHandler(this.btnStartStop_Click);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.btnDelRectify);
            this.groupBox6.Controls.Add(this.btnRectify);
            this.groupBox6.ForeColor = System.Drawing.Color.White;
            this.groupBox6.Location = new System.Drawing.Point(12, 502);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(247, 52);
            this.groupBox6.TabIndex = 16;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "畸变纠正";
            // 
            // btnDelRectify
            // 
            this.btnDelRectify.BackColor = System.Drawing.Color.Brown;
            this.btnDelRectify.Enabled = false;
            this.btnDelRectify.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelRectify.Location = new System.Drawing.Point(143, 19);
            this.btnDelRectify.Name = "btnDelRectify";
            this.btnDelRectify.Size = new System.Drawing.Size(83, 23);
            this.btnDelRectify.TabIndex = 7;
            this.btnDelRectify.Text = "删  除";
            this.btnDelRectify.UseVisualStyleBackColor = false;
            this.btnDelRectify.Click += new System.EventHandler(this.btnDelRectify_Click);
            // 
            // btnRectify
            // 
            this.btnRectify.BackColor = System.Drawing.Color.Brown;
            this.btnRectify.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRectify.Location = new System.Drawing.Point(21, 19);
            this.btnRectify.Name = "btnRectify";
            this.btnRectify.Size = new System.Drawing.Size(83, 23);
            this.btnRectify.TabIndex = 6;
            this.btnRectify.Text = "设  置";
            this.btnRectify.UseVisualStyleBackColor = false;
            this.btnRectify.Click += new System.EventHandler(this.btnRectify_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.BackColor = System.Drawing.Color.Brown;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(190, 557);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(69, 32);
            this.btnSave.TabIndex = 17;
            this.btnSave.Text = "保存图片";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnInit
            // 
            this.btnInit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInit.BackColor = System.Drawing.Color.Brown;
            this.btnInit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInit.Font = new System.Drawing.Font("宋体", 8F);
            this.btnInit.ForeColor = System.Drawing.Color.White;
            this.btnInit.Location = new System.Drawing.Point(766, 9);
            this.btnInit.Name = "btnInit";
            this.btnInit.Size = new System.Drawing.Size(59, 23);
            this.btnInit.TabIndex = 19;
            this.btnInit.Text = "原始大小";
            this.btnInit.UseVisualStyleBackColor = false;
            this.btnInit.Click += new System.EventHandler(this.btnInit_Click);
            // 
            // btnFitScreen
            // 
            this.btnFitScreen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFitScreen.BackColor = System.Drawing.Color.Brown;
            this.btnFitScreen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFitScreen.Font = new System.Drawing.Font("宋体", 8F);
            this.btnFitScreen.ForeColor = System.Drawing.Color.White;
            this.btnFitScreen.Location = new System.Drawing.Point(825, 9);
            this.btnFitScreen.Name = "btnFitScreen";
            this.btnFitScreen.Size = new System.Drawing.Size(59, 23);
            this.btnFitScreen.TabIndex = 20;
            this.btnFitScreen.Text = "适应视窗";
            this.btnFitScreen.UseVisualStyleBackColor = false;
            this.btnFitScreen.Click += new System.EventHandler(this.btnFitScreen_Click);
            // 
            // lblShine
            // 
            this.lblShine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblShine.BackColor = System.Drawing.Color.LightGreen;
            this.lblShine.Location = new System.Drawing.Point(719, 10);
            this.lblShine.Name = "lblShine";
            this.lblShine.Size = new System.Drawing.Size(9, 22);
            this.lblShine.TabIndex = 24;
            // 
            // lblZoom
            // 
            this.lblZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblZoom.BackColor = System.Drawing.Color.Transparent;
            this.lblZoom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblZoom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblZoom.ForeColor = System.Drawing.Color.White;
            this.lblZoom.Location = new System.Drawing.Point(729, 10);
            this.lblZoom.Name = "lblZoom";
            this.lblZoom.Size = new System.Drawing.Size(36, 22);
            this.lblZoom.TabIndex = 23;
            this.lblZoom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(894, 624);
            this.ControlBox = false;
            this.Controls.Add(this.lblShine);
            this.Controls.Add(this.lblZoom);
            this.Controls.Add(this.btnInit);
            this.Controls.Add(this.btnFitScreen);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.btnStartStop);
            this.Controls.Add(this.cmbPixFmt);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pnlView);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(910, 640);
            this.Name = "frmConfig";
            this.Text = "相机配置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmConfig_FormClosing);
            this.Load += new System.EventHandler(this.frmConfig_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBR)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbGammaB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbGammaG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbGammaR)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.pnlView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbView)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TrackBar tbWBG;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar tbWBR;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TrackBar tbGammaB;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TrackBar tbGammaG;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TrackBar tbGammaR;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox edtExposure;
        private System.Windows.Forms.TextBox edtGain;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnApplyExpoAndGain;
        private System.Windows.Forms.Panel pnlView;
        private System.Windows.Forms.PictureBox pbView;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RadioButton rbTriggerOff;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rbTriggerOn;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox edtDelay;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button btnROI;
        private System.Windows.Forms.TextBox edtROI;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cmbPixFmt;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox cmbAutoWB;
        private System.Windows.Forms.Button btnSetHardTrigger;
        private System.Windows.Forms.Button btnStartStop;
        private System.Windows.Forms.ComboBox cmbTriggerSource;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button btnSoftTrigger;
        private System.Windows.Forms.Button btnDelROI;
        private System.Windows.Forms.CheckBox chkFlipV;
        private System.Windows.Forms.CheckBox chkFlipH;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnDelRectify;
        private System.Windows.Forms.Button btnRectify;

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.TextBox edtGammaB;
        private System.Windows.Forms.TextBox edtGammaG;
        private System.Windows.Forms.TextBox edtGammaR;
        private System.Windows.Forms.Button btnInit;
        private System.Windows.Forms.Button btnFitScreen;
        private System.Windows.Forms.Label lblShine;
        private System.Windows.Forms.Label lblZoom;
    }
}
