/*
 * Tests CameraCaller against two simulated Basler cameras reached through PylonC.NET. xUnit builds
 * a new instance for each test, so the constructor gives each test its own settings base path
 * under the temp directory. Dispose uninitialises every camera and removes what that path left
 * behind. Most tests get a configured camera from Camera(), start it, take one frame with Grab()
 * and read raw 8-bit rows with Row(). Expected pixel values follow from the scene described on the
 * class.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BaslerCameraCaller;
using PylonC.NET;
using Xunit;

namespace BaslerTests
{
    // 模拟场景: 三条竖带 R/G/B, Mono8 亮度 96/130/74; 底部 32 行有一个移动的白块
    public class BaslerTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so settings files saved by one test cannot be read back by
        /// another.
        /// </summary>
        private readonly string m_strBase = Path.Combine(Path.GetTempPath(), "BaslerTests-" + Guid.NewGuid().ToString("N"));

        public BaslerTests()
        {
            // SettingBasePath is static, so it has to be reset before each test touches any
            // camera.
            CameraCaller.SettingBasePath = m_strBase;
        }

        public void Dispose()
        {
            // Closes every camera so the next test, or the device-handle test, finds all cameras
            // released.
            foreach (string strID in CameraCaller.getCameraIDs())
            {
                CameraCaller.getInstanceByID(strID).uninit();
            }
            // Mono 下设置路径以 '\' 结尾: 目录与文件都落在临时目录中, 以 m_strBase 的名字开头
            foreach (string strPath in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(m_strBase) + "*"))
            {
                if (Directory.Exists(strPath))
                {
                    // The delete is not recursive, so it succeeds only if the directory is already
                    // empty.
                    Directory.Delete(strPath);
                }
                else
                {
                    File.Delete(strPath);
                }
            }
        }

        // 白平衡关、比例 1、曝光 10000us 时图像即场景值
        private static CameraCaller Camera(int nPos, Action<CameraParams> fnSet = null)
        {
            // Software trigger source lets the trigger test fire frames with trigger(); fnSet runs
            // after these defaults so a test can override any of them.
            CameraParams pcParams = new CameraParams { m_strPixFmt = "Mono8", m_strWhiteBalanceAuto = "Off", m_nExposureUs = 10000, m_strTriggerSource = "Software" };
            fnSet?.Invoke(pcParams);
            CameraCaller pcCam = CameraCaller.getInstanceByPos(nPos);
            // Settings travel as the string produced by CameraParams.toString().
            pcCam.setSetting(pcParams.toString());
            return pcCam;
        }

        private static Bitmap Grab(CameraCaller pcCam)
        {
            Bitmap pcBmp = null;
            uint nIndex = 0;
            // On failure LastError becomes the assert message; the wait is at most 3000 ms.
            Assert.True(pcCam.fetchImage(ref pcBmp, ref nIndex, 3000), CameraCaller.LastError);
            return pcBmp;
        }

        // 8 位图像的一行
        private static byte[] Row(Image pcImg, int y)
        {
            Bitmap pcBmp = (Bitmap)pcImg;
            // Locks with the bitmap's own format but copies only Width bytes per row, so results
            // are meaningful only for one-byte-per-pixel images.
            BitmapData pcData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadOnly, pcBmp.PixelFormat);
            byte[] auch = new byte[pcBmp.Width];
            // Rows start at multiples of Stride, which can exceed Width because of padding.
            Marshal.Copy(pcData.Scan0 + y * pcData.Stride, auch, 0, auch.Length);
            pcBmp.UnlockBits(pcData);
            return auch;
        }

        [Fact]
        public void ListsBothCamerasWithNetInfo()
        {
            string[] astrIDs = CameraCaller.getCameraIDs();
            // Exactly two cameras, listed in this order.
            Assert.Equal(new[] { "21500001", "21500002" }, astrIDs);
            CameraCaller pcCam = CameraCaller.getInstanceByPos(1);
            // Lookup by position and by ID must return the same cached instance.
            Assert.Same(CameraCaller.getInstanceByID(astrIDs[1]), pcCam);
            string strIP, strMask, strGateway;
            Assert.True(pcCam.GigeNetInfo(out strIP, out strMask, out strGateway));
            Assert.Equal(new[] { "127.0.1.2", "255.0.0.0", "127.0.0.1" }, new[] { strIP, strMask, strGateway });
        }

        [Fact]
        public void Mono8FrameIsTheSetROI()
        {
            // Offset (100,50) means output pixel (0,0) is sensor pixel (100,50).
            CameraCaller pcCam = Camera(0, p => p.m_pcROI = new Rectangle(100, 50, 200, 120));
            Assert.True(pcCam.start());
            Bitmap pcBmp = Grab(pcCam);
            Assert.Equal(PixelFormat.Format8bppIndexed, pcBmp.PixelFormat);
            Assert.Equal(new Size(200, 120), pcBmp.Size);
            Assert.Equal(96, Row(pcBmp, 0)[0]);      //传感器 x=100: 红带
            Assert.Equal(130, Row(pcBmp, 0)[150]);   //传感器 x=250: 绿带
        }

        [Fact]
        public void BayerOnCameraWithAbsAndRawFeaturesGivesSceneColours()
        {
            // 相机 1 用 ExposureTimeAbs / GainRaw: 曝光减半, 增益 +6dB, 亮度约不变
            CameraCaller pcCam = Camera(1, p => { p.m_strPixFmt = "BayerRG8"; p.m_nExposureUs = 5000; p.m_fGain = 6; });
            Assert.True(pcCam.start());
            Bitmap pcBmp = Grab(pcCam);
            Assert.Equal(PixelFormat.Format24bppRgb, pcBmp.PixelFormat);
            Assert.Equal(new Size(640, 480), pcBmp.Size);
            int[][] anExpect = { new[] { 180, 60, 60 }, new[] { 60, 180, 60 }, new[] { 60, 60, 180 } };
            for (int i = 0; i < 3; i++)
            {
                // x = 106, 319, 532 are roughly the centres of three 213-pixel bands across 640.
                Color c = pcBmp.GetPixel(106 + 213 * i, 100);
                // Allows a summed R+G+B error of up to 6 for demosaicing and rounding.
                Assert.InRange(Math.Abs(c.R - anExpect[i][0]) + Math.Abs(c.G - anExpect[i][1]) + Math.Abs(c.B - anExpect[i][2]), 0, 6);
            }
        }

        [Fact]
        public void TriggerModeGivesOneFramePerTrigger()
        {
            CameraCaller pcCam = Camera(0, p => p.m_bTrigger = true);
            Assert.True(pcCam.start());
            Bitmap pcBmp = null;
            uint nIndex = 0;
            // With trigger mode on and no trigger sent, no frame arrives within 300 ms.
            Assert.False(pcCam.fetchImage(ref pcBmp, ref nIndex, 300));
            Assert.Equal("取图超时.", CameraCaller.LastError);
            Assert.True(pcCam.trigger());
            Grab(pcCam);
            // A second fetch times out, proving one trigger yields exactly one frame.
            Assert.False(pcCam.fetchImage(ref pcBmp, ref nIndex, 300));
        }

        [Fact]
        public void StartWithCallbackDeliversFrames()
        {
            CameraCaller pcCam = Camera(0);
            int nFrames = 0;
            Size szLast = Size.Empty;
            // The callback runs on the grab thread, hence Interlocked; it counts frames and
            // records the last size.
            Assert.True(pcCam.start((pcBmp, nIndex) => { szLast = pcBmp.Size; Interlocked.Increment(ref nFrames); return false; }));
            // Polls for at most 50 × 100 ms = 5 s, stopping early once three frames have arrived.
            for (int i = 0; i < 50 && nFrames < 3; i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(pcCam.stop());
            Assert.True(nFrames >= 3);
            Assert.Equal(new Size(640, 480), szLast);
        }

        [Fact]
        public void SettingsAreAdjustedSavedAndReadBackByInit()
        {
            CameraCaller pcCam = CameraCaller.getInstanceByPos(1);
            Assert.True(pcCam.init());
            CameraParams pcParams = new CameraParams { m_strPixFmt = "BayerBG8", m_strWhiteBalanceAuto = "Off", m_nExposureUs = 5, m_fGain = 3,
                m_pcROI = new Rectangle(8, 10, 322, 240), m_bTrigger = true, m_strTriggerSource = "Line1", m_nTriggerDelayUs = 100, m_bFlipH = true };
            pcCam.setSetting(pcParams.toString());
            // 曝光限到最小 20us, 宽度取 4 的倍数
            pcParams.m_nExposureUs = 20;
            // 322 is rounded down to 320, the nearest multiple of 4.
            pcParams.m_pcROI.Width = 320;
            string strExpect = pcParams.toString();
            Assert.Equal(strExpect, pcCam.getSetting());
            pcCam.saveSetting();
            pcCam.uninit();
            // Overwrites the in-memory settings with defaults, so the values read after init can
            // only come from the saved file.
            pcCam.setSetting(new CameraParams().toString());
            Assert.True(pcCam.init());
            Assert.Equal(strExpect, pcCam.getSetting());
        }

        [Fact]
        public void FlipMirrorsTheFrame()
        {
            CameraCaller pcCam = Camera(0, p => { p.m_bFlipH = true; p.m_bFlipV = true; });
            Assert.True(pcCam.start());
            Bitmap pcBmp = Grab(pcCam);
            // Horizontal flip puts the blue band (74) on the left and the red band (96) on the
            // right.
            Assert.Equal(74, Row(pcBmp, 240)[0]);
            Assert.Equal(96, Row(pcBmp, 240)[639]);
            // 白块从底部翻到顶部
            Assert.Contains((byte)255, Row(pcBmp, 0));
            // Row 479 was the top row before the vertical flip, so it must not contain the white
            // block.
            Assert.DoesNotContain((byte)255, Row(pcBmp, 479));
        }

        [Fact]
        public void StoredRectifyStringIsAppliedToFrames()
        {
            CameraCaller pcCam = Camera(0);
            // 校正实例按 CameraCaller.string2int(ID) 编号
            Rectifty.Rectify pcRectify = Rectifty.Rectify.getInstance((int)typeof(CameraCaller).GetMethod("string2int", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pcCam, new object[] { pcCam.ID }));
            // 四点单应: 左右镜像
            pcRectify.setRectifyString("(0,0),(639,0);(639,0),(0,0);(0,479),(639,479);(639,479),(0,479)");
            // The Rectify instance outlives this test, so the finally clears its string to keep
            // the mirroring out of later tests.
            try
            {
                Assert.True(pcCam.start());
                Bitmap pcBmp = Grab(pcCam);
                // The mirror homography gives the same result as a horizontal flip.
                Assert.Equal(74, Row(pcBmp, 240)[0]);
                Assert.Equal(96, Row(pcBmp, 240)[639]);
            }
            finally
            {
                pcRectify.setRectifyString("");
            }
        }

        [Fact]
        public void ErrorPaths()
        {
            Bitmap pcBmp = null;
            uint nIndex = 0;
            // Camera 0 has not been started in this test, so fetching fails immediately.
            Assert.False(CameraCaller.getInstanceByPos(0).fetchImage(ref pcBmp, ref nIndex, 100));
            Assert.Equal("相机尚未启动.", CameraCaller.LastError);
            // No camera has ID 99999999, so init fails.
            Assert.False(CameraCaller.getInstanceByID("99999999").init());
            Assert.EndsWith("[初始化失败]", CameraCaller.LastError);
        }

        [Fact]
        public void InitFailsWhileAnotherHandleHoldsTheCameraAndWorksOnceItIsReleased()
        {
            // 另一程序以控制权打开了相机
            Pylon.Initialize();
            // Opening with control access first makes CameraCaller's own open fail.
            PYLON_DEVICE_HANDLE hOther = Pylon.CreateDeviceByIndex(0);
            Pylon.DeviceOpen(hOther, Pylon.cPylonAccessModeControl);
            CameraCaller pcCam = Camera(0);
            try
            {
                Assert.False(pcCam.init());
            }
            finally
            {
                Pylon.DeviceClose(hOther);
                Pylon.DestroyDevice(hOther);
                // Terminate balances the Initialize above.
                Pylon.Terminate();
            }
            // start succeeds without another explicit init once the other handle is closed.
            Assert.True(pcCam.start(), CameraCaller.LastError);
            Grab(pcCam);
        }

        [Fact]
        public void ConfigWindowShowsLiveFramesAppliesExposureAndSavesOnOK()
        {
            CameraCaller pcCam = Camera(0);
            int[] anSeen = { -1, -1 };
            int nStep = 0;
            // showConfigWindow blocks until the window closes; this WinForms timer ticks inside
            // that window's message loop and drives the dialog.
            using (System.Windows.Forms.Timer pcTimer = new System.Windows.Forms.Timer { Interval = 500 })
            {
                pcTimer.Tick += (s, e) =>
                {
                    Form frm = Application.OpenForms["frmConfig"];
                    PictureBox pbView = frm == null ? null : (PictureBox)frm.Controls.Find("pbView", true)[0];
                    if (pbView == null || pbView.Image == null)
                    {
                        return;
                    }
                    // 先记下亮度并把曝光减半, 再等到新亮度的帧后按确定
                    int nGray = Row(pbView.Image, 10)[10];
                    if (nStep == 0)
                    {
                        anSeen[0] = nGray;
                        ((NumericUpDown)frm.Controls.Find("nudExposure", true)[0]).Value = 5000;
                    }
                    else if (nGray != anSeen[0] || nStep > 20)
                    {
                        // Either the brightness changed or more than 20 ticks (about 10 s) have
                        // passed.
                        anSeen[1] = nGray;
                        pcTimer.Stop();
                        ((Button)frm.Controls.Find("btnOK", true)[0]).PerformClick();
                    }
                    nStep++;
                };
                pcTimer.Start();
                pcCam.showConfigWindow();
            }
            Assert.Equal(96, anSeen[0]);
            // Halving the exposure from 10000 to 5000 µs halves the brightness: 96 becomes 48.
            Assert.Equal(48, anSeen[1]);
            string strFile = m_strBase + "\\" + pcCam.ID + "-CameraSetting.txt";
            // OK must have saved the new exposure to the per-camera settings file.
            Assert.Contains("<Exposure>5000</Exposure>", File.ReadAllText(strFile));
        }
    }
}
