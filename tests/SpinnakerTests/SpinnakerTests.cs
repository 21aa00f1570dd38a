/*
 * Xunit tests for CameraCaller against two attached cameras. The static constructor points the
 * settings path at a fresh temp folder, and each test's constructor empties it, so tests start
 * with no saved settings. Most tests apply a setting string, call start or init, take frames
 * through Fetch, read pixels with Pixel, then uninit. Others check persistence through saveSetting
 * and init, software triggering, and the config dialog's OK path.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SpinnakerCaller;
using Xunit;

namespace SpinnakerTests
{
    public class SpinnakerTests
    {
        /// <summary>
        /// The GUID keeps this run's saved settings apart from any other folder.
        /// </summary>
        private static readonly string s_strDir = Path.Combine(Path.GetTempPath(), "SpinnakerTests" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        static SpinnakerTests()
        {
            // Set in the static constructor so the path is in place before any test touches a
            // camera.
            CameraCaller.SettingBasePath = s_strDir;
        }

        // init reads the saved settings: every test starts without them
        public SpinnakerTests()
        {
            // Xunit constructs the class again for each test, so every test begins with an empty
            // settings folder.
            foreach (string strFile in Directory.GetFiles(s_strDir))
            {
                File.Delete(strFile);
            }
        }

        private static CameraCaller Camera(int nPos)
        {
            // nPos indexes the enumerated IDs, so Camera(1) needs at least two cameras.
            return CameraCaller.getInstanceByID(CameraCaller.getCameraIDs()[nPos]);
        }

        // (R, G, B) of a pixel of an 8-bit grey or 24-bit frame
        private static int[] Pixel(Bitmap pcBmp, int x, int y)
        {
            BitmapData pcData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadOnly, pcBmp.PixelFormat);
            int nBpp = pcBmp.PixelFormat == PixelFormat.Format8bppIndexed ? 1 : 3;
            byte[] auch = new byte[nBpp];
            Marshal.Copy(pcData.Scan0 + y * pcData.Stride + x * nBpp, auch, 0, nBpp);
            pcBmp.UnlockBits(pcData);
            // 24-bit pixels are stored blue first, so the bytes are reversed to give (R,G,B). Any
            // format other than 8-bit indexed is read as 3 bytes per pixel.
            return nBpp == 1 ? new int[] { auch[0], auch[0], auch[0] } : new int[] { auch[2], auch[1], auch[0] };
        }

        private static Bitmap Fetch(CameraCaller pcCam, int nFrames = 1)
        {
            // The bitmap and frame index pass by ref through every call, and the last frame
            // fetched is returned.
            Bitmap pcBmp = null;
            uint nIndex = 0;
            for (int i = 0; i < nFrames; i++)
            {
                // A failed fetch reports CameraCaller.LastError as the assertion message.
                Assert.True(pcCam.fetchImage(ref pcBmp, ref nIndex, 1000), CameraCaller.LastError);
            }
            return pcBmp;
        }

        [Fact]
        public void GetCameraIDsListsBothCameras()
        {
            Assert.Equal(2, CameraCaller.getCameraIDs().Distinct().Count());
        }

        // the scene's left band is (180,60,60), the right band (60,60,180) at 10000 us
        [Theory]
        [InlineData("Mono8", 96, 96, 96, 74, 74, 74)]
        [InlineData("BGR8", 180, 60, 60, 60, 60, 180)]
        [InlineData("RGB8", 180, 60, 60, 60, 60, 180)]
        [InlineData("Raw8", 180, 60, 60, 60, 60, 180)]
        [InlineData("YUV422_8", 180, 60, 60, 60, 60, 180)]
        public void FetchImageRendersEachFormatInTrueColours(string strPixFmt, int r0, int g0, int b0, int r1, int g1, int b1)
        {
            CameraCaller pcCam = Camera(0);
            pcCam.setSetting("<PixFmt>" + strPixFmt + "</PixFmt><Exposure>10000</Exposure><Trigger>0</Trigger>");
            Assert.True(pcCam.start(null, 1000), CameraCaller.LastError);
            Bitmap pcBmp = Fetch(pcCam);
            pcCam.uninit();
            Assert.Equal(new Size(640, 480), pcBmp.Size);
            int[] anLeft = Pixel(pcBmp, 100, 100);
            int[] anRight = Pixel(pcBmp, 540, 100);
            int[] anWant = { r0, g0, b0, r1, g1, b1 };
            int[] anGot = anLeft.Concat(anRight).ToArray();
            // Each channel of both bands may differ by up to 3. The message lists all six values
            // read.
            Assert.True(anWant.Zip(anGot, (a, b) => Math.Abs(a - b) <= 3).All(bOk => bOk), strPixFmt + ": " + string.Join(",", anGot));
        }

        [Fact]
        public void ChangedExposureInSettingsChangesFrames()
        {
            CameraCaller pcCam = Camera(0);
            pcCam.setSetting("<PixFmt>Mono8</PixFmt><Exposure>10000</Exposure><Trigger>0</Trigger>");
            Assert.True(pcCam.start(null, 1000), CameraCaller.LastError);
            int nBefore = Pixel(Fetch(pcCam), 100, 100)[0];
            pcCam.setSetting("<Exposure>20000</Exposure>");
            // Six frames are fetched so frames taken before the new exposure took effect are
            // passed over.
            int nAfter = Pixel(Fetch(pcCam, 6), 100, 100)[0];
            pcCam.uninit();
            Assert.Equal(96, nBefore);
            Assert.True(nAfter > 150, nAfter.ToString());
        }

        [Fact]
        public void TriggerModeDeliversAFrameOnlyAfterTrigger()
        {
            CameraCaller pcCam = Camera(1);
            pcCam.setSetting("<PixFmt>Mono8</PixFmt><Exposure>10000</Exposure><Trigger>1</Trigger><TriggerSource>Software</TriggerSource>");
            Assert.True(pcCam.start(null, 1000), CameraCaller.LastError);
            Bitmap pcBmp = null;
            uint nIndex = 0;
            // In software-trigger mode no frame arrives within 200 before trigger is called.
            Assert.False(pcCam.fetchImage(ref pcBmp, ref nIndex, 200));
            Assert.True(pcCam.trigger(), CameraCaller.LastError);
            Assert.True(pcCam.fetchImage(ref pcBmp, ref nIndex, 1000), CameraCaller.LastError);
            // After the triggered frame is taken, no second frame follows, so one trigger gives
            // one frame.
            Assert.False(pcCam.fetchImage(ref pcBmp, ref nIndex, 200));
            // Restores free-run trigger mode before uninit.
            pcCam.setSetting("<Trigger>0</Trigger>");
            pcCam.uninit();
        }

        [Fact]
        public void SavedSettingIsReadBackByInit()
        {
            CameraCaller pcCam = Camera(0);
            Assert.True(pcCam.init(), CameraCaller.LastError);
            pcCam.setSetting("<PixFmt>RGB8</PixFmt><Exposure>12345</Exposure>");
            pcCam.saveSetting();
            pcCam.uninit();
            // These values are set but never saved. The test expects init to replace them with the
            // saved RGB8 and 12345.
            pcCam.setSetting("<PixFmt>Mono8</PixFmt><Exposure>500</Exposure>");
            Assert.True(pcCam.init(), CameraCaller.LastError);
            pcCam.uninit();
            Assert.Contains("<PixFmt>RGB8</PixFmt>", pcCam.getSetting());
            Assert.Contains("<Exposure>12345</Exposure>", pcCam.getSetting());
        }

        [Fact]
        public void SavedSettingKeepsFractionalGammaAndWhiteBalanceUnderCommaCulture()
        {
            CultureInfo pcCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal mark, and the values in these lists are also
            // comma-separated. So 1.5 must be saved and read back independent of the thread
            // culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            CameraCaller pcCam = Camera(0);
            try
            {
                Assert.True(pcCam.init(), CameraCaller.LastError);
                pcCam.setSetting("<Gamma>1.5,1,2.5</Gamma><WB>0.5,1,1.25</WB>");
                pcCam.saveSetting();
                pcCam.uninit();
                pcCam.setSetting("<Gamma>1,1,1</Gamma><WB>1,1,1</WB>");
                Assert.True(pcCam.init(), CameraCaller.LastError);
                pcCam.uninit();
                CameraParams pcParams = new CameraParams();
                pcParams.formString(pcCam.getSetting());
                Assert.Equal(new float[] { 1.5f, 1, 2.5f }, pcParams.m_afGamma);
                Assert.Equal(new float[] { 0.5f, 1, 1.25f }, pcParams.m_afWhiteBalance);
            }
            finally
            {
                // Runs even when an assertion fails, restoring the in-memory settings and the
                // thread's culture.
                pcCam.setSetting("<Gamma>1,1,1</Gamma><WB>1,1,1</WB>");
                System.Threading.Thread.CurrentThread.CurrentCulture = pcCulture;
            }
        }

        [Fact]
        public void InitOfUnknownIDFails()
        {
            // An ID that is not among the cameras makes init fail and set LastError.
            Assert.False(CameraCaller.getInstanceByID("00000000").init());
            Assert.Contains("相机初始化失败", CameraCaller.LastError);
        }

        [Fact]
        public void ConfigWindowShowsLiveFramesAndOKSaves()
        {
            CameraCaller pcCam = Camera(1);
            pcCam.setSetting("<PixFmt>RGB8</PixFmt><Exposure>10000</Exposure><Trigger>0</Trigger>");
            bool bLive = false;
            // A Windows Forms timer ticks on the UI thread, so it keeps firing inside the modal
            // loop of showConfigWindow.
            Timer pcTimer = new Timer { Interval = 200 };
            pcTimer.Tick += (s, e) =>
            {
                Form frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "frmConfig");
                PictureBox pbView = frm == null ? null : (PictureBox)frm.Controls["pbView"];
                if (pbView != null && pbView.Image != null)
                {
                    bLive = true;
                    // Stopped before OK is clicked so no later tick tries to close the form again.
                    pcTimer.Stop();
                    ((Button)frm.Controls["btnOK"]).PerformClick();
                }
            };
            pcTimer.Start();
            pcCam.showConfigWindow();
            pcTimer.Dispose();
            Assert.True(bLive);
            Assert.False(pcCam.Started);
            // Single needs exactly one saved file whose name holds this camera's ID, so clicking
            // OK wrote the settings.
            string strFile = Directory.GetFiles(s_strDir).Single(f => f.Contains(pcCam.ID));
            Assert.Contains("<PixFmt>RGB8</PixFmt>", File.ReadAllText(strFile));
        }
    }
}
