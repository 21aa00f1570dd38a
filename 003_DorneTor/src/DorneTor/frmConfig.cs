/*
 * A modal dialog for configuring a camera, with a live preview. The constructor fills the combo
 * boxes from the device's enumerated parameters. refreshCameraSettings then copies the camera's
 * Params into the controls, with the m_bIgnore flags raised so the change handlers stay quiet.
 * Most handlers write an edited value into Params, call storeParam and refresh again, holding
 * m_pcLocker while they work with the camera. Once the form is shown, a worker thread fetches
 * frames under the same lock and uses Invoke to copy each one into the PictureBox's bitmap on the
 * UI thread. Closing sets m_bExit, which ends that loop; mouse drag and wheel pan and zoom the
 * preview inside pnlView.
 */
#region using

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ThridLibray;
using Rectifty;

#endregion

namespace DorneTor
{
    /// <summary>
    /// The caller reads the outcome from DialogResult, which the OK and Cancel handlers set before
    /// closing; the worker thread and the UI handlers share m_pcCamera through m_pcLocker.
    /// </summary>
    class frmConfig : Form
    {
        #region 导入函数

        /// <summary>        
        /// 内存复制memcpy()未处理内存区域可能重叠的memmove()        
        /// C#调用msvcrt的memmove函数出错解决办法：        
        /// http://www.vckbase.com/zt/kb/studynotes/c2cs/c2cs042.shtml        
        /// Copies count bytes of characters from src to dest. If some regions of the sequences overlap, the behavior of this        
        /// function is undefined. Buffer accesses are not synchronized.        
        /// [C RunTime库中参考：vs\vc98\include\string.h]        
        /// inter C runtime to be replaced by MSVCR100.dll        
        /// </summary>        
        [DllImport("ntdll.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]

        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);
        
        #endregion

        /// <summary>
        /// Holds exactly three entries, indexed 0, 1 and 2 by the red, green and blue balance
        /// handlers. The constructor overwrites them with up to three BalanceRatioSelector values;
        /// if the device lists fewer, the remaining entries stay empty strings.
        /// </summary>
        string[] m_astrWBSelector = { "", "", "" }; // 白平衡类型选择列表

        // 相机指针、句柄
        MelnonexCam m_pcCamera;

        /// <summary>
        /// Created and started in frmConfig_Shown; it runs threadFunc until m_bExit becomes true.
        /// The code never joins it.
        /// </summary>
        Thread m_pcThread; // 显示图像的线程
        /// <summary>
        /// Written on the UI thread by frmConfig_FormClosing. It is read both by the worker loop
        /// and inside the Invoke callback, so a frame that was already queued is not drawn after
        /// closing begins.
        /// </summary>
        bool m_bExit;

        /// <summary>
        /// Serializes camera access: the worker's fetchImage runs under this lock, as do parameter
        /// writes, start/stop and trigger calls from the UI handlers, so a frame is never fetched
        /// in the middle of a settings change.
        /// </summary>
        private object m_pcLocker = new object();

        #region 代码中手动添加的变量，用来标志当前是否已经更新为相机的最新设定值

        // 由于消除界面上控件与相机真实属性值间的绑定，
        // 需要添加一下变量来标志相机真实属性值是否已经发生了变化导致控件需要更新。
        bool m_bIgnorePixfmtChange;
        /// <summary>
        /// Each flag guards only the handlers that check it. cmbAutoWB_SelectedIndexChanged and the
        /// flip check boxes do not check any flag, so they still run when refreshCameraSettings
        /// assigns their values.
        /// </summary>
        bool m_bIgnoreWBChange;
        bool m_bIgnoreGammaChange;
        bool m_bIgnoreTriggerChange;

        #endregion

        /// <summary>
        /// 构造函数 - 初始化相机设备对象
        /// </summary>
        /// <param name="pcCamera"></param>
        public frmConfig(MelnonexCam pcCamera)
        {
            // Must run first because every control used below, including cmbAutoWB and pbView, is
            // created here. The wheel handler is attached in code, not in InitializeComponent.
            InitializeComponent();
            pbView.MouseWheel += new MouseEventHandler(pbViewMouseWheel);
            // Stored before the parameter queries below, which all go through m_pcCamera.m_pcDev.
            m_pcCamera = pcCamera;

            // 支持的白平衡设定值
            using (IEnumParameter pAutoWBMode = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceWhiteAuto])
            {
                // If the collection returns null, the auto white balance list stays empty and
                // refreshCameraSettings can only select -1.
                if (pAutoWBMode != null)
                {
                    List<string> autoWbList = pAutoWBMode.GetAllValues();
                    for (int i = 0; i < autoWbList.Count; i++)
                    {
                        cmbAutoWB.Items.Add(autoWbList[i]);
                    }
                }
            }

            // 支持的采集像素格式
            using (IEnumParameter pPixelFormat = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.ImagePixelFormat])
            {
                if (pPixelFormat != null)
                {
                    List<string> pixFmtList = pPixelFormat.GetAllValues();
                    foreach (string item in pixFmtList)
                    {
                        // A format is offered only if the device reports it as settable and it
                        // also matches one of the exact names listed below. For example, if the
                        // device reports Mono8 and Mono12Packed, only Mono8 appears.
                        if (pPixelFormat.CanSetValue(item))
                        {
                            if (item.CompareTo("Mono8") == 0 ||
                                item.CompareTo("Mono10") == 0 ||
                                item.CompareTo("Mono12") == 0 ||
                                item.CompareTo("Mono16") == 0 ||
                                item.CompareTo("RGB8Packed") == 0 ||
                                item.CompareTo("BGR8") == 0 ||
                                item.CompareTo("YUV422Packed") == 0 ||
                                item.CompareTo("BayerBG8") == 0 ||
                                item.CompareTo("BayerGB8") == 0 ||
                                item.CompareTo("BayerGR8") == 0 ||
                                item.CompareTo("BayerRG8") == 0)
                            {
                                cmbPixFmt.Items.Add(item);
                            }
                        }
                    }
                }
            }

            // 支持的触发源
            using (IEnumParameter pTriggerSource = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerSource])
            {
                if (pTriggerSource != null)
                {
                    List<string> trgSourceList = pTriggerSource.GetAllValues();
                    foreach (string item in trgSourceList)
                    {
                        cmbTriggerSource.Items.Add(item);
                    }
                }
            }

