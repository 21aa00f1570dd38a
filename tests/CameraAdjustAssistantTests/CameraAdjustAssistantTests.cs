/*
 * Tests the image metrics of the CameraAdjustAssistant.Environment singleton: clarity, deviation,
 * histogram, histogram comparison and gray conversion. The exposure and focus assistant windows
 * are driven by a WinForms timer. gray() builds 8-bit indexed test bitmaps from a pixel function,
 * and checkerboard() supplies a sharp pattern. afterFirstFetch() waits until the window has
 * fetched an image, inspects it, then closes it so the blocking show call returns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;
using Assistant = CameraAdjustAssistant.Environment;

namespace CameraAdjustAssistantTests
{
    public class CameraAdjustAssistantTests
    {
        //8位灰度图, 像素值由 fn(x, y) 给出
        static Bitmap gray(int nWidth, int nHeight, Func<int, int, int> fn)
        {
            Bitmap pcBmp = new Bitmap(nWidth, nHeight, PixelFormat.Format8bppIndexed);
            BitmapData pcData = pcBmp.LockBits(new Rectangle(0, 0, nWidth, nHeight), ImageLockMode.WriteOnly, pcBmp.PixelFormat);
            // The buffer covers Stride × height; padding bytes past nWidth stay 0.
            byte[] auch = new byte[pcData.Stride * nHeight];
            for (int y = 0; y < nHeight; ++y)
            {
                for (int x = 0; x < nWidth; ++x)
                {
                    auch[y * pcData.Stride + x] = (byte)fn(x, y);
                }
            }
            Marshal.Copy(auch, 0, pcData.Scan0, auch.Length);
            pcBmp.UnlockBits(pcData);
            return pcBmp;
        }

        static int checkerboard(int x, int y)
        {
            // Cells are 4×4, alternating 0 and 200; for example (5,2) → (1+0)%2 = 1 → 200, and
            // (4,4) → 2%2 = 0 → 0.
            return (x / 4 + y / 4) % 2 * 200;
        }

        [Fact]
        public void ClarityIsHigherForSharpThanBlurred()
        {
            //模糊: 5x5 均值
            Func<int, int, int> fnBlur = (x, y) =>
            {
                int nSum = 0;
                for (int j = -2; j <= 2; ++j)
                {
                    for (int i = -2; i <= 2; ++i)
                    {
                        // The +2 shift keeps every argument non-negative, so integer division does
                        // not distort the pattern; the window spans x..x+4.
                        nSum += checkerboard(x + i + 2, y + j + 2);
                    }
                }
                return nSum / 25;
            };
            foreach (int nZoomOut in new[] { 0, 1 })
            {
                float fSharp = Assistant.Instance.getClarity(gray(61, 40, checkerboard), nZoomOut);
                float fBlur = Assistant.Instance.getClarity(gray(61, 40, fnBlur), nZoomOut);
                // Clarity must stay positive for the blur and be more than twice as high for the
                // sharp pattern, at both zoom values.
                Assert.True(fBlur > 0 && fSharp > 2 * fBlur, fSharp + " " + fBlur);
            }
            // A uniform image has no edges, so its clarity is exactly 0.
            Assert.Equal(0, Assistant.Instance.getClarity(gray(61, 40, (x, y) => 90), 1));
        }

        [Fact]
        public void DeviationAndHistogramOfKnownImages()
        {
            //宽 5: 行有填充字节, 不应计入
            Assert.Equal(100, Assistant.Instance.countDeviation(gray(5, 4, (x, y) => y < 2 ? 0 : 200)), 2);
            // Each row is 10,10,10,20,30, giving counts 6, 2 and 2; the asserts expect 1, 1/3 and
            // 1/3, which is each count divided by the largest count, 6.
            float[] af = Assistant.Instance.countHisttogram(gray(5, 2, (x, y) => x < 3 ? 10 : x == 3 ? 20 : 30));
            Assert.Equal(256, af.Length);
            Assert.Equal(1f, af[10]);
            Assert.Equal(1f / 3, af[20], 4);
            Assert.Equal(1f / 3, af[30], 4);
            Assert.Equal(0f, af[0]);
        }

        [Fact]
        public void CompareHistogramIsZeroForSameAndGrowsWithDifference()
        {
            float[] afA = Assistant.Instance.countHisttogram(gray(8, 8, checkerboard));
            float[] afB = Assistant.Instance.countHisttogram(gray(8, 8, (x, y) => x < 4 ? 0 : 100));
            float[] afC = Assistant.Instance.countHisttogram(gray(8, 8, (x, y) => 50));
            Assert.Equal(0, Assistant.Instance.compareHistogram(afA, afA), 3);
            // A and B share only the 0 peak, one of two equal peaks, giving 50; A and C share
            // nothing, giving 100.
            Assert.Equal(50, Assistant.Instance.compareHistogram(afA, afB), 3);
            Assert.Equal(100, Assistant.Instance.compareHistogram(afA, afC), 3);
        }

        [Fact]
        public void DIB2GrayConvertsColoursAndRefusesGray()
        {
            Color[] ac = { Color.Red, Color.Lime, Color.Blue, Color.White, Color.Black, Color.FromArgb(128, 128, 128) };
            // These match the weights 0.299/0.587/0.114: for example, red 255 × 0.299 ≈ 76.
            byte[] auchExpected = { 76, 150, 29, 255, 0, 128 };
            Bitmap pcBmp = new Bitmap(3, 2, PixelFormat.Format24bppRgb);
            for (int i = 0; i < 6; ++i)
            {
                pcBmp.SetPixel(i % 3, i / 3, ac[i]);
            }
            Bitmap pcGray = Assistant.Instance.DIB2Gray(pcBmp);
            Assert.Equal(PixelFormat.Format8bppIndexed, pcGray.PixelFormat);
            for (int i = 0; i < 6; ++i)
            {
                // Reads R through the palette, so each palette entry must map the gray value to
                // itself.
                Assert.Equal(auchExpected[i], pcGray.GetPixel(i % 3, i / 3).R);
            }

            // An image that is already 8-bit gives null instead of a conversion.
            Assert.Null(Assistant.Instance.DIB2Gray(pcGray));
            // Clears LastError so the next assert proves getClarity set it.
            Assistant.LastError = "";
            // A 24-bit input makes getClarity return -1.
            Assert.Equal(-1, Assistant.Instance.getClarity(pcBmp, 0));
            Assert.NotEqual("", Assistant.LastError);
        }

        //助手窗口取到图像后执行 fnAct, 再关闭窗口
        static Timer afterFirstFetch(Func<bool> fnFetched, Action<Form> fnAct)
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // Acts only on the first open form, then returns.
                foreach (Form frm in Application.OpenForms)
                {
                    if (!fnFetched())
                    {
                        return;
                    }
                    timer.Stop();
                    fnAct(frm);
                    // Closing the form ends the blocking show call in the test.
                    frm.Close();
                    return;
                }
            };
            return timer;
        }

        [Fact]
        public void AssistantsShowRequestedImages()
        {
            int nCalls = 0;
            string strText = null;
            // Reads lblMax from the focus window and lblResemble from the exposure window.
            var timer = afterFirstFetch(() => nCalls > 0, frm => strText = frm.Controls.Find(frm.Name == "frmFocus" ? "lblMax" : "lblResemble", true)[0].Text);

            //曝光: 参考图与取到的图相同 -> 差异度 0
            timer.Start();
            Assistant.Instance.showExposureAssistant(gray(64, 48, checkerboard), () => { ++nCalls; return gray(64, 48, checkerboard); });
            Assert.Equal("0.00", strText);

            //调焦: 24位图转灰度后计算清晰度
            nCalls = 0;
            timer.Start();
            // Converted to 24 bpp so the focus assistant must convert it to gray itself.
            Assistant.Instance.showFocusAssistant(() => { ++nCalls; return gray(64, 48, checkerboard).Clone(new Rectangle(0, 0, 64, 48), PixelFormat.Format24bppRgb); });
            Assert.True(float.Parse(strText) > 0, strText);
        }

        [Fact]
        public void ExposureAssistantKeepsItsImageWhenAFetchThrows()
        {
            int nCalls = 0;
            string strSeen = null;
            var timer = afterFirstFetch(() => nCalls > 0, frm =>
            {
                ((RadioButton)frm.Controls.Find("rbManual", true)[0]).Checked = true;
                //手动刷新, 这次取图抛出异常
                Assert.Throws<InvalidOperationException>(() => ((Button)frm.Controls.Find("btnUpdate", true)[0]).PerformClick());
                // Any exception, such as a missing image, is turned into strSeen so the final
                // assert reports it.
                try
                {
                    strSeen = ((PictureBox)frm.Controls.Find("pbViewSrc", true)[0]).Image.Width.ToString();
                }
                catch (Exception ee)
                {
                    strSeen = ee.Message;
                }
            });

            timer.Start();
            Assistant.Instance.showExposureAssistant(gray(64, 48, checkerboard), () =>
            {
                if (++nCalls == 2)
                {
                    throw new InvalidOperationException("相机暂不可用");
                }
                return gray(64, 48, checkerboard);
            });
            // One fetch when the window opens and one, the failing one, from the manual update.
            Assert.Equal(2, nCalls);
            // The image from the first fetch (64 wide) is still shown after the failed fetch.
            Assert.Equal("64", strSeen);
        }
    }
}
