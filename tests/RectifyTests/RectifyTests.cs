/*
 * Xunit tests for the Rectify image-correction class. They drive it with synthetic 8-bit and
 * 24-bit bitmaps: random noise, and dot grids drawn by render through a chosen distortion. They
 * check that doRectify moves pixels as the pairs in a rectify string imply, that the string is
 * persisted per camera ID, and that the QR-dot calibration recovers scale and perspective. They
 * also check error paths and two modal dialogs. The dialogs are scripted by onDialog, which must
 * be registered before the blocking call that opens them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Rectifty;
using Xunit;

namespace RectifyTests
{
    /// <summary>
    /// Xunit builds a new instance for each test and calls Dispose after it, so m_lstIDs holds only
    /// the IDs that test used.
    /// </summary>
    public class RectifyTests : IDisposable
    {
        // 每个测试用各自的相机 ID (Rectify 实例按 ID 缓存矩阵), 结束时删掉其纠正字符串文件
        private static int s_nNextID = 9100;
        private readonly System.Collections.Generic.List<int> m_lstIDs = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Takes the next unused ID and records it so Dispose can delete that ID's rectify string
        /// file.
        /// </summary>
        private Rectify newRectify(out int nID)
        {
            nID = s_nNextID++;
            m_lstIDs.Add(nID);
            return Rectify.getInstance(nID);
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file is absent, so IDs whose test never saved a
            // string are harmless.
            foreach (int nID in m_lstIDs)
                File.Delete(Application.StartupPath + string.Format(@"\RectifyString-{0}.txt", nID));
        }

        // 画点阵: toIdeal 把图像坐标映射到未畸变坐标, 点在 (cx+i*pitch, cy+j*pitch), 4x4 超采样覆盖率
        private static Bitmap render(int nW, int nH, PixelFormat fmt, Func<double, double, PointF> toIdeal, double dPitch, double dCx, double dCy, double dRad)
        {
            // 8-bit bitmaps need a grey palette written back through the Palette property. Without
            // it, byte values would index the default palette rather than grey levels.
            int nBpp = fmt == PixelFormat.Format24bppRgb ? 3 : 1;
            Bitmap bmp = new Bitmap(nW, nH, fmt);
            if (nBpp == 1)
            {
                ColorPalette pal = bmp.Palette;
                for (int i = 0; i < 256; i++)
                    pal.Entries[i] = Color.FromArgb(i, i, i);
                bmp.Palette = pal;
            }
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, nW, nH), ImageLockMode.WriteOnly, fmt);
            // The buffer covers the whole stride, so row padding is written as zero along with the
            // pixels.
            byte[] buf = new byte[data.Stride * nH];
            for (int y = 0; y < nH; y++)
                for (int x = 0; x < nW; x++)
                {
                    int nIn = 0;
                    for (int s = 0; s < 16; s++)
                    {
                        // The 16 subsamples sit at offsets -0.375, -0.125, 0.125 and 0.375 on each
                        // axis, centred on the pixel.
                        PointF p = toIdeal(x - 0.375 + (s % 4) * 0.25, y - 0.375 + (s / 4) * 0.25);
                        // dx and dy are the offset from the nearest lattice point. For example,
                        // with pitch 10 and centre 5, an ideal x of 17 gives 17-5-round(1.2)*10 =
                        // 2.
                        double dx = p.X - dCx - Math.Round((p.X - dCx) / dPitch) * dPitch, dy = p.Y - dCy - Math.Round((p.Y - dCy) / dPitch) * dPitch;
                        nIn += dx * dx + dy * dy < dRad * dRad ? 1 : 0;
                    }
                    for (int k = 0; k < nBpp; k++)
                        buf[y * data.Stride + x * nBpp + k] = (byte)(255 - nIn * 255 / 16);
                }
            Marshal.Copy(buf, 0, data.Scan0, buf.Length);
            bmp.UnlockBits(data);
            return bmp;
        }

        private static byte[] bytes(Bitmap bmp, out int nStride)
        {
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, bmp.PixelFormat);
            byte[] buf = new byte[data.Stride * bmp.Height];
            Marshal.Copy(data.Scan0, buf, 0, buf.Length);
            nStride = data.Stride;
            bmp.UnlockBits(data);
            return buf;
        }

        // 8 位图中 (x,y) 附近 r 窗口内按暗度加权的中心
        private static PointF centroid(Bitmap bmp, double x, double y, int r)
        {
            // Indexes one byte per pixel, so it suits only 8-bit images. The (2r+1)x(2r+1) window
            // must lie inside the image. An all-white window gives a zero weight, and the result
            // is NaN.
            int nStride;
            byte[] buf = bytes(bmp, out nStride);
            double w = 0, sx = 0, sy = 0;
            for (int j = (int)y - r; j <= (int)y + r; j++)
                for (int i = (int)x - r; i <= (int)x + r; i++)
                {
                    double d = 255 - buf[j * nStride + i];
                    w += d; sx += d * i; sy += d * j;
                }
            return new PointF((float)(sx / w), (float)(sy / w));
        }

        // 模态窗口打开后在其上执行 act
        private static void onDialog(string strName, Action<Form> act)
        {
            // Application.Idle is raised by the modal dialog's own message loop, so the handler
            // can find and drive the form while ShowDialog blocks the test.
            EventHandler h = null;
            h = (s, e) =>
            {
                Form frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == strName && f.Visible);
                if (frm == null)
                    return;
                // Unsubscribing before act runs keeps act from running twice when act itself
                // causes more idle events.
                Application.Idle -= h;
                act(frm);
            };
            Application.Idle += h;
        }

        /// <summary>
        /// Searches child controls recursively. A missing name makes the [0] index throw.
        /// </summary>
        private static T ctl<T>(Form frm, string strName) where T : Control
        {
            return (T)frm.Controls.Find(strName, true)[0];
        }

        /// <summary>
        /// Random bytes make any wrong source offset visible. Seed 1 keeps the data repeatable.
        /// </summary>
        [Fact]
        public void DoRectify_ShiftPairsMoveContent_IdentityPairsKeepIt()
        {
            Random rnd = new Random(1);
            foreach (PixelFormat fmt in new[] { PixelFormat.Format8bppIndexed, PixelFormat.Format24bppRgb })
            {
                int nBpp = fmt == PixelFormat.Format24bppRgb ? 3 : 1;
                foreach (int nShift in new[] { 0, 1 })
                {
                    Bitmap bmp = new Bitmap(37, 23, fmt);
                    BitmapData data = bmp.LockBits(new Rectangle(0, 0, 37, 23), ImageLockMode.WriteOnly, fmt);
                    byte[] src = new byte[data.Stride * 23];
                    rnd.NextBytes(src);
                    Marshal.Copy(src, 0, data.Scan0, src.Length);
                    bmp.UnlockBits(data);

                    int nID;
                    Rectify pcRect = newRectify(out nID);
                    // For nShift 1 the ideal point (0,0) plus CenOff (5,5) is paired with the seen
                    // point (8,7), a shift of (3,2). nShift 0 pairs every point with itself.
                    pcRect.setRectifyString(string.Format("<GridSize>10</GridSize><CenOff>5,5</CenOff>(0,0),({0},{1});\r\n (20,0),({2},{1}); (0,10),({0},{3});(20,10),({2},{3})",
                        5 + 3 * nShift, 5 + 2 * nShift, 25 + 3 * nShift, 15 + 2 * nShift));
                    Assert.True(pcRect.doRectify(bmp));
                    int nStride;
                    byte[] dst = bytes(bmp, out nStride);
                    for (int y = 0; y < 23; y++)
                        for (int x = 0; x < 37 * nBpp; x++)
                        {
                            // The 3-pixel horizontal shift is 3*nBpp bytes, so a 24-bit row moves
                            // by 9 bytes.
                            int sx = x + 3 * nShift * nBpp, sy = y + 2 * nShift;
                            // Output (x,y) is expected to take source (x+3,y+2). Positions whose
                            // source falls outside the image are expected to be 0. Only pixel
                            // bytes are compared, not row padding.
                            Assert.Equal(sx < 37 * nBpp && sy < 23 ? src[sy * nStride + sx] : 0, dst[y * nStride + x]);
                        }
                }
            }
        }

        [Fact]
        public void RectifyString_RoundTripsThroughFile_EmptyClears()
        {
            int nID;
            Rectify pcRect = newRectify(out nID);
            // A fresh ID starts with no string because Dispose removed any earlier file for it.
            Assert.False(pcRect.HaveRectifyString);
            string str = "<GridSize>20</GridSize><CenOff>1,2</CenOff>(0,0),(1,2);\r\n(20,0),(21,2)";
            pcRect.setRectifyString(str);
            // Reading through Definer by ID shows that setRectifyString stored the string where it
            // persists per camera ID.
            Assert.Equal(str, Definer.StaticDefine.getRectifyString(nID));
            Assert.True(pcRect.HaveRectifyString);
            Assert.Equal(str, pcRect.getRectifyString());
            // An empty string is the way to clear, and it is stored as empty rather than left as
            // the old value.
            pcRect.setRectifyString("");
            Assert.Equal("", Definer.StaticDefine.getRectifyString(nID));
            Assert.False(pcRect.HaveRectifyString);
        }

        [Fact]
        public void NewRectifyString_ReplacesTheGrid_CleanStopsCorrection()
        {
            // shiftBy(n) pairs ideal x with seen x+n, so output (5,5) should take source (5+n,5).
            Func<int, string> shiftBy = n => string.Format("<GridSize>10</GridSize><CenOff>5,5</CenOff>(0,0),({0},5);(20,0),({1},5);(0,10),({0},15);(20,10),({1},15)", 5 + n, 25 + n);
            // The render uses an identity mapping, so each call yields the same dot grid, and
            // every image has the same stride.
            Func<Bitmap> ramp = () => render(40, 20, PixelFormat.Format8bppIndexed, (x, y) => new PointF((float)x, (float)y), 10, 5, 5, 2);
            int nID, nStride;
            Rectify pcRect = newRectify(out nID);
            byte[] src = bytes(ramp(), out nStride);
            foreach (int nShift in new[] { 0, 3 })
            {
                pcRect.setRectifyString(shiftBy(nShift));
                Bitmap bmp = ramp();
                Assert.True(pcRect.doRectify(bmp));
                // With nShift 3 the output byte at (5,5) must equal the source byte at (8,5). This
                // holds only if the second string replaced the grid built from the first.
                Assert.Equal(src[5 * nStride + 5 + nShift], bytes(bmp, out nStride)[5 * nStride + 5]);
            }
            pcRect.cleanRecifyString();
            Assert.False(pcRect.HaveRectifyString);
            Bitmap bmpClean = ramp();
            Assert.False(pcRect.doRectify(bmpClean));
            // After cleaning, doRectify returns false and leaves every byte of the image as
            // rendered.
            Assert.Equal(src, bytes(bmpClean, out nStride));
        }

        [Fact]
        public void DoRectify_FromTwoThreadsWithTwoSizes_GivesTheOneThreadResult()
        {
            int nID, nStride;
            Rectify pcRect = newRectify(out nID);
            pcRect.setRectifyString("<GridSize>10</GridSize><CenOff>5,5</CenOff>(0,0),(8,7);(20,0),(28,7);(0,10),(8,17);(20,10),(28,17)");
            Bitmap[] abmpSrc = new Bitmap[2];
            byte[][] aauchRef = new byte[2][];
            for (int i = 0; i < 2; i++)
            {
                // Widths 600 and 601 give different strides (600 and 604 for 8 bits per pixel), so
                // the two threads ask for different sizes.
                abmpSrc[i] = render(600 + i, 400, PixelFormat.Format8bppIndexed, (x, y) => new PointF((float)x, (float)y), 10, 5, 5, 2);
                Bitmap bmp = (Bitmap)abmpSrc[i].Clone();
                Assert.True(pcRect.doRectify(bmp));
                aauchRef[i] = bytes(bmp, out nStride);
            }
            // 两个线程交替尺寸: 矩阵在另一线程校正时被重建
            bool[] abSame = { true, true };
            System.Threading.Thread[] apcThreads = new System.Threading.Thread[2];
            for (int i = 0; i < 2; i++)
            {
                int n = i;
                // Each thread gets its own source clone, made before it starts, and clones again
                // for each pass. No Bitmap is touched by two threads.
                Bitmap bmpSrc = (Bitmap)abmpSrc[n].Clone();
                apcThreads[n] = new System.Threading.Thread(() =>
                {
                    for (int k = 0; k < 20; k++)
                    {
                        Bitmap bmp = (Bitmap)bmpSrc.Clone();
                        int nStrideT;
                        // Each thread writes only its own slot of abSame. A false return or any
                        // differing byte clears it.
                        abSame[n] &= pcRect.doRectify(bmp) && bytes(bmp, out nStrideT).SequenceEqual(aauchRef[n]);
                    }
                });
                apcThreads[n].Start();
            }
            foreach (System.Threading.Thread t in apcThreads)
                t.Join();
            Assert.Equal(new[] { true, true }, abSame);
        }

        [Fact]
        public void ConfigWindow_FindsDotsAtCentres_AndItsStringStraightensTheGrid()
        {
            // 径向畸变: seen = c + d*(1+k|d|^2), c = (100,100), 点距 20
            const double k = 5e-6;
            // Inverts seen = c + d*(1+k|d|^2) by fixed-point iteration. Twenty rounds settle
            // because k|d|^2 stays small inside the 201-pixel image.
            Func<double, double, PointF> toIdeal = (x, y) =>
            {
                double dx = x - 100, dy = y - 100, ux = dx, uy = dy;
                for (int i = 0; i < 20; i++)
                {
                    double f = 1 + k * (ux * ux + uy * uy);
                    ux = dx / f; uy = dy / f;
                }
                return new PointF((float)(100 + ux), (float)(100 + uy));
            };
            // The 24-bit render checks that the dialog gets a colour image. The 8-bit render
            // further down is the one that gets corrected.
            Bitmap bmpColor = render(201, 201, PixelFormat.Format24bppRgb, toIdeal, 20, 100, 100, 3.5);
            int nID;
            Rectify pcRect = newRectify(out nID);
            bool bShownGrey = false;
            onDialog("frmRectiry", frm =>
            {
                Bitmap bmpShown = (Bitmap)ctl<PictureBox>(frm, "pbView").Image;
                // The dialog is expected to show a grey image even though a colour bitmap was
                // passed in.
                bShownGrey = Enumerable.Range(0, 201 * 201).Select(n => bmpShown.GetPixel(n % 201, n / 201)).All(c => c.R == c.G && c.G == c.B);
                ctl<NumericUpDown>(frm, "nudPointWidth").Value = 7;
                ctl<NumericUpDown>(frm, "nudGridSize").Value = 20;
                ctl<Button>(frm, "btnFind").PerformClick();
                ctl<Button>(frm, "btnOK").PerformClick();
            });
            pcRect.showConfigWindow(bmpColor);
            Assert.True(bShownGrey);

            string str = pcRect.getRectifyString();
            // The grid size typed in the dialog and the dot at the image centre are expected at
            // the head of the string.
            Assert.StartsWith("<GridSize>20</GridSize><CenOff>100,100</CenOff>", str);
            // Each match is one pair: integer ideal offsets, then decimal seen coordinates. The
            // seen coordinates are parsed with the invariant culture, so "." is the separator.
            MatchCollection mc = Regex.Matches(str, @"\((-?\d+),(-?\d+)\),\(([\d.]+),([\d.]+)\)");
            Assert.True(mc.Count >= 64, str);
            foreach (Match m in mc)
            {
                // Checks each seen point against the forward model. For ideal offset (60,60), f =
                // 1+5e-6*7200 = 1.036, so the seen x is 100+62.16 = 162.16.
                double dx = int.Parse(m.Groups[1].Value), dy = int.Parse(m.Groups[2].Value), f = 1 + k * (dx * dx + dy * dy);
                Assert.InRange(double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture) - (100 + dx * f), -0.1, 0.1);
                Assert.InRange(double.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture) - (100 + dy * f), -0.1, 0.1);
            }

            Bitmap bmp = render(201, 201, PixelFormat.Format8bppIndexed, toIdeal, 20, 100, 100, 3.5);
            // The dot at ideal (160,160) is drawn near 162.16, which proves the image really is
            // distorted before correction.
            Assert.True(centroid(bmp, 160, 160, 7).X > 161);
            Assert.True(pcRect.doRectify(bmp));
            // Dots up to three pitches from the centre must land on the ideal lattice within 0.2
            // pixel.
            for (int j = -3; j <= 3; j++)
                for (int i = -3; i <= 3; i++)
                {
                    PointF pt = centroid(bmp, 100 + 20 * i, 100 + 20 * j, 7);
                    Assert.InRange(pt.X - (100 + 20 * i), -0.2, 0.2);
                    Assert.InRange(pt.Y - (100 + 20 * j), -0.2, 0.2);
                }
        }

        [Fact]
        public void QRDotBoard_CalibratesAndStraightensPerspective()
        {
            // 点距 16 像素, 板上 2mm => 8 像素/mm
            Bitmap bmp = render(240, 200, PixelFormat.Format8bppIndexed, (x, y) => new PointF((float)x, (float)y), 16, 120, 100, 4);
            string str;
            // At 16 pixels per 2 mm pitch the expected resolution is 8 pixels per mm.
            Assert.True(Rectify.getCalibrationStringOfQRDot(bmp, out str, 2));
            Assert.InRange(Rectify.getResolution(str), 7.99, 8.01);
            RectangleF rc = Rectify.getPhysicalViewRange(str);
            // The image centre dot is the board origin. x runs from -120/8 = -15 mm, and board y
            // runs upward, so the top row is at +100/8 = 12.5 mm.
            Assert.InRange(rc.Left, -120 / 8f - 0.02, -120 / 8f + 0.02);
            Assert.InRange(rc.Bottom, 100 / 8f - 0.02, 100 / 8f + 0.02);
            Assert.InRange(rc.Width, 239 / 8f - 0.02, 239 / 8f + 0.02);
            Assert.InRange(rc.Height, 199 / 8f - 0.02, 199 / 8f + 0.02);

            // 透视畸变的板: 图像坐标 -> 板图坐标的单应
            Func<double, double, PointF> toIdeal = (x, y) =>
            {
                // The denominator makes this a projective map. For example, image (0,0) maps to
                // board-image (-8,-6).
                double w = 1 + 0.0008 * x + 0.0004 * y;
                return new PointF((float)((1.05 * x + 0.05 * y - 8) / w), (float)((0.03 * x + 1.1 * y - 6) / w));
            };
            Bitmap bmpWarp = render(240, 200, PixelFormat.Format8bppIndexed, toIdeal, 16, 120, 100, 4);
            Assert.True(Rectify.getCalibrationStringOfQRDot(bmpWarp, out str, 2));
            double dRes = Rectify.getResolution(str);
            rc = Rectify.getPhysicalViewRange(str);
            Assert.True(Rectify.RectifyWithQRDotBoard(bmpWarp, str));
            // 板上 (2i,-2j)mm 的点应在输出 ((2i-cx)*r+(W-1)/2, (cy+2j)*r+(H-1)/2)
            double dCx = rc.X + rc.Width / 2, dCy = rc.Y + rc.Height / 2;
            for (int j = -2; j <= 2; j++)
                for (int i = -3; i <= 3; i++)
                {
                    // 119.5 and 99.5 are the centre of the 240x200 output. For the unwarped range
                    // above, dCx = -15+29.875/2 = -0.0625, so i=0 gives u = 0.0625*8+119.5 = 120.
                    double u = (2 * i - dCx) * dRes + 119.5, v = (dCy + 2 * j) * dRes + 99.5;
                    // A radius of 0.9 pitch-millimetres in pixels (7 at 8 px/mm) takes in one dot
                    // and stays short of its neighbours.
                    PointF pt = centroid(bmpWarp, u, v, (int)(dRes * 0.9));
                    Assert.InRange(pt.X - u, -0.3, 0.3);
                    Assert.InRange(pt.Y - v, -0.3, 0.3);
                }
        }

        [Fact]
        public void ErrorPaths_ReturnFalseWithLastError()
        {
            int nID;
            Rectify pcRect = newRectify(out nID);
            // An identity string that is well formed on its own. The 32-bit ARGB format is what
            // must be refused.
            pcRect.setRectifyString("(0,0),(0,0);(10,0),(10,0);(0,10),(0,10);(10,10),(10,10)");
            Assert.False(pcRect.doRectify(new Bitmap(8, 8, PixelFormat.Format32bppArgb)));
            Assert.NotEmpty(pcRect.LastError);

            pcRect = newRectify(out nID);
            // LastError is cleared first, so NotEmpty shows this call set it.
            pcRect.LastError = null;
            Assert.False(pcRect.doRectify(new Bitmap(8, 8, PixelFormat.Format8bppIndexed)));
            Assert.NotEmpty(pcRect.LastError);

            // One string breaks off mid-pair. The other has four points all on the line y = 0.
            foreach (string strBad in new[] { "(0,0),(1,1);(10,0),(x", "(0,0),(0,0);(10,0),(10,0);(20,0),(20,0);(30,0),(30,0)" })
            {
                pcRect = newRectify(out nID);
                pcRect.setRectifyString(strBad);
                pcRect.LastError = null;
                Assert.False(pcRect.doRectify(new Bitmap(8, 8, PixelFormat.Format8bppIndexed)));
                Assert.NotEmpty(pcRect.LastError);
            }

            string str;
            // A blank image holds no dots, so calibration fails.
            Assert.False(Rectify.getCalibrationStringOfQRDot(new Bitmap(40, 40, PixelFormat.Format24bppRgb), out str, 2));
        }

        [Fact]
        public void ROISetting_ReturnsTypedRectangleOnOK()
        {
            frmROISetting frm = new frmROISetting(new Bitmap(64, 48, PixelFormat.Format24bppRgb));
            // ROI is set before the dialog opens, so the fields are loaded from it.
            frm.ROI = new Rectangle(1, 2, 3, 4);
            onDialog("frmROISetting", f =>
            {
                // The height field shows the preset ROI height of 4.
                Assert.Equal(4, ctl<NumericUpDown>(f, "nudHeight").Value);
                ctl<NumericUpDown>(f, "nudX").Value = 10;
                ctl<NumericUpDown>(f, "nudWidth").Value = 30;
                ctl<Button>(f, "btnOK").PerformClick();
            });
            Assert.Equal(DialogResult.OK, frm.ShowDialog());
            // The edited X and Width come back, and Y and Height keep their preset values.
            Assert.Equal(new Rectangle(10, 2, 30, 4), frm.ROI);
        }
    }
}
