namespace CameraAdjustAssistant
{
    internal partial class frmExposureAssistant
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitView = new System.Windows.Forms.SplitContainer();
            this.pbHistogramDst = new System.Windows.Forms.PictureBox();
            this.pbViewDst = new System.Windows.Forms.PictureBox();
            this.lblResemble = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pbHistogramSrc = new System.Windows.Forms.PictureBox();
            this.pbViewSrc = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbManual = new System.Windows.Forms.RadioButton();
            this.rbAuto = new System.Windows.Forms.RadioButton();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitView.Panel1.SuspendLayout();
            this.splitView.Panel2.SuspendLayout();
            this.splitView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHistogramDst)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbViewDst)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHistogramSrc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbViewSrc)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel2.Controls.Add(this.btnExit);
            this.splitContainer1.Panel2.Controls.Add(this.btnUpdate);
            this.splitContainer1.Size = new System.Drawing.Size(1046, 570);
            this.splitContainer1.SplitterDistance = 506;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitView
            // 
            this.splitView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitView.Location = new System.Drawing.Point(0, 0);
            this.splitView.Name = "splitView";
            // 
            // splitView.Panel1
            // 
            this.splitView.Panel1.Controls.Add(this.pbHistogramDst);
            this.splitView.Panel1.Controls.Add(this.pbViewDst);
            // 
            // splitView.Panel2
            // 
            this.splitView.Panel2.Controls.Add(this.lblResemble);
            this.splitView.Panel2.Controls.Add(this.label1);
            this.splitView.Panel2.Controls.Add(this.pbHistogramSrc);
            this.splitView.Panel2.Controls.Add(this.pbViewSrc);
            this.splitView.Size = new System.Drawing.Size(1046, 506);
            this.splitView.SplitterDistance = 516;
            this.splitView.TabIndex = 0;
            // 
            // pbHistogramDst
            // 
            this.pbHistogramDst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbHistogramDst.BackColor = System.Drawing.Color.White;
            this.pbHistogramDst.Location = new System.Drawing.Point(3, 337);
            this.pbHistogramDst.Name = "pbHistogramDst";
            this.pbHistogramDst.Size = new System.Drawing.Size(510, 167);
            this.pbHistogramDst.TabIndex = 1;
            this.pbHistogramDst.TabStop = false;
            this.pbHistogramDst.Paint += new System.Windows.Forms.PaintEventHandler(this.pbHistogramDst_Paint);
            // 
            // pbViewDst
            // 
            this.pbViewDst.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbViewDst.Location = new System.Drawing.Point(2, 2);
            this.pbViewDst.Name = "pbViewDst";
            this.pbViewDst.Size = new System.Drawing.Size(511, 333);
            this.pbViewDst.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbViewDst.TabIndex = 0;
            this.pbViewDst.TabStop = false;
            // 
            // lblResemble
            // 
            this.lblResemble.AutoSize = true;
            this.lblResemble.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblResemble.ForeColor = System.Drawing.Color.White;
            this.lblResemble.Location = new System.Drawing.Point(68, 9);
            this.lblResemble.Name = "lblResemble";
            this.lblResemble.Size = new System.Drawing.Size(56, 16);
            this.lblResemble.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(6, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "差异度";
            // 
            // pbHistogramSrc
            // 
            this.pbHistogramSrc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbHistogramSrc.BackColor = System.Drawing.Color.White;
            this.pbHistogramSrc.Location = new System.Drawing.Point(3, 337);
            this.pbHistogramSrc.Name = "pbHistogramSrc";
            this.pbHistogramSrc.Size = new System.Drawing.Size(520, 167);
            this.pbHistogramSrc.TabIndex = 1;
            this.pbHistogramSrc.TabStop = false;
            this.pbHistogramSrc.Paint += new System.Windows.Forms.PaintEventHandler(this.pbHistogramSrc_Paint);
            // 
            // pbViewSrc
            // 
            this.pbViewSrc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbViewSrc.Location = new System.Drawing.Point(3, 3);
            this.pbViewSrc.Name = "pbViewSrc";
            this.pbViewSrc.Size = new System.Drawing.Size(520, 332);
            this.pbViewSrc.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbViewSrc.TabIndex = 0;
            this.pbViewSrc.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbManual);
            this.groupBox1.Controls.Add(this.rbAuto);
            this.groupBox1.Location = new System.Drawing.Point(11, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 43);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // rbManual
            // 
            this.rbManual.AutoSize = true;
            this.rbManual.Checked = true;
            this.rbManual.ForeColor = System.Drawing.Color.White;
            this.rbManual.Location = new System.Drawing.Point(18, 20);
            this.rbManual.Name = "rbManual";
            this.rbManual.Size = new System.Drawing.Size(71, 16);
            this.rbManual.TabIndex = 1;
            this.rbManual.TabStop = true;
            this.rbManual.Text = "手动刷新";
            this.rbManual.UseVisualStyleBackColor = true;
            // 
            // rbAuto
            // 
            this.rbAuto.AutoSize = true;
            this.rbAuto.ForeColor = System.Drawing.Color.White;
            this.rbAuto.Location = new System.Drawing.Point(109, 18);
            this.rbAuto.Name = "rbAuto";
            this.rbAuto.Size = new System.Drawing.Size(71, 16);
            this.rbAuto.TabIndex = 1;
            this.rbAuto.Text = "自动刷新";
            this.rbAuto.UseVisualStyleBackColor = true;
            this.rbAuto.CheckedChanged += new System.EventHandler(this.rbAuto_CheckedChanged);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.BackColor = System.Drawing.Color.Brown;
            this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExit.ForeColor = System.Drawing.Color.White;
            this.btnExit.Location = new System.Drawing.Point(940, 13);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(85, 35);
            this.btnExit.TabIndex = 0;
            this.btnExit.Text = "退  出";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.BackColor = System.Drawing.Color.Brown;
            this.btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUpdate.ForeColor = System.Drawing.Color.White;
            this.btnUpdate.Location = new System.Drawing.Point(218, 13);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(85, 35);
            this.btnUpdate.TabIndex = 0;
            this.btnUpdate.Text = "刷  新";
            this.btnUpdate.UseVisualStyleBackColor = false;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // timerUpdate
            // 
            this.timerUpdate.Interval = 200;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "BMP|*.bmp";
            // 
            // frmExposureAssistant
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1046, 570);
            this.Controls.Add(this.splitContainer1);
            this.Name = "frmExposureAssistant";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "曝光调节";
            this.Load += new System.EventHandler(this.frmExposureAssistant_Load);
            this.ResizeEnd += new System.EventHandler(this.frmExposureAssistant_ResizeEnd);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitView.Panel1.ResumeLayout(false);
            this.splitView.Panel2.ResumeLayout(false);
            this.splitView.Panel2.PerformLayout();
            this.splitView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbHistogramDst)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbViewDst)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHistogramSrc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbViewSrc)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitView;
        private System.Windows.Forms.PictureBox pbViewDst;
        private System.Windows.Forms.PictureBox pbViewSrc;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.RadioButton rbAuto;
        private System.Windows.Forms.RadioButton rbManual;
        private System.Windows.Forms.Timer timerUpdate;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.PictureBox pbHistogramDst;
        private System.Windows.Forms.PictureBox pbHistogramSrc;
        private System.Windows.Forms.Label lblResemble;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
