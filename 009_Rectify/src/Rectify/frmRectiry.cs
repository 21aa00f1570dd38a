/*
 * Finds the small dots of a dot-grid image, links them into an integer grid around the dot nearest
 * the image centre, and turns that grid into the rectify string the dialog hands back. The Find
 * button runs RectifyArithm.getSmallPoints with the point width and threshold, then
 * buildRectifyString with the grid spacing. The found dots stay in m_aptPoints so that
 * pbView_Paint can circle them. RectifyString and the OK button's enabled state change only in
 * that click handler, so OK can only be used after a Find that produced a grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Rectifty
{
    /// <summary>
    /// 畸变校正设置窗口: 查找点阵小点, 按邻点排成网格, 生成校正字符串
    /// </summary>
    public partial class frmRectiry : Form
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pcGray">8位灰度点阵图</param>
        public frmRectiry(Bitmap pcGray)
        {
            InitializeComponent();
            m_pcGray = pcGray;
            pbView.Image = pcGray;
        }

        /// <summary>
        /// 生成的校正字符串
        /// </summary>
        public string RectifyString { get; private set; } = "";

        private Bitmap m_pcGray;
        private PointF[] m_aptPoints = new PointF[0];

        private void btnFind_Click(object sender, EventArgs e)
        {
            m_aptPoints = RectifyArithm.getSmallPoints(m_pcGray, (int)nudPointWidth.Value, (int)nudThreshold.Value);
            RectifyString = buildRectifyString(m_aptPoints, (int)nudGridSize.Value);
            // An empty string means no grid could be built, so OK stays disabled and the caller
            // cannot accept a failed result.
            btnOK.Enabled = RectifyString.Length > 0;
            lblInfo.Text = string.Format("小点: {0}", m_aptPoints.Length) + (RectifyString.Length > 0 ? "" : ", 无法排成网格");
            pbView.Invalidate();
        }

        /// <summary>
        /// 以最靠近图像中心的小点为原点, 按邻点把小点排成网格(i,j), 生成理想位置(i*间距,j*间距)与实测位置的对应串
        /// </summary>
        private string buildRectifyString(PointF[] aptPoints, int nGridSize)
        {
            int nCount = aptPoints.Length;
            // A grid needs at least the origin plus neighbours in two directions, so fewer than 4
            // dots cannot give a usable result.
            if (nCount < 4)
                return "";
            PointF ptCen = new PointF(m_pcGray.Width / 2f, m_pcGray.Height / 2f);
            int nOrg = 0;
            for (int i = 1; i < nCount; i++)
            {
                if (dist(aptPoints[i], ptCen) < dist(aptPoints[nOrg], ptCen))
                    nOrg = i;
            }
            //原点的最近邻距离, 1.25倍以内的邻点(不含对角)中取最靠右者为i方向, 最靠下者为j方向
            float fNear = float.MaxValue;
            for (int i = 0; i < nCount; i++)
            {
                if (i != nOrg)
                    fNear = Math.Min(fNear, dist(aptPoints[i], aptPoints[nOrg]));
            }
            // Both vectors start at zero, so only neighbours with a positive X offset can become
            // ptA and only those with a positive Y offset can become ptB. For example, with
            // neighbours at offsets (20,0), (0,20) and (-20,0), the result is ptA=(20,0) and
            // ptB=(0,20). A diagonal at 28.3 lies beyond 1.25*20=25 and is skipped.
            PointF ptA = PointF.Empty, ptB = PointF.Empty;
            for (int i = 0; i < nCount; i++)
            {
                if (i == nOrg || dist(aptPoints[i], aptPoints[nOrg]) > fNear * 1.25f)
                    continue;
                PointF ptD = new PointF(aptPoints[i].X - aptPoints[nOrg].X, aptPoints[i].Y - aptPoints[nOrg].Y);
                if (ptD.X > ptA.X)
                    ptA = ptD;
                if (ptD.Y > ptB.Y)
                    ptB = ptD;
            }
            // Rejects the case with no right or no lower neighbour, and the case where one
            // neighbour was both the rightmost and the lowest, because then i and j would not be
            // independent.
            if (ptA.X <= 0 || ptB.Y <= 0 || ptA == ptB)
                return "";

            // A dot must lie within 30% of the neighbour spacing of its predicted place, for
            // example 6 px when the spacing is 20 px.
            float fTol = fNear * 0.3f;
            Dictionary<int, Point> mapIndex = new Dictionary<int, Point>();
            HashSet<Point> setUsed = new HashSet<Point>();
            Queue<int> quePoints = new Queue<int>();
            mapIndex[nOrg] = Point.Empty;
            setUsed.Add(Point.Empty);
            quePoints.Enqueue(nOrg);
            // Pairs of (di,dj) give the four grid steps: right, left, down and up.
            int[] anDir = { 1, 0, -1, 0, 0, 1, 0, -1 };
            while (quePoints.Count > 0)
            {
                int nCur = quePoints.Dequeue();
                for (int d = 0; d < 4; d++)
                {
                    Point ptIJ = new Point(mapIndex[nCur].X + anDir[2 * d], mapIndex[nCur].Y + anDir[2 * d + 1]);
                    // Each grid cell takes at most one dot. A cell already filled from another
                    // direction is not searched again.
                    if (setUsed.Contains(ptIJ))
                        continue;
                    // The prediction starts from the current dot's measured position rather than
                    // from the origin, so distortion only has to be small from one neighbour to
                    // the next. With the current dot at (100,100) and ptA=(20,0), the rightward
                    // prediction is (120,100).
                    PointF ptPred = new PointF(aptPoints[nCur].X + anDir[2 * d] * ptA.X + anDir[2 * d + 1] * ptB.X,
                        aptPoints[nCur].Y + anDir[2 * d] * ptA.Y + anDir[2 * d + 1] * ptB.Y);
                    for (int i = 0; i < nCount; i++)
                    {
                        // The first unassigned dot within tolerance takes the cell. Dots that
                        // never lie near a prediction stay out of the grid.
                        if (!mapIndex.ContainsKey(i) && dist(aptPoints[i], ptPred) < fTol)
                        {
                            mapIndex[i] = ptIJ;
                            setUsed.Add(ptIJ);
                            quePoints.Enqueue(i);
                            break;
                        }
                    }
                }
            }
            if (mapIndex.Count < 4)
                return "";

            // The origin dot's measured position, rounded, is written as the centre offset.
            int nOffX = (int)Math.Round(aptPoints[nOrg].X), nOffY = (int)Math.Round(aptPoints[nOrg].Y);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<GridSize>{0}</GridSize><CenOff>{1},{2}</CenOff>", nGridSize, nOffX, nOffY);
            bool bFirst = true;
            foreach (KeyValuePair<int, Point> kv in mapIndex)
            {
                if (!bFirst)
                    sb.Append(";\r\n");
                bFirst = false;
                // With a spacing of 20, cell (1,-2) gives ideal (20,-40), followed by the measured
                // position with up to three decimals. InvariantCulture keeps '.' as the decimal
                // separator on every locale.
                sb.AppendFormat(CultureInfo.InvariantCulture, "({0},{1}),({2:0.###},{3:0.###})",
                    kv.Value.X * nGridSize, kv.Value.Y * nGridSize, aptPoints[kv.Key].X, aptPoints[kv.Key].Y);
            }
            return sb.ToString();
        }

        private static float dist(PointF pt1, PointF pt2)
        {
            return (float)Math.Sqrt((pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
        }

        private void pbView_Paint(object sender, PaintEventArgs e)
        {
            // pbView sits at (0,0) and takes the image's size, so image coordinates can be drawn
            // directly. Each dot gets an 8 px circle centred on it.
            foreach (PointF pt in m_aptPoints)
            {
                e.Graphics.DrawEllipse(Pens.Red, pt.X - 4, pt.Y - 4, 8, 8);
            }
        }
    }
}
