/*
 * Shows an image and its clarity score, along with the highest score seen so far. When a capture
 * callback is supplied, a timer pulls a new frame through it on each tick and the Open button is
 * hidden; without one, the user loads BMP files by hand. Both paths go through updateImage, which
 * converts 24-bit images to gray before scoring.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace CameraAdjustAssistant
{
    internal partial class frmFocus : Form
    {
        public delegate Bitmap ImgRequester();/*自动取景回调*/
        ImgRequester m_pcImgRequester;
        /// <summary>
        /// Set for the duration of a tick, so a tick that arrives while a frame is still being
        /// handled is skipped.
        /// </summary>
        bool m_bUpdating;
        /// <summary>
        /// Starts at 0 and is never reset while the form is open.
        /// </summary>
        float m_fMaxClarity;/*目前为止最高的清晰度*/

        public frmFocus(ImgRequester pcCB)
        {
            InitializeComponent();

            m_pcImgRequester = pcCB;
            if (pcCB != null)
            {
                btnOpen.Visible = false;
                timerUpdate.Enabled = true;
            }
        }

        /*显示图像并计算其清晰度*/
        private void updateImage(Bitmap pcBmp)
        {
            // The picture box owns the displayed bitmap, so the old one is disposed before it is
            // replaced.
            if (pbView.Image != null)
            {
                pbView.Image.Dispose();
            }
            pbView.Image = pcBmp;
            if (pcBmp == null)
            {
                return;
            }

            var pcGray = pcBmp;
            if (pcBmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                pcGray = Environment.Instance.DIB2Gray(pcBmp);
            }
            float fClarity = Environment.Instance.getClarity(pcGray, 1);
            // Only a separate gray copy is disposed; the original bitmap stays in use by the
            // picture box.
            if (pcGray != pcBmp)
            {
                pcGray.Dispose();
            }
            // A negative score is treated as an error, and the label shows the error text instead
            // of a number.
            if (fClarity < 0)
            {
                lblClarity.Text = Environment.LastError;
                return;
            }
            m_fMaxClarity = Math.Max(m_fMaxClarity, fClarity);
            lblClarity.Text = fClarity.ToString("F2");
            lblMax.Text = m_fMaxClarity.ToString("F2");
        }
        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            if (!m_bUpdating)
            {
                m_bUpdating = true;
                try
                {
                    updateImage(m_pcImgRequester());
                }
                finally
                {
                    m_bUpdating = false;
                }
            }
        }
        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                updateImage(new Bitmap(openFileDialog.FileName));
            }
        }
        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
