/*
 * Tests a camera caller against two simulated cameras: enumeration and network info, conversion of
 * each pixel format into a Bitmap, software trigger, settings that survive save and re-init, error
 * messages, and the config window. Each test points the static SettingBasePath at a fresh temp
 * folder, so settings saved by one test are not read by another. Camera opens a camera by its
 * position in getCameraIDs and applies a CameraParams as a setting string. Grab wraps one start,
 * fetch, stop cycle. The window tests use a Forms timer that ticks while showConfigWindow pumps
 * messages; it finds the form named frmConfig, acts on its controls and closes it, which lets
 * showConfigWindow return.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DorneTor;
using Xunit;

namespace DorneTorTests
{
    public class DorneTorTests
    {
        public DorneTorTests()
        {
            // SettingBasePath is static and shared by every CameraCaller. xUnit builds a new
            // instance per test, so each test gets a new folder name; the folder itself is not
            // created or deleted here.
            CameraCaller.SettingBasePath = Path.Combine(Path.GetTempPath(), "DorneTorTests" + Guid.NewGuid().ToString("N"));
        }

        static CameraCaller Camera(int nPos, CameraParams pcParams = null)
        {
            // The position indexes the ID list, and the caller is then looked up by that ID.
            CameraCaller pcCam = CameraCaller.getInstanceByID(CameraCaller.getCameraIDs()[nPos]);
            Assert.True(pcCam.init(), CameraCaller.LastError);
            if (pcParams != null)
            {
                // The setting string is applied after init, so it is the setting in effect for the
                // next start.
                pcCam.setSetting(pcParams.toString());
            }
            return pcCam;
        }

        static Bitmap Grab(CameraCaller pcCam)
        {
            Bitmap pcBmp = null;
            uint nIndex = 0;
            Assert.True(pcCam.start(), CameraCaller.LastError);
            // This uses a 3000 ms timeout. The camera is stopped again before the bitmap is
            // returned, so each Grab is one full start and stop.
            Assert.True(pcCam.fetchImage(ref pcBmp, ref nIndex, 3000), CameraCaller.LastError);
            pcCam.stop();
            return pcBmp;
        }

        // 场景: 左、中、右三条竖带分别为 (180,60,60), (60,180,60), (60,60,180)
        static void AssertBands(Image pcImg, int nTolerance)
        {
            // The cast expects a Bitmap; callers pass grabbed frames or a clone of the displayed
            // image.
            Bitmap pcBmp = (Bitmap)pcImg;
            int[,] anExpected = { { 180, 60, 60 }, { 60, 180, 60 }, { 60, 60, 180 } };
            for (int nBand = 0; nBand < 3; nBand++)
            {
                // Samples the centre of each third at a quarter of the height: for 640x480 that is
                // x = 106, 320 and 533 at y = 120.
                Color c = pcBmp.GetPixel(pcBmp.Width * (2 * nBand + 1) / 6, pcBmp.Height / 4);
                // Each channel must lie within ±nTolerance of the band's value.
                Assert.InRange(c.R, anExpected[nBand, 0] - nTolerance, anExpected[nBand, 0] + nTolerance);
                Assert.InRange(c.G, anExpected[nBand, 1] - nTolerance, anExpected[nBand, 1] + nTolerance);
                Assert.InRange(c.B, anExpected[nBand, 2] - nTolerance, anExpected[nBand, 2] + nTolerance);
            }
        }

        [Fact]
        public void EnumeratesBothCamerasWithNetInfo()
        {
            string[] astrIDs = CameraCaller.getCameraIDs();
            // There are exactly two simulated cameras, and their IDs are distinct.
            Assert.Equal(2, astrIDs.Length);
            Assert.NotEqual(astrIDs[0], astrIDs[1]);
            // Brand is static, a property of the caller class rather than of one camera.
            Assert.Equal("MelnoNex", CameraCaller.Brand);
            string strIP, strSubnet, strGateway;
            Assert.True(Camera(1).GigeNetInfo(out strIP, out strSubnet, out strGateway));
            Assert.StartsWith("127.", strIP);
            Assert.Equal("255.0.0.0", strSubnet);
        }

        [Theory]
        [InlineData("BayerGR8")]
        [InlineData("BayerRG8")]
        [InlineData("BayerGB8")]
        [InlineData("BayerBG8")]
        [InlineData("YUV422Packed")]
        public void ColourFormatsShowTheSceneColours(string strPixFmt)
        {
            // Every Bayer order and YUV422Packed must come out as 24-bit RGB at full 640x480, with
            // all three band colours within 4. A wrong demosaic order would put a wrong colour in
            // at least one band.
            using (Bitmap pcBmp = Grab(Camera(0, new CameraParams { m_strPixFmt = strPixFmt })))
            {
                Assert.Equal(PixelFormat.Format24bppRgb, pcBmp.PixelFormat);
                Assert.Equal(new Size(640, 480), pcBmp.Size);
                AssertBands(pcBmp, 4);
            }
        }

        [Fact]
        public void Mono8GivesGreyLevels()
        {
            using (Bitmap pcBmp = Grab(Camera(0, new CameraParams { m_strPixFmt = "Mono8" })))
            {
                // Mono8 stays one byte per pixel as an 8-bit indexed bitmap instead of being
                // converted to RGB.
                Assert.Equal(PixelFormat.Format8bppIndexed, pcBmp.PixelFormat);
                // The raw bytes are copied out, so the check is on the stored grey level rather
                // than on a palette colour.
                BitmapData pcData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadOnly, pcBmp.PixelFormat);
                byte[] auch = new byte[pcData.Stride * pcData.Height];
                System.Runtime.InteropServices.Marshal.Copy(pcData.Scan0, auch, 0, auch.Length);
                pcBmp.UnlockBits(pcData);
                // The row offset for row 100 uses Stride, which includes any padding at the end of
                // each row.
                int nRow = 100 * pcData.Stride;
                // Columns 100, 320 and 540 fall in the left, middle and right bands. The expected
                // levels equal the band colours weighted 0.299, 0.587 and 0.114 and then rounded,
                // e.g. 0.299*180 + 0.587*60 + 0.114*60 ≈ 96.
                Assert.Equal(new byte[] { 96, 130, 74 }, new[] { auch[nRow + 100], auch[nRow + 320], auch[nRow + 540] });
            }
        }

        [Fact]
        public void TriggerModeGivesAFrameOnlyAfterTrigger()
        {
            // Trigger mode is on with a software source, so frames come only after trigger().
            CameraCaller pcCam = Camera(0, new CameraParams { m_strPixFmt = "Mono8", m_bTrigger = true, m_strTriggerSource = "Software" });
            Bitmap pcBmp = null;
            uint nIndex = 0;
            Assert.True(pcCam.start());
            try
            {
                // Without a trigger, the 300 ms fetch must time out and leave the timeout message
                // in LastError.
                Assert.False(pcCam.fetchImage(ref pcBmp, ref nIndex, 300));
                Assert.Equal("取图超时", CameraCaller.LastError);
                Assert.True(pcCam.trigger());
                Assert.True(pcCam.fetchImage(ref pcBmp, ref nIndex, 3000), CameraCaller.LastError);
                // One trigger gives exactly one frame, so the next fetch times out again.
                Assert.False(pcCam.fetchImage(ref pcBmp, ref nIndex, 300));
                pcCam.stop();
                Assert.True(pcCam.start()); // 停止后再启动, 仍为触发模式
                Assert.False(pcCam.fetchImage(ref pcBmp, ref nIndex, 300));
                Assert.True(pcCam.trigger());
                Assert.True(pcCam.fetchImage(ref pcBmp, ref nIndex, 3000), CameraCaller.LastError);
            }
            finally
            {
                // The camera is stopped even when an assertion throws; on success this stops the
                // second run.
                pcCam.stop();
            }
        }

        [Fact]
        public void InitReadsBackSavedSetting()
        {
            // Camera 1 gets RGB8Packed, a doubled exposure of 20000 and a 320x240 ROI at (8,4).
            CameraCaller pcCam = Camera(1, new CameraParams { m_strPixFmt = "RGB8Packed", m_nExposureUs = 20000, m_pcROI = new Rectangle(8, 4, 320, 240) });
            pcCam.saveSetting();
            // This changes only the live setting. The uninit and init that follow read the saved
            // file back over it.
            pcCam.setSetting(new CameraParams { m_strPixFmt = "Mono8", m_nExposureUs = 5000 }.toString());
            pcCam.uninit();
            Assert.True(pcCam.init(), CameraCaller.LastError);
            CameraParams pcRead = new CameraParams();
            // formString parses the setting string into fields so they can be compared one by one.
            pcRead.formString(pcCam.getSetting());
            Assert.Equal("RGB8Packed", pcRead.m_strPixFmt);
            Assert.Equal(20000, pcRead.m_nExposureUs);
            Assert.Equal(new Rectangle(8, 4, 320, 240), pcRead.m_pcROI);
            using (Bitmap pcBmp = Grab(pcCam))
            {
                Assert.Equal(new Size(320, 240), pcBmp.Size);
                Assert.Equal(PixelFormat.Format24bppRgb, pcBmp.PixelFormat);
                Assert.InRange(pcBmp.GetPixel(0, 0).R, 250, 255); // 曝光加倍: 180 -> 255
            }
        }

        [Fact]
        public void SavedSettingKeepsFractionalGammaAndWhiteBalanceUnderCommaCulture()
        {
            CultureInfo pcCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator. Culture-dependent formatting or parsing
            // would turn 1.5 into 1,5, which clashes with the commas that separate the three
            // values.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            CameraCaller pcCam = Camera(1);
            try
            {
                // Fractional gamma and white balance are put in the live setting and then saved.
                pcCam.setSetting("<Gamma>1.5,1,2.5</Gamma><WB>0.5,1,1.25</WB>");
                pcCam.saveSetting();
                pcCam.uninit();
                // The live values are overwritten with neutral ones before init, so only reading
                // the file can bring the fractional ones back.
                pcCam.setSetting("<Gamma>1,1,1</Gamma><WB>1,1,1</WB>");
                Assert.True(pcCam.init(), CameraCaller.LastError);
                CameraParams pcRead = new CameraParams();
                pcRead.formString(pcCam.getSetting());
                Assert.Equal(new float[] { 1.5f, 1, 2.5f }, pcRead.m_afGamma);
                Assert.Equal(new float[] { 0.5f, 1, 1.25f }, pcRead.m_afWhiteBalance);
            }
            finally
            {
                // This leaves the camera with neutral gamma and white balance, and the thread with
                // its old culture, for later tests.
                pcCam.setSetting("<Gamma>1,1,1</Gamma><WB>1,1,1</WB>");
                System.Threading.Thread.CurrentThread.CurrentCulture = pcCulture;
            }
        }

        [Fact]
        public void ErrorsAreReported()
        {
            // The ID is not in the list, so init fails and LastError starts with the init-failure
            // prefix.
            Assert.False(CameraCaller.getInstanceByID("Sim:NoSuchCamera").init());
            Assert.StartsWith("相机初始化失败", CameraCaller.LastError);
            Bitmap pcBmp = null;
            uint nIndex = 0;
            // A fetch on a camera that is inited but not started fails at once with the
            // not-started message.
            Assert.False(Camera(0).fetchImage(ref pcBmp, ref nIndex, 100));
            Assert.Equal("相机尚未启动.", CameraCaller.LastError);
        }

        [Fact]
        public void ConfigWindowShowsColourLiveView()
        {
            // BayerRG8 is used so that the live view has to show converted colour.
            CameraCaller pcCam = Camera(0, new CameraParams { m_strPixFmt = "BayerRG8" });
            Bitmap pcSeen = null;
            // The deadline ends the test even if no frame appears; pcSeen then stays null and the
            // NotNull assertion fails.
            DateTime tEnd = DateTime.Now.AddSeconds(15);
            using (Timer pcTimer = new Timer { Interval = 200 })
            {
                pcTimer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        // Find searches nested controls, and the window is identified by its Name
                        // rather than its type.
                        PictureBox pbView = f.Name == "frmConfig" ? (PictureBox)f.Controls.Find("pbView", true)[0] : null;
                        if (pbView != null && (pbView.Image != null || DateTime.Now > tEnd))
                        {
                            // A clone is kept so the bitmap is still usable after the window
                            // closes.
                            pcSeen = pbView.Image == null ? null : (Bitmap)pbView.Image.Clone();
                            pcTimer.Stop();
                            f.Close();
                            return;
                        }
                    }
                };
                pcTimer.Start();
                pcCam.showConfigWindow();
            }
            Assert.NotNull(pcSeen);
            Assert.Equal(PixelFormat.Format24bppRgb, pcSeen.PixelFormat);
            AssertBands(pcSeen, 4);
            // Closing the window leaves the camera stopped.
            Assert.False(pcCam.Started);
        }

        // 打开相机配置窗口, 窗口出现后执行 fnAct, 再关闭窗口
        static void OnConfigWindow(CameraCaller pcCam, Action<Form> fnAct)
        {
            // The timer ticks every 50 ms until the window appears.
            using (Timer pcTimer = new Timer { Interval = 50 })
            {
                pcTimer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        if (f.Name == "frmConfig")
                        {
                            // The timer is stopped before fnAct, so a tick during fnAct cannot run
                            // it a second time.
                            pcTimer.Stop();
                            fnAct(f);
                            // Closing the window makes showConfigWindow return, after which the
                            // using block disposes the timer.
                            f.Close();
                            return;
                        }
                    }
                };
                pcTimer.Start();
                pcCam.showConfigWindow();
            }
        }

        [Fact]
        public void GammaTypedOutOfRangeSetsTrackBarToItsEnd()
        {
            CameraCaller pcCam = Camera(1, new CameraParams { m_strPixFmt = "Mono8" });
            string strSeen = "";
            OnConfigWindow(pcCam, f =>
            {
                try
                {
                    foreach (string strColor in new[] { "R", "G", "B" })
                    {
                        TextBox edt = (TextBox)f.Controls.Find("edtGamma" + strColor, true)[0];
                        TrackBar tb = (TrackBar)f.Controls.Find("tbGamma" + strColor, true)[0];
                        foreach (string strGamma in new[] { "20", "0.05" })
                        {
                            edt.Text = strGamma;
                            // OnKeyPress is protected, so reflection calls it with Enter as if the
                            // user had pressed the key.
                            typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                                .Invoke(edt, new object[] { new KeyPressEventArgs('\r') });
                            // This records the track bar value after Enter: 20 sends it to the top
                            // end, 100, and 0.05 to the bottom end, 1.
                            strSeen += tb.Value + " ";
                        }
                    }
                }
                catch (Exception ee)
                {
                    // Exceptions from reflection arrive wrapped, so the inner message is recorded.
                    // It then shows up in the final assertion instead of escaping from the timer
                    // tick.
                    strSeen += ee.InnerException?.Message ?? ee.Message;
                }
            });
            // Resets the gamma that the edits may have changed.
            pcCam.setSetting("<Gamma>1,1,1</Gamma>");
            // Two values per colour, for R, G and B in that order.
            Assert.Equal("100 1 100 1 100 1 ", strSeen);
        }

        [Fact]
        public void RoiButtonBeforeTheFirstFrameLeavesTheCameraRunning()
        {
            CameraCaller pcCam = Camera(0, new CameraParams { m_strPixFmt = "Mono8" });
            bool bStarted = false;
            string strButton = "";
            OnConfigWindow(pcCam, f =>
            {
                PictureBox pbView = (PictureBox)f.Controls.Find("pbView", true)[0];
                if (pbView.Image != null) // 同删除校正后: 无显示图像
                {
                    pbView.Image.Dispose();
                    pbView.Image = null;
                }
                ((Button)f.Controls.Find("btnROI", true)[0]).PerformClick();
                // The state is read inside the window, before closing it, which leaves the camera
                // stopped as the live-view test shows.
                bStarted = pcCam.Started;
                strButton = f.Controls.Find("btnStartStop", true)[0].Text;
            });
            Assert.True(bStarted);
            // While the camera runs, the start/stop button must show the stop caption.
            Assert.Equal("停止", strButton);
        }
    }
}