            // 支持的通道
            using (IEnumParameter pWhiteSelector = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatioSelector])
            {
                if (pWhiteSelector != null)
                {
                    List<string> whiteSelectorList = pWhiteSelector.GetAllValues();
                    // Copies at most three names. With two selector values, entry 2 stays an empty
                    // string.
                    for (int i = 0; i < 3; ++i)
                    {
                        if (i >= whiteSelectorList.Count)
                        {
                            break;
                        }
                        m_astrWBSelector[i] = whiteSelectorList[i];
                    }
                }
            }

            // Runs after the combo boxes are filled so that IndexOf and the trigger source search
            // can find the camera's current values.
            refreshCameraSettings();

            // The Rectify instance is keyed by string2int of the camera ID. Exactly one of the set
            // and delete buttons is enabled, depending on whether a rectify string is present.
            if (Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString)
            {
                btnRectify.Enabled = false;
                btnDelRectify.Enabled = true;
            }
            else
            {
                btnRectify.Enabled = true;
                btnDelRectify.Enabled = false;
            }
        }

        #region Function
        /// <summary>
        /// 将相机的一些属性刷新到界面上。
        /// 该函数会在一系列的修改后的回调函数中调用以便让界面反映相机的真实属性值.
        /// </summary>
        private void refreshCameraSettings()
        {
            // loadParam is called first so that every read of m_pcCamera.Params below sees what it
            // loaded. This method runs on the UI thread, sometimes already inside m_pcLocker; that
            // is allowed because Monitor locks are reentrant.
            m_pcCamera.loadParam();
            // Raised before any control is assigned, so the ValueChanged, SelectedIndexChanged and
            // CheckedChanged handlers that test these flags return at once instead of writing the
            // same values back to the camera.
            m_bIgnorePixfmtChange = true;
            m_bIgnoreWBChange = true;
            m_bIgnoreGammaChange = true;
            m_bIgnoreTriggerChange = true;
            // IndexOf returns -1 when the camera's format is not in the filtered list, which
            // clears the selection.
            cmbPixFmt.SelectedIndex = cmbPixFmt.Items.IndexOf(m_pcCamera.Params.m_strPixFmt);

            // An empty auto white balance string clears the selection. As a side effect this
            // raises cmbAutoWB_SelectedIndexChanged, which ignores indexes below 0.
            if (0 == m_pcCamera.Params.m_strWhiteBalanceAuto.Length)
            {
                cmbAutoWB.SelectedIndex = -1;
            }
            else
            {
                cmbAutoWB.SelectedIndex = cmbAutoWB.Items.IndexOf(m_pcCamera.Params.m_strWhiteBalanceAuto);
            }

            TrackBar[] atbWBs = new TrackBar[3] { tbWBR, tbWBG, tbWBB };
            for (int i = 0; i < 3; ++i)
            {
                // Each slider holds tenths of the balance value, truncated and then clamped to the
                // slider range (0 to 100 for balance). For example, 2.35 gives 23, and 12.0 gives
                // 120, which becomes 100.
                int l_nPos = (int)(m_pcCamera.Params.m_afWhiteBalance[i] * 10);
                if (l_nPos < atbWBs[i].Minimum)
                    l_nPos = atbWBs[i].Minimum;
                if (l_nPos > atbWBs[i].Maximum)
                    l_nPos = atbWBs[i].Maximum;
                atbWBs[i].Value = l_nPos;
            }

            TrackBar[] atbGammas = new TrackBar[3] { tbGammaR, tbGammaG, tbGammaB };
            TextBox[] atbGammaEdit = new TextBox[3] { edtGammaR, edtGammaG, edtGammaB };
            for (int i = 0; i < 3; ++i)
            {
                // The text box shows two decimals, but the slider only holds tenths. A gamma of
                // 2.35 shows "2.35" with the slider at 23; 0.05 gives 0, which is clamped to the
                // gamma slider's minimum of 1.
                atbGammaEdit[i].Text = m_pcCamera.Params.m_afGamma[i].ToString("f2");
                int l_nPos = (int)(m_pcCamera.Params.m_afGamma[i] * 10);
                if (l_nPos < atbGammas[i].Minimum)
                    l_nPos = atbGammas[i].Minimum;
                if (l_nPos > atbGammas[i].Maximum)
                    l_nPos = atbGammas[i].Maximum;
                atbGammas[i].Value = l_nPos;
            }

            if (m_pcCamera.Params.m_bTrigger)
            {
                rbTriggerOn.Checked = true;
            }
            else
            {
                rbTriggerOff.Checked = true;
            }
            // A linear search, because the items are objects. If no item matches the stored
            // source, the previous selection stays.
            for (int i = 0; i < cmbTriggerSource.Items.Count; i++)
            {
                if (m_pcCamera.Params.m_strTriggerSource.CompareTo(cmbTriggerSource.Items[i]) == 0)
                {
                    cmbTriggerSource.SelectedIndex = i;
                    break;
                }
            }
            edtDelay.Text = m_pcCamera.Params.m_nTriggerDelayUs.ToString();

            edtExposure.Text = m_pcCamera.Params.m_nExposureUs.ToString(); ;
            edtGain.Text = m_pcCamera.Params.m_fGain.ToString("f1");

            // The flags are lowered before the ROI and flip lines, so the flip handlers do fire
            // below; they only copy the same Checked values back into Params.
            m_bIgnorePixfmtChange = false;
            m_bIgnoreWBChange = false;
            m_bIgnoreGammaChange = false;
            m_bIgnoreTriggerChange = false;

            // Display only: edtROI is read-only and shows the stored ROI rectangle.
            edtROI.Text = string.Format("x={0},y={1},w={2},h={3}", m_pcCamera.Params.m_pcROI.X, m_pcCamera.Params.m_pcROI.Y, m_pcCamera.Params.m_pcROI.Width, m_pcCamera.Params.m_pcROI.Height);
            chkFlipH.Checked = m_pcCamera.Params.m_bFlipH;
            chkFlipV.Checked = m_pcCamera.Params.m_bFlipV;
        }

        #endregion

        #region 事件响应函数

        /// <summary>
        /// 窗口加载时执行
        /// </summary>
        private void frmConfig_Load(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// The worker loop. It waits 500 ms, then repeatedly fetches a frame under m_pcLocker with
        /// a 1000 ms timeout. On success it blocks in Invoke until the UI thread has copied the
        /// frame into pbView; on failure it sleeps 100 ms. The fetch buffer l_pcBitmap is passed by
        /// ref on every call. Any exception from the Invoke, including one raised once the form's
        /// handle is gone, is swallowed.
        /// </summary>
        private void threadFunc()
        {
            Thread.Sleep(500);
            uint l_nFrameCounter = 0;
            Bitmap l_pcBitmap = null;

            bool l_bRet = false;
            while (!m_bExit)
            {
                lock (m_pcLocker)
                {
                    l_bRet = m_pcCamera.fetchImage(ref l_pcBitmap, ref l_nFrameCounter, 1000);
                }
                if (l_bRet)
                {
                    try
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {                            
                            // GDI+ cannot draw 16-bit grayscale, so the frame is converted into a
                            // new 8bpp indexed bitmap of the same size. The 16-bit buffer is
                            // disposed and the local variable now refers to the 8-bit copy.
                            if (l_pcBitmap.PixelFormat == PixelFormat.Format16bppGrayScale)
                            {
                                Bitmap l_pcNewBmpBuf = new Bitmap(l_pcBitmap.Width, l_pcBitmap.Height, PixelFormat.Format8bppIndexed);
                                BitmapData l_pcNewBmpDataBuf = l_pcNewBmpBuf.LockBits(new Rectangle(0, 0, l_pcNewBmpBuf.Width, l_pcNewBmpBuf.Height), ImageLockMode.ReadWrite, l_pcNewBmpBuf.PixelFormat);
                                BitmapData l_pcOldBmpDataBuf = l_pcBitmap.LockBits(new Rectangle(0, 0, l_pcBitmap.Width, l_pcBitmap.Height), ImageLockMode.ReadWrite, l_pcBitmap.PixelFormat);

                                PictureFormatTransformCaller.PictureFormatTransform.Instance.Gray16_To_Gray8(l_pcOldBmpDataBuf.Scan0, l_pcNewBmpDataBuf.Scan0, l_pcOldBmpDataBuf.Stride, l_pcNewBmpDataBuf.Stride, l_pcOldBmpDataBuf.Width, l_pcOldBmpDataBuf.Height);

                                l_pcNewBmpBuf.UnlockBits(l_pcNewBmpDataBuf);
                                l_pcBitmap.UnlockBits(l_pcOldBmpDataBuf);
                                l_pcBitmap.Dispose();
                                l_pcBitmap = l_pcNewBmpBuf;
                            }

                            // The form may have started closing while this callback was waiting in
                            // the UI queue.
                            if (!m_bExit)
                            {
                                if (pbView.Image != null)
                                {
                                    // The display bitmap is rebuilt whenever the frame's width,
                                    // height or pixel format changes, for example after an ROI or
                                    // pixel format change. The memcpy below relies on both bitmaps
                                    // having the same layout.
                                    if ((pbView.Image.Width != l_pcBitmap.Width) || (pbView.Image.Height != l_pcBitmap.Height) || (pbView.Image.PixelFormat != l_pcBitmap.PixelFormat))
                                    {
                                        pbView.Image.Dispose();
                                        pbView.Image = null;
                                    }
                                }

                                if (pbView.Image == null)
                                {
                                    Bitmap l_pcBuf;
                                    // The display keeps its own bitmap, separate from the fetch
                                    // buffer, and each frame's pixels are copied into it.
                                    l_pcBuf = new Bitmap(l_pcBitmap.Width, l_pcBitmap.Height, l_pcBitmap.PixelFormat);
                                    // 设置灰度图像的调色板颜色表为灰度色
                                    if (l_pcBuf.PixelFormat == PixelFormat.Format8bppIndexed)
                                    {
                                        ColorPalette palette = l_pcBuf.Palette;
                                        for (int i = 0; i < palette.Entries.Length; i++)
                                        {
                                            // A 256-entry gray ramp: index i maps to RGB (i,i,i),
                                            // so 8-bit values show as shades of gray.
                                            palette.Entries[i] = Color.FromArgb(i, i, i);
                                        }
                                        l_pcBuf.Palette = palette;
                                    }
                                    pbView.Image = l_pcBuf;
                                }

                                // pbView长宽的变化有规律，及图像等比缩放成适应pbView的大小
                                float l_fWScale = (float)pbView.Width / pbView.Image.Width;
                                // If pbView's aspect ratio differs from the image's by more than
                                // 0.01, pbView is shrunk to the smaller of the two scales. For
                                // example, a 1280×1024 image in a 617×592 box gives scales 0.482
                                // and 0.578, so zoom becomes 0.482 and the box becomes 617×493.
                                float l_fHScale = (float)pbView.Height / pbView.Image.Height;
                                if (Math.Abs(l_fWScale - l_fHScale) > 0.01)
                                {
                                    if (l_fWScale < l_fHScale)
                                    {
                                        m_Zoom = l_fWScale;
                                    }
                                    else
                                    {
                                        m_Zoom = l_fHScale;
                                    }
                                    pbView.Width = (int)(pbView.Image.Width * m_Zoom);
                                    pbView.Height = (int)(pbView.Image.Height * m_Zoom);
                                }

                                // This catches the initial 10×10 designer size. For a 1280×1024
                                // image the two scales are 0.0078 and 0.0098, which differ by less
                                // than 0.01, so the check above does nothing and this line sizes
                                // pbView to the image at m_Zoom, which starts at 1.
                                if (pbView.Width <= 25 && pbView.Height <= 25)
                                {
                                    pbView.Width = (int)(pbView.Image.Width * m_Zoom);
                                    pbView.Height = (int)(pbView.Image.Height * m_Zoom);
                                }

                                // 确保pbView的一部分在pnlView中
                                if (pbView.Location.X + pbView.Width < 50 || pbView.Location.Y + pbView.Height < 50)
                                {
                                    // Keeps at least 50 px of pbView showing from the left and
                                    // top. For example, width 600 at X = -580 leaves a right edge
                                    // of 20, so X becomes -550.
                                    int l_nTemLocation_X = pbView.Location.X;
                                    int l_nTemLocation_Y = pbView.Location.Y;
                                    if (l_nTemLocation_X + pbView.Width < 50)
                                    {
                                        l_nTemLocation_X = 50 - pbView.Width;
                                    }
                                    if (l_nTemLocation_Y + pbView.Height < 50)
                                    {
                                        l_nTemLocation_Y = 50 - pbView.Height;
                                    }

                                    pbView.Location = new Point(l_nTemLocation_X, l_nTemLocation_Y);
                                }

                                // Keeps the left and top edges at least 50 px inside the panel's
                                // right and bottom. For example, panel width 617 with X = 600
                                // makes X = 567.
                                if ((pnlView.Width - pbView.Location.X) < 50 || (pnlView.Height - pbView.Location.Y) < 50)
                                {
                                    int l_nTemLocation_X = pbView.Location.X;
                                    int l_nTemLocation_Y = pbView.Location.Y;
                                    if (pnlView.Width - l_nTemLocation_X < 50)
                                    {
                                        l_nTemLocation_X = pnlView.Width - 50;
                                    }
                                    if (pnlView.Height - l_nTemLocation_Y < 50)
                                    {
                                        l_nTemLocation_Y = pnlView.Height - 50;
                                    }
                                    pbView.Location = new Point(l_nTemLocation_X, l_nTemLocation_Y);
                                }

                                // 帧数显示红色、绿色标志交替闪烁
                                if (lblShine.BackColor == Color.Red)
                                {
                                    // Toggles once for each displayed frame, acting as a visible
                                    // frame heartbeat.
                                    lblShine.BackColor = Color.LightGreen;
                                }
                                else
                                {
                                    lblShine.BackColor = Color.Red;
                                }

                                // Truncated to a whole percent; a zoom of 0.482 shows "48%".
                                lblZoom.Text = string.Format("{0}%", (int)(m_Zoom * 100));

                                Bitmap l_pcViewBmp = (Bitmap)pbView.Image;

                                BitmapData desBmpData = l_pcViewBmp.LockBits(new Rectangle(0, 0, l_pcViewBmp.Width, l_pcViewBmp.Height), ImageLockMode.ReadWrite, l_pcViewBmp.PixelFormat);
                                BitmapData srcBmpData = l_pcBitmap.LockBits(new Rectangle(0, 0, l_pcBitmap.Width, l_pcBitmap.Height), ImageLockMode.ReadWrite, l_pcBitmap.PixelFormat);
                                // Copies Stride × Height bytes of the destination. The source has
                                // the same width, height and format (checked above), so its stride
                                // and size match. Both bitmaps are locked only for the copy.
                                memcpy(desBmpData.Scan0, srcBmpData.Scan0, (uint)(desBmpData.Stride * desBmpData.Height));
                                l_pcViewBmp.UnlockBits(desBmpData);
                                l_pcBitmap.UnlockBits(srcBmpData);

                                // The Image reference is unchanged and only its pixels were
                                // overwritten, so the PictureBox must be told to repaint.
                                pbView.Invalidate();
                            }
                        }));
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // Keeps a failed fetch from turning the loop into a busy spin.
                    Thread.Sleep(100);
                }
            }

            // 退出时释放无效占用的内存。
            if (l_pcBitmap != null)
            {
                // Releases the last fetch buffer once the loop has ended.
                l_pcBitmap.Dispose();
            }
        }

        /// <summary>
        /// 窗口关闭时执行
        /// </summary>
        private void frmConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Signals the worker and waits 500 ms for it to notice before disposing the display
            // bitmap it draws into. The thread is not joined.
            m_bExit = true;
            Thread.Sleep(500);
            if (pbView.Image != null)
            {
                pbView.Image.Dispose();
            }
        }

        #region 按钮,下拉列表，滑块区

        /// <summary> "取消"按钮事件函数 </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close lets the caller tell Cancel apart from OK.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>"采集格式"下拉列表事件函数 </summary>
        private void cmbPixFmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Storing and reloading happen under the lock, so the worker cannot fetch while the
            // format is changing. The refresh re-selects whatever format the camera reports after
            // the change.
            if (m_bIgnorePixfmtChange)
                return;
            lock (m_pcLocker)
            {
                m_pcCamera.Params.m_strPixFmt = cmbPixFmt.Text;
                m_pcCamera.storeParam();
                refreshCameraSettings();
            }
        }

        /// <summary>"RGB平衡"滑块事件函数 - 红色 </summary>
        private void tbWBR_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreWBChange)
                return;
            lock (m_pcLocker)
            {
                // The slider's 0–100 range becomes 0–10 in Params. The BalanceRatio selector is
                // switched to the red channel name, then the device ratio is set to min + (max −
                // min) × v / 10. For example, slider 50 gives v = 5, and a device range of 0–4
                // then gives 2.0.
                m_pcCamera.Params.m_afWhiteBalance[0] = (float)tbWBR.Value / 10f;
                using (IEnumParameter pEnuWBRatioSelector = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatioSelector])
                {
                    // The array always has three entries, so the length test passes. Whether the
                    // ratio is written depends on SetValue accepting the stored name, which may be
                    // an empty string.
                    if (pEnuWBRatioSelector != null && m_astrWBSelector.Length != 0 && pEnuWBRatioSelector.SetValue(m_astrWBSelector[0]))
                    {
                        using (IFloatParameter ftWBRatio = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatio])
                        {
                            if (ftWBRatio != null)
                            {
                                double l_fMin = ftWBRatio.GetMinimum();
                                double l_fSet = (ftWBRatio.GetMaximum() - l_fMin) * m_pcCamera.Params.m_afWhiteBalance[0] / 10d + l_fMin;
                                ftWBRatio.SetValue(l_fSet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>"RGB平衡"滑块事件函数 - 绿色 </summary>
        private void tbWBG_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreWBChange)
                return;
            lock (m_pcLocker)
            {
                // The same mapping as the red handler, using selector entry 1 and white balance
                // index 1.
                m_pcCamera.Params.m_afWhiteBalance[1] = tbWBG.Value / 10f;
                using (IEnumParameter pEnuWBRatioSelector = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatioSelector])
                {
                    if (pEnuWBRatioSelector != null && m_astrWBSelector.Length > 1 && pEnuWBRatioSelector.SetValue(m_astrWBSelector[1]))
                    {
                        using (IFloatParameter ftWBRatio = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatio])
                        {
                            if (ftWBRatio != null)
                            {
                                double l_fMin = ftWBRatio.GetMinimum();
                                double l_fSet = (ftWBRatio.GetMaximum() - l_fMin) * m_pcCamera.Params.m_afWhiteBalance[1] / 10d + l_fMin;
                                ftWBRatio.SetValue(l_fSet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>"RGB平衡"滑块事件函数 - 蓝色 </summary>
        private void tbWBB_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreWBChange)
                return;
            lock (m_pcLocker)
            {
                // The same mapping as the red handler, using selector entry 2 and white balance
                // index 2.
                m_pcCamera.Params.m_afWhiteBalance[2] = tbWBB.Value / 10f;
                using (IEnumParameter pEnuWBRatioSelector = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatioSelector])
                {
                    if (pEnuWBRatioSelector != null && m_astrWBSelector.Length > 2 && pEnuWBRatioSelector.SetValue(m_astrWBSelector[2]))
                    {
                        using (IFloatParameter ftWBRatio = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatio])
                        {
                            if (ftWBRatio != null)
                            {
                                double l_fMin = ftWBRatio.GetMinimum();
                                double l_fSet = (ftWBRatio.GetMaximum() - l_fMin) * m_pcCamera.Params.m_afWhiteBalance[2] / 10d + l_fMin;
                                ftWBRatio.SetValue(l_fSet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>"RGB平衡"滑块事件函数(滑块松开鼠标之后) </summary>
        private void tbWBR_MouseUp(object sender, MouseEventArgs e)
        {
            // After a drag ends, reloading makes the sliders show what the camera actually holds
            // rather than the last value dragged to.
            refreshCameraSettings();
        }

        /// <summary>"RGB平衡"滑块事件函数(滑块松开鼠标之后) </summary>
        private void tbWBG_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        /// <summary>"RGB平衡"滑块事件函数(滑块松开鼠标之后) </summary>
        private void tbWBB_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        /// <summary>"自动白平衡"下拉列表事件函数 </summary>
        private void cmbAutoWB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only real selections are stored. Index 0 stops the refresh timer, and any higher
            // index starts the 1 s timer so the controls follow the camera while it adjusts. This
            // also runs when refreshCameraSettings assigns the index, which stores the same value
            // again.
            if (cmbAutoWB.SelectedIndex >= 0)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_strWhiteBalanceAuto = cmbAutoWB.Text;
                    m_pcCamera.storeParam();
                }
                if (cmbAutoWB.SelectedIndex > 0)
                {
                    timer.Enabled = true;
                }
                else
                {
                    timer.Enabled = false;
                }
            }
        }

        /// <summary>"Gamma调节"滑块事件函数 - 红色</summary>
        private void tbGammaR_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreGammaChange)
                return;

            lock (m_pcLocker)
            {
                // Slider tenths become the gamma value (22 gives 2.2). That value is clamped to
                // the device's Gamma minimum and maximum before being written.
                m_pcCamera.Params.m_afGamma[0] = (float)tbGammaR.Value / 10f;
                edtGammaR.Text = m_pcCamera.Params.m_afGamma[0].ToString("f2");
                using (IFloatParameter ftGamma = m_pcCamera.m_pcDev.ParameterCollection[ParametrizeNameSet.Gamma])
                {
                    if (ftGamma != null)
                    {
                        double l_fGamma = (double)m_pcCamera.Params.m_afGamma[0];
                        if (l_fGamma < ftGamma.GetMinimum())
                        {
                            l_fGamma = ftGamma.GetMinimum();
                        }
                        if (l_fGamma > ftGamma.GetMaximum())
                        {
                            l_fGamma = ftGamma.GetMaximum();
                        }
                        ftGamma.SetValue(l_fGamma);
                    }
                }
            }
        }

        /// <summary>"Gamma调节"滑块事件函数 - 绿色</summary>
        private void tbGammaG_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreGammaChange)
                return;

            // Updates only Params and the text box for the green channel.
            m_pcCamera.Params.m_afGamma[1] = (float)tbGammaG.Value / 10f;
            edtGammaG.Text = m_pcCamera.Params.m_afGamma[1].ToString("f2");
        }

        /// <summary>"Gamma调节"滑块事件函数 - 蓝色</summary>
        private void tbGammaB_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreGammaChange)
                return;

            // Updates only Params and the text box for the blue channel.
            m_pcCamera.Params.m_afGamma[2] = (float)tbGammaB.Value / 10f;
            edtGammaB.Text = m_pcCamera.Params.m_afGamma[2].ToString("f2");
        }

        #endregion

        #region 按键事件

        /// <summary> "开始/停止"按钮事件函数 </summary>
        private void btnStartStop_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                // The button text names the next action: "开始" after stopping, "停止" after starting.
                if (m_pcCamera.Started)
                {
                    m_pcCamera.stop();
                    btnStartStop.Text = "开始";
                }
                else
                {
                    m_pcCamera.start(null, 1000);
                    btnStartStop.Text = "停止";
                }
            }
        }

        /// <summary>"硬触发设定"按钮事件函数 </summary>
        private void btnSetHardTrigger_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_pcLocker)
                {
                    {
                        m_pcCamera.Params.m_strTriggerSource = cmbTriggerSource.Text;
                        // If the delay text is not an integer, Convert throws. The new source is
                        // then already in Params, but storeParam and the refresh are skipped and
                        // the error message is shown.
                        m_pcCamera.Params.m_nTriggerDelayUs = Convert.ToInt32(edtDelay.Text);
                        m_pcCamera.storeParam();
                        refreshCameraSettings();
                    }
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }
        
        /// <summary>"硬触发开关"单选按钮事件函数 </summary>
        private void rbTriggerOff_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreTriggerChange)
                return;

            // CheckedChanged fires on both radio buttons when the choice switches. Testing Checked
            // makes only the newly checked button act.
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

        /// <summary>"硬触发开关"单选按钮事件函数 </summary>
        private void rbTriggerOn_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreTriggerChange)
                return;

            if (rbTriggerOn.Checked)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_bTrigger = true;
                    // Text that is not a valid delay leaves the previous delay in Params; the
                    // source and trigger flag are still stored.
                    try
                    {
                        m_pcCamera.Params.m_nTriggerDelayUs = Convert.ToInt32(edtDelay.Text);
                    }
                    catch (Exception)
                    {
                    }
                    m_pcCamera.Params.m_strTriggerSource = cmbTriggerSource.Text;
                    m_pcCamera.storeParam();
                    refreshCameraSettings();
                }
            }
        }

        /// <summary>"软触发"按钮事件函数 </summary>
        private void btnSoftTrigger_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_pcLocker)
                {
                    // trigger returns false on failure, and the error text is then read from
                    // CameraCaller.LastError.
                    if (!m_pcCamera.trigger())
                    {
                        MessageBox.Show(CameraCaller.LastError);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>"硬触发开关"单选按钮事件函数 </summary>
        private void rbTriggerOff_MouseUp(object sender, MouseEventArgs e)
        {
            // Reloads after a click so the radio buttons match the stored trigger state.
            refreshCameraSettings();
        }

        /// <summary>"硬触发开关"单选按钮事件函数 </summary>
        private void rbTriggerOn_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        /// <summary>"确定"按钮事件函数 </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                // 检查当前是否设定为hard trigger，如果没有，提示不会存储为视频传输模式
                if (!m_pcCamera.Params.m_bTrigger)
                {
                    if (cmbTriggerSource.Items.Contains("Software"))
                    {
                        m_pcCamera.Params.m_bTrigger = true;
                        m_pcCamera.Params.m_strTriggerSource = "Software";
                        m_pcCamera.Params.m_nTriggerDelayUs = 0;
                        m_pcCamera.storeParam();
                    }
                    else
                    {
                        if (MessageBox.Show("当前为视频模式，会存在帧缓冲引起的图像滞后，确定保存为视频吗?", Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
                        {
                            return;
                        }
                    }                   
                }
            }
            // Reached when triggering was already on, when software triggering was switched on, or
            // when the user confirmed video mode.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #region 对比度调整按钮区

        /// <summary> "应用"按钮事件函数 </summary>
        private void btnApplyExpoAndGain_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_pcLocker)
                {
                    // Exposure is converted first. If the gain text then fails, the new exposure
                    // is in Params but not stored, and the exception message is shown.
                    m_pcCamera.Params.m_nExposureUs = Convert.ToInt32(edtExposure.Text);
                    m_pcCamera.Params.m_fGain = Convert.ToSingle(edtGain.Text);
                    m_pcCamera.storeParam();
                    refreshCameraSettings();
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        #endregion

        /// <summary> "ROI"按钮事件函数 </summary>
        private void btnROI_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                // The ROI dialog needs the current frame as its preview. Acquisition is stopped
                // while it is open and restarted only if it was running. The lock stays held
                // throughout, so the worker waits at fetchImage until the dialog closes.
                if (pbView.Image == null)
                {
                    return;
                }
                bool l_bStarted = m_pcCamera.Started;
                m_pcCamera.stop();
                frmROISetting frmDlg = new frmROISetting((Bitmap)pbView.Image);
                frmDlg.ROI = m_pcCamera.Params.m_pcROI;
                if (frmDlg.ShowDialog() == DialogResult.OK)
                {
                    m_pcCamera.Params.m_pcROI = frmDlg.ROI;
                    m_pcCamera.storeParam();
                    refreshCameraSettings();
                }
                frmDlg.Dispose();
                if (l_bStarted)
                {
                    m_pcCamera.start(null, 1000);
                }
            }
        }

        /// <summary> "删除ROI"按钮事件函数 </summary>
        private void btnDelROI_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                bool l_bStarted = m_pcCamera.Started;
                m_pcCamera.stop();
                // Replaces the ROI with a 0,0,0,0 rectangle, stored and reloaded with acquisition
                // paused.
                m_pcCamera.Params.m_pcROI = new Rectangle(0, 0, 0, 0);
                m_pcCamera.storeParam();
                refreshCameraSettings();
                if (l_bStarted)
                {
                    m_pcCamera.start(null, 1000);
                }
            }
        }

        /// <summary>处理“自动白平衡” </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Ticks every 1000 ms while automatic balance is active. Index 1 is reset to index 0
            // after the first tick, and that change stores index 0's value and stops the timer.
            // Higher indexes keep refreshing every second.
            refreshCameraSettings();

            if (cmbAutoWB.SelectedIndex == 1)
            {
                cmbAutoWB.SelectedIndex = 0;
                timer.Enabled = false;
            }
        }

        /// <summary> "保存图片"按钮事件函数 </summary>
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
                    // Saves the display bitmap as a BMP. 16-bit gray frames are saved in their
                    // converted 8bpp form.
                    pbView.Image.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                catch (Exception ee)
                {
                    MessageBox.Show(ee.Message);
                }
            }
        }

        /// <summary>"水平翻转"复选框事件函数 </summary>
        private void chkFlipH_CheckedChanged(object sender, EventArgs e)
        {
            // Changes only Params here; nothing is stored until another handler calls storeParam.
            m_pcCamera.Params.m_bFlipH = chkFlipH.Checked;
        }

        /// <summary>"垂直翻转"复选框事件函数 </summary>
        private void chkFlipV_CheckedChanged(object sender, EventArgs e)
        {
            m_pcCamera.Params.m_bFlipV = chkFlipV.Checked;
        }

        /// <summary> "校正"按钮事件函数 </summary>
        private void btnRectify_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
            {
                MessageBox.Show("图片不存在.");
                return;
            }

            lock (m_pcLocker)
            {
                bool l_bStarted = m_pcCamera.Started;
                m_pcCamera.stop();

                // Acquisition is stopped while the rectify window works on the current frame. The
                // rectify flag is set on the camera only if a rectify string exists afterwards.
                Rectify.getInstance(string2int(m_pcCamera.ID)).showConfigWindow((Bitmap)pbView.Image);
                
                if (l_bStarted)
                {
                    m_pcCamera.start(null, 1000);
                }
                if (Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString)
                {
                    m_pcCamera.setRectifyFlag(true);
                    btnRectify.Enabled = false;
                    btnDelRectify.Enabled = true;
                }
                else
                {
                    btnRectify.Enabled = true;
                    btnDelRectify.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Turns an ID string into an int. Each character code mod 10 is weighted by 10 to the
        /// power of min(i, 8), and the results are summed. For example, "AB" gives 65 mod 10 = 5
        /// plus (66 mod 10) × 10 = 60, which is 65. Every position from 8 onward weighs 10^8, and
        /// the sum wraps silently in the default unchecked context.
        /// </summary>
        private int string2int(String str)
        {
            int val = 0;
            for (int i = 0; i < str.Length; i++)
            {
                int pos = i;
                if (pos > 8)
                {
                    pos = 8;
                }
                int num = str[i] % 10;
                val = val + (int)(num * Math.Pow(10, pos));
            }
            return val;
        }

        /// <summary> "删除校正"按钮事件函数 </summary>
        private void btnDelRectify_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                m_pcCamera.setRectifyFlag(false);
            }
            // The camera's rectify flag is cleared under the lock first, then after a one-second
            // pause the rectify string is set to "". Disposing the display image below makes the
            // next frame rebuild it.
            Thread.Sleep(1000);
            Rectify.getInstance(string2int(m_pcCamera.ID)).setRectifyString("");

            if (Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString)
            {
                btnRectify.Enabled = false;
                btnDelRectify.Enabled = true;
            }
            else
            {
                btnRectify.Enabled = true;
                btnDelRectify.Enabled = false;
            }
            
            if (pbView.Image != null)
            {
                pbView.Image.Dispose();
                pbView.Image = null;
            }
        }

        /// <summary>
        /// The worker starts only once the form is shown, when its window handle exists for Invoke.
        /// </summary>
        private void frmConfig_Shown(object sender, EventArgs e)
        {
            m_pcThread = new Thread(threadFunc);
            m_pcThread.Start();
        }

        private void edtGammaR_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Acts on Enter (character 13); text that does not parse becomes gamma 1. Setting the
            // slider raises tbGammaR_ValueChanged only if the position changes. Typed 2.35 then
            // moves the slider to 23, and the handler rewrites gamma as 2.3 with text "2.30"; if
            // the slider was already at 23, 2.35 stays in Params.
            if (e.KeyChar == Convert.ToChar(13))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[0] = float.Parse(edtGammaR.Text);
                }
                catch (Exception)
                {
                    m_pcCamera.Params.m_afGamma[0] = 1;
                }

                tbGammaR.Value = Math.Max(tbGammaR.Minimum, Math.Min(tbGammaR.Maximum, (int)(m_pcCamera.Params.m_afGamma[0] * 10)));
            }
        }

        private void edtGammaG_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same as the red box, for the green slider and gamma index 1.
            if (e.KeyChar == Convert.ToChar(13))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[1] = float.Parse(edtGammaG.Text);
                }
                catch (Exception)
                {
                    m_pcCamera.Params.m_afGamma[1] = 1;
                }

                tbGammaG.Value = Math.Max(tbGammaG.Minimum, Math.Min(tbGammaG.Maximum, (int)(m_pcCamera.Params.m_afGamma[1] * 10)));
            }
        }

        private void edtGammaB_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same as the red box, for the blue slider and gamma index 2.
            if (e.KeyChar == Convert.ToChar(13))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[2] = float.Parse(edtGammaB.Text);
                }
                catch (Exception)
                {
                    m_pcCamera.Params.m_afGamma[2] = 1;
                }

                tbGammaB.Value = Math.Max(tbGammaB.Minimum, Math.Min(tbGammaB.Maximum, (int)(m_pcCamera.Params.m_afGamma[2] * 10)));
            }
        }

        #region pbView控件滚动事件

        /// <summary>
        /// Drag state: the press point in pnlView coordinates, pbView's location at the press, and
        /// whether the button is held.
        /// </summary>
        Point m_Click;
        Point m_OldViewPos;
        bool m_Down;

        private void pnlView_MouseDown(object sender, MouseEventArgs e)
        {
            m_Click.X = e.X;
            m_Click.Y = e.Y;

            // Converted to panel coordinates because pbView moves during the drag; offsets
            // relative to pbView itself would shift under the cursor.
            m_Click = pbView.PointToScreen(m_Click);
            m_Click = pnlView.PointToClient(m_Click);

            m_OldViewPos = pbView.Location;

            m_Down = true;
        }

        private void pnlView_MouseUp(object sender, MouseEventArgs e)
        {
            m_Down = false;
        }

        private void pnlView_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Down)
            {
                Point l_Move = new Point(e.X, e.Y);

                l_Move = pbView.PointToScreen(l_Move);
                l_Move = pnlView.PointToClient(l_Move);

                // New location = location at the press + how far the cursor has moved in panel
                // coordinates.
                pbView.Location = new Point(m_OldViewPos.X + l_Move.X - m_Click.X, m_OldViewPos.Y + l_Move.Y - m_Click.Y);
            }
        }

        #endregion

        #region pbView控件缩放

        float m_Zoom = 1.0f;

        public void pbViewMouseWheel(object sender, MouseEventArgs e)
        {
            if (pbView.Image == null)
            {
                return;
            }

            // The cursor's fraction across pbView, kept fixed after zooming so the point under the
            // cursor stays put.
            float x = (float)e.X / pbView.Width;
            float y = (float)e.Y / pbView.Height;

            Point l_Move = new Point(e.X, e.Y);
            l_Move = pbView.PointToScreen(l_Move);  //获取当前e在pbView中的坐标
            l_Move = pnlView.PointToClient(l_Move); //该坐标在pnlView中的位置

            float l_fZoom = 1f;
            if (e.Delta > 0)//向上滚动
            {
                l_fZoom = 1.1f;
            }
            else
            {
                l_fZoom = 0.9f;
            }
            // Each wheel step multiplies the zoom by 1.1 or 0.9, clamped to 0.1–5.
            m_Zoom *= l_fZoom;

            if (m_Zoom < 0.1)
            {
                m_Zoom = 0.1f;
            }
            if(m_Zoom > 5)
            {
                m_Zoom = 5;
            }
        
            pbView.Width = (int)(pbView.Image.Width * m_Zoom);
            pbView.Height = (int)(pbView.Image.Height * m_Zoom);

            // For example, a 1000-wide image at zoom 1 with the cursor at its middle (x = 0.5) and
            // panel x 300: zooming in gives width 1100 and left edge 300 − 550 = −250.
            pbView.Location = new Point((int)(l_Move.X - pbView.Width * x), (int)(l_Move.Y - pbView.Height * y));

            lblZoom.Text = string.Format("{0}%", (int)(m_Zoom * 100));
        }

        private void btnInit_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
            {
                return;
            }

            // Shows the image at 100% with its top-left corner at the panel's origin.
            m_Zoom = 1;

            pbView.Width = pbView.Image.Width;
            pbView.Height = pbView.Image.Height;
            pbView.Location = new Point(0, 0);

            lblZoom.Text = string.Format("{0}%", (int)(m_Zoom * 100));
        }

        private void btnFitScreen_Click(object sender, System.EventArgs e)
        {
            if (pbView.Image == null)
            {
                return;
            }

            // Uses the smaller of the width and height ratios, then centers. For example, a
            // 1280×1024 image in a 617×592 panel gives 0.482, a size of 617×493 and Y offset (592
            // − 493) / 2 = 49. m_Zoom is recomputed from the truncated width.
            float l_fZoom = (float)pnlView.Width / pbView.Image.Width;
            if (l_fZoom > (float)pnlView.Height / pbView.Image.Height)
            {
                l_fZoom = (float)pnlView.Height / pbView.Image.Height;
            }

            pbView.Width = (int)(pbView.Image.Width * l_fZoom);
            pbView.Height = (int)(pbView.Image.Height * l_fZoom);
            m_Zoom = (float)pbView.Width / pbView.Image.Width;

            lblZoom.Text = string.Format("{0}%", (int)(m_Zoom * 100));

            pbView.Location = new Point((pnlView.Width - pbView.Width) / 2, (pnlView.Height - pbView.Height) / 2);
        }

        #endregion

        #endregion

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Owns the timer component and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private TrackBar tbWBB;
        private Label label3;
        private TrackBar tbWBG;
        private Label label2;
        private TrackBar tbWBR;
        private Label label1;
        private GroupBox groupBox2;
        private TrackBar tbGammaB;
        private Label label4;
        private TrackBar tbGammaG;
        private Label label5;
        private TrackBar tbGammaR;
        private Label label6;
        private Label label7;
        private TextBox edtExposure;
        private TextBox edtGain;
        private Label label8;
        private GroupBox groupBox3;
        private Button btnApplyExpoAndGain;
        private Panel pnlView;
        private PictureBox pbView;
        private Button btnOK;
        private Button btnCancel;
        private RadioButton rbTriggerOff;
        private GroupBox groupBox4;
        private RadioButton rbTriggerOn;
        private Label label9;
        private TextBox edtDelay;
        private GroupBox groupBox5;
        private Button btnROI;
        private TextBox edtROI;
        private Label label10;
        private ComboBox cmbPixFmt;
        private System.Windows.Forms.Timer timer;
        private Label label12;
        private ComboBox cmbAutoWB;
        private Button btnSetHardTrigger;
        private Button btnStartStop;
        private ComboBox cmbTriggerSource;
        private Label label13;
        private Button btnSoftTrigger;
        private Button btnDelROI;
        private Button btnSave;
        private SaveFileDialog saveFileDialog;
        private CheckBox chkFlipV;
        private CheckBox chkFlipH;
        private GroupBox groupBox6;
        private Button btnDelRectify;
        private Button btnRectify;
        private TextBox edtGammaB;
        private TextBox edtGammaG;
        private TextBox edtGammaR;
        private Button btnInit;
        private Button btnFitScreen;
        private Label lblShine;
        private Label lblZoom;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true; the base Form then disposes its
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out every control and attaches the handlers. Values the code relies on
        /// are set here: balance sliders run 0–100, gamma sliders 1–100 starting at 1, pbView
        /// starts at 10×10 with StretchImage, the timer interval is 1000 ms, and the delete-rectify
        /// button starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new GroupBox();
            this.label12 = new Label();
            this.cmbAutoWB = new ComboBox();
            this.tbWBB = new TrackBar();
            this.label3 = new Label();
            this.tbWBG = new TrackBar();
            this.label2 = new Label();
            this.tbWBR = new TrackBar();
            this.label1 = new Label();
            this.groupBox2 = new GroupBox();
            this.edtGammaB = new TextBox();
            this.edtGammaG = new TextBox();
            this.edtGammaR = new TextBox();
            this.tbGammaB = new TrackBar();
            this.label4 = new Label();
            this.tbGammaG = new TrackBar();
            this.label5 = new Label();
            this.tbGammaR = new TrackBar();
            this.label6 = new Label();
            this.label7 = new Label();
            this.edtExposure = new TextBox();
            this.edtGain = new TextBox();
            this.label8 = new Label();
            this.groupBox3 = new GroupBox();
            this.chkFlipV = new CheckBox();
            this.chkFlipH = new CheckBox();
            this.btnApplyExpoAndGain = new Button();
            this.pnlView = new Panel();
            this.pbView = new PictureBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.rbTriggerOff = new RadioButton();
            this.groupBox4 = new GroupBox();
            this.btnSoftTrigger = new Button();
            this.cmbTriggerSource = new ComboBox();
            this.label13 = new Label();
            this.btnSetHardTrigger = new Button();
            this.label9 = new Label();
            this.edtDelay = new TextBox();
            this.rbTriggerOn = new RadioButton();
            this.groupBox5 = new GroupBox();
            this.btnDelROI = new Button();
            this.btnROI = new Button();
            this.edtROI = new TextBox();
            this.label10 = new Label();
            this.cmbPixFmt = new ComboBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.btnStartStop = new Button();
            this.btnSave = new Button();
            this.saveFileDialog = new SaveFileDialog();
            this.groupBox6 = new GroupBox();
            this.btnDelRectify = new Button();
            this.btnRectify = new Button();
            this.btnInit = new Button();
            this.btnFitScreen = new Button();
            this.lblShine = new Label();
            this.lblZoom = new Label();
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
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.tbWBG);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tbWBR);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.ForeColor = Color.White;
            this.groupBox1.Location = new Point(12, 38);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(247, 122);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "白平衡";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(24, 21);
            this.label12.Name = "label12";
            this.label12.Size = new Size(29, 12);
            this.label12.TabIndex = 6;
            this.label12.Text = "自动";
            // 
            // cmbAutoWB
            // 
            this.cmbAutoWB.FormattingEnabled = true;
            this.cmbAutoWB.Location = new Point(59, 17);
            this.cmbAutoWB.Name = "cmbAutoWB";
            this.cmbAutoWB.Size = new Size(167, 20);
            this.cmbAutoWB.TabIndex = 1;
            this.cmbAutoWB.SelectedIndexChanged += new EventHandler(this.cmbAutoWB_SelectedIndexChanged);
            // 
            // tbWBB
            // 
            this.tbWBB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbWBB.AutoSize = false;
            this.tbWBB.Location = new Point(33, 89);
            this.tbWBB.Maximum = 100;
            this.tbWBB.Name = "tbWBB";
            this.tbWBB.Size = new Size(208, 21);
            this.tbWBB.TabIndex = 4;
            this.tbWBB.TickStyle = TickStyle.None;
            this.tbWBB.ValueChanged += new EventHandler(this.tbWBB_ValueChanged);
            this.tbWBB.MouseUp += new MouseEventHandler(this.tbWBB_MouseUp);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(16, 92);
            this.label3.Name = "label3";
            this.label3.Size = new Size(11, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "B";
            // 
            // tbWBG
            // 
            this.tbWBG.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbWBG.AutoSize = false;
            this.tbWBG.Location = new Point(33, 67);
            this.tbWBG.Maximum = 100;
            this.tbWBG.Name = "tbWBG";
            this.tbWBG.Size = new Size(208, 21);
            this.tbWBG.TabIndex = 2;
            this.tbWBG.TickStyle = TickStyle.None;
            this.tbWBG.ValueChanged += new EventHandler(this.tbWBG_ValueChanged);
            this.tbWBG.MouseUp += new MouseEventHandler(this.tbWBG_MouseUp);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(16, 71);
            this.label2.Name = "label2";
            this.label2.Size = new Size(11, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "G";
            // 
            // tbWBR
            // 
            this.tbWBR.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbWBR.AutoSize = false;
            this.tbWBR.Location = new Point(33, 45);
            this.tbWBR.Maximum = 100;
            this.tbWBR.Name = "tbWBR";
            this.tbWBR.Size = new Size(208, 21);
            this.tbWBR.TabIndex = 1;
            this.tbWBR.TickStyle = TickStyle.None;
            this.tbWBR.ValueChanged += new EventHandler(this.tbWBR_ValueChanged);
            this.tbWBR.MouseUp += new MouseEventHandler(this.tbWBR_MouseUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 50);
            this.label1.Name = "label1";
            this.label1.Size = new Size(11, 12);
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
            this.groupBox2.ForeColor = Color.White;
            this.groupBox2.Location = new Point(12, 166);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(247, 92);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Gamma";
            // 
            // edtGammaB
            // 
            this.edtGammaB.Location = new Point(217, 66);
            this.edtGammaB.Name = "edtGammaB";
            this.edtGammaB.Size = new Size(29, 21);
            this.edtGammaB.TabIndex = 7;
            this.edtGammaB.Text = "1";
            this.edtGammaB.KeyPress += new KeyPressEventHandler(this.edtGammaB_KeyPress);
            // 
            // edtGammaG
            // 
            this.edtGammaG.Location = new Point(217, 43);
            this.edtGammaG.Name = "edtGammaG";
            this.edtGammaG.Size = new Size(29, 21);
            this.edtGammaG.TabIndex = 8;
            this.edtGammaG.Text = "1";
            this.edtGammaG.KeyPress += new KeyPressEventHandler(this.edtGammaG_KeyPress);
            // 
            // edtGammaR
            // 
            this.edtGammaR.Location = new Point(217, 21);
            this.edtGammaR.Name = "edtGammaR";
            this.edtGammaR.Size = new Size(29, 21);
            this.edtGammaR.TabIndex = 9;
            this.edtGammaR.Text = "1";
            this.edtGammaR.KeyPress += new KeyPressEventHandler(this.edtGammaR_KeyPress);
            // 
            // tbGammaB
            // 
            this.tbGammaB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbGammaB.AutoSize = false;
            this.tbGammaB.Location = new Point(43, 66);
            this.tbGammaB.Maximum = 100;
            this.tbGammaB.Minimum = 1;
            this.tbGammaB.Name = "tbGammaB";
            this.tbGammaB.Size = new Size(174, 21);
            this.tbGammaB.TabIndex = 4;
            this.tbGammaB.TickStyle = TickStyle.None;
            this.tbGammaB.Value = 1;
            this.tbGammaB.ValueChanged += new EventHandler(this.tbGammaB_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(16, 71);
            this.label4.Name = "label4";
            this.label4.Size = new Size(11, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "B";
            // 
            // tbGammaG
            // 
            this.tbGammaG.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbGammaG.AutoSize = false;
            this.tbGammaG.Location = new Point(43, 43);
            this.tbGammaG.Maximum = 100;
            this.tbGammaG.Minimum = 1;
            this.tbGammaG.Name = "tbGammaG";
            this.tbGammaG.Size = new Size(174, 21);
            this.tbGammaG.TabIndex = 2;
            this.tbGammaG.TickStyle = TickStyle.None;
            this.tbGammaG.Value = 1;
            this.tbGammaG.ValueChanged += new EventHandler(this.tbGammaG_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(16, 48);
            this.label5.Name = "label5";
            this.label5.Size = new Size(11, 12);
            this.label5.TabIndex = 3;
            this.label5.Text = "G";
            // 
            // tbGammaR
            // 
            this.tbGammaR.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbGammaR.AutoSize = false;
            this.tbGammaR.Location = new Point(43, 21);
            this.tbGammaR.Maximum = 100;
            this.tbGammaR.Minimum = 1;
            this.tbGammaR.Name = "tbGammaR";
            this.tbGammaR.Size = new Size(174, 21);
            this.tbGammaR.TabIndex = 1;
            this.tbGammaR.TickStyle = TickStyle.None;
            this.tbGammaR.Value = 1;
            this.tbGammaR.ValueChanged += new EventHandler(this.tbGammaR_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(5, 26);
            this.label6.Name = "label6";
            this.label6.Size = new Size(41, 12);
            this.label6.TabIndex = 1;
            this.label6.Text = "R/Gray";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(96, 26);
            this.label7.Name = "label7";
            this.label7.Size = new Size(29, 12);
            this.label7.TabIndex = 2;
            this.label7.Text = "曝光";
            // 
            // edtExposure
            // 
            this.edtExposure.Location = new Point(126, 20);
            this.edtExposure.Name = "edtExposure";
            this.edtExposure.Size = new Size(50, 21);
            this.edtExposure.TabIndex = 3;
            // 
            // edtGain
            // 
            this.edtGain.Location = new Point(126, 43);
            this.edtGain.Name = "edtGain";
            this.edtGain.Size = new Size(50, 21);
            this.edtGain.TabIndex = 5;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(96, 47);
            this.label8.Name = "label8";
            this.label8.Size = new Size(29, 12);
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
            this.groupBox3.ForeColor = Color.White;
            this.groupBox3.Location = new Point(12, 363);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(247, 74);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "明暗调节";
            // 
            // chkFlipV
            // 
            this.chkFlipV.AutoSize = true;
            this.chkFlipV.Location = new Point(11, 46);
            this.chkFlipV.Name = "chkFlipV";
            this.chkFlipV.Size = new Size(72, 16);
            this.chkFlipV.TabIndex = 18;
            this.chkFlipV.Text = "垂直翻转";
            this.chkFlipV.UseVisualStyleBackColor = true;
            this.chkFlipV.CheckedChanged += new EventHandler(this.chkFlipV_CheckedChanged);
            // 
            // chkFlipH
            // 
            this.chkFlipH.AutoSize = true;
            this.chkFlipH.Location = new Point(10, 23);
            this.chkFlipH.Name = "chkFlipH";
            this.chkFlipH.Size = new Size(72, 16);
            this.chkFlipH.TabIndex = 17;
            this.chkFlipH.Text = "水平翻转";
            this.chkFlipH.UseVisualStyleBackColor = true;
            this.chkFlipH.CheckedChanged += new EventHandler(this.chkFlipH_CheckedChanged);
            // 
            // btnApplyExpoAndGain
            // 
            this.btnApplyExpoAndGain.BackColor = Color.Brown;
            this.btnApplyExpoAndGain.FlatStyle = FlatStyle.Flat;
            this.btnApplyExpoAndGain.Location = new Point(182, 20);
            this.btnApplyExpoAndGain.Name = "btnApplyExpoAndGain";
            this.btnApplyExpoAndGain.Size = new Size(59, 45);
            this.btnApplyExpoAndGain.TabIndex = 6;
            this.btnApplyExpoAndGain.Text = "应用";
            this.btnApplyExpoAndGain.UseVisualStyleBackColor = false;
            this.btnApplyExpoAndGain.Click += new EventHandler(this.btnApplyExpoAndGain_Click);
            // 
            // pnlView
            // 
            this.pnlView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlView.BackColor = Color.Silver;
            this.pnlView.BorderStyle = BorderStyle.FixedSingle;
            this.pnlView.Controls.Add(this.pbView);
            this.pnlView.Location = new Point(269, 7);
            this.pnlView.Name = "pnlView";
            this.pnlView.Size = new Size(617, 592);
            this.pnlView.TabIndex = 7;
            // 
            // pbView
            // 
            this.pbView.BackColor = Color.White;
            this.pbView.Location = new Point(0, 0);
            this.pbView.Name = "pbView";
            this.pbView.Size = new Size(10, 10);
            this.pbView.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbView.TabIndex = 0;
            this.pbView.TabStop = false;
            this.pbView.MouseDown += new MouseEventHandler(this.pnlView_MouseDown);
            this.pbView.MouseMove += new MouseEventHandler(this.pnlView_MouseMove);
            this.pbView.MouseUp += new MouseEventHandler(this.pnlView_MouseUp);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnOK.BackColor = Color.Brown;
            this.btnOK.FlatStyle = FlatStyle.Flat;
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Location = new Point(12, 567);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(69, 32);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确  定";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.BackColor = Color.Brown;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.ForeColor = Color.White;
            this.btnCancel.Location = new Point(103, 567);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(69, 32);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取  消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // rbTriggerOff
            // 
            this.rbTriggerOff.AutoSize = true;
            this.rbTriggerOff.Location = new Point(8, 20);
            this.rbTriggerOff.Name = "rbTriggerOff";
            this.rbTriggerOff.Size = new Size(59, 16);
            this.rbTriggerOff.TabIndex = 1;
            this.rbTriggerOff.TabStop = true;
            this.rbTriggerOff.Text = "触发关";
            this.rbTriggerOff.UseVisualStyleBackColor = true;
            this.rbTriggerOff.CheckedChanged += new EventHandler(this.rbTriggerOff_CheckedChanged);
            this.rbTriggerOff.MouseUp += new MouseEventHandler(this.rbTriggerOff_MouseUp);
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
            this.groupBox4.ForeColor = Color.White;
            this.groupBox4.Location = new Point(12, 264);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(247, 93);
            this.groupBox4.TabIndex = 10;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "触发模式";
            // 
            // btnSoftTrigger
            // 
            this.btnSoftTrigger.BackColor = Color.Brown;
            this.btnSoftTrigger.FlatStyle = FlatStyle.Flat;
            this.btnSoftTrigger.Location = new Point(182, 43);
            this.btnSoftTrigger.Name = "btnSoftTrigger";
            this.btnSoftTrigger.Size = new Size(59, 23);
            this.btnSoftTrigger.TabIndex = 12;
            this.btnSoftTrigger.Text = "软触发";
            this.btnSoftTrigger.UseVisualStyleBackColor = false;
            this.btnSoftTrigger.Click += new EventHandler(this.btnSoftTrigger_Click);
            // 
            // cmbTriggerSource
            // 
            this.cmbTriggerSource.FormattingEnabled = true;
            this.cmbTriggerSource.Location = new Point(125, 66);
            this.cmbTriggerSource.Name = "cmbTriggerSource";
            this.cmbTriggerSource.Size = new Size(56, 20);
            this.cmbTriggerSource.TabIndex = 11;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(107, 70);
            this.label13.Name = "label13";
            this.label13.Size = new Size(17, 12);
            this.label13.TabIndex = 10;
            this.label13.Text = "源";
            // 
            // btnSetHardTrigger
            // 
            this.btnSetHardTrigger.BackColor = Color.Brown;
            this.btnSetHardTrigger.FlatStyle = FlatStyle.Flat;
            this.btnSetHardTrigger.Location = new Point(182, 66);
            this.btnSetHardTrigger.Name = "btnSetHardTrigger";
            this.btnSetHardTrigger.Size = new Size(59, 23);
            this.btnSetHardTrigger.TabIndex = 9;
            this.btnSetHardTrigger.Text = "设定";
            this.btnSetHardTrigger.UseVisualStyleBackColor = false;
            this.btnSetHardTrigger.Click += new EventHandler(this.btnSetHardTrigger_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(6, 70);
            this.label9.Name = "label9";
            this.label9.Size = new Size(53, 12);
            this.label9.TabIndex = 4;
            this.label9.Text = "延迟(us)";
            // 
            // edtDelay
            // 
            this.edtDelay.Location = new Point(60, 66);
            this.edtDelay.Name = "edtDelay";
            this.edtDelay.Size = new Size(44, 21);
            this.edtDelay.TabIndex = 5;
            this.edtDelay.Text = "0";
            // 
            // rbTriggerOn
            // 
            this.rbTriggerOn.AutoSize = true;
            this.rbTriggerOn.Location = new Point(8, 42);
            this.rbTriggerOn.Name = "rbTriggerOn";
            this.rbTriggerOn.Size = new Size(59, 16);
            this.rbTriggerOn.TabIndex = 2;
            this.rbTriggerOn.TabStop = true;
            this.rbTriggerOn.Text = "触发开";
            this.rbTriggerOn.UseVisualStyleBackColor = true;
            this.rbTriggerOn.CheckedChanged += new EventHandler(this.rbTriggerOn_CheckedChanged);
            this.rbTriggerOn.MouseUp += new MouseEventHandler(this.rbTriggerOn_MouseUp);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.btnDelROI);
            this.groupBox5.Controls.Add(this.btnROI);
            this.groupBox5.Controls.Add(this.edtROI);
            this.groupBox5.ForeColor = Color.White;
            this.groupBox5.Location = new Point(12, 443);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(247, 52);
            this.groupBox5.TabIndex = 11;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "ROI";
            // 
            // btnDelROI
            // 
            this.btnDelROI.BackColor = Color.Brown;
            this.btnDelROI.FlatStyle = FlatStyle.Flat;
            this.btnDelROI.Location = new Point(198, 19);
            this.btnDelROI.Name = "btnDelROI";
            this.btnDelROI.Size = new Size(46, 23);
            this.btnDelROI.TabIndex = 7;
            this.btnDelROI.Text = "删除";
            this.btnDelROI.UseVisualStyleBackColor = false;
            this.btnDelROI.Click += new EventHandler(this.btnDelROI_Click);
            // 
            // btnROI
            // 
            this.btnROI.BackColor = Color.Brown;
            this.btnROI.FlatStyle = FlatStyle.Flat;
            this.btnROI.Location = new Point(152, 19);
            this.btnROI.Name = "btnROI";
            this.btnROI.Size = new Size(46, 23);
            this.btnROI.TabIndex = 6;
            this.btnROI.Text = "设置";
            this.btnROI.UseVisualStyleBackColor = false;
            this.btnROI.Click += new EventHandler(this.btnROI_Click);
            // 
            // edtROI
            // 
            this.edtROI.Location = new Point(6, 20);
            this.edtROI.Name = "edtROI";
            this.edtROI.ReadOnly = true;
            this.edtROI.Size = new Size(141, 21);
            this.edtROI.TabIndex = 3;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ForeColor = Color.White;
            this.label10.Location = new Point(12, 11);
            this.label10.Name = "label10";
            this.label10.Size = new Size(53, 12);
            this.label10.TabIndex = 1;
            this.label10.Text = "像素格式";
            // 
            // cmbPixFmt
            // 
            this.cmbPixFmt.FormattingEnabled = true;
            this.cmbPixFmt.Location = new Point(71, 7);
            this.cmbPixFmt.Name = "cmbPixFmt";
            this.cmbPixFmt.Size = new Size(135, 20);
            this.cmbPixFmt.TabIndex = 1;
            this.cmbPixFmt.SelectedIndexChanged += new EventHandler(this.cmbPixFmt_SelectedIndexChanged);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // btnStartStop
            // 
            this.btnStartStop.BackColor = Color.Brown;
            this.btnStartStop.FlatStyle = FlatStyle.Flat;
            this.btnStartStop.ForeColor = Color.White;
            this.btnStartStop.Location = new Point(209, 6);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new Size(53, 22);
            this.btnStartStop.TabIndex = 14;
            this.btnStartStop.Text = "停止";
            this.btnStartStop.UseVisualStyleBackColor = false;
            this.btnStartStop.Click += new EventHandler(this.btnStartStop_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnSave.BackColor = Color.Brown;
            this.btnSave.FlatStyle = FlatStyle.Flat;
            this.btnSave.ForeColor = Color.White;
            this.btnSave.Location = new Point(190, 567);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(69, 32);
            this.btnSave.TabIndex = 16;
            this.btnSave.Text = "保存图片";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "BMP|*.bmp";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.btnDelRectify);
            this.groupBox6.Controls.Add(this.btnRectify);
            this.groupBox6.ForeColor = Color.White;
            this.groupBox6.Location = new Point(12, 501);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new Size(247, 52);
            this.groupBox6.TabIndex = 18;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "畸变纠正";
            // 
            // btnDelRectify
            // 
            this.btnDelRectify.BackColor = Color.Brown;
            this.btnDelRectify.Enabled = false;
            this.btnDelRectify.FlatStyle = FlatStyle.Flat;
            this.btnDelRectify.Location = new Point(143, 19);
            this.btnDelRectify.Name = "btnDelRectify";
            this.btnDelRectify.Size = new Size(83, 23);
            this.btnDelRectify.TabIndex = 7;
            this.btnDelRectify.Text = "删  除";
            this.btnDelRectify.UseVisualStyleBackColor = false;
            this.btnDelRectify.Click += new EventHandler(this.btnDelRectify_Click);
            // 
            // btnRectify
            // 
            this.btnRectify.BackColor = Color.Brown;
            this.btnRectify.FlatStyle = FlatStyle.Flat;
            this.btnRectify.Location = new Point(21, 19);
            this.btnRectify.Name = "btnRectify";
            this.btnRectify.Size = new Size(83, 23);
            this.btnRectify.TabIndex = 6;
            this.btnRectify.Text = "设  置";
            this.btnRectify.UseVisualStyleBackColor = false;
            this.btnRectify.Click += new EventHandler(this.btnRectify_Click);
            // 
            // btnInit
            // 
            this.btnInit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnInit.BackColor = Color.Brown;
            this.btnInit.FlatStyle = FlatStyle.Flat;
            this.btnInit.Font = new Font("宋体", 8F);
            this.btnInit.ForeColor = Color.White;
            this.btnInit.Location = new Point(767, 8);
            this.btnInit.Name = "btnInit";
            this.btnInit.Size = new Size(59, 23);
            this.btnInit.TabIndex = 20;
            this.btnInit.Text = "原始大小";
            this.btnInit.UseVisualStyleBackColor = false;
            this.btnInit.Click += new EventHandler(this.btnInit_Click);
            // 
            // btnFitScreen
            // 
            this.btnFitScreen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnFitScreen.BackColor = Color.Brown;
            this.btnFitScreen.FlatStyle = FlatStyle.Flat;
            this.btnFitScreen.Font = new Font("宋体", 8F);
            this.btnFitScreen.ForeColor = Color.White;
            this.btnFitScreen.Location = new Point(826, 8);
            this.btnFitScreen.Name = "btnFitScreen";
            this.btnFitScreen.Size = new Size(59, 23);
            this.btnFitScreen.TabIndex = 21;
            this.btnFitScreen.Text = "适应视窗";
            this.btnFitScreen.UseVisualStyleBackColor = false;
            this.btnFitScreen.Click += new EventHandler(this.btnFitScreen_Click);
            // 
            // lblShine
            // 
            this.lblShine.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblShine.BackColor = Color.LightGreen;
            this.lblShine.Location = new Point(720, 9);
            this.lblShine.Name = "lblShine";
            this.lblShine.Size = new Size(9, 22);
            this.lblShine.TabIndex = 24;
            // 
            // lblZoom
            // 
            this.lblZoom.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblZoom.BackColor = Color.Transparent;
            this.lblZoom.BorderStyle = BorderStyle.FixedSingle;
            this.lblZoom.FlatStyle = FlatStyle.Flat;
            this.lblZoom.ForeColor = Color.White;
            this.lblZoom.Location = new Point(730, 9);
            this.lblZoom.Name = "lblZoom";
            this.lblZoom.Size = new Size(36, 22);
            this.lblZoom.TabIndex = 23;
            this.lblZoom.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // frmConfig
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.ClientSize = new Size(894, 611);
            this.ControlBox = false;
            this.Controls.Add(this.lblShine);
            this.Controls.Add(this.btnInit);
            this.Controls.Add(this.lblZoom);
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
            this.MinimumSize = new Size(910, 650);
            this.Name = "frmConfig";
            this.Text = "相机配置";
            this.FormClosing += new FormClosingEventHandler(this.frmConfig_FormClosing);
            this.Load += new EventHandler(this.frmConfig_Load);
            this.Shown += new EventHandler(this.frmConfig_Shown);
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

        #endregion
    }
}
