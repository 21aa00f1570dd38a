/*
 * Lets the user set a rectangle on a copy of an image, either by dragging with the left button or
 * by typing four numbers. Both routes store into m_rcROI, which the paint handler outlines in red.
 * A flag stops the boxes' change events from overwriting the rectangle while the ROI setter fills
 * them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Rectifty
{
    /// <summary>
    /// ROI设置窗口: 在图像上拖出矩形或直接输入X,Y,宽,高
    /// </summary>
    public partial class frmROISetting : Form
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pcBmp">显示的图像</param>
        public frmROISetting(Bitmap pcBmp)
        {
            InitializeComponent();
            //显示32位副本: Mono(libgdiplus)下PictureBox不显示24位图
            pbView.Image = new Bitmap(pcBmp);
        }

        /// <summary>
        /// 感兴趣区域(像素)
        /// </summary>
        public Rectangle ROI
        {
            get
            {
                return m_rcROI;
            }
            set
            {
                // Without this flag, each box assignment would fire nudROI_ValueChanged and
                // rebuild the rectangle from boxes not yet all updated.
                m_bUpdating = true;
                // The boxes show values clamped to 0..65535, so X = -5 shows 0 while the stored
                // rectangle keeps -5.
                nudX.Value = Math.Min(Math.Max(value.X, 0), 65535);
                nudY.Value = Math.Min(Math.Max(value.Y, 0), 65535);
                nudWidth.Value = Math.Min(Math.Max(value.Width, 0), 65535);
                nudHeight.Value = Math.Min(Math.Max(value.Height, 0), 65535);
                m_bUpdating = false;
                m_rcROI = value;
                pbView.Invalidate();
            }
        }

        private Rectangle m_rcROI = Rectangle.Empty;
        private Point m_ptDown;
        private bool m_bUpdating = false;

        private void nudROI_ValueChanged(object sender, EventArgs e)
        {
            if (m_bUpdating)
                return;
            m_rcROI = new Rectangle((int)nudX.Value, (int)nudY.Value, (int)nudWidth.Value, (int)nudHeight.Value);
            pbView.Invalidate();
        }

        private void pbView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                m_ptDown = e.Location;
        }

        private void pbView_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // The corners are ordered, so any drag direction works; for example, a press at
            // (50,40) and a pointer at (10,60) give X 10, Y 40, width 40, height 20.
            int nX = Math.Max(0, Math.Min(e.X, pbView.Width));
            int nY = Math.Max(0, Math.Min(e.Y, pbView.Height));
            ROI = Rectangle.FromLTRB(Math.Min(nX, m_ptDown.X), Math.Min(nY, m_ptDown.Y), Math.Max(nX, m_ptDown.X), Math.Max(nY, m_ptDown.Y));
        }

        private void pbView_Paint(object sender, PaintEventArgs e)
        {
            // A rectangle with no width or height is not drawn.
            if (m_rcROI.Width > 0 && m_rcROI.Height > 0)
            {
                using (Pen pen = new Pen(Color.Red, 2))
                {
                    e.Graphics.DrawRectangle(pen, m_rcROI);
                }
            }
        }
    }
}
