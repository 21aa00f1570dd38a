/*
 * Tests a camera caller against two simulated cameras: the ID list, conversion of each pixel
 * format, software trigger, network info, settings files written by saveSetting and read back by
 * init, ROI changes while grabbing, and the config form. Helpers build a complete setting string
 * and open a camera by the sequence init, setSetting, start. The form tests run showConfigWindow
 * on the test thread, which blocks until the form closes. Meanwhile a second thread plays the
 * user: it polls Application.OpenForms, waits for frames and clicks buttons through BeginInvoke on
 * the forms' own thread. Any exception it hits is stored and checked after Join.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using HikVisionCameraCaller;
using Xunit;

namespace HikVisionTests
{
    // The simulated cameras (stubs/MvCamCtrl.NET): GigE HK10000001 (colour, 127.0.10.1) and USB3 HK20000002 (mono),
    // 640x480, scene bands R | G | B.
    public class HikVisionTests
    {
        /// <summary>
        /// This is the serial of the GigE colour camera, used by every test that opens a camera.
        /// </summary>
        private const string c_strID = "HK10000001";
        /// <summary>
        /// A fresh folder per test instance; the constructor makes it the static base path for
        /// settings files.
        /// </summary>
        private readonly string m_strBase = Path.Combine(Path.GetTempPath(), "HikVisionTests-" + Guid.NewGuid().ToString("N"));

        public HikVisionTests()
        {
            CameraCaller.SettingBasePath = m_strBase;
        }

        /// <summary>
        /// Builds a setting with every key: white balance off at 1,1,1, software trigger source,
        /// exposure 10000, gain 0, and the trigger on only when nTrigger is 1. The ROI is given as
        /// left,top,width,height, and in these tests "0,0,0,0" gives the full 640x480 frame.
        /// </summary>
        private static string setting(string strPixFmt, string strROI, int nTrigger = 0)
        {
            return "<PixFmt>" + strPixFmt + "</PixFmt><WBAuto>Off</WBAuto><WB>1,1,1</WB><TriggerSource>Software</TriggerSource><ROI>" +
                   strROI + "</ROI><Exposure>10000</Exposure><Gain>0</Gain><Trigger>" + nTrigger + "</Trigger>";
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
            // This uses a 5000 ms timeout.
            Assert.True(cam.fetchImage(ref pcBmp, ref nIndex, 5000), CameraCaller.LastError);
            return pcBmp;
        }

        private static void assertColor(Color c, int r, int g, int b)
        {
            // Each channel may be off by at most 3.
            Assert.InRange(c.R, r - 3, r + 3);
            Assert.InRange(c.G, g - 3, g + 3);
            Assert.InRange(c.B, b - 3, b + 3);
        }

        [Fact]
        public void GetCameraIDsListsBothCameras()
        {
            // The order is fixed, with the GigE camera first.
            Assert.Equal(new[] { "HK10000001", "HK20000002" }, CameraCaller.getCameraIDs());
        }

        // the right band (60,60,180); a wrong Bayer pattern or DIB stride shows another band there
        [Theory]
        [InlineData("Mono8", 74, 74, 74)]
        [InlineData("BayerBG8", 60, 60, 180)]
        [InlineData("BayerGB8", 60, 60, 180)]
        [InlineData("BayerGR8", 60, 60, 180)]
        [InlineData("BayerRG8", 60, 60, 180)]
        [InlineData("RGB8Packed", 60, 60, 180)]
        [InlineData("BGR8Packed", 60, 60, 180)]
        [InlineData("YUV422_8", 60, 60, 180)]
        public void FetchImageConvertsEachPixelFormat(string strPixFmt, int r, int g, int b)
        {
            CameraCaller cam = open(setting(strPixFmt, "0,0,0,0"));
            try
            {
                Bitmap pcBmp = fetch(cam);
                Assert.Equal(new Size(640, 480), pcBmp.Size);
                // Mono8 stays an 8-bit indexed bitmap, and every other format becomes 24-bit RGB.
                Assert.Equal(strPixFmt == "Mono8" ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb, pcBmp.PixelFormat);
                // (540,101) lies in the right third, since x > 426. Mono8's 74 equals that band
                // weighted 0.299, 0.587 and 0.114: 17.9 + 35.2 + 20.5 ≈ 74.
                assertColor(pcBmp.GetPixel(540, 101), r, g, b);
            }
            finally
            {
                cam.uninit();
            }
        }

        [Fact]
        public void TriggerModeGivesOneFramePerSoftwareTrigger()
        {
            // The trigger flag is 1, with the setting's software source.
            CameraCaller cam = open(setting("Mono8", "0,0,0,0", 1));
            try
            {
                Bitmap pcBmp = null;
                uint nIndex = 0;
                // With no trigger yet, the fetch times out after 300 ms and leaves the timeout
                // message.
                Assert.False(cam.fetchImage(ref pcBmp, ref nIndex, 300));
                Assert.Equal("取图超时", CameraCaller.LastError);
                Assert.True(cam.trigger());
                Assert.True(cam.fetchImage(ref pcBmp, ref nIndex, 5000), CameraCaller.LastError);
                // One trigger gives one frame, so the following fetch times out again.
                Assert.False(cam.fetchImage(ref pcBmp, ref nIndex, 300));
            }
            finally
            {
                cam.uninit();
            }
            // After uninit the trigger call fails.
            Assert.False(cam.trigger());
        }

        [Fact]
        public void GigeNetInfoOfTheGigECameraOnly()
        {
            string strIP, strMask, strGateway;
            // The GigE camera reports its address, mask and gateway without being inited.
            Assert.True(CameraCaller.getInstanceByID(c_strID).GigeNetInfo(out strIP, out strMask, out strGateway));
            Assert.Equal(new[] { "127.0.10.1", "255.0.0.0", "127.0.0.1" }, new[] { strIP, strMask, strGateway });
            // The USB3 camera has no network info, so the call returns false.
            Assert.False(CameraCaller.getInstanceByID("HK20000002").GigeNetInfo(out strIP, out strMask, out strGateway));
        }

        // the ROI (rounded to the camera's steps) shows the middle band at its left edge
        [Fact]
        public void SaveSettingThenInitReadsTheFileBack()
        {
            // The requested ROI 322,0,321,241 is stored rounded down: 322 becomes 320, 321 becomes
            // 320 and 241 becomes 240.
            CameraCaller cam = open(setting("BGR8Packed", "322,0,321,241"));
            string strSaved = cam.getSetting();
            Assert.Contains("<ROI>320,0,320,240</ROI>", strSaved);
            cam.saveSetting();
            // The live setting is changed but not saved. init reads the file, so afterwards
            // getSetting equals the saved string exactly.
            cam.setSetting(setting("Mono8", "0,0,0,0"));
            cam.uninit();
            Assert.True(cam.init());
            try
            {
                Assert.Equal(strSaved, cam.getSetting());
                Assert.True(cam.start(null, 1000));
                Bitmap pcBmp = fetch(cam);
                // The frame size follows the saved 320x240 ROI.
                Assert.Equal(new Size(320, 240), pcBmp.Size);
                assertColor(pcBmp.GetPixel(10, 10), 60, 180, 60);
            }
            finally
            {
                cam.uninit();
            }
        }

        [Fact]
        public void SavedSettingKeepsFractionalGammaAndWhiteBalanceUnderCommaCulture()
        {
            CultureInfo pcCulture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 1.5 as 1,5, which would clash with the commas between the three values
            // if formatting followed the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            CameraCaller cam = CameraCaller.getInstanceByID(c_strID);
            try
            {
                Assert.True(cam.init(), CameraCaller.LastError);
                cam.setSetting("<Gamma>1.5,1,2.5</Gamma><WB>0.5,1,1.25</WB>");
                cam.saveSetting();
                cam.uninit();
                // Neutral values are set while the camera is uninitialised, so only reading the
                // file at init can restore the fractional ones.
                cam.setSetting("<Gamma>1,1,1</Gamma><WB>1,1,1</WB>");
                Assert.True(cam.init(), CameraCaller.LastError);
                CameraParams pcParams = new CameraParams();
                pcParams.formString(cam.getSetting());
                Assert.Equal(new float[] { 1.5f, 1, 2.5f }, pcParams.m_afGamma);
                Assert.Equal(new float[] { 0.5f, 1, 1.25f }, pcParams.m_afWhiteBalance);
            }
            finally
            {
                cam.uninit();
                // The live setting is put back to neutral gamma and white balance, and the culture
                // is restored, for later tests.
                cam.setSetting("<Gamma>1,1,1</Gamma><WB>1,1,1</WB>");
                Thread.CurrentThread.CurrentCulture = pcCulture;
            }
        }

        // a larger ROI set while grabbing: the fetch that follows must not read past the smaller frame's buffer
        [Fact]
        public void RoiGrownWhileStartedKeepsFetching()
        {
            // Grabbing starts with a 64x64 ROI at the top left.
            CameraCaller cam = open(setting("BGR8Packed", "0,0,64,64"));
            try
            {
                Assert.Equal(64, fetch(cam).Width);
                // This gives the camera time to deliver more frames at the small size before the
                // ROI changes.
                Thread.Sleep(100);
                // A full-frame ROI is set while the camera is still started.
                cam.setSetting(setting("BGR8Packed", "0,0,0,0"));
                // This result is discarded because it may still be a frame from before the change.
                fetch(cam);
                Bitmap pcBmp = fetch(cam);
                Assert.Equal(new Size(640, 480), pcBmp.Size);
                assertColor(pcBmp.GetPixel(540, 101), 60, 60, 180);
            }
            finally
            {
                cam.uninit();
            }
        }

        [Fact]
        public void UnknownSerialFailsWithLastError()
        {
            // This serial is not among the simulated cameras.
            CameraCaller cam = CameraCaller.getInstanceByID("HK99999999");
            Assert.False(cam.init());
            Assert.Contains("未找到相机", CameraCaller.LastError);
            // After the failed init, start also fails and no formats are listed.
            Assert.False(cam.start(null, 1000));
            Assert.Empty(cam.getFormatSupported());
        }

        private static T waitFor<T>(Func<T> fnGet) where T : class
        {
            // Polls up to 100 times, 100 ms apart (about 10 s), and returns the first non-null
            // result.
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
            // Matches forms by type name, not by the form's Name property.
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == strType);
        }

        private static void click(Form pcForm, string strButton)
        {
            // BeginInvoke queues the click on the form's thread and returns at once. The user
            // thread can then go on to wait for a window that the click opens.
            pcForm.BeginInvoke((MethodInvoker)delegate { ((Button)pcForm.Controls.Find(strButton, true)[0]).PerformClick(); });
        }

        // The form as a user drives it: live frames, ROI dialog, OK switches to software trigger and saves.
        [Fact]
        public void ConfigWindowShowsFramesSetsRoiAndOkSaves()
        {
            CameraCaller cam = CameraCaller.getInstanceByID(c_strID);
            Assert.True(cam.init());
            cam.setSetting(setting("BGR8Packed", "0,0,0,0"));
            Exception pcError = null;
            Thread pcUser = new Thread(() =>
            {
                try
                {
                    // The user thread waits for the form and then for its first displayed frame.
                    Form dlg = waitFor(() => openForm("frmConfig"));
                    PictureBox pbView = (PictureBox)dlg.Controls.Find("pbView", true)[0];
                    waitFor(() => pbView.Image);
                    click(dlg, "btnROI");
                    Form frmROI = waitFor(() => openForm("frmROISetting"));
                    // The ROI is set through Invoke on the ROI form's thread, and 322x241 is
                    // expected back as 320x240.
                    frmROI.Invoke((MethodInvoker)delegate { ((Rectifty.frmROISetting)frmROI).ROI = new Rectangle(0, 0, 322, 241); });
                    click(frmROI, "btnOK");
                    // Waits until the live view shows frames 320 pixels wide, the rounded ROI
                    // width.
                    waitFor(() => pbView.Image != null && pbView.Image.Width == 320 ? pbView.Image : null);
                    click(dlg, "btnOK");
                }
                catch (Exception e)
                {
                    pcError = e;
                    // On failure every open form is closed, newest first, so showConfigWindow
                    // returns and Join does not wait forever.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray())
                    {
                        f.BeginInvoke((MethodInvoker)f.Close);
                    }
                }
            });
            pcUser.Start();
            // This call blocks the test thread until the form closes.
            cam.showConfigWindow();
            pcUser.Join();
            cam.uninit();
            Assert.Null(pcError);
            // OK saved the setting file under the base path, named by the camera's serial.
            string strSaved = File.ReadAllText(m_strBase + "\\" + c_strID + "-CameraSetting.txt");
            Assert.Contains("<ROI>0,0,320,240</ROI>", strSaved);
            Assert.Contains("<Trigger>1</Trigger>", strSaved);
        }

        // a gamma typed beyond the track bars' 1..100 (x10) and Enter sets the bar to its end
        [Fact]
        public void GammaTypedOutOfRangeSetsTrackBarToItsEnd()
        {
            CameraCaller cam = CameraCaller.getInstanceByID(c_strID);
            Assert.True(cam.init());
            cam.setSetting(setting("Mono8", "0,0,0,0"));
            Exception pcError = null;
            Thread pcUser = new Thread(() =>
            {
                Form dlg = waitFor(() => openForm("frmConfig"));
                try
                {
                    foreach (string strColor in new[] { "R", "G", "B" })
                    {
                        TextBox edt = (TextBox)dlg.Controls.Find("edtGamma" + strColor, true)[0];
                        TrackBar tb = (TrackBar)dlg.Controls.Find("tbGamma" + strColor, true)[0];
                        foreach (string strGamma in new[] { "20", "0.05" })
                        {
                            // Invoke runs the edit synchronously on the form's thread, so the
                            // track bar already reflects it when the assertion reads it.
                            dlg.Invoke((MethodInvoker)delegate
                            {
                                edt.Text = strGamma;
                                typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                                    .Invoke(edt, new object[] { new KeyPressEventArgs('\r') });
                            });
                            // 20 maps to the bar's maximum and 0.05 to its minimum.
                            Assert.Equal(strGamma == "20" ? tb.Maximum : tb.Minimum, tb.Value);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception is kept for the check after Join; otherwise an assertion
                    // failure here would end only the user thread.
                    pcError = e;
                }
                // Cancel closes the form in every case, which lets showConfigWindow return.
                click(dlg, "btnCancel");
            });
            pcUser.Start();
            cam.showConfigWindow();
            pcUser.Join();
            cam.uninit();
            Assert.Null(pcError);
        }
    }
}
