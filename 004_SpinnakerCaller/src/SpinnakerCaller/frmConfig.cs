/*
 * Live settings dialog for one SpinnakerCam. The constructor fills the choice lists from what the
 * camera reports, refreshCameraSettings copies the camera's Params into the controls, and a timer
 * pulls frames into the preview. Each handler writes its control's value into Params. Most
 * handlers then call storeParam and re-read the settings, while pixel format and ROI changes
 * restart the camera. m_bIgnoreChange mutes handlers while controls are filled by code, and
 * rectify data is looked up by the camera ID passed through string2int.
 */
using Rectifty;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SpinnakerCaller
{
    partial class frmConfig : Form
    {
        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="pcCamera">当前配置的相机.</param>
        public frmConfig(SpinnakerCam pcCamera)
        {
            InitializeComponent();

            m_pcCamera = pcCamera;

            // The lists must be filled before refreshCameraSettings, because it selects entries
            // with Items.IndexOf; a value missing from a list gives index -1, which leaves the
            // combo box with no selection.
            cmbPixFmt.Items.AddRange(m_pcCamera.getCanUsedPixelFormat().ToArray());
            cmbAutoWB.Items.AddRange(m_pcCamera.getWhiteBalanceModeSupported());
            cmbTriggerSource.Items.AddRange(m_pcCamera.getTriggerSourceSupported());

            refreshCameraSettings();
            refreshRectifyButtons();
            // The timer starts only after the controls hold the camera's values, so the first tick
            // already has a started camera and a filled form.
            timer.Enabled = true;
        }

        private SpinnakerCam m_pcCamera;    //当前配置的相机.
        private Bitmap m_pcBmp = null;      //实时图像
        /// <summary>
        /// Kept true while refreshCameraSettings sets control values, so the SelectedIndexChanged
        /// and ValueChanged handlers do not write those values straight back to the camera.
        /// </summary>
        private bool m_bIgnoreChange = false;

        /// <summary>
        /// 从相机读回所有参数并显示.
        /// </summary>
        private void refreshCameraSettings()
        {
            // Reloads Params from the camera, so the form shows what the camera accepted rather
            // than what was last typed.
            m_pcCamera.loadParam();
            CameraParams pcParams = m_pcCamera.Params;

            m_bIgnoreChange = true;
            cmbPixFmt.SelectedIndex = cmbPixFmt.Items.IndexOf(pcParams.m_strPixFmt);
            cmbAutoWB.SelectedIndex = cmbAutoWB.Items.IndexOf(pcParams.m_strWhiteBalanceAuto);
            // Track bars take only integers in their range, so each value is rounded and clamped;
            // for example, 1.6 rounds to 2 and 999 becomes tbWBR.Maximum.
            tbWBR.Value = Math.Max(tbWBR.Minimum, Math.Min(tbWBR.Maximum, (int)Math.Round(pcParams.m_afWhiteBalance[0])));
            tbWBG.Value = Math.Max(tbWBG.Minimum, Math.Min(tbWBG.Maximum, (int)Math.Round(pcParams.m_afWhiteBalance[1])));
            // Gamma is scaled by 10 so the integer track bar keeps one decimal: 2.2 becomes 22,
            // and tbGamma_ValueChanged divides it back.
            tbGamma.Value = Math.Max(tbGamma.Minimum, Math.Min(tbGamma.Maximum, (int)Math.Round(pcParams.m_afGamma[0] * 10)));
            lblGamma.Text = "Gamma " + pcParams.m_afGamma[0].ToString("f1");
            edtExposure.Text = pcParams.m_nExposureUs.ToString();
            edtGain.Text = pcParams.m_fGain.ToString("f1");
            rbTriggerOn.Checked = pcParams.m_bTrigger;
            rbTriggerOff.Checked = !pcParams.m_bTrigger;
            cmbTriggerSource.SelectedIndex = cmbTriggerSource.Items.IndexOf(pcParams.m_strTriggerSource);
            edtDelay.Text = pcParams.m_nTriggerDelayUs.ToString();
            chkFlipH.Checked = pcParams.m_bFlipH;
            chkFlipV.Checked = pcParams.m_bFlipV;
            edtROI.Text = string.Format("x={0},y={1},w={2},h={3}", pcParams.m_pcROI.X, pcParams.m_pcROI.Y, pcParams.m_pcROI.Width, pcParams.m_pcROI.Height);
            m_bIgnoreChange = false;
        }

        private void refreshRectifyButtons()
        {
            // Only one of the two buttons is enabled, depending on whether the Rectify instance
            // for this camera already holds a rectify string.
            bool bHave = Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString;
            btnRectify.Enabled = !bHave;
            btnDelRectify.Enabled = bHave;
        }

        //重启相机, 启动时相机按 Params 重新设置(像素格式, ROI 只能在停止采集时修改)
        private void restartCamera()
        {
            m_pcCamera.stop();
            // No image callback is passed, so the preview depends on timer_Tick pulling frames
            // through fetchImage. The settings are then re-read because the camera applies Params
            // on start.
            m_pcCamera.start(null, 1000);
            refreshCameraSettings();
        }

        //实时显示
        private void timer_Tick(object sender, EventArgs e)
        {
            uint nFrameIndex = 0;
            // A 10 ms timeout keeps the UI thread from blocking. m_pcBmp is passed by ref so the
            // camera can fill or replace the bitmap that the preview shows.
            m_pcCamera.fetchImage(ref m_pcBmp, ref nFrameIndex, 10);
            pbView.Image = m_pcBmp;
        }

        private void cmbPixFmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreChange)
            {
                m_pcCamera.Params.m_strPixFmt = cmbPixFmt.Text;
                restartCamera();
            }
        }

        private void cmbAutoWB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreChange)
            {
                m_pcCamera.Params.m_strWhiteBalanceAuto = cmbAutoWB.Text;
                m_pcCamera.storeParam();
                refreshCameraSettings();
            }
        }

        private void tbWB_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreChange)
            {
                // Sends the two track bar integers directly, without going through Params or
                // storeParam.
                m_pcCamera.SetAutoBalance(tbWBR.Value, tbWBG.Value);
            }
        }

        private void tbGamma_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreChange)
            {
                // The label is read back from Params, so it shows the gamma the camera holds, not
                // the raw track bar value.
                m_pcCamera.SetGamma(tbGamma.Value / 10f);
                lblGamma.Text = "Gamma " + m_pcCamera.Params.m_afGamma[0].ToString("f1");
            }
        }

        private void btnApplyExpoAndGain_Click(object sender, EventArgs e)
        {
            try
            {
                // A failing conversion throws into the catch. If only the gain text is bad, the
                // exposure has already been written to Params but is not stored.
                m_pcCamera.Params.m_nExposureUs = Convert.ToInt32(edtExposure.Text);
                m_pcCamera.Params.m_fGain = Convert.ToSingle(edtGain.Text);
                m_pcCamera.storeParam();
                refreshCameraSettings();
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        private void applyTrigger(object sender, EventArgs e)
        {
            // Switching radio buttons raises CheckedChanged on both of them; skipping the one that
            // became unchecked keeps the store to one per switch.
            if (m_bIgnoreChange || (sender is RadioButton && !((RadioButton)sender).Checked))
            {
                return;
            }
            try
            {
                m_pcCamera.Params.m_bTrigger = rbTriggerOn.Checked;
                m_pcCamera.Params.m_strTriggerSource = cmbTriggerSource.Text;
                // A bad delay text throws here, after trigger mode and source were already written
                // to Params; neither is stored.
                m_pcCamera.Params.m_nTriggerDelayUs = Convert.ToInt32(edtDelay.Text);
                m_pcCamera.storeParam();
                refreshCameraSettings();
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        private void btnSoftTrigger_Click(object sender, EventArgs e)
        {
            if (!m_pcCamera.trigger())
            {
                MessageBox.Show(CameraCaller.LastError);
            }
        }

        private void chkFlip_CheckedChanged(object sender, EventArgs e)
        {
            // Only Params is updated here; nothing is stored or restarted.
            m_pcCamera.Params.m_bFlipH = chkFlipH.Checked;
            m_pcCamera.Params.m_bFlipV = chkFlipV.Checked;
        }

        private void btnROI_Click(object sender, EventArgs e)
        {
            if (m_pcBmp == null)
            {
                return;
            }
            frmROISetting frmROI = new frmROISetting(m_pcBmp);
            frmROI.ROI = m_pcCamera.Params.m_pcROI;
            if (frmROI.ShowDialog() == DialogResult.OK)
            {
                int nWStep = 1, nHStep = 1;
                m_pcCamera.getWHStep(ref nWStep, ref nHStep);
                // Each ROI value is rounded down to a multiple of the camera's step; with a step
                // of 4, X=13 and W=201 become 12 and 200.
                m_pcCamera.Params.m_pcROI = new Rectangle(frmROI.ROI.X / nWStep * nWStep, frmROI.ROI.Y / nHStep * nHStep,
                    frmROI.ROI.Width / nWStep * nWStep, frmROI.ROI.Height / nHStep * nHStep);
                restartCamera();
            }
            frmROI.Dispose();
        }

        private void btnDelROI_Click(object sender, EventArgs e)
        {
            // Resets the ROI to the all-zero rectangle that CameraParams starts with.
            m_pcCamera.Params.m_pcROI = new Rectangle(0, 0, 0, 0);
            restartCamera();
        }

        private void btnRectify_Click(object sender, EventArgs e)
        {
            if (m_pcBmp == null)
            {
                return;
            }
            Rectify.getInstance(string2int(m_pcCamera.ID)).showConfigWindow(m_pcBmp);
            // After the rectify window closes, the camera's rectify flag follows whether a rectify
            // string now exists.
            m_pcCamera.setRectifyFlag(Rectify.getInstance(string2int(m_pcCamera.ID)).HaveRectifyString);
            refreshRectifyButtons();
        }

        private void btnDelRectify_Click(object sender, EventArgs e)
        {
            m_pcCamera.setRectifyFlag(false);
            Rectify.getInstance(string2int(m_pcCamera.ID)).setRectifyString("");
            refreshRectifyButtons();
        }

        private void frmConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer stops first, so no tick can hand the bitmap to the PictureBox after it is
            // disposed; the PictureBox also drops its reference before Dispose.
            timer.Enabled = false;
            pbView.Image = null;
            if (m_pcBmp != null)
            {
                m_pcBmp.Dispose();
            }
        }

        //同 CameraCaller.string2int: 校正实例的编号
        private int string2int(string str)
        {
            int nVal = 0;
            for (int i = 0; i < str.Length; i++)
            {
                // Each character adds (code % 10) times 10^min(i,8). For "123", the codes 49, 50
                // and 51 give 9 + 0×10 + 1×100 = 109.
                nVal += (int)(str[i] % 10 * Math.Pow(10, Math.Min(i, 8)));
            }
            return nVal;
        }
    }
}
