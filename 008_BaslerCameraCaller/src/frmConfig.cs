/*
 * A settings form for one camera. The constructor fills the combo boxes from the camera's
 * supported lists, calls loadParam and shows the values. After that, each control edit copies
 * every control back into the shared Params object, calls storeParam and redisplays. Pixel format
 * and ROI changes wrap storeParam in stop/start. A timer polls fetchImage into m_pcBmp, and the
 * ROI and rectify dialogs also work on that frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Rectifty;

namespace BaslerCameraCaller
{
    internal partial class frmConfig : Form
    {
        private BaslerCam m_pcCamera;           //当前配置的相机
        /// <summary>
        /// Passed by ref to fetchImage on every tick, used as the source image for the ROI and
        /// rectify dialogs, and disposed when the form closes.
        /// </summary>
        private Bitmap m_pcBmp = null;          //实时图像
        /// <summary>
        /// While true, both change handlers return at once, so the control writes inside showParams
        /// don't store values back or recurse.
        /// </summary>
        private bool m_bIgnoreChange = false;   //显示参数时忽略控件的变化

        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="pcCamera">当前配置的相机.</param>
        public frmConfig(BaslerCam pcCamera)
        {
            InitializeComponent();

            m_pcCamera = pcCamera;
            cmbPixFmt.Items.AddRange(m_pcCamera.getFormatSupported());
            cmbWBMode.Items.AddRange(m_pcCamera.getWhiteBalanceModeSupported());
            cmbTriggerSource.Items.AddRange(m_pcCamera.getTriggerSourceSupported());

            // Runs before showParams, so the controls show Params as they are after this call.
            m_pcCamera.loadParam();
            showParams();
            timer.Start();
        }

        // 把当前参数显示到控件
        private void showParams()
        {
            m_bIgnoreChange = true;
            CameraParams pcParams = m_pcCamera.Params;
            cmbPixFmt.SelectedItem = pcParams.m_strPixFmt;
            cmbWBMode.SelectedItem = pcParams.m_strWhiteBalanceAuto;
            setValue(nudWBR, pcParams.m_afWhiteBalance[0]);
            setValue(nudWBG, pcParams.m_afWhiteBalance[1]);
            setValue(nudWBB, pcParams.m_afWhiteBalance[2]);
            setValue(nudGamma, pcParams.m_afGamma[0]);
            setValue(nudExposure, pcParams.m_nExposureUs);
            setValue(nudGain, pcParams.m_fGain);
            chkTrigger.Checked = pcParams.m_bTrigger;
            cmbTriggerSource.SelectedItem = pcParams.m_strTriggerSource;
            setValue(nudDelay, pcParams.m_nTriggerDelayUs);
            chkFlipH.Checked = pcParams.m_bFlipH;
            chkFlipV.Checked = pcParams.m_bFlipV;
            edtROI.Text = string.Format("x={0},y={1},w={2},h={3}",
                pcParams.m_pcROI.X, pcParams.m_pcROI.Y, pcParams.m_pcROI.Width, pcParams.m_pcROI.Height);
            // The rectify instance is looked up by the numeric ID from string2int. The rectify
            // button is enabled only when no rectify string exists, and the delete button is
            // always its opposite.
            btnRectify.Enabled = !Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString;
            btnDelRectify.Enabled = !btnRectify.Enabled;
            m_bIgnoreChange = false;
        }

        private void setValue(NumericUpDown nud, double dValue)
        {
            // Setting NumericUpDown.Value outside Minimum..Maximum throws, so the value is clamped
            // first; for example, with Maximum 100 a value of 150 becomes 100.
            nud.Value = (decimal)Math.Max((double)nud.Minimum, Math.Min((double)nud.Maximum, dValue));
        }

        // 除像素格式外, 任何参数变化都写入参数并应用到相机
        private void paramChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreChange)
            {
                return;
            }
            CameraParams pcParams = m_pcCamera.Params;
            pcParams.m_strWhiteBalanceAuto = cmbWBMode.Text;
            pcParams.m_afWhiteBalance[0] = (float)nudWBR.Value;
            pcParams.m_afWhiteBalance[1] = (float)nudWBG.Value;
            pcParams.m_afWhiteBalance[2] = (float)nudWBB.Value;
            // One gamma control drives all three channels; showParams reads back only index 0.
            pcParams.m_afGamma[0] = pcParams.m_afGamma[1] = pcParams.m_afGamma[2] = (float)nudGamma.Value;
            pcParams.m_nExposureUs = (int)nudExposure.Value;
            pcParams.m_fGain = (float)nudGain.Value;
            pcParams.m_bTrigger = chkTrigger.Checked;
            pcParams.m_strTriggerSource = cmbTriggerSource.Text;
            pcParams.m_nTriggerDelayUs = (int)nudDelay.Value;
            pcParams.m_bFlipH = chkFlipH.Checked;
            pcParams.m_bFlipV = chkFlipV.Checked;
            m_pcCamera.storeParam();
            // Redisplaying shows the values as they stand after storeParam.
            showParams();
        }

        // 像素格式只能在停止采集时修改
        private void cmbPixFmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreChange)
            {
                return;
            }
            // The pixel format is stored only between stop and start, so it is never changed while
            // acquiring.
            m_pcCamera.stop();
            m_pcCamera.Params.m_strPixFmt = cmbPixFmt.Text;
            m_pcCamera.storeParam();
            m_pcCamera.start();
            showParams();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            uint nIndex = 0;
            // On success m_pcBmp holds the new frame; the frame index is not used.
            if (m_pcCamera.fetchImage(ref m_pcBmp, ref nIndex, 50))
            {
                pbView.Image = m_pcBmp;
                pbView.Invalidate();
            }
        }

        private void btnSoftTrigger_Click(object sender, EventArgs e)
        {
            if (!m_pcCamera.trigger())
            {
                MessageBox.Show(CameraCaller.LastError);
            }
        }

        private void btnROI_Click(object sender, EventArgs e)
        {
            // The ROI and rectify dialogs need a frame, so nothing happens until the first image
            // has been fetched.
            if (m_pcBmp == null)
            {
                return;
            }
            frmROISetting frmROI = new frmROISetting(m_pcBmp);
            if (frmROI.ShowDialog() == DialogResult.OK)
            {
                m_pcCamera.stop();
                Rectangle rcROI = frmROI.ROI;
                // The selection is relative to the current image, which starts at the current ROI
                // origin; for example, a current ROI at (100,50) with a selection at (10,20) gives
                // (110,70).
                rcROI.Offset(m_pcCamera.Params.m_pcROI.Location);   //图像坐标 -> 传感器坐标
                m_pcCamera.Params.m_pcROI = rcROI;
                m_pcCamera.storeParam();
                m_pcCamera.start();
                showParams();
            }
            // Runs whatever the dialog result is; the dialog's Dispose also disposes the image in
            // its picture box.
            frmROI.Dispose();
        }

        private void btnDelROI_Click(object sender, EventArgs e)
        {
            m_pcCamera.stop();
            // Stores an all-zero rectangle, again between stop and start.
            m_pcCamera.Params.m_pcROI = new Rectangle(0, 0, 0, 0);
            m_pcCamera.storeParam();
            m_pcCamera.start();
            showParams();
        }

        private void btnRectify_Click(object sender, EventArgs e)
        {
            if (m_pcBmp == null)
            {
                return;
            }
            Rectify pcRectify = Rectify.getInstance(string2int(m_pcCamera.ID));
            pcRectify.showConfigWindow(m_pcBmp);
            // Copies into the camera whether the rectify instance holds a string after its window
            // closes.
            m_pcCamera.setRectifyFlag(pcRectify.HaveRectifyString);
            showParams();
        }

        private void btnDelRectify_Click(object sender, EventArgs e)
        {
            m_pcCamera.setRectifyFlag(false);
            Rectify.getInstance(string2int(m_pcCamera.ID)).setRectifyString("");
            showParams();
        }

        private void frmConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer is stopped and the picture box detached before the bitmap is disposed, so
            // no tick or paint uses it afterwards.
            timer.Stop();
            pbView.Image = null;
            if (m_pcBmp != null)
            {
                m_pcBmp.Dispose();
            }
        }

        //与 CameraCaller.string2int 相同的 ID 映射
        private int string2int(string str)
        {
            int nSum = 0;
            for (int i = 0; i < str.Length; i++)
            {
                // Each character code mod 10 is weighted by 10^min(i,8); for example, "AB" gives
                // 65%10=5 times 1 plus 66%10=6 times 10, which is 65.
                int nAcc = i;
                if (nAcc > 8)
                {
                    nAcc = 8;
                }
                int a = str[i] % 10;
                nSum += (int)(a * Math.Pow(10, nAcc));
            }
            return nSum;
        }
    }
}
