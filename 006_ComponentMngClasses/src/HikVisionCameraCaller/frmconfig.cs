/*
 * Runs a camera configuration window with a live preview, where the user changes pixel format,
 * white balance, gamma, trigger mode, exposure, gain, ROI, flips and rectification. The
 * constructor fills the format, auto white balance and trigger source lists from values the device
 * reports, loads the current settings into the controls through refreshCameraSettings, and starts
 * a preview thread. That thread fetches frames under m_pcLocker and marshals each one to the UI
 * thread, which copies it into a reused PictureBox bitmap and keeps the view fitted and on screen.
 * UI handlers change m_pcCamera.Params, usually under the same lock, often call storeParam and
 * then reload with refreshCameraSettings. The m_bIgnore flags stop that reload from re-triggering
 * the handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Rectifty;

namespace HikVisionCameraCaller
{
    /// <summary>
    /// Form that owns a preview worker thread and edits the Params of the camera passed to its
    /// constructor. The form never disposes that camera.
    /// </summary>
    class frmConfig : System.Windows.Forms.Form
    {
        /// <summary>
        /// Camera whose Params and device handle every handler reads and writes; assigned once in
        /// the constructor.
        /// </summary>
        HikVisionCam m_pcCamera;

        /// <summary>
        /// Preview worker running threadFunc; started at the end of the constructor and stopped by
        /// m_bExit.
        /// </summary>
        System.Threading.Thread m_pcThread;
        /// <summary>
        /// Loop flag for threadFunc; set true in frmConfig_FormClosing and also checked inside the
        /// UI-thread delegate, so a frame arriving during closing is not drawn.
        /// </summary>
        bool m_bExit;

        /// <summary>
        /// Serializes camera access: fetchImage in threadFunc and every call to storeParam, start,
        /// stop and trigger in this form run under this lock, so a frame is not fetched in the
        /// middle of a parameter change.
        /// </summary>
        private object m_pcLocker = new object();
        
        /// <summary>
        /// Set by refreshCameraSettings while it writes controls, so the matching change handlers
        /// skip writing back to the camera; one flag per group of controls.
        /// </summary>
        private bool m_bIgnorePixfmtChange = false;
        private bool m_bIgnoreWBChange = false;
        private bool m_bIgnoreGammaChange = false;
        private bool m_bIgnoreTriggerChange = false;

        /// <summary>
        /// Display scale of pbView against the image size, where 1.0 is one screen pixel per image
        /// pixel; changed by the fit logic in threadFunc, by the mouse wheel (kept within 0.1..5),
        /// by btnInit and by btnFitScreen.
        /// </summary>
        private float m_Zoom = 1.0f;

        /// <summary>
        /// Drag state: the press point in pnlView client coordinates, the pbView location at the
        /// press, and whether the button is held; used by the pnlView_Mouse* handlers.
        /// </summary>
        private Point m_Click;
        private Point m_OldViewPos;
        private bool m_Down = false;

        /// <summary>
        /// Designer-created controls; components owns the timer and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TrackBar tbWBB;
        private System.Windows.Forms.Label label3;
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
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.CheckBox chkFlipV;
        private System.Windows.Forms.CheckBox chkFlipH;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnDelRectify;
        private System.Windows.Forms.Button btnRectify;
        private System.Windows.Forms.TextBox edtGammaB;
        private System.Windows.Forms.TextBox edtGammaG;
        private System.Windows.Forms.TextBox edtGammaR;
        private System.Windows.Forms.Button btnWBReset;
        private Button btnFitScreen;
        private Button btnInit;
        private Label lblShine;
        private Label lblZoom;

        /// <summary>
        /// Reloads the camera parameters with loadParam and copies them into the controls. With
        /// bAutoBalance true (the timer's use), only the auto white balance box and the three white
        /// balance bars are updated, and pixel format, gamma, trigger, exposure and gain are left
        /// as they are. The ROI text and flip boxes are refreshed in both cases.
        /// </summary>
        private void refreshCameraSettings(bool bAutoBalance = false)
        {
            // Pulls fresh values from the camera into Params before reading them, so the controls
            // show what the device holds rather than what was last requested.
            m_pcCamera.loadParam();

            // All ignore flags go up before any control is touched: setting SelectedIndex, Value
            // or Checked fires the change handlers, which would otherwise write the same values
            // back to the device and call refreshCameraSettings again.
            m_bIgnorePixfmtChange = true;
            m_bIgnoreWBChange = true;
            m_bIgnoreGammaChange = true;
            m_bIgnoreTriggerChange = true;
            // An empty auto white balance string clears the selection; IndexOf also gives -1,
            // clearing it, when the string is not among the items the device listed.
            // cmbAutoWB_SelectedIndexChanged checks no ignore flag, so a selection change made
            // here also runs it.
            if(m_pcCamera.Params.m_strWhiteBalanceAuto.Length == 0)
                cmbAutoWB.SelectedIndex = -1;
            else
                cmbAutoWB.SelectedIndex = cmbAutoWB.Items.IndexOf(m_pcCamera.Params.m_strWhiteBalanceAuto);

            // Each bar (0..100) holds the factor times 25, rounded: factor 1.0 gives (int)25.5 =
            // 25, factor 1.5 gives (int)38.0 = 38. Results outside the bar range are clamped
            // first, because TrackBar.Value throws on out-of-range values.
            TrackBar[] bars = new TrackBar[] {tbWBR, tbWBG, tbWBB};
            for (int i = 0; i < 3; i++)
            {
                int v = (int)(m_pcCamera.Params.m_afWhiteBalance[i] * 25 + 0.5);
                if (v < bars[i].Minimum)
                    v = bars[i].Minimum;
                if (v > bars[i].Maximum)
                    v = bars[i].Maximum;
                bars[i].Value = v;
            }
            if (!bAutoBalance)
            {
                // IndexOf gives -1 if the stored format is not one of the device-listed names,
                // leaving no selection.
                cmbPixFmt.SelectedIndex = cmbPixFmt.Items.IndexOf(m_pcCamera.Params.m_strPixFmt);

                // Gamma is shown twice: as text with two decimals and as a bar holding gamma times
                // 10, truncated, so 1.5 becomes 15. The bars run 1..100, so a gamma below 0.1 is
                // clamped to 1.
                TrackBar[] bars2 = new TrackBar[] { tbGammaR, tbGammaG, tbGammaB };
                TextBox[] edts = new TextBox[] { edtGammaR, edtGammaG, edtGammaB };
                for (int i = 0; i < 3; i++)
                {
                    edts[i].Text = m_pcCamera.Params.m_afGamma[i].ToString("f2");

                    int v = (int)(m_pcCamera.Params.m_afGamma[i] * 10);
                    if (v < bars2[i].Minimum)
                        v = bars2[i].Minimum;
                    if (v > bars2[i].Maximum)
                        v = bars2[i].Maximum;
                    bars2[i].Value = v;
                }

                // Checking one radio button unchecks the other in the same group box;
                // m_bIgnoreTriggerChange suppresses both handlers.
                if (m_pcCamera.Params.m_bTrigger)
                    rbTriggerOn.Checked = true;
                else
                    rbTriggerOff.Checked = true;
                // Exact string compare against the listed names; if none matches, the previous
                // selection stays.
                for (int i = 0; i < cmbTriggerSource.Items.Count; i++)
                {
                    if (m_pcCamera.Params.m_strTriggerSource.CompareTo((string)(cmbTriggerSource.Items[i])) == 0)
                    {
                        cmbTriggerSource.SelectedIndex = i;
                        break;
                    }
                }
                edtDelay.Text = m_pcCamera.Params.m_nTriggerDelayUs.ToString();

                edtExposure.Text = m_pcCamera.Params.m_nExposureUs.ToString();
                edtGain.Text = m_pcCamera.Params.m_fGain.ToString("f1");
            }

            // The ROI box is read-only and the flip handlers only copy Checked back into Params,
            // so these last updates need no suppression.
            m_bIgnorePixfmtChange = false;
            m_bIgnoreWBChange = false;
            m_bIgnoreGammaChange = false;
            m_bIgnoreTriggerChange = false;

            // An ROI of (0,0,0,0), as set by btnDelROI, displays as "x=0,y=0,w=0,h=0".
            edtROI.Text = string.Format("x={0},y={1},w={2},h={3}", m_pcCamera.Params.m_pcROI.X,
                    m_pcCamera.Params.m_pcROI.Y, m_pcCamera.Params.m_pcROI.Width,
                    m_pcCamera.Params.m_pcROI.Height);

            chkFlipH.Checked = m_pcCamera.Params.m_bFlipH;
            chkFlipV.Checked = m_pcCamera.Params.m_bFlipV;
        }

        /// <summary>
        /// Builds the controls, attaches the wheel zoom handler (which InitializeComponent does not
        /// wire), fills the three drop-downs from what the device reports, loads the settings and
        /// starts the preview thread. The enum queries go straight to m_pcDev, so the camera's
        /// device object must already exist.
        /// </summary>
        public frmConfig(HikVisionCam pcCamera)
        {
            InitializeComponent();
            pbView.MouseWheel += new MouseEventHandler(pbViewMouseWheel);
            m_pcCamera = pcCamera;

            // One enum struct is reused for all three queries, and each successful call overwrites
            // nSupportedNum and nSupportValue. If a query does not return MV_OK, that drop-down
            // stays empty.
            MvCamCtrl.NET.MyCamera.MVCC_ENUMVALUE stVal = new MvCamCtrl.NET.MyCamera.MVCC_ENUMVALUE();
            if (pcCamera.m_pcDev.MV_CC_GetEnumValue_NET("PixelFormat", ref stVal) == MvCamCtrl.NET.MyCamera.MV_OK)
            {
                // Maps each supported pixel type to the name stored in Params.m_strPixFmt. Types
                // without a case are not offered, and the item order follows the device's list.
                for (uint i = 0; i < stVal.nSupportedNum; i++)
                {
                    switch ((MvCamCtrl.NET.MyCamera.MvGvspPixelType)stVal.nSupportValue[i])
                    {
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono8:
                            cmbPixFmt.Items.Add("Mono8");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono10:
                            cmbPixFmt.Items.Add("Mono10");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono12:
                            cmbPixFmt.Items.Add("Mono12");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono16:
                            cmbPixFmt.Items.Add("Mono16");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_RGB8_Packed:
                            cmbPixFmt.Items.Add("RGB8Packed");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BGR8_Packed:
                            cmbPixFmt.Items.Add("BGR8Packed");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG8:
                            cmbPixFmt.Items.Add("BayerBG8");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG10:
                            cmbPixFmt.Items.Add("BayerBG10");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG12:
                            cmbPixFmt.Items.Add("BayerBG12");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG16:
                            cmbPixFmt.Items.Add("BayerBG16");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB8:
                            cmbPixFmt.Items.Add("BayerGB8");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB10:
                            cmbPixFmt.Items.Add("BayerGB10");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB12:
                            cmbPixFmt.Items.Add("BayerGB12");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB16:
                            cmbPixFmt.Items.Add("BayerGB16");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR8:
                            cmbPixFmt.Items.Add("BayerGR8");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR10:
                            cmbPixFmt.Items.Add("BayerGR10");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR12:
                            cmbPixFmt.Items.Add("BayerGR12");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR16:
                            cmbPixFmt.Items.Add("BayerGR16");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG8:
                            cmbPixFmt.Items.Add("BayerRG8");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG10:
                            cmbPixFmt.Items.Add("BayerRG10");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG12:
                            cmbPixFmt.Items.Add("BayerRG12");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG16:
                            cmbPixFmt.Items.Add("BayerRG16");
                            break;
                        case MvCamCtrl.NET.MyCamera.MvGvspPixelType.PixelType_Gvsp_YUV422_YUYV_Packed:
                            cmbPixFmt.Items.Add("YUV422_8");
                            break;
                    }
                }
            }

            // Item order follows the device's list, so which index means which mode depends on the
            // device. cmbAutoWB_SelectedIndexChanged and timer_Tick act on indexes 0 and 1
            // directly.
            if (pcCamera.m_pcDev.MV_CC_GetEnumValue_NET("BalanceWhiteAuto", ref stVal) == MvCamCtrl.NET.MyCamera.MV_OK)
            {
                for (uint i = 0; i < stVal.nSupportedNum; i++)
                {
                    switch (stVal.nSupportValue[i])
                    {
                        case (uint)MvCamCtrl.NET.MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_OFF:
                            cmbAutoWB.Items.Add("Off");
                            break;
                        case (uint)MvCamCtrl.NET.MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_CONTINUOUS:
                            cmbAutoWB.Items.Add("Continuous");
                            break;
                        case (uint)MvCamCtrl.NET.MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_ONCE:
                            cmbAutoWB.Items.Add("Once");
                            break;
                    }
                }
            }

            // These names are what btnOK_Click looks for ("Software") and what the trigger
            // handlers store as the source.
            if (pcCamera.m_pcDev.MV_CC_GetEnumValue_NET("TriggerSource", ref stVal) == MvCamCtrl.NET.MyCamera.MV_OK)
            {
                for (uint i = 0; i < stVal.nSupportedNum; i++)
                {
                    switch (stVal.nSupportValue[i])
                    {
                        case (uint)MvCamCtrl.NET.MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE0:
                            cmbTriggerSource.Items.Add("Line0");
                            break;
                        case (uint)MvCamCtrl.NET.MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE1:
                            cmbTriggerSource.Items.Add("Line1");
                            break;
                        case (uint)MvCamCtrl.NET.MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE2:
                            cmbTriggerSource.Items.Add("Line2");
                            break;
                        case (uint)MvCamCtrl.NET.MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE3:
                            cmbTriggerSource.Items.Add("Line3");
                            break;
                        case (uint)MvCamCtrl.NET.MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_SOFTWARE:
                            cmbTriggerSource.Items.Add("Software");
                            break;
                    }
                }
            }

            // Must run after the lists are filled, since it selects items by name with IndexOf.
            refreshCameraSettings();

            // Rectify instances are looked up by a number derived from the camera ID with
            // string2int. The two buttons are toggled so that only the action that applies is
            // enabled.
            if (Rectifty.Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString)
            {
                btnRectify.Enabled = false;
                btnDelRectify.Enabled = true;
            }
            else
            {
                btnRectify.Enabled = true;
                btnDelRectify.Enabled = false;
            }
            
            // Started last, so the controls and m_pcCamera are set before the first frame is
            // drawn. The thread is not a background thread and ends only after m_bExit becomes
            // true.
            m_pcThread = new System.Threading.Thread(threadFunc);
            m_pcThread.Start();
        }

        /// <summary>
        /// Raw memory copy through the C runtime export in ntdll, used to copy a whole frame buffer
        /// between locked bitmaps; _Size is in bytes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ntdll.dll", EntryPoint = "memcpy",
             CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, UInt32 _Size);

        private void frmConfig_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Preview loop. The 500 ms pause delays the first Invoke, which needs the form's window
        /// handle. Each pass fetches a frame under m_pcLocker; on success the frame is drawn on the
        /// UI thread, otherwise the loop sleeps 100 ms. bmp and nextFrameID are carried across
        /// passes by reference, so fetchImage receives the previous bitmap and frame id each time.
        /// </summary>
        private void threadFunc()
        {
            System.Threading.Thread.Sleep(500);
            uint nextFrameID = 0;
            System.Drawing.Bitmap bmp = null;
            bool bRet;
            while (!m_bExit)
            {
                lock (m_pcLocker)
                {
                    // Only the fetch holds the lock; drawing happens outside it, so UI handlers
                    // that take the lock are not blocked for the whole frame.
                    bRet = m_pcCamera.fetchImage(ref bmp, ref nextFrameID);
                }
                if (bRet)
                {
                    try
                    {
                        // Invoke blocks until the UI thread has drawn the frame, so the next fetch
                        // cannot start while bmp is being copied. Exceptions, for example when
                        // Invoke fails because the form is closing, are caught and ignored.
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            // GDI+ does not draw Format16bppGrayScale, so the frame is reduced to
                            // an 8bpp indexed copy with the external Gray16_To_Gray8 routine. The
                            // 16-bit bitmap is disposed and bmp now refers to the copy.
                            if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppGrayScale)
                            {
                                System.Drawing.Bitmap bmp1 = new System.Drawing.Bitmap(bmp.Width, bmp.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                                System.Drawing.Imaging.BitmapData bdd8 = bmp1.LockBits(new System.Drawing.Rectangle(0, 0, bmp1.Width, bmp1.Height),
                                                    System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp1.PixelFormat);
                                System.Drawing.Imaging.BitmapData bdd16 = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                                                    System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat);
                                PictureFormatTransformCaller.PictureFormatTransform.Instance.Gray16_To_Gray8(bdd16.Scan0, bdd8.Scan0, bdd16.Stride,
                                    bdd8.Stride, bdd16.Width, bdd16.Height);
                                bmp1.UnlockBits(bdd8);
                                bmp.UnlockBits(bdd16);

                                bmp.Dispose();
                                bmp = bmp1;
                            }
                            // Checked again because closing may have started after the fetch;
                            // without this test the delegate could draw into pbView.Image after
                            // FormClosing disposed it.
                            if (!m_bExit)
                            {
                                // The display bitmap is kept across frames and recreated only when
                                // the frame's size or pixel format changes, for example after a
                                // pixel format or ROI change.
                                if (pbView.Image != null)
                                {
                                    if (pbView.Image.Width != bmp.Width || pbView.Image.Height != bmp.Height ||
                                        pbView.Image.PixelFormat != bmp.PixelFormat)
                                    {
                                        pbView.Image.Dispose();
                                        pbView.Image = null;
                                    }
                                }

                                if (pbView.Image == null)
                                {
                                    // A new 8bpp indexed bitmap has a default palette, so a
                                    // 256-step gray ramp (entry i = RGB(i,i,i)) is built. The
                                    // palette must be assigned back for the change to take effect.
                                    System.Drawing.Bitmap bmp1 = new System.Drawing.Bitmap(bmp.Width, bmp.Height, bmp.PixelFormat);
                                    if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                                    {
                                        System.Drawing.Imaging.ColorPalette pal = bmp1.Palette;
                                        for (int i = 0; i < pal.Entries.Length; i++)
                                        {
                                            pal.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
                                        }
                                        bmp1.Palette = pal;
                                    }
                                    pbView.Image = bmp1;
                                }

                                // Auto-fit: these are the scale factors of the current box against
                                // the image. If they differ by more than 0.01, the box's aspect
                                // ratio differs from the image's, so the smaller factor becomes
                                // m_Zoom and the box is resized to the image's proportions.
                                float fx, fy;
                                fx = (float)pbView.Width / pbView.Image.Width;
                                fy = (float)pbView.Height / pbView.Image.Height;

                                if (Math.Abs(fx - fy) > 0.01)
                                {
                                    if (fx < fy)
                                    {
                                        m_Zoom = fx;
                                    }
                                    else
                                    {
                                        m_Zoom = fy;
                                    }

                                    pbView.Width = (int)(pbView.Image.Width * m_Zoom);
                                    pbView.Height = (int)(pbView.Image.Height * m_Zoom);
                                }

                                // First-frame case: the initial 10x10 box against a 1280x1024
                                // image gives 0.0078 and 0.0098, close enough to skip the refit. A
                                // box no larger than 25x25 is therefore resized with the current
                                // m_Zoom, 1.0 at start, to 1280x1024.
                                if (pbView.Width <= 25 && pbView.Height <= 25)
                                {
                                    pbView.Width = (int)(pbView.Image.Width * m_Zoom);
                                    pbView.Height = (int)(pbView.Image.Height * m_Zoom);
                                }
                                // Keeps at least 50 pixels of the box inside the panel. If the
                                // box's right or bottom edge lies left of or above 50, the box
                                // moves so that edge sits at 50; a box 400 wide at X = -380 moves
                                // to X = -350.
                                if (pbView.Location.X + pbView.Width < 50 || pbView.Location.Y + pbView.Height < 50)
                                {
                                    int x = pbView.Location.X;
                                    int y = pbView.Location.Y;
                                    if (pbView.Location.X + pbView.Width < 50)
                                        x = 50 - pbView.Width;
                                    if (pbView.Location.Y + pbView.Height < 50)
                                        y = 50 - pbView.Height;
                                    pbView.Location = new Point(x, y);
                                }

                                // Same rule on the far side: a left or top edge within 50 pixels
                                // of the panel's right or bottom edge is pulled back to the panel
                                // size minus 50.
                                if (pnlView.Width - pbView.Location.X < 50 || pnlView.Height - pbView.Location.Y < 50)
                                {
                                    int x = pbView.Location.X;
                                    int y = pbView.Location.Y;
                                    if (pnlView.Width - pbView.Location.X < 50)
                                        x = pnlView.Width - 50;
                                    if (pnlView.Height - pbView.Location.Y < 50)
                                        y = pnlView.Height - 50;

                                    pbView.Location = new Point(x, y);
                                }

                                // Toggles the small indicator between red and light green once per
                                // drawn frame, so an indicator that stops changing means no frames
                                // are being drawn.
                                if (lblShine.BackColor == Color.Red)
                                    lblShine.BackColor = Color.LightGreen;
                                else
                                    lblShine.BackColor = Color.Red;
                                lblZoom.Text = string.Format("{0}%", (int)(m_Zoom * 100));

                                // The frame is copied into the display bitmap rather than
                                // assigned, because bmp goes back to fetchImage on the next pass.
                                // Both bitmaps have the same size and format here, so the byte
                                // count is the display stride times its height, and both stay
                                // locked for the copy.
                                System.Drawing.Bitmap bdp = (System.Drawing.Bitmap)pbView.Image;
                                System.Drawing.Imaging.BitmapData bd = bdp.LockBits(new System.Drawing.Rectangle(0, 0, bdp.Width, bdp.Height),
                                    System.Drawing.Imaging.ImageLockMode.ReadWrite, bdp.PixelFormat);
                                System.Drawing.Imaging.BitmapData bd1 = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                                    System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat);
                                memcpy(bd.Scan0, bd1.Scan0, (uint)(bd.Stride * bd.Height));
                                bdp.UnlockBits(bd);
                                bmp.UnlockBits(bd1);
                                pbView.Invalidate();
                            }
                        }
                        ));
                    }
                    catch (Exception e)
                    {

                    }
                }
                else
                {
                    // Nothing fetched: short pause before polling again.
                    System.Threading.Thread.Sleep(100);
                }
            }
            // The last fetched or converted frame is disposed when the loop ends; FormClosing
            // disposes pbView.Image separately.
            if (bmp != null) bmp.Dispose();
        }

        /// <summary>
        /// Signals the worker to stop, then waits 500 ms so a fetch and draw in progress can finish
        /// before the display bitmap is disposed. The thread is not joined.
        /// </summary>
        private void frmConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_bExit = true;
            System.Threading.Thread.Sleep(500);
            if (pbView.Image != null)
                pbView.Image.Dispose();
        }

        /// <summary>
        /// Closes without the trigger mode switch that btnOK_Click may apply; settings already
        /// written with storeParam stay as they are.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Stores the new pixel format and reloads, all under the lock, so no frame is fetched
        /// during the switch. The next frame recreates the display bitmap if its size or format
        /// changed.
        /// </summary>
        private void cmbPixFmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bIgnorePixfmtChange)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_strPixFmt = cmbPixFmt.Text;
                    m_pcCamera.storeParam();

                    refreshCameraSettings();
                }
            }
        }

        /// <summary>
        /// Live white balance for channel 0: the bar value divided by 25 gives a factor of 0..4,
        /// which maps linearly onto the device's BalanceRatio range after BalanceRatioSelector
        /// picks channel 0. Only the device and Params are written here; storeParam is not called,
        /// and the mouse-up handler re-syncs the bar.
        /// </summary>
        private void tbWBR_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreWBChange)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_afWhiteBalance[0] = tbWBR.Value / 25.0f;
                    MvCamCtrl.NET.MyCamera.MVCC_INTVALUE stIntVal = new MvCamCtrl.NET.MyCamera.MVCC_INTVALUE();
                    if (m_pcCamera.m_pcDev.MV_CC_SetEnumValue_NET("BalanceRatioSelector", 0) == MvCamCtrl.NET.MyCamera.MV_OK)
                    {
                        if (m_pcCamera.m_pcDev.MV_CC_GetIntValue_NET("BalanceRatio", ref stIntVal) == MvCamCtrl.NET.MyCamera.MV_OK)
                        {
                            uint min = stIntVal.nMin;
                            // With nMin 1 and nMax 4095, bar 25 gives factor 1.0 and r =
                            // (uint)(4094 * 1.0 / 4 + 1 + 0.5) = 1025; bar 100 gives (uint)(4094 +
                            // 1.5) = 4095.
                            uint r = (uint)((stIntVal.nMax - min) * m_pcCamera.Params.m_afWhiteBalance[0] / 4 + min + 0.5);
                            m_pcCamera.m_pcDev.MV_CC_SetIntValue_NET("BalanceRatio", r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as tbWBR_ValueChanged, for channel 1 through BalanceRatioSelector 1.
        /// </summary>
        private void tbWBG_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreWBChange)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_afWhiteBalance[1] = tbWBG.Value / 25.0f;
                    MvCamCtrl.NET.MyCamera.MVCC_INTVALUE stIntVal = new MvCamCtrl.NET.MyCamera.MVCC_INTVALUE();
                    if (m_pcCamera.m_pcDev.MV_CC_SetEnumValue_NET("BalanceRatioSelector", 1) == MvCamCtrl.NET.MyCamera.MV_OK)
                    {
                        if (m_pcCamera.m_pcDev.MV_CC_GetIntValue_NET("BalanceRatio", ref stIntVal) == MvCamCtrl.NET.MyCamera.MV_OK)
                        {
                            uint min = stIntVal.nMin;
                            uint r = (uint)((stIntVal.nMax - min) * m_pcCamera.Params.m_afWhiteBalance[1] / 4 + min + 0.5);
                            m_pcCamera.m_pcDev.MV_CC_SetIntValue_NET("BalanceRatio", r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as tbWBR_ValueChanged, for channel 2 through BalanceRatioSelector 2.
        /// </summary>
        private void tbWBB_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreWBChange)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_afWhiteBalance[2] = tbWBB.Value / 25.0f;
                    MvCamCtrl.NET.MyCamera.MVCC_INTVALUE stIntVal = new MvCamCtrl.NET.MyCamera.MVCC_INTVALUE();
                    if (m_pcCamera.m_pcDev.MV_CC_SetEnumValue_NET("BalanceRatioSelector", 2) == MvCamCtrl.NET.MyCamera.MV_OK)
                    {
                        if (m_pcCamera.m_pcDev.MV_CC_GetIntValue_NET("BalanceRatio", ref stIntVal) == MvCamCtrl.NET.MyCamera.MV_OK)
                        {
                            uint min = stIntVal.nMin;
                            uint r = (uint)((stIntVal.nMax - min) * m_pcCamera.Params.m_afWhiteBalance[2] / 4 + min + 0.5);
                            m_pcCamera.m_pcDev.MV_CC_SetIntValue_NET("BalanceRatio", r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On release, reload from the camera so the bar shows the ratio the device reports,
        /// rounded through the 25-per-unit scale.
        /// </summary>
        private void tbWBR_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        private void tbWBG_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        private void tbWBB_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        /// <summary>
        /// Stores the chosen auto white balance mode. Any index above 0 starts the 1 s timer, which
        /// keeps reloading the white balance bars; index 0 stops it. A cleared selection (-1) does
        /// nothing.
        /// </summary>
        private void cmbAutoWB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbAutoWB.SelectedIndex >= 0)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_strWhiteBalanceAuto = cmbAutoWB.Text;
                    m_pcCamera.storeParam();
                }
                if (cmbAutoWB.SelectedIndex>0)
                    timer.Enabled = true;
                else
                    timer.Enabled = false;

            }
        }

        /// <summary>
        /// Red/gray gamma: the bar value divided by 10 gives the gamma, so bar 15 sets 1.5 and the
        /// 1..100 range covers 0.1..10. The value is shown in the text box and sent to the device's
        /// Gamma feature after clamping to the device's reported min and max.
        /// </summary>
        private void tbGammaR_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreGammaChange)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_afGamma[0] = tbGammaR.Value / 10.0f;
                    edtGammaR.Text = m_pcCamera.Params.m_afGamma[0].ToString("f2");
                    MvCamCtrl.NET.MyCamera.MVCC_FLOATVALUE stFloatVal = new MvCamCtrl.NET.MyCamera.MVCC_FLOATVALUE();
                    {
                        if (m_pcCamera.m_pcDev.MV_CC_GetFloatValue_NET("Gamma", ref stFloatVal) == MvCamCtrl.NET.MyCamera.MV_OK)
                        {
                            float v = m_pcCamera.Params.m_afGamma[0];
                            if (v < stFloatVal.fMin)
                                v = stFloatVal.fMin;
                            if (v > stFloatVal.fMax)
                                v = stFloatVal.fMax;
                            m_pcCamera.m_pcDev.MV_CC_SetFloatValue_NET("Gamma", v);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Green gamma is kept in Params and shown in the text box; this handler makes no device
        /// call and takes no lock.
        /// </summary>
        private void tbGammaG_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreGammaChange)
            {
                m_pcCamera.Params.m_afGamma[1] = tbGammaG.Value / 10.0f;
                edtGammaG.Text = m_pcCamera.Params.m_afGamma[1].ToString("f2");
            }
        }

        /// <summary>
        /// Blue gamma is kept in Params and shown in the text box; this handler makes no device
        /// call and takes no lock.
        /// </summary>
        private void tbGammaB_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreGammaChange)
            {
                m_pcCamera.Params.m_afGamma[2] = tbGammaB.Value / 10.0f;
                edtGammaB.Text = m_pcCamera.Params.m_afGamma[2].ToString("f2");
            }
        }

        /// <summary>
        /// Toggles acquisition under the lock and relabels the button with the action it will
        /// perform next.
        /// </summary>
        private void btnStartStop_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                if (m_pcCamera.Started)
                {
                    m_pcCamera.stop();
                    btnStartStop.Text = "开始";
                }
                else
                {
                    m_pcCamera.start();
                    btnStartStop.Text = "停止";
                }
            }
        }

        /// <summary>
        /// Stores the trigger source and the delay parsed from edtDelay, then reloads. If the delay
        /// is not a whole number, Convert.ToInt32 throws before storeParam and the message is
        /// shown; by then the source has already been assigned in Params.
        /// </summary>
        private void btnSetHardTrigger_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                m_pcCamera.Params.m_strTriggerSource = cmbTriggerSource.Text;
                try
                {
                    m_pcCamera.Params.m_nTriggerDelayUs = Convert.ToInt32(edtDelay.Text);
                    m_pcCamera.storeParam();
                    refreshCameraSettings();
                }
                catch (System.Exception ee)
				{
                    MessageBox.Show(ee.Message);
                }
            }
        }

        /// <summary>
        /// Only the newly checked button acts: CheckedChanged also fires on the button being
        /// unchecked, and the Checked test filters that out.
        /// </summary>
        private void rbTriggerOff_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreTriggerChange)
            {
                if (rbTriggerOff.Checked)
                {
                    lock (m_pcLocker)
                    {
                        m_pcCamera.Params.m_bTrigger = false;
                        m_pcCamera.storeParam();
                        refreshCameraSettings();
                    }
                }
            }
        }

        /// <summary>
        /// Turning trigger on also takes the current delay and source from the form. A delay that
        /// does not parse keeps the previous m_nTriggerDelayUs.
        /// </summary>
        private void rbTriggerOn_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreTriggerChange)
            {
                if (rbTriggerOn.Checked)
                {
                    lock (m_pcLocker)
                    {
                        m_pcCamera.Params.m_bTrigger = true;
                        try
                        {
                            m_pcCamera.Params.m_nTriggerDelayUs = Convert.ToInt32(edtDelay.Text);
                        }
                        catch (System.Exception ee)
                        {
                        }
                        m_pcCamera.Params.m_strTriggerSource = cmbTriggerSource.Text;
                        m_pcCamera.storeParam();

                        refreshCameraSettings();
                    }
                }
            }
        }

        /// <summary>
        /// Fires one software trigger under the lock and shows CameraCaller.LastError when trigger
        /// returns false; thrown exceptions are ignored.
        /// </summary>
        private void btnSoftTrigger_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_pcLocker)
                {
                    if (!m_pcCamera.trigger())
                    {
                        MessageBox.Show(CameraCaller.LastError);
                    }
                }
            }
            catch (System.Exception ee)
            {
               
            }
        }

        /// <summary>
        /// Reload after a click so the radio buttons show the state the camera reports.
        /// </summary>
        private void rbTriggerOff_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        private void rbTriggerOn_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        /// <summary>
        /// Accepting while not in trigger mode: if the device offers a Software source, the camera
        /// is switched to software trigger with zero delay and stored before the form closes.
        /// Otherwise the user must confirm keeping video mode, and any answer but Yes leaves the
        /// form open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (m_pcCamera.Params.m_bTrigger == false)
            {
                if (cmbTriggerSource.Items.Contains("Software"))
                {
                    lock (m_pcLocker)
                    {
                        m_pcCamera.Params.m_bTrigger = true;
                        m_pcCamera.Params.m_strTriggerSource = "Software";
                        m_pcCamera.Params.m_nTriggerDelayUs = 0;
                        m_pcCamera.storeParam();
                    }
                }
                else
                {
                    if (MessageBox.Show("当前为视频模式，会存在帧缓冲引起的图像滞后，确定保存为视频吗?", Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
                    {
                        return;
                    }
                }
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Both fields are parsed before storeParam, so a bad value in either one stops the store
        /// and shows a message. Exposure must be an integer and gain a float in the current
        /// culture.
        /// </summary>
        private void btnApplyExpoAndGain_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_nExposureUs = Convert.ToInt32(edtExposure.Text);
                    m_pcCamera.Params.m_fGain = Convert.ToSingle(edtGain.Text);
                    m_pcCamera.storeParam();
                    refreshCameraSettings();
                }
            }
            catch (System.Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// Opens the ROI editor on the current display image and returns at once if there is none.
        /// The camera is stopped first and restarted afterwards whether or not the dialog is
        /// accepted. The lock is held for the whole modal dialog, so the fetch in threadFunc waits
        /// until the dialog closes.
        /// </summary>
        private void btnROI_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                if (pbView.Image == null)
                    return;
                m_pcCamera.stop();

                frmROISetting frm = new frmROISetting((Bitmap)pbView.Image);
                frm.ROI = m_pcCamera.Params.m_pcROI;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    m_pcCamera.Params.m_pcROI = frm.ROI;
                    m_pcCamera.storeParam();
                    refreshCameraSettings();
                }
                frm.Dispose();
                m_pcCamera.start();
            }
        }

        /// <summary>
        /// Clears the ROI by storing an empty rectangle; acquisition is stopped around the store
        /// and restarted afterwards.
        /// </summary>
        private void btnDelROI_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                m_pcCamera.stop();

                m_pcCamera.Params.m_pcROI = new Rectangle(0, 0, 0, 0);
                m_pcCamera.storeParam();
                refreshCameraSettings();

                m_pcCamera.start();
            }
        }

        /// <summary>
        /// Runs every 1000 ms while auto white balance is on and refreshes only the white balance
        /// part of the form. When index 1 is selected, it switches to index 0 on the first tick and
        /// stops the timer. That selection change also runs cmbAutoWB_SelectedIndexChanged, which
        /// stores index 0's mode.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            refreshCameraSettings(true);
            if (cmbAutoWB.SelectedIndex == 1)
            {
                cmbAutoWB.SelectedIndex = 0;
                timer.Enabled = false;
            }
        }

        /// <summary>
        /// Saves the display bitmap, the last copied frame (8bpp gray when the source was 16-bit),
        /// as a BMP at the chosen path; save errors are shown.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
            {
                MessageBox.Show("当前不存在图片.");
                return;
            }
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    pbView.Image.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                catch (System.Exception ee)
                {
                    MessageBox.Show(ee.Message);
                }
            }
        }

        /// <summary>
        /// The flip flags are only written to Params; these handlers neither store them nor send
        /// them to the device.
        /// </summary>
        private void chkFlipH_CheckedChanged(object sender, EventArgs e)
        {
            m_pcCamera.Params.m_bFlipH = chkFlipH.Checked;
        }

        private void chkFlipV_CheckedChanged(object sender, EventArgs e)
        {
            m_pcCamera.Params.m_bFlipV = chkFlipV.Checked;
        }

        /// <summary>
        /// Opens the rectification setup of this camera's Rectify instance on the current display
        /// image. Afterwards the camera's rectify flag is turned on only if a rectify string
        /// exists, and the buttons are toggled to match.
        /// </summary>
        private void btnRectify_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
            {
                MessageBox.Show("图片不存在.");
                return;
            }
            Rectifty.Rectify.getInstance(string2int(m_pcCamera.ID)).showConfigWindow((System.Drawing.Bitmap)(pbView.Image));
            if (Rectifty.Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.setRectifyFlag(true);
                }
                btnRectify.Enabled = false;
                btnDelRectify.Enabled = true;
            }
            else
            {
                btnRectify.Enabled = true;
                btnDelRectify.Enabled = false;
            }
        }

        /// <summary>
        /// Turns a camera ID into the number that selects a Rectify instance. Each character's code
        /// modulo 10 is weighted by 10 to the power of its position, and positions from 8 on all
        /// use 10^8. For "123": '1' (49) gives 9, '2' (50) gives 0 and '3' (51) gives 1, so the
        /// result is 9 + 0*10 + 1*100 = 109. An empty string gives 0.
        /// </summary>
        int string2int(string str)
        {
            int res = 0;
            for (int i = 0; i < str.Length; i++)
            {
                int j = i;
                if (j > 8) j = 8;
                res += (int)(((str[i] % 10)) * Math.Pow(10, j));
            }
            return res;
        }

        /// <summary>
        /// Clears the camera's rectify flag under the lock first, waits 1 s, and only then clears
        /// the stored rectify string; the buttons are then toggled from whether a string remains.
        /// </summary>
        private void btnDelRectify_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                m_pcCamera.setRectifyFlag(false);
            }
            System.Threading.Thread.Sleep(1000);
            Rectifty.Rectify.getInstance(string2int(m_pcCamera.ID)).setRectifyString("");
            if (Rectifty.Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString)
            {
                btnRectify.Enabled = false;
                btnDelRectify.Enabled = true;
            }
            else
            {
                btnRectify.Enabled = true;
                btnDelRectify.Enabled = false;
            }
            // Dropping the display bitmap makes threadFunc build a new one on the next frame.
            if (pbView.Image != null)
            {
                pbView.Image.Dispose();
                pbView.Image = null;
            }
        }

        /// <summary>
        /// Enter applies the typed gamma, and text that does not parse resets it to 1. The bar is
        /// set to gamma*10 clamped to its range, which fires tbGammaR_ValueChanged; that handler
        /// recomputes gamma from the bar (1.57 becomes 15, then 1.5) and sends it to the device. If
        /// the bar already holds that value, no event fires and Params keeps the typed value.
        /// </summary>
        private void edtGammaR_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar((System.Windows.Forms.Keys.Enter)))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[0] = float.Parse(edtGammaR.Text);
                }
                catch (System.Exception ee)
                {
                    m_pcCamera.Params.m_afGamma[0] = 1;
                }
                tbGammaR.Value = Math.Max(tbGammaR.Minimum, Math.Min(tbGammaR.Maximum, (int)(m_pcCamera.Params.m_afGamma[0] * 10)));
            }
        }

        /// <summary>
        /// Same as edtGammaR_KeyPress for green; the green bar handler only updates Params and the
        /// text.
        /// </summary>
        private void edtGammaG_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar((System.Windows.Forms.Keys.Enter)))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[1] = float.Parse(edtGammaG.Text);
                }
                catch (System.Exception ee)
                {
                    m_pcCamera.Params.m_afGamma[1] = 1;
                }
                tbGammaG.Value = Math.Max(tbGammaG.Minimum, Math.Min(tbGammaG.Maximum, (int)(m_pcCamera.Params.m_afGamma[1] * 10)));
            }
        }

        /// <summary>
        /// Same as edtGammaR_KeyPress for blue; the blue bar handler only updates Params and the
        /// text.
        /// </summary>
        private void edtGammaB_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar((System.Windows.Forms.Keys.Enter)))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[2] = float.Parse(edtGammaB.Text);
                }
                catch (System.Exception ee)
                {
                    m_pcCamera.Params.m_afGamma[2] = 1;
                }
                tbGammaB.Value = Math.Max(tbGammaB.Minimum, Math.Min(tbGammaB.Maximum, (int)(m_pcCamera.Params.m_afGamma[2] * 10)));
            }
        }

        /// <summary>
        /// Puts all three bars at 25, factor 1.0. Each assignment that changes a value runs that
        /// channel's ValueChanged handler, which writes the ratio to the device, because
        /// m_bIgnoreWBChange is false here; the form then reloads.
        /// </summary>
        private void btnWBReset_Click(object sender, EventArgs e)
        {
            tbWBR.Value = 25;
            tbWBG.Value = 25;
            tbWBB.Value = 25;
            refreshCameraSettings();
        }

        /// <summary>
        /// Wired to pbView's mouse events. The press point is converted from pbView to pnlView
        /// coordinates and saved with the box location, so movement is measured in panel space,
        /// which does not shift when the box moves.
        /// </summary>
        private void pnlView_MouseDown(object sender, MouseEventArgs e)
        {
            m_Click.X = e.X;
            m_Click.Y = e.Y;

            m_Click = pbView.PointToScreen(m_Click);
            m_Click = pnlView.PointToClient(m_Click);
            m_OldViewPos = pbView.Location;
            m_Down = true;
        }

        private void pnlView_MouseUp(object sender, MouseEventArgs e)
        {
            m_Down = false;
        }

        /// <summary>
        /// Moves the box by the cursor's displacement since the press. A press at panel (100,100)
        /// with the box at (0,0), and the cursor now at (130,90), puts the box at (30,-10). Nothing
        /// is clamped here; the 50-pixel rules in threadFunc pull the box back on the next frame.
        /// </summary>
        private void pnlView_MouseMove(object sender, MouseEventArgs e)
        {
            if(m_Down)
            {
                Point p = new Point(e.X, e.Y);
                p = pbView.PointToScreen(p);
                p = pnlView.PointToClient(p);
                pbView.Location = new Point(m_OldViewPos.X + p.X - m_Click.X, m_OldViewPos.Y+p.Y-m_Click.Y);
            }
        }

        /// <summary>
        /// Zooms about the cursor. It records the cursor's relative position in the box, scales
        /// m_Zoom by 1.1 or 0.9 within 0.1..5, resizes the box and places it so the same image
        /// point stays under the cursor. With the cursor at the centre of a 640-wide box of a
        /// 1280-wide image, the ratio is 0.5; zoom 0.5 to 0.55 gives width 704, and X becomes the
        /// cursor position minus 352.
        /// </summary>
        public void pbViewMouseWheel(Object sender,MouseEventArgs e)
        {
            if (pbView.Image == null)
                return;
            float fRatioX = (float)e.X / pbView.Width;
            float fRatioY = (float)e.Y / pbView.Height;

            Point p = new Point(e.X, e.Y);
            p = pbView.PointToScreen(p);
            p = pnlView.PointToClient(p);

            float delta = 1.0f;
            if (e.Delta > 0) delta = 1.1f;
            else delta = 0.9f;

            m_Zoom *= delta;
            if (m_Zoom < 0.1) m_Zoom = 0.1f;
            if (m_Zoom > 5) m_Zoom = 5;

            pbView.Width = (int)(pbView.Image.Width * m_Zoom);
            pbView.Height = (int)(pbView.Image.Height * m_Zoom);

            pbView.Location = new Point((int)(p.X - pbView.Width * fRatioX), (int)(p.Y - pbView.Height * fRatioY));

            lblZoom.Text = string.Format("{0}%", (int)(m_Zoom * 100));

        }

        /// <summary>
        /// Shows the image at 100 % from the panel's top-left corner.
        /// </summary>
        private void btnInit_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
                return;
            m_Zoom = 1.0f;
            pbView.Width = pbView.Image.Width;
            pbView.Height = pbView.Image.Height;
            pbView.Location = new Point(0, 0);

            lblZoom.Text = string.Format("{0}%", (int)(m_Zoom * 100));
        }

        /// <summary>
        /// Fits the whole image: takes the smaller of the panel-to-image width and height ratios,
        /// sizes the box, derives m_Zoom back from the truncated width and centres the box. A
        /// 617x582 panel and a 1280x1024 image give ratios 0.482 and 0.568, a 617x493 box, a 48 %
        /// label and location (0,44).
        /// </summary>
        private void btnFitScreen_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
                return;
            float fx = (float)pnlView.Width / pbView.Image.Width;
            if (fx > (float)pnlView.Height / pbView.Image.Height)
                fx = (float)pnlView.Height / pbView.Image.Height;
            pbView.Width = (int)(pbView.Image.Width * fx);
            pbView.Height = (int)(pbView.Image.Height * fx);

            m_Zoom = (float)pbView.Width / pbView.Image.Width;
            lblZoom.Text = string.Format("{0}%", (int)(m_Zoom * 100));
            pbView.Location = new Point((pnlView.Width - pbView.Width) / 2, (pnlView.Height - pbView.Height) / 2);
        }

        /// <summary>
        /// Disposes the designer components, which include the timer; the preview thread and the
        /// camera are not touched here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Values the code depends on: the white balance bars run 0..100, the
        /// gamma bars 1..100, the timer ticks every 1000 ms and starts disabled, and pbView uses
        /// StretchImage, so resizing it scales the picture. pbView's mouse down, move and up events
        /// go to the pnlView_* handlers, and the constructor attaches the wheel handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.cmbAutoWB = new System.Windows.Forms.ComboBox();
            this.tbWBB = new System.Windows.Forms.TrackBar();
            this.btnWBReset = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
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
            this.btnSave = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.btnDelRectify = new System.Windows.Forms.Button();
            this.btnRectify = new System.Windows.Forms.Button();
            this.btnFitScreen = new System.Windows.Forms.Button();
            this.btnInit = new System.Windows.Forms.Button();
            this.lblShine = new System.Windows.Forms.Label();
            this.lblZoom = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBB)).BeginInit();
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
            this.groupBox1.Controls.Add(this.tbWBB);
            this.groupBox1.Controls.Add(this.btnWBReset);
            this.groupBox1.Controls.Add(this.label3);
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
            this.cmbAutoWB.FormattingEnabled = true;
            this.cmbAutoWB.Location = new System.Drawing.Point(59, 17);
            this.cmbAutoWB.Name = "cmbAutoWB";
            this.cmbAutoWB.Size = new System.Drawing.Size(123, 20);
            this.cmbAutoWB.TabIndex = 1;
            this.cmbAutoWB.SelectedIndexChanged += new System.EventHandler(this.cmbAutoWB_SelectedIndexChanged);
            // 
            // tbWBB
            // 
            this.tbWBB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWBB.AutoSize = false;
            this.tbWBB.Location = new System.Drawing.Point(33, 89);
            this.tbWBB.Maximum = 100;
            this.tbWBB.Name = "tbWBB";
            this.tbWBB.Size = new System.Drawing.Size(208, 21);
            this.tbWBB.TabIndex = 4;
            this.tbWBB.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbWBB.ValueChanged += new System.EventHandler(this.tbWBB_ValueChanged);
            this.tbWBB.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbWBB_MouseUp);
            // 
            // btnWBReset
            // 
            this.btnWBReset.BackColor = System.Drawing.Color.Brown;
            this.btnWBReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnWBReset.ForeColor = System.Drawing.Color.White;
            this.btnWBReset.Location = new System.Drawing.Point(188, 17);
            this.btnWBReset.Name = "btnWBReset";
            this.btnWBReset.Size = new System.Drawing.Size(53, 22);
            this.btnWBReset.TabIndex = 14;
            this.btnWBReset.Text = "重置";
            this.btnWBReset.UseVisualStyleBackColor = false;
            this.btnWBReset.Click += new System.EventHandler(this.btnWBReset_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 92);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(11, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "B";
            // 
            // tbWBG
            // 
            this.tbWBG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWBG.AutoSize = false;
            this.tbWBG.Location = new System.Drawing.Point(33, 67);
            this.tbWBG.Maximum = 100;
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
            this.tbWBR.Maximum = 100;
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
            this.edtGammaB.Location = new System.Drawing.Point(214, 65);
            this.edtGammaB.Name = "edtGammaB";
            this.edtGammaB.Size = new System.Drawing.Size(29, 21);
            this.edtGammaB.TabIndex = 7;
            this.edtGammaB.Text = "1";
            this.edtGammaB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtGammaB_KeyPress);
            // 
            // edtGammaG
            // 
            this.edtGammaG.Location = new System.Drawing.Point(214, 42);
            this.edtGammaG.Name = "edtGammaG";
            this.edtGammaG.Size = new System.Drawing.Size(29, 21);
            this.edtGammaG.TabIndex = 8;
            this.edtGammaG.Text = "1";
            this.edtGammaG.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtGammaG_KeyPress);
            // 
            // edtGammaR
            // 
            this.edtGammaR.Location = new System.Drawing.Point(214, 20);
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
            this.tbGammaB.Maximum = 100;
            this.tbGammaB.Minimum = 1;
            this.tbGammaB.Name = "tbGammaB";
            this.tbGammaB.Size = new System.Drawing.Size(174, 21);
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
            this.tbGammaG.Maximum = 100;
            this.tbGammaG.Minimum = 1;
            this.tbGammaG.Name = "tbGammaG";
            this.tbGammaG.Size = new System.Drawing.Size(174, 21);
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
            this.tbGammaR.Maximum = 100;
            this.tbGammaR.Minimum = 1;
            this.tbGammaR.Name = "tbGammaR";
            this.tbGammaR.Size = new System.Drawing.Size(174, 21);
            this.tbGammaR.TabIndex = 1;
            this.tbGammaR.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbGammaR.Value = 1;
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
            this.groupBox3.Size = new System.Drawing.Size(247, 72);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "明暗调节";
            // 
            // chkFlipV
            // 
            this.chkFlipV.AutoSize = true;
            this.chkFlipV.Location = new System.Drawing.Point(15, 45);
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
            this.chkFlipH.Location = new System.Drawing.Point(14, 25);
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
            this.btnCancel.Location = new System.Drawing.Point(103, 557);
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
            this.groupBox5.Location = new System.Drawing.Point(12, 442);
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
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.BackColor = System.Drawing.Color.Brown;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(190, 557);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(69, 32);
            this.btnSave.TabIndex = 16;
            this.btnSave.Text = "保存图片";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "BMP|*.bmp";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.btnDelRectify);
            this.groupBox6.Controls.Add(this.btnRectify);
            this.groupBox6.ForeColor = System.Drawing.Color.White;
            this.groupBox6.Location = new System.Drawing.Point(12, 500);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(247, 52);
            this.groupBox6.TabIndex = 18;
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
            // btnFitScreen
            // 
            this.btnFitScreen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFitScreen.BackColor = System.Drawing.Color.Brown;
            this.btnFitScreen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFitScreen.Font = new System.Drawing.Font("宋体", 8F);
            this.btnFitScreen.ForeColor = System.Drawing.Color.White;
            this.btnFitScreen.Location = new System.Drawing.Point(826, 8);
            this.btnFitScreen.Name = "btnFitScreen";
            this.btnFitScreen.Size = new System.Drawing.Size(59, 23);
            this.btnFitScreen.TabIndex = 12;
            this.btnFitScreen.Text = "适应视窗";
            this.btnFitScreen.UseVisualStyleBackColor = false;
            this.btnFitScreen.Click += new System.EventHandler(this.btnFitScreen_Click);
            // 
            // btnInit
            // 
            this.btnInit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInit.BackColor = System.Drawing.Color.Brown;
            this.btnInit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInit.Font = new System.Drawing.Font("宋体", 8F);
            this.btnInit.ForeColor = System.Drawing.Color.White;
            this.btnInit.Location = new System.Drawing.Point(767, 8);
            this.btnInit.Name = "btnInit";
            this.btnInit.Size = new System.Drawing.Size(59, 23);
            this.btnInit.TabIndex = 12;
            this.btnInit.Text = "原始大小";
            this.btnInit.UseVisualStyleBackColor = false;
            this.btnInit.Click += new System.EventHandler(this.btnInit_Click);
            // 
            // lblShine
            // 
            this.lblShine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblShine.BackColor = System.Drawing.Color.LightGreen;
            this.lblShine.Location = new System.Drawing.Point(720, 9);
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
            this.lblZoom.Location = new System.Drawing.Point(730, 9);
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
            this.ClientSize = new System.Drawing.Size(894, 601);
            this.ControlBox = false;
            this.Controls.Add(this.lblShine);
            this.Controls.Add(this.lblZoom);
            this.Controls.Add(this.btnInit);
            this.Controls.Add(this.btnFitScreen);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.btnSave);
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
            this.ForeColor = System.Drawing.Color.Black;
            this.MinimumSize = new System.Drawing.Size(910, 640);
            this.Name = "frmConfig";
            this.Text = "相机配置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmConfig_FormClosing);
            this.Load += new System.EventHandler(this.frmConfig_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBB)).EndInit();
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
    }
}
