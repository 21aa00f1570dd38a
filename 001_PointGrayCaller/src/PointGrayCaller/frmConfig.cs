/*
 * Camera configuration dialog that edits a PointGrayCam's parameters while showing its live
 * frames. The constructor starts a background thread that fetches frames under m_pcLocker and
 * marshals each one to the UI thread. There the frame is copied into the PictureBox bitmap, and
 * the view is resized and kept partly visible inside pnlView. Most handlers write one field of
 * m_pcCamera.Params, call storeParam under the same lock, then call refreshCameraSettings, which
 * reloads the parameters and rewrites every control while the m_bIgnore flags mute the change
 * events this fires. Mouse drag, the wheel and two buttons pan and zoom the picture, with m_Zoom
 * as the shared scale; closing sets m_bExit to end the capture loop.
 */
using Rectifty;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PointGrayCaller
{
    partial class frmConfig : Form
    {
        #region Constrocture and Destructor.

        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="pcCamera">当前配置的相机.</param>
        public frmConfig(PointGrayCam pcCamera)
        {
            InitializeComponent();

            // The designer does not wire MouseWheel for the PictureBox, so zooming is hooked up
            // here by hand.
            pbView.MouseWheel += pbViewMouseWheel;

            m_pcCamera = pcCamera;

            cmbTriggerSource.SelectedIndex = 0;

            // The pixel-format list must be filled before refreshCameraSettings runs, because that
            // method selects the stored format with Items.IndexOf and would find nothing in an
            // empty list.
            foreach (string strPixFmt in m_pcCamera.getCanUsedPixelFormat())
            {
                cmbPixFmt.Items.Add(strPixFmt);
            }

            refreshCameraSettings();

            // The rectify instance is looked up by a number hashed from the camera ID through
            // string2int, and its HaveRectifyString decides which of the two rectify buttons is
            // usable. Every other call site uses the same key.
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
            // The capture thread is started last, only after the controls hold the camera's
            // settings, and it runs until m_bExit is set in FormClosing.
            m_pcThread = new System.Threading.Thread(
                new System.Threading.ThreadStart(threadFunc)
                );

            m_pcThread.Start();
        }

        #endregion

        #region Public method.

        /// <summary>
        /// Raw memory copy, used to move one frame's pixel buffer into the displayed bitmap in a
        /// single call.
        /// </summary>
        [DllImport("ntdll.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
        protected static extern System.IntPtr memcpy(System.IntPtr dest, System.IntPtr src, uint _Size);

        #endregion

        #region Private Method.

        /// <summary>
        /// 刷新所有配置参数.
        /// </summary>
        private void refreshCameraSettings()
        {
            // Parameters are reloaded from the camera first, so the controls show what the camera
            // accepted rather than what a handler just wrote.
            m_pcCamera.loadParam();

            //Force Ignore all Change that caused by refreshCameraSettings.
            m_bIgnorePixfmtChange = true;
            // Each assignment below fires the matching ValueChanged, SelectedIndexChanged or
            // CheckedChanged handler. With these flags set, those handlers return at once instead
            // of storing the value again and re-entering this method.
            m_bIgnoreWBChange = true;
            m_bIgnoreGammaChange = true;
            m_bIgnoreTriggerChange = true;

            // IndexOf returns -1 when the stored format is not in the list, and setting -1 clears
            // the selection.
            cmbPixFmt.SelectedIndex = cmbPixFmt.Items.IndexOf(m_pcCamera.Params.m_strPixFmt);

            if(m_pcCamera.Params.m_strWhiteBalanceAuto.Length == 0)
            {
                cmbAutoWB.SelectedIndex = -1;
            }
            else
            {
                cmbAutoWB.SelectedIndex = cmbAutoWB.Items.IndexOf(m_pcCamera.Params.m_strWhiteBalanceAuto);
            }            

            TrackBar[] WBCtrl = new TrackBar[2] { tbWBR, tbWBG};
            for (int i = 0; i < 2; i++)
            {
                // The track bar holds the factor times 103, and the handlers divide by 103. For
                // example, 1.5 becomes 154, which reads back as about 1.495. The designer range of
                // 0 to 1024 therefore covers factors from 0 to about 9.94.
                int nNewValue = (int)(m_pcCamera.Params.m_afWhiteBalance[i] *103);
                WBCtrl[i].Value = nNewValue;
            }

            TrackBar[] aGammaCtrl = new TrackBar[3] { tbGammaR, tbGammaG, tbGammaB};
            TextBox[] aTextBoxARGamma = new TextBox[3] {edtGammaR, edtGammaG,edtGammaB };
            for (int i = 0; i < 3; i++)
            {
                aTextBoxARGamma[i].Text = m_pcCamera.Params.m_afGamma[i].ToString("f2");

                // Gamma is shown in tenths and clamped to the bar's range. For example, 2.2
                // becomes 22, and 5.0 becomes 50, clamped to 40. The text box keeps the unclamped
                // value to two decimals.
                int value = (int)(m_pcCamera.Params.m_afGamma[i] * 10);
                aGammaCtrl[i].Value = Math.Max(aGammaCtrl[i].Minimum, Math.Min(aGammaCtrl[i].Maximum, value));
            }

            if(m_pcCamera.Params.m_bTrigger)
            {
                rbTriggerOn.Checked = true;
                
            }
            else
            {

                rbTriggerOff.Checked = true;
            }

            // If no list item matches the stored trigger source, the current selection is left as
            // it was.
            for(int i = 0;i < cmbTriggerSource.Items.Count;i++)
            {
                if (m_pcCamera.Params.m_strTriggerSource.CompareTo((string)cmbTriggerSource.Items[i]) == 0)
                {
                    cmbTriggerSource.SelectedIndex = i;break;
                }    
            }
        

            edtDelay.Text = m_pcCamera.Params.m_nTriggerDelayUs.ToString();
            
            edtExposure.Text = m_pcCamera.Params.m_nExposureUs.ToString();
            edtGain.Text = m_pcCamera.Params.m_fGain.ToString("f1");

            edtDelay.Text = m_pcCamera.Params.m_nTriggerDelayUs.ToString("f1");

            // The flags are cleared before the ROI text and flip boxes are set. The flip handlers
            // have no flag and rewrite Params with the values just loaded.
            m_bIgnorePixfmtChange = false;
            m_bIgnoreWBChange = false;
            m_bIgnoreGammaChange = false;
            m_bIgnoreTriggerChange = false;

            edtROI.Text = string.Format("x={0},y={1},w={2},h={3}",
                m_pcCamera.Params.m_pcROI.X,
                m_pcCamera.Params.m_pcROI.Y,
                m_pcCamera.Params.m_pcROI.Width,
                m_pcCamera.Params.m_pcROI.Height);

            chkFlipH.Checked = m_pcCamera.Params.m_bFlipH;
            chkFlipV.Checked = m_pcCamera.Params.m_bFlipV;
        }

        private void frmConfig_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Function for Thread that caputre the image from Camera and show it.
        /// </summary>
        private void threadFunc()
        {
            // A delay before the first fetch, after which the loop runs until m_bExit is set.
            System.Threading.Thread.Sleep(500);

            uint nFrameIndex = 0;

            Bitmap bmp = null;
            bool b = false;
            while (!m_bExit)
            {
                // Only the fetch is locked, so UI handlers that stop, start or reconfigure the
                // camera under the same lock never overlap a fetch in progress. The 1000 passed in
                // is the fetch timeout.
                lock (m_pcLocker)
                {
                    b = m_pcCamera.fetchImage(ref bmp,ref nFrameIndex, 1000);
                }
                if(b)
                {
                    try
                    {
                        // Invoke blocks this thread until the UI thread has copied the frame, so
                        // bmp is not fetched into again while it is being read. Any exception from
                        // the call, such as after the form's handle is gone, is caught and the
                        // loop goes on.
                        this.Invoke((MethodInvoker)delegate
                        {
                            if (!m_bExit)
                            {
                                if (pbView.Image != null)
                                {
                                    // The display bitmap is rebuilt whenever the frame's size or
                                    // pixel format changes. The memcpy below depends on both
                                    // bitmaps matching exactly.
                                    if (pbView.Image.Width != bmp.Width ||
                                        pbView.Image.Height != bmp.Height ||
                                        pbView.Image.PixelFormat != bmp.PixelFormat)
                                    {
                                        pbView.Image.Dispose();
                                        pbView.Image = null;
                                    }
                                }

                                if (pbView.Image == null)
                                {
                                    Bitmap bmpTemp = new Bitmap(bmp.Width, bmp.Height, bmp.PixelFormat);
                                    // A new 8-bit indexed bitmap needs a palette, and here entry i
                                    // is set to gray level i so that raw intensities display as
                                    // grayscale.
                                    if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
                                    {
                                        ColorPalette cPallette = bmpTemp.Palette;
                                        for (int i = 0; i < cPallette.Entries.Length; i++)
                                        {
                                            cPallette.Entries[i] = Color.FromArgb(i, i, i);
                                        }

                                        bmpTemp.Palette = cPallette;
                                    }

                                    pbView.Image = bmpTemp;

                                }


                                float fWScale = (float)pbView.Width / pbView.Image.Width;
                                float fHScale = (float)pbView.Height / pbView.Image.Height;

                                // The view is refitted only when its aspect ratio differs from the
                                // image's by more than 0.01. It then takes the smaller of the two
                                // scales so the whole image fits in the current view size.
                                if(Math.Abs(fWScale - fHScale) > 0.01)
                                {
                                    if (fWScale < fHScale)
                                    {
                                        m_Zoom = fWScale;
                                    }
                                    else
                                    {
                                        m_Zoom = fHScale;
                                    }

                                    pbView.Width = (int)(pbView.Image.Width * m_Zoom);
                                    pbView.Height = (int)(pbView.Image.Height * m_Zoom);
                                }

                                // This catches the tiny view the designer starts with. For
                                // example, a 10×10 view on a 640×480 image gives scales of 0.0156
                                // and 0.0208, which are within 0.01 of each other, so no refit
                                // happens above. This branch then sizes the view to 640×480 at the
                                // default m_Zoom of 1.0.
                                if(pbView.Width <= 25 && pbView.Height <= 25)
                                {
                                    pbView.Width = (int)(pbView.Image.Width * m_Zoom);
                                    pbView.Height = (int)(pbView.Image.Height * m_Zoom);
                                }


                                //超重
                                if(pbView.Location.X + pbView.Width < 50 ||
                                    pbView.Location.Y + pbView.Height < 50)
                                {
                                    //超左方
                                    int x = pbView.Location.X;
                                    //超上方
                                    int y = pbView.Location.Y;
                                    // At least 50 pixels must stay inside the panel. For example,
                                    // a 640-wide view at X = -700 has its right edge at -60, so it
                                    // is moved to X = 50 - 640 = -590.
                                    if(pbView.Location.X + pbView.Width < 50)
                                    {
                                        x = 50-pbView.Width;
                                    }

                                    if(pbView.Location.Y + pbView.Height < 50)
                                    {
                                        y = 50-pbView.Height;
                                    }
                                    pbView.Location = new Point(x,y);

                                }


                                //超轻
                                if(pnlView.Width - pbView.Location.X < 50 ||
                                    pnlView.Height - pbView.Location.Y < 50)
                                {
                                    //超右方
                                    int x = pbView.Location.X;
                                    //超下方
                                    int y = pbView.Location.Y;
                                    // This is the matching rule for the right and bottom sides:
                                    // the view's left or top edge may sit no more than panel size
                                    // minus 50.
                                    if(pnlView.Width - x < 50)
                                    {
                                        x = pnlView.Width - 50;
                                    }
                                    if(pnlView.Height - y < 50)
                                    {
                                        y = pnlView.Height - 50;
                                    }
                                    pbView.Location = new Point(x,y);
                                }

                                // The marker alternates between red and light green on each
                                // displayed frame, so it shows that frames are arriving.
                                if (lblShine.BackColor == Color.Red)
                                {
                                    lblShine.BackColor = Color.LightGreen;
                                }
                                else
                                {
                                    lblShine.BackColor = Color.Red;
                                }

                                lblZoom.Text = String.Format("{0}%", (int)(m_Zoom * 100));
                                Bitmap bm = (Bitmap)pbView.Image;
                                // Both bitmaps are locked with the display bitmap's stride times
                                // height as the byte count. This only works because the rebuild
                                // check above guarantees equal size and format.
                                BitmapData myBitmapData = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height), ImageLockMode.ReadWrite, bm.PixelFormat);
                                BitmapData srcBitmapData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, bmp.PixelFormat);
                                //注意：这里最后一个参数是stride*height
                                memcpy(myBitmapData.Scan0, srcBitmapData.Scan0, (uint)(myBitmapData.Stride * myBitmapData.Height));

                                bm.UnlockBits(myBitmapData);
                                bmp.UnlockBits(srcBitmapData);
                                pbView.Invalidate();
                            }
                        }
                        );
                    }
                    catch (Exception e)
                    {
                    }
                    
                }
                else
                {
                    // After a failed or timed-out fetch, the loop waits briefly before trying
                    // again.
                    System.Threading.Thread.Sleep(100);
                }
               
            }
            if (bmp != null)
            {
                bmp.Dispose();
            }

            return;
        }

        private void frmConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_bExit = true;

            // The pause lets the capture loop see m_bExit before the displayed bitmap is disposed.
            // The invoked delegate also checks m_bExit before it touches the view.
            System.Threading.Thread.Sleep(500);
            if (pbView.Image != null)
            {
                pbView.Image.Dispose();
            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;

            this.Close();
        }

        private void cmbPixFmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bIgnorePixfmtChange)
            {
                lock (m_pcLocker)
                {
                    // Storing the new format under the lock keeps the capture thread from fetching
                    // mid-change. The reload then makes every control reflect the parameters the
                    // camera reports afterwards.
                    m_pcCamera.Params.m_strPixFmt = cmbPixFmt.Text;
                    m_pcCamera.storeParam();

                    refreshCameraSettings();

                }
            }
        }

        private void tbWBR_ValueChanged(object sender, EventArgs e)
        {
            if(!m_bIgnoreWBChange)
            {
                lock (m_pcLocker)
                {
                    // The factor is the track bar value divided by 103. SetAutoBalance receives
                    // the raw bar value for red and -1 in the green argument.
                    m_pcCamera.Params.m_afWhiteBalance[0] = (float)tbWBR.Value / 103;
                    m_pcCamera.SetAutoBalance(tbWBR.Value, -1);
                }
            }
           
        }

        private void tbWBG_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreWBChange)
            {
                lock (m_pcLocker)
                {
                    // This mirrors the red handler, with -1 passed in the red argument and the raw
                    // value in the green one.
                    m_pcCamera.Params.m_afWhiteBalance[1] = (float)tbWBG.Value / 103;
                    m_pcCamera.SetAutoBalance(-1, tbWBG.Value);
                }
            }
        }

        /// <summary>
        /// When the drag ends, the controls are reloaded so the bars show what the camera actually
        /// holds.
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

        private void cmbAutoWB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is Off, 1 is On and 2 is OnePush, as given in the designer list. A cleared
            // selection (-1) stores nothing. Any automatic mode starts the 1000 ms timer so the
            // bars follow the camera's own adjustments.
            if(cmbAutoWB.SelectedIndex >= 0)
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

        private void tbGammaR_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreGammaChange)
            {
                // Bar values are tenths, so 22 gives a gamma of 2.2. Only this red/gray handler
                // passes its value to SetGamma; the G and B handlers update Params and their text
                // boxes.
                m_pcCamera.Params.m_afGamma[0] = tbGammaR.Value / 10f;

                edtGammaR.Text = m_pcCamera.Params.m_afGamma[0].ToString("f2");
                m_pcCamera.SetGamma(m_pcCamera.Params.m_afGamma[0]);
            }
        }

        private void tbGammaG_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreGammaChange)
            {
                m_pcCamera.Params.m_afGamma[1] = tbGammaG.Value / 10f;

                edtGammaG.Text = m_pcCamera.Params.m_afGamma[1].ToString("f2");
            }
        }

        private void tbGammaB_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreGammaChange)
            {
                m_pcCamera.Params.m_afGamma[2] = tbGammaB.Value / 10f;

                edtGammaB.Text = m_pcCamera.Params.m_afGamma[2].ToString("f2");
            }
        }

        private void btnStartStop_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                // The toggle runs under the lock so the camera is never stopped or started during
                // a fetch. The button text shows the action the next click will take.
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

        private void btnSetHardTrigger_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_pcLocker)
                {
                    // The source is written to Params before the delay is parsed. If parsing
                    // throws, the message is shown and storeParam is skipped. Convert.ToSingle
                    // followed by an int cast truncates, so "12.7" gives 12.
                    m_pcCamera.Params.m_strTriggerSource = cmbTriggerSource.Text;
                    m_pcCamera.Params.m_nTriggerDelayUs = (int)Convert.ToSingle(edtDelay.Text);
                    m_pcCamera.storeParam();

                    refreshCameraSettings();
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        private void rbTriggerOff_CheckedChanged(object sender, EventArgs e)
        {
            // A radio button fires CheckedChanged both when checked and when unchecked, so only
            // the newly checked one acts.
            if(!m_bIgnoreTriggerChange && rbTriggerOff.Checked)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_bTrigger = false;
                    m_pcCamera.storeParam();

                    refreshCameraSettings();
                }
            }
        }

        private void rbTriggerOn_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreTriggerChange && rbTriggerOn.Checked)
            {
                lock (m_pcLocker)
                {
                    m_pcCamera.Params.m_bTrigger = true;
                    try
                    {
                        // If the delay text does not parse, the previous delay is kept and trigger
                        // mode is still enabled.
                        m_pcCamera.Params.m_nTriggerDelayUs = (int)Convert.ToSingle(edtDelay.Text);
                    }
                    catch(Exception e2)
                    {

                    }

                    m_pcCamera.Params.m_strTriggerSource = cmbTriggerSource.Text;

                    m_pcCamera.storeParam();

                    refreshCameraSettings();
                }
            }
        }

        private void btnSoftTrigger_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_pcLocker)
                {
                    // On failure, the camera layer's last error text is shown. Other exceptions
                    // are swallowed.
                    if (!m_pcCamera.trigger())
                    {
                        MessageBox.Show(CameraCaller.LastError);
                    }
                }
            }
            catch (Exception error)
            {

            }
        }

        private void rbTriggerOff_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }

        private void rbTriggerOn_MouseUp(object sender, MouseEventArgs e)
        {
            refreshCameraSettings();
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Accepting while the camera is free-running switches it to software trigger with zero
            // delay, when that source is listed. Otherwise the user must confirm saving in video
            // mode before the dialog closes.
            if(!m_pcCamera.Params.m_bTrigger)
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

        private void btnApplyExpoAndGain_Click(object sender, EventArgs e)
        {
            try
            {
                lock (m_pcLocker)
                {
                    // Exposure must parse as a whole number and gain as a float. Either failure
                    // shows the message and skips both storeParam and the reload.
                    m_pcCamera.Params.m_nExposureUs = Convert.ToInt32(edtExposure.Text);
                    m_pcCamera.Params.m_fGain = Convert.ToSingle(edtGain.Text);
                    m_pcCamera.storeParam();

                    refreshCameraSettings();
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        private void btnROI_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {

                // The camera is stopped while the ROI dialog is open and restarted afterwards in
                // every path, including when there is no frame to edit on.
                m_pcCamera.stop();
                if (pbView.Image == null)
                {
                    m_pcCamera.start(null, 1000);
                    return;
                }
                frmROISetting frmROI = new frmROISetting((Bitmap)pbView.Image);
                frmROI.ROI = m_pcCamera.Params.m_pcROI;

                int nWStep = 1, nHStep = 1;
                // Both steps default to 1 if the camera does not change them.
                m_pcCamera.getWHStep(ref nWStep, ref nHStep);

                if (frmROI.ShowDialog() == DialogResult.OK)
                {
                    // Each ROI value is rounded down to a multiple of the camera's step. For
                    // example, X = 101 with a width step of 4 gives 100, and a width of 639 with a
                    // step of 16 gives 624.
                    m_pcCamera.Params.m_pcROI.X = (frmROI.ROI.X / nWStep) * nWStep;
                    m_pcCamera.Params.m_pcROI.Y = (frmROI.ROI.Y / nHStep) * nHStep;
                    m_pcCamera.Params.m_pcROI.Width = (frmROI.ROI.Width / nWStep) * nWStep;
                    m_pcCamera.Params.m_pcROI.Height = (frmROI.ROI.Height / nHStep) * nHStep;

                    m_pcCamera.storeParam();
                    refreshCameraSettings();

                }
                frmROI.Dispose();
                m_pcCamera.start(null, 1000);
            }
        }

        private void btnDelROI_Click(object sender, EventArgs e)
        {
            lock (m_pcLocker)
            {
                m_pcCamera.stop();
                // An all-zero rectangle is stored in place of the ROI, with the camera stopped
                // around the change.
                m_pcCamera.Params.m_pcROI = new Rectangle(0, 0, 0, 0);

                m_pcCamera.storeParam();
                refreshCameraSettings();

                m_pcCamera.start(null, 1000);
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Each tick reloads the parameters, so the white-balance bars follow the camera while
            // auto mode runs.
            refreshCameraSettings();

            // OnePush runs for a single tick. Resetting the selection to Off fires
            // cmbAutoWB_SelectedIndexChanged, which stores "Off" and also disables the timer.
            if(cmbAutoWB.SelectedIndex == 2)
            {
                cmbAutoWB.SelectedIndex = 0;
                timer.Enabled = false;
            }
        }

        private void chkFlipH_CheckedChanged(object sender, EventArgs e)
        {
            // The flip flags are only written to Params and are not passed to storeParam here.
            m_pcCamera.Params.m_bFlipH = chkFlipH.Checked;
        }

        private void chkFlipV_CheckedChanged(object sender, EventArgs e)
        {
            m_pcCamera.Params.m_bFlipV = chkFlipV.Checked;
        }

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
                    // The saved image is always BMP, whatever extension the user types, and it is
                    // the currently displayed frame buffer.
                    pbView.Image.Save(saveFileDialog.FileName, ImageFormat.Bmp);
                }
                catch (Exception error)
                {
                    MessageBox.Show(error.Message);
                }
            }
        }

        private void btnRectify_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
            {
                MessageBox.Show("图片不存在.");
                return;
            }

            // The rectify window is shown with the current frame. Afterwards, whether a rectify
            // string now exists decides whether the camera's rectify flag is turned on and which
            // button is enabled.
            Rectifty.Rectify.getInstance(string2int(m_pcCamera.ID)).showConfigWindow((Bitmap)pbView.Image);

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
        /// Builds an integer key from a string using each character's code modulo 10, weighted by
        /// 10 to the power of its index, with indexes from 8 on all weighted 10^8. For example,
        /// "12" gives '1' (code 49) as 9 × 1 and '2' (code 50) as 0 × 10, for a total of 9.
        /// </summary>
        private int string2int(string str)
        {
            int nVal = 0;
            for (int i = 0; i < str.Length; i++)
            {
                int iTemp = i;
                if (iTemp > 8)
                {
                    iTemp = 8;
                }

                int nTemp = str[i] % 10;

                nVal += (int)(nTemp * Math.Pow(10, iTemp));
            }

            return nVal;
        }
        private void btnDelRectify_Click(object sender, EventArgs e)
        {

            lock (m_pcLocker)
            {
                    
                // Rectification is switched off in the camera before its string is cleared. The
                // one-second pause gives the capture path time to stop using it.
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

            // The displayed bitmap is dropped, so the next frame makes the capture thread build a
            // fresh one.
            if (pbView.Image != null)
            {
                pbView.Image.Dispose();
                pbView.Image = null;
            }
           
        }

        private void edtGammaR_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter (character 13) commits the text. Unparsable text resets gamma to 1.0, and
            // float.Parse follows the current culture's number format.
            if(e.KeyChar == Convert.ToChar(13))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[0] = float.Parse(edtGammaR.Text);
                }
                catch (Exception ex)
                {
                    m_pcCamera.Params.m_afGamma[0] = 1.0f;
                }

                // Moving the bar fires tbGammaR_ValueChanged, which rewrites gamma as value/10, so
                // "2.25" becomes 2.2 and the text shows "2.20". If the bar already held that
                // value, no event fires and Params keeps the typed 2.25.
                tbGammaR.Value = Math.Max(tbGammaR.Minimum, Math.Min(tbGammaR.Maximum, (int)(m_pcCamera.Params.m_afGamma[0] * 10)));
            }
        }

        private void edtGammaG_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(13))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[1] = float.Parse(edtGammaG.Text);
                }
                catch (Exception ex)
                {
                    m_pcCamera.Params.m_afGamma[1] = 1.0f;
                }

                tbGammaG.Value = Math.Max(tbGammaG.Minimum, Math.Min(tbGammaG.Maximum, (int)(m_pcCamera.Params.m_afGamma[1] * 10)));
            }
        }

        private void edtGammaB_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(13))
            {
                try
                {
                    m_pcCamera.Params.m_afGamma[2] = float.Parse(edtGammaB.Text);
                }
                catch (Exception ex)
                {
                    m_pcCamera.Params.m_afGamma[2] = 1.0f;
                }

                tbGammaB.Value = Math.Max(tbGammaB.Minimum, Math.Min(tbGammaB.Maximum, (int)(m_pcCamera.Params.m_afGamma[2] * 10)));
            }
        }

        private void pnlView_MouseDown(object sender, MouseEventArgs e)
        {
            // The press point is converted to panel coordinates, because the PictureBox itself
            // moves during the drag and its own coordinates would shift under the mouse.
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

        private void pnlView_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Down)
            {
                Point NewClick = new Point(e.X, e.Y);
                
                NewClick = pbView.PointToScreen(NewClick);
                NewClick = pnlView.PointToClient(NewClick);
                // The new location is the start location plus the mouse's travel in panel
                // coordinates, so the image follows the cursor exactly.
                pbView.Location = new Point(m_OldViewPos.X + NewClick.X - m_Click.X, m_OldViewPos.Y + NewClick.Y - m_Click.Y);
            }
        }

        public void pbViewMouseWheel(object sender, MouseEventArgs e)
        {

            if(pbView.Image == null)
            {
                return;
            }

            // fPX and fPY are the cursor's fractional position in the view. They are kept so the
            // same image point stays under the cursor after scaling.
            float fPX = (float)e.X/pbView.Width;
            float fPY = (float)e.Y/pbView.Height;
            Point MousePos = new Point(e.X,e.Y);
            MousePos = pbView.PointToScreen(MousePos);
            MousePos = pnlView.PointToClient(MousePos);
            float fScale = 1.0f;
            // Each notch scales by 1.1 or 0.9, whatever the size of Delta, and the zoom is then
            // held between 10% and 500%.
            if (e.Delta > 0)
            {
                fScale = 1.1f;
            }
            else
            {
                fScale = 0.9f;
            }
            m_Zoom *= fScale;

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

            // For example, with a 640-wide view and the cursor at e.X = 320, fPX is 0.5. Zooming
            // from 1.0 to 1.1 widens the view to 704, and X becomes the cursor's panel X minus
            // 352.
            pbView.Location = new Point((int)(MousePos.X - pbView.Width * fPX), (int)(MousePos.Y - pbView.Height * fPY));
            lblZoom.Text = String.Format("{0}%", (int)(m_Zoom * 100));
        }

        private void btnInit_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
            {
                return;
            }

            // This resets to a one-to-one image placed at the panel's top-left corner.
            m_Zoom = 1.0f;
            pbView.Width = pbView.Image.Width;
            pbView.Height = pbView.Image.Height;
            pbView.Location = new Point(0, 0);
            lblZoom.Text = String.Format("{0}%", (int)(m_Zoom * 100));
        }

        private void btnFitScreen_Click(object sender, EventArgs e)
        {
            if (pbView.Image == null)
            {
                return;
            }

            //缩放参数
            float fScale = (float)pnlView.Width / pbView.Image.Width;
            // The smaller of the two ratios is used so the whole image fits. For example, a
            // 617×582 panel and a 1280×1024 image give 0.482 and 0.568, so 0.482 is used, the view
            // becomes 617×493, and it is placed at y = (582 - 493) / 2 = 44.
            if (fScale > (float)pnlView.Height / pbView.Image.Height)
            {
                fScale = (float)pnlView.Height / pbView.Image.Height;
            }

            pbView.Width = (int)(pbView.Image.Width * fScale);
            pbView.Height = (int)(pbView.Image.Height * fScale);
            // m_Zoom is recomputed from the rounded width, so it matches the size actually shown.
            m_Zoom = (float)pbView.Width / pbView.Image.Width;
            lblZoom.Text = String.Format("{0}%", (int)(m_Zoom * 100));
            //重置位置
            pbView.Location = new Point((pnlView.Width - pbView.Width) / 2, (pnlView.Height - pbView.Height) / 2);
        }
        private string[] m_astrWBSelector = new string[3] { "", "", "" };
        /// <summary>
        /// Serializes every camera call between the UI handlers and the capture thread.
        /// </summary>
        private object m_pcLocker = new object();
        /// <summary>
        /// The scale of the view relative to the image. It is set by the capture delegate's refit,
        /// the wheel and both sizing buttons, and read when the view is resized.
        /// </summary>
        float m_Zoom = 1.0f;

        #endregion

        #region Form use variables.

        private PointGrayCam m_pcCamera;//当前配置的相机.
        private System.Threading.Thread m_pcThread;
        /// <summary>
        /// Set only in FormClosing. It is read by the capture loop and by each invoked frame
        /// delegate.
        /// </summary>
        private bool m_bExit;
        /// <summary>
        /// These four flags are true only inside refreshCameraSettings, so that programmatic
        /// control updates do not write back to the camera.
        /// </summary>
        private bool m_bIgnorePixfmtChange;
        private bool m_bIgnoreWBChange;
        private bool m_bIgnoreGammaChange;
        private bool m_bIgnoreTriggerChange;

        /// <summary>
        /// m_Click is the drag start point in panel coordinates and m_OldViewPos is the view
        /// location at that moment. m_Down is true between press and release.
        /// </summary>
        private Point m_Click = new Point();
        private Point m_OldViewPos = new Point();
        private bool m_Down = false;


        #endregion
    }
}
