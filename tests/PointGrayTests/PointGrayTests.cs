/*
 * Drives the PointGray CameraCaller against the simulated cameras. It covers listing by serial,
 * converting each pixel format, ROI clipping, software trigger, the GigE address, saving and
 * reloading settings, and the config window. Each test object points the static SettingBasePath at
 * a new temporary folder, but the caller instances from getInstanceByID live on between tests.
 * setting() therefore spells out every field, including white balance, and some tests put gamma or
 * the address back when they finish. open follows the order init, setSetting, start. Window tests
 * call showConfigWindow on the test thread, where it blocks, and drive the form from a second
 * thread through BeginInvoke and Invoke.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PointGrayCaller;
using Xunit;

namespace PointGrayTests
{
    // The simulated cameras (stubs/FlyCapture2Managed): 15230001 and 15230002, 640x480, scene bands R | G | B.
    public class PointGrayTests
    {
        private const string c_strID = "15230001";
        /// <summary>
        /// xUnit builds a new object for each test, so each test gets a folder of its own.
        /// </summary>
        private readonly string m_strBase = Path.Combine(Path.GetTempPath(), "PointGrayTests-" + Guid.NewGuid().ToString("N"));

        public PointGrayTests()
        {
            // Static, so setting files for any camera go to the current test's folder from here
            // on.
            CameraCaller.SettingBasePath = m_strBase;
        }

        // the camera instances live on from test to test: every setting names its white balance
        private static string setting(string strPixFmt, string strROI, int nTrigger = 0, string strWB = "1,1,1")
        {
            // The ROI field is "x,y,width,height", and "0,0,0,0" gives the full 640x480 frame. A
            // Trigger value of 1 switches on software-trigger mode, since TriggerSource is always
            // Software here.
            return "<PixFmt>" + strPixFmt + "</PixFmt><TriggerSource>Software</TriggerSource><ROI>" + strROI +
                   "</ROI><Exposure>10000</Exposure><Gain>0</Gain><Trigger>" + nTrigger + "</Trigger><WBAuto>Off</WBAuto><WB>" + strWB + "</WB>";
        }

        // as Environment does: init, setSetting, start
        private static CameraCaller open(string strSetting)
        {
            CameraCaller cam = CameraCaller.getInstanceByID(c_strID);
            Assert.True(cam.init(), CameraCaller.LastError);
            cam.setSetting(strSetting);
            Assert.True(cam.start(null, 1000), CameraCaller.LastError);
            return cam;
        }

        private static Bitmap fetch(CameraCaller cam)
        {
            Bitmap pcBmp = null;
            uint nIndex = 0;
            // Any failed fetch ends the test with LastError as the message; the timeout is 5000
            // ms.
            Assert.True(cam.fetchImage(ref pcBmp, ref nIndex, 5000), CameraCaller.LastError);
            return pcBmp;
        }

        private static void assertColor(Color c, int r, int g, int b)
        {
            // ±3 per channel leaves room for rounding in the conversions.
            Assert.InRange(c.R, r - 3, r + 3);
            Assert.InRange(c.G, g - 3, g + 3);
            Assert.InRange(c.B, b - 3, b + 3);
        }

        [Fact]
        public void GetCameraIDsListsBothCamerasBySerial()
        {
            // The serials come back in serial order.
            Assert.Equal(new[] { "15230001", "15230002" }, CameraCaller.getCameraIDs());
        }

        [Theory]
        [InlineData("PIXEL_FORMAT_MONO8", 96, 96, 96)]
        [InlineData("PIXEL_FORMAT_RAW8", 180, 60, 60)]
        [InlineData("PIXEL_FORMAT_422YUV8", 180, 60, 60)]
        [InlineData("PIXEL_FORMAT_RGB8", 180, 60, 60)]
        public void FetchImageConvertsEachPixelFormat(string strPixFmt, int r, int g, int b)
        {
            CameraCaller cam = open(setting(strPixFmt, "0,0,0,0"));
            try
            {
                Bitmap pcBmp = fetch(cam);
                Assert.Equal(new Size(640, 480), pcBmp.Size);
                // MONO8 gives an 8-bit indexed bitmap, and every other format gives 24-bit RGB.
                Assert.Equal(strPixFmt == "PIXEL_FORMAT_MONO8" ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb, pcBmp.PixelFormat);
                // (100,101) lies in the red band; in MONO8 the red band reads as gray 96.
                assertColor(pcBmp.GetPixel(100, 101), r, g, b);
            }
            finally
            {
                cam.uninit();
            }
        }

        [Fact]
        public void SettingsWithAnotherFormatAndRoiChangeTheFrames()
        {
            CameraCaller cam = open(setting("PIXEL_FORMAT_MONO8", "0,0,0,0"));
            try
            {
                Assert.Equal(PixelFormat.Format8bppIndexed, fetch(cam).PixelFormat);
                // while running, as a host may do: the right band only, in colour
                cam.setSetting(setting("PIXEL_FORMAT_RGB8", "428,100,200,100"));
                Bitmap pcBmp = fetch(cam);
                Assert.Equal(new Size(200, 100), pcBmp.Size);
                assertColor(pcBmp.GetPixel(10, 10), 60, 60, 180);
                // a ROI larger than the sensor is cut to the sensor
                cam.setSetting(setting("PIXEL_FORMAT_RGB8", "0,0,1000,2000"));
                Assert.Equal(new Size(640, 480), fetch(cam).Size);
                Assert.Contains("<ROI>0,0,640,480</ROI>", cam.getSetting());
                // with an offset, to the sensor's edge from the offset
                cam.setSetting(setting("PIXEL_FORMAT_RGB8", "100,50,1000,2000"));
                Assert.Equal(new Size(540, 430), fetch(cam).Size);
                Assert.Contains("<ROI>100,50,540,430</ROI>", cam.getSetting());
            }
            finally
            {
                cam.uninit();
            }
        }

        // rows of 322 pixels are padded in the bitmap: the red band (sensor x 0..213) and the green one stay in place on every row
        [Theory]
        [InlineData("PIXEL_FORMAT_MONO8", 96, 96, 96, 130, 130, 130)]
        [InlineData("PIXEL_FORMAT_RGB8", 180, 60, 60, 60, 180, 60)]
        public void RoiWidthNotAMultipleOfFourKeepsTheRowsInPlace(string strPixFmt, int r0, int g0, int b0, int r1, int g1, int b1)
        {
            // 322 pixels take 966 bytes at 24 bits, padded to 968, and 322 at 8 bits, padded to
            // 324; if the padding were ignored, each row would drift and the band edge would move
            // down the image.
            CameraCaller cam = open(setting(strPixFmt, "0,0,322,240"));
            try
            {
                Bitmap pcBmp = fetch(cam);
                Assert.Equal(new Size(322, 240), pcBmp.Size);
                foreach (int y in new[] { 0, 120, 239 })
                {
                    // x 210 lies just inside the red band and x 218 just inside the green one,
                    // checked on the first, middle and last rows.
                    assertColor(pcBmp.GetPixel(210, y), r0, g0, b0);
                    assertColor(pcBmp.GetPixel(218, y), r1, g1, b1);
                }
            }
            finally
            {
                cam.uninit();
            }
        }

        [Fact]
        public void TriggerModeGivesOneFramePerSoftwareTrigger()
        {
            CameraCaller cam = open(setting("PIXEL_FORMAT_MONO8", "0,0,0,0", 1));
            try
            {
                Bitmap pcBmp = null;
                uint nIndex = 0;
                // In trigger mode no frame arrives within 300 ms before trigger; one trigger gives
                // exactly one frame, and the next fetch times out again.
                Assert.False(cam.fetchImage(ref pcBmp, ref nIndex, 300));
                Assert.True(cam.trigger());
                Assert.True(cam.fetchImage(ref pcBmp, ref nIndex, 5000), CameraCaller.LastError);
                Assert.False(cam.fetchImage(ref pcBmp, ref nIndex, 300));
            }
            finally
            {
                cam.uninit();
            }
        }

        [Fact]
        public void GigeNetInfoReadsBackForcedAddress()
        {
            // The second camera is not initialised; GigeNetInfo and GigeForceIP still work on it.
            CameraCaller cam = CameraCaller.getInstanceByID("15230002");
            string strIP, strMask, strGateway;
            Assert.True(cam.GigeNetInfo(out strIP, out strMask, out strGateway));
            Assert.Equal(new[] { "127.0.0.12", "255.0.0.0", "127.0.0.1" }, new[] { strIP, strMask, strGateway });
            try
            {
                Assert.True(cam.GigeForceIP("127.0.0.22", "255.255.0.0", "127.0.0.2"));
                Assert.True(cam.GigeNetInfo(out strIP, out strMask, out strGateway));
                Assert.Equal(new[] { "127.0.0.22", "255.255.0.0", "127.0.0.2" }, new[] { strIP, strMask, strGateway });
            }
            finally
            {
                // Puts the original address back, since the instance and its address outlive this
                // test.
                cam.GigeForceIP("127.0.0.12", "255.0.0.0", "127.0.0.1");
            }
        }

        [Fact]
        public void SaveSettingThenInitReadsTheFileBack()
        {
            CameraCaller cam = open(setting("PIXEL_FORMAT_RAW8", "0,0,320,240"));
            string strSaved = cam.getSetting();
            // Writes the RAW8 320x240 setting to the current test's folder; the MONO8 setting
            // after it changes only the instance.
            cam.saveSetting();
            cam.setSetting(setting("PIXEL_FORMAT_MONO8", "0,0,0,0"));
            cam.uninit();
            Assert.True(cam.init());
            // After uninit and init, getSetting matches the saved text and not the MONO8 setting
            // applied later.
            Assert.Equal(strSaved, cam.getSetting());
            cam.uninit();
        }

        [Fact]
        public void SavedSettingKeepsFractionalGammaAndWhiteBalanceUnderCommaCulture()
        {
            CultureInfo pcCulture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma, which would clash with the comma between the
            // three values in a list such as "1.5,1,2.5"; the culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            CameraCaller cam = CameraCaller.getInstanceByID("15230002");   // the other camera: its gamma stays out of the frame tests
            try
            {
                Assert.True(cam.init(), CameraCaller.LastError);
                cam.setSetting("<Gamma>1.5,1,2.5</Gamma><WBAuto>Off</WBAuto><WB>0.5,1,1.25</WB>");
                cam.saveSetting();
                cam.setSetting("<Gamma>1,1,1</Gamma><WB>1,1,1</WB>");
                cam.uninit();
                Assert.True(cam.init(), CameraCaller.LastError);
                CameraParams pcParams = new CameraParams();
                // formString parses the reloaded setting text into the gamma and white-balance
                // arrays.
                pcParams.formString(cam.getSetting());
                Assert.Equal(new[] { 1.5f, 1, 2.5f }, pcParams.m_afGamma);
                Assert.Equal(new[] { 0.5f, 1, 1.25f }, pcParams.m_afWhiteBalance);
            }
            finally
            {
                cam.uninit();
                Thread.CurrentThread.CurrentCulture = pcCulture;
            }
        }

        [Fact]
        public void UnknownSerialFailsWithLastError()
        {
            // With an unknown serial, init fails, start fails, fetch reports that the camera has
            // not started, and GigeNetInfo also fails.
            CameraCaller cam = CameraCaller.getInstanceByID("99999");
            Assert.False(cam.init());
            Assert.Contains("相机初始化失败", CameraCaller.LastError);
            Assert.False(cam.start(null, 1000));
            Bitmap pcBmp = null;
            uint nIndex = 0;
            Assert.False(cam.fetchImage(ref pcBmp, ref nIndex, 100));
            Assert.Equal("相机尚未启动.", CameraCaller.LastError);
            string strIP, strMask, strGateway;
            Assert.False(cam.GigeNetInfo(out strIP, out strMask, out strGateway));
        }

        private static T waitFor<T>(Func<T> fnGet) where T : class
        {
            // Polls up to 100 times at 100 ms, about 10 s in all, and a null result means not yet;
            // T is limited to classes so null can stand for that.
            for (int i = 0; i < 100; i++)
            {
                T t = fnGet();
                if (t != null)
                {
                    return t;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException();
        }

        private static Form openForm(string strType)
        {
            // Finds a form by its runtime type name; FirstOrDefault gives null when none is open,
            // which waitFor treats as not yet.
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == strType);
        }

        private static void click(Form pcForm, string strButton)
        {
            // BeginInvoke posts the click to the form's UI thread and returns at once, so the
            // calling thread does not wait for the click's handler, which may open another window.
            pcForm.BeginInvoke((MethodInvoker)delegate { ((Button)pcForm.Controls.Find(strButton, true)[0]).PerformClick(); });
        }

        // Opens the config window and drives it from another thread as a user would; on an error closes every window.
        private static void useConfigWindow(CameraCaller cam, Action<Form> fnUser)
        {
            // Set on the user thread and read only after Join, so the test thread sees any error
            // from it.
            Exception pcError = null;
            Thread pcUser = new Thread(() =>
            {
                try
                {
                    fnUser(waitFor(() => openForm("frmConfig")));
                }
                catch (Exception e)
                {
                    pcError = e;
                    // Closes the newest form first, so a child such as the ROI dialog goes before
                    // frmConfig. showConfigWindow then returns and Join does not hang.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray())
                    {
                        f.BeginInvoke((MethodInvoker)f.Close);
                    }
                }
            });
            pcUser.Start();
            // Blocks on this thread until the window closes.
            cam.showConfigWindow();
            pcUser.Join();
            Assert.Null(pcError);
        }

        // frames already queued came before the last setting: the fifth is newer
        private static Bitmap fetchAfterSetting(CameraCaller cam)
        {
            for (int i = 0; i < 4; i++)
            {
                fetch(cam);
            }
            return fetch(cam);
        }

        // The form as a user drives it: live frames, ROI dialog (offset and size rounded to the camera's steps), OK saves.
        [Fact]
        public void ConfigWindowShowsFramesSetsRoiAndOkSaves()
        {
            CameraCaller cam = CameraCaller.getInstanceByID(c_strID);
            Assert.True(cam.init());
            cam.setSetting(setting("PIXEL_FORMAT_MONO8", "0,0,0,0"));
            useConfigWindow(cam, dlg =>
            {
                PictureBox pbView = (PictureBox)dlg.Controls.Find("pbView", true)[0];
                // Waits for the first live frame to reach the view.
                waitFor(() => pbView.Image);
                click(dlg, "btnROI");
                Form frmROI = waitFor(() => openForm("frmROISetting"));
                // Invoke sets the ROI on the dialog's UI thread and waits for it. 101,51,322,241
                // should come out as 100,50,320,240.
                frmROI.Invoke((MethodInvoker)delegate { ((Rectifty.frmROISetting)frmROI).ROI = new Rectangle(101, 51, 322, 241); });
                click(frmROI, "btnOK");
                // A 320-pixel-wide image shows that the new ROI is in use.
                waitFor(() => pbView.Image != null && pbView.Image.Width == 320 ? pbView.Image : null);
                click(dlg, "btnOK");
            });
            cam.uninit();
            string strSaved = File.ReadAllText(m_strBase + "\\" + c_strID + "-CameraSetting.txt");
            Assert.Contains("<ROI>100,50,320,240</ROI>", strSaved);
            // Pressing OK saves the setting with Trigger 1, although the camera was set up with 0.
            Assert.Contains("<Trigger>1</Trigger>", strSaved);
        }

        // Gamma beyond the track bars (1..40 = 0.1..4.0), from the setting or typed with Enter: the bar stops at its end.
        [Fact]
        public void ConfigWindowKeepsGammaTrackBarsInRange()
        {
            CameraCaller cam = CameraCaller.getInstanceByID(c_strID);
            Assert.True(cam.init());
            cam.setSetting(setting("PIXEL_FORMAT_MONO8", "0,0,0,0") + "<Gamma>1,5,1</Gamma>");
            try
            {
                useConfigWindow(cam, dlg =>
                {
                    // A gamma of 5 lies beyond 4.0, so the green bar stops at its top value of 40.
                    Assert.Equal(40, ((TrackBar)dlg.Controls.Find("tbGammaG", true)[0]).Value);
                    TextBox edtGammaB = (TextBox)dlg.Controls.Find("edtGammaB", true)[0];
                    dlg.Invoke((MethodInvoker)delegate
                    {
                        edtGammaB.Text = "50";
                        // Calls the form's private KeyPress handler through reflection with Enter,
                        // which stands for typing into the box; "50" is past the bar's range.
                        dlg.GetType().GetMethod("edtGammaB_KeyPress", BindingFlags.NonPublic | BindingFlags.Instance)
                           .Invoke(dlg, new object[] { edtGammaB, new KeyPressEventArgs('\r') });
                    });
                    Assert.Equal(40, ((TrackBar)dlg.Controls.Find("tbGammaB", true)[0]).Value);
                    click(dlg, "btnCancel");
                });
            }
            finally
            {
                // Puts gamma back to 1 so later frame tests on this shared instance see the scene
                // unchanged.
                cam.setSetting("<Gamma>1,1,1</Gamma>");
                cam.uninit();
            }
        }

        // The window reads the camera's white balance back (loadParam): RAW8 frames keep the scene's colours after it.
        [Fact]
        public void Raw8KeepsTheSceneColoursAfterTheConfigWindow()
        {
            CameraCaller cam = open(setting("PIXEL_FORMAT_RAW8", "0,0,0,0"));
            try
            {
                useConfigWindow(cam, dlg =>
                {
                    waitFor(() => ((PictureBox)dlg.Controls.Find("pbView", true)[0]).Image);
                    click(dlg, "btnOK");
                });
                cam.setSetting("<Trigger>0</Trigger>");   // the window leaves software trigger on
                assertColor(fetchAfterSetting(cam).GetPixel(100, 101), 180, 60, 60);
                // The white balance read back from the camera stays 1,1,1, so RAW8 colours are not
                // shifted.
                Assert.Contains("<WB>1,1,1</WB>", cam.getSetting());
            }
            finally
            {
                cam.uninit();
            }
        }

        [Fact]
        public void WhiteBalanceOnBalancesTheFrame()
        {
            CameraCaller cam = open(setting("PIXEL_FORMAT_RGB8", "0,0,0,0", 0, "0.5,1,1"));
            try
            {
                // A red gain of 0.5 gives about 180 × 0.5 = 90, checked within 86 to 92.
                Assert.InRange(fetchAfterSetting(cam).GetPixel(100, 101).R, 86, 92);
                cam.setSetting("<WBAuto>On</WBAuto>");
                // With auto white balance on, the red band reads 180, 60, 60 again.
                assertColor(fetchAfterSetting(cam).GetPixel(100, 101), 180, 60, 60);
            }
            finally
            {
                cam.uninit();
            }
        }
    }
}
