/*
 * Implements the exposure-comparison dialog, which shows a fixed reference image and a live or
 * loaded image side by side, each above its gray histogram, and displays their difference. The
 * reference histogram is computed once in the constructor. Each refresh replaces the live image,
 * recomputes its histogram, updates the difference label and repaints. Refreshes come from the
 * button, or from a timer once automatic mode is selected in Load when a capture callback exists.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CameraAdjustAssistant
{
    internal partial class frmExposureAssistant : Form
    {
        public delegate Bitmap ImgRequester();/*自动取景回调*/
        ImgRequester m_pcImgRequester;
        bool m_bAutoFetch;/*是否自动循环刷新*/
        /// <summary>
        /// Set for the duration of a refresh so that timer ticks arriving mid-update are skipped.
        /// </summary>
        bool m_bUpdating;

        float[] m_afHistogramDst = new float[0];
        float[] m_afHistogramSrc = new float[0];
        public frmExposureAssistant(Bitmap pcDstBmp, ImgRequester pcCB)
        {
            InitializeComponent();
            // Run once here so the splitter starts centred before the first real resize.
            frmExposureAssistant_ResizeEnd(null, null);

            m_pcImgRequester = pcCB;
            pbViewDst.Image = pcDstBmp;
            // An empty array here means the reference is not 8-bit gray; the comparison is then
            // never computed.
            m_afHistogramDst = Environment.Instance.countHisttogram(pcDstBmp);
            if (m_afHistogramDst.Length == 0)
            {
                MessageBox.Show(CameraAdjustAssistant.Environment.LastError);
            }
            if (pcCB != null)
            {
                m_bAutoFetch = true;
            }
        }

        private void frmExposureAssistant_ResizeEnd(object sender, EventArgs e)
        {
            if (splitView.Width > 10)
            {
                // Keeps the two views equal width, e.g. a width of 1046 puts the splitter at 523.
                splitView.SplitterDistance = splitView.Width / 2;
            }
        }
        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void rbAuto_CheckedChanged(object sender, EventArgs e)
        {
            if (rbAuto.Checked)
            {
                timerUpdate.Enabled = true;
                btnUpdate.Visible = false;
            }
            else
            {
                timerUpdate.Enabled = false;
                btnUpdate.Visible = true;
            }
        }
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            m_bUpdating = true;
            try
            {
                if (m_pcImgRequester != null)
                {
                    // The previous image is disposed and replaced by whatever the callback
                    // returns, including null.
                    var pcBmpSrc = m_pcImgRequester();   //先取图: 取图失败时保留原图
                    if (pbViewSrc.Image != null)
                    {
                        pbViewSrc.Image.Dispose();
                    }
                    pbViewSrc.Image = pcBmpSrc;
                }
                else
                {
                    // Without a callback, the dialog forces manual mode, which stops the timer
                    // before the file dialog opens.
                    rbManual.Checked = true;
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        var pcBmpSrc = new Bitmap(openFileDialog.FileName);
                        if (pbViewSrc.Image != null)
                        {
                            pbViewSrc.Image.Dispose();
                        }
                        pbViewSrc.Image = pcBmpSrc;
                    }
                }

                if (pbViewSrc.Image != null)
                {
                    m_afHistogramSrc = Environment.Instance.countHisttogram((Bitmap)pbViewSrc.Image);
                }
                // The difference is computed only when both histograms hold 256 bins, and it is
                // shown with two decimals, e.g. 12.3456 becomes 12.35.
                if(m_afHistogramDst.Length==256 && m_afHistogramSrc.Length==256)
                {
                    lblResemble.Text = Environment.Instance.compareHistogram(m_afHistogramSrc, m_afHistogramDst).ToString("F2");
                }

                pbViewSrc.Invalidate();
                pbHistogramSrc.Invalidate();
            }
            finally
            {
                m_bUpdating = false;
            }
        }
        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            if (!m_bUpdating)
            {
                btnUpdate_Click(null, null);
            }
        }
        private void pbHistogramDst_Paint(object sender, PaintEventArgs e)
        {
            if (m_afHistogramDst.Length != 0)
            {
                for (int i = 0; i < pbHistogramDst.Width; ++i)
                {
                    // Spreads the 256 bins across the box width, e.g. with a width of 510, column
                    // 255 maps to bin 128; the clamp guards the last column against rounding.
                    int nIndex = (int)((float)i / pbHistogramDst.Width * m_afHistogramDst.Length);
                    if (nIndex >= m_afHistogramDst.Length)
                    {
                        nIndex = m_afHistogramDst.Length - 1;
                    }

                    // A bin value of 0 stays on the bottom row and a value of 1 reaches the top
                    // row.
                    float fY = (1 - m_afHistogramDst[nIndex]) * (pbHistogramDst.Height - 1);
                    e.Graphics.DrawLine(Pens.Black, i, pbHistogramDst.Height, i, fY);
                }
            }
        }
        private void pbHistogramSrc_Paint(object sender, PaintEventArgs e)
        {
            if (m_afHistogramSrc.Length != 0)
            {
                for (int i = 0; i < pbHistogramSrc.Width; ++i)
                {
                    int nIndex = (int)((float)i / pbHistogramSrc.Width * m_afHistogramSrc.Length);
                    if (nIndex >= m_afHistogramSrc.Length)
                    {
                        nIndex = m_afHistogramSrc.Length - 1;
                    }

                    float fY = (1 - m_afHistogramSrc[nIndex]) * (pbHistogramSrc.Height - 1);
                    e.Graphics.DrawLine(Pens.Black, i, pbHistogramSrc.Height, i, fY);
                }
            }
        }
        private void frmExposureAssistant_Load(object sender, EventArgs e)
        {
            if (m_bAutoFetch)
            {
                // Setting this fires rbAuto_CheckedChanged, which starts the timer and hides the
                // refresh button.
                rbAuto.Checked = true;
            }
        }
    }
}
