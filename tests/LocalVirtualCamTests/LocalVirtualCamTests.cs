/*
 * Exercises two camera callers: one plays the image files of a folder named in its setting file,
 * and the other returns a drawn 640x480 frame after a delay read from its setting file. The static
 * constructor points both callers at a temporary setting directory for this run. settingFile and
 * makeFolder fill that directory before a test asks getInstanceByID for a camera under an ID of
 * its own. Tests follow the order start, trigger, fetchImage, uninit, and read the static
 * LastError when a call fails. The config-window test arms a WinForms timer through actOnDialog
 * before showConfigWindow blocks on its dialog.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using LocalCam = LocalFileCameraCaller.CameraCaller;
using VirtualCam = VirtualCamCaller.CameraCaller;

namespace LocalVirtualCamTests
{
    public class LocalVirtualCamTests
    {
        /// <summary>
        /// A new GUID per run keeps files from earlier runs out of view; getInstanceByID returns
        /// one cached instance per ID, so each test also uses IDs of its own.
        /// </summary>
        static readonly string s_strDir = Path.Combine(Path.GetTempPath(), "LocalVirtualCamTests-" + Guid.NewGuid().ToString("N"));
        static readonly string s_strBase = Path.Combine(s_strDir, "set");

        static LocalVirtualCamTests()
        {
            LocalCam.SettingBasePath = s_strBase;
            VirtualCam.SettingBasePath = s_strBase;
        }

        //相机设置文件, 命名同 StaticDefine
        static string settingFile(string strID)
        {
            // For ID "L1" this is s_strBase, a backslash, then "L1-CameraSetting.txt".
            return s_strBase + "\\" + strID + "-CameraSetting.txt";
        }

        //建一个文件夹, 写入给定宽度的图像
        static string makeFolder(string strName, params string[] astrFiles)
        {
            string strFolder = Path.Combine(s_strDir, strName);
            Directory.CreateDirectory(strFolder);
            for (int i = 0; i < astrFiles.Length; ++i)
            {
                string strFile = Path.Combine(strFolder, astrFiles[i]);
                // Width 10 + i records the file's position in astrFiles: the first file is 10
                // pixels wide, the second 11, and so on, and every file is 8 high.
                using (Bitmap pcBmp = new Bitmap(10 + i, 8, PixelFormat.Format24bppRgb))
                {
                    // Any other extension gets BMP data, so d.txt below holds a readable bitmap 13
                    // pixels wide.
                    ImageFormat pcFmt = strFile.EndsWith(".png") ? ImageFormat.Png : strFile.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Bmp;
                    pcBmp.Save(strFile, pcFmt);
                }
            }
            return strFolder;
        }

        [Fact]
        public void LocalFilesPlaysImagesInNameOrderAndWraps()
        {
            //写入顺序 c, a, b (宽 10, 11, 12); 按名播放 a, b, c, e, f; txt 不是图像, e.bmp 读不出, f.png 是 8 位灰度 PNG (宽 13)
            string strFolder = makeFolder("play", "c.png", "a.bmp", "b.jpg", "d.txt");
            // e.bmp has an image extension but text contents, so it is listed for playback and
            // then fails to load.
            File.WriteAllText(Path.Combine(strFolder, "e.bmp"), "not an image");
            File.WriteAllBytes(Path.Combine(strFolder, "f.png"), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAA0AAAAICAAAAAAHTSoTAAAAGUlEQVQI12NgQAaMKsg8FlSeKnlyjP+ReQBG8QHwJZyWTwAAAABJRU5ErkJggg=="));
            File.WriteAllText(settingFile("L1"), strFolder);
            LocalCam cam = LocalCam.getInstanceByID("L1");
            Assert.Same(cam, LocalCam.getInstanceByID("L1"));
            Assert.True(cam.start(null, 1000));
            Assert.True(cam.trigger());
            Bitmap pcBmp = null;
            uint nIndex = 0;
            // Widths in name order a, b, c, e, f, then a again after wrapping; 0 marks the e.bmp
            // slot that must fail. d.txt's width 13 never shows up before it, so the .txt file is
            // skipped by its extension even though it holds a bitmap.
            foreach (int nWidth in new[] { 11, 12, 10, 0, 13, 11 })
            {
                if (nWidth == 0)
                {
                    // The failure still moves playback past e.bmp, because the next call returns
                    // f.png.
                    Assert.False(cam.fetchImage(ref pcBmp, ref nIndex, 1000));
                    Assert.Contains("e.bmp", LocalCam.LastError);
                    continue;
                }
                Assert.True(cam.fetchImage(ref pcBmp, ref nIndex, 1000), LocalCam.LastError);
                Assert.Equal(nWidth, pcBmp.Width);
                // Even the 8-bit grayscale f.png comes back as 24-bit RGB.
                Assert.Equal(PixelFormat.Format24bppRgb, pcBmp.PixelFormat);
            }
            // Five successful fetches out of six calls leave nIndex at 5, so the failed fetch did
            // not advance it.
            Assert.Equal(5u, nIndex);
            cam.uninit();
            Assert.False(cam.Started);
            Assert.False(cam.Inited);
        }

        [Fact]
        public void LocalFilesInitFailsOnMissingOrEmptyFolder()
        {
            File.WriteAllText(settingFile("L2"), Path.Combine(s_strDir, "missing"));
            File.WriteAllText(settingFile("L3"), makeFolder("empty", "x.txt"));
            foreach (string strID in new[] { "L2", "L3" })
            {
                // Cleared first so the NotEqual check below shows that init itself set an error.
                LocalCam.LastError = "";
                Assert.False(LocalCam.getInstanceByID(strID).init());
                Assert.NotEqual("", LocalCam.LastError);
                Assert.False(LocalCam.getInstanceByID(strID).start(null, 1000));
            }
        }

        [Fact]
        public void FetchBeforeStartFails()
        {
            Bitmap pcBmp = null;
            uint nIndex = 0;
            // L4 and V4 have no setting file and were never started; both callers give the same
            // not-started message.
            Assert.False(LocalCam.getInstanceByID("L4").fetchImage(ref pcBmp, ref nIndex, 100));
            Assert.Equal("相机尚未启动.", LocalCam.LastError);
            Assert.False(VirtualCam.getInstanceByID("V4").fetchImage(ref pcBmp, ref nIndex, 100));
            Assert.Equal("相机尚未启动.", VirtualCam.LastError);
        }

        [Fact]
        public void VirtualCamWaitsDelayThenDrawsFrame()
        {
            File.WriteAllText(settingFile("V1"), "300");
            VirtualCam cam = VirtualCam.getInstanceByID("V1");
            Assert.True(cam.start(null, 1000));
            // A 4x4 8-bit bitmap goes in; the asserts show fetchImage replaces it with a 640x480
            // 24-bit frame.
            Bitmap pcBmp = new Bitmap(4, 4, PixelFormat.Format8bppIndexed);
            uint nIndex = 0;
            Stopwatch sw = Stopwatch.StartNew();
            Assert.True(cam.fetchImage(ref pcBmp, ref nIndex, 1000));
            Assert.True(sw.ElapsedMilliseconds >= 290);
            Assert.Equal(new Size(640, 480), pcBmp.Size);
            Assert.Equal(PixelFormat.Format24bppRgb, pcBmp.PixelFormat);
            Assert.Equal(1u, nIndex);
            Color c0 = pcBmp.GetPixel(0, 0);
            bool bDrawn = false;
            // Looks along row 38, from x 20 to 299, for any pixel that differs from the corner
            // pixel, showing that something was drawn on the background.
            for (int x = 20; x < 300 && !bDrawn; ++x)
            {
                bDrawn = pcBmp.GetPixel(x, 38) != c0;
            }
            Assert.True(bDrawn);
            cam.uninit();
            Assert.False(cam.Started);
        }

        [Fact]
        public void VirtualCamTimesOutAndTriggerEndsWait()
        {
            File.WriteAllText(settingFile("V2"), "5000");
            VirtualCam cam = VirtualCam.getInstanceByID("V2");
            Assert.True(cam.start(null, 1000));
            Bitmap pcBmp = null;
            uint nIndex = 0;
            Stopwatch sw = Stopwatch.StartNew();
            // The 200 ms timeout ends before the 5000 ms delay, so the fetch fails with the
            // timeout message.
            Assert.False(cam.fetchImage(ref pcBmp, ref nIndex, 200));
            Assert.Equal("取图超时.", VirtualCam.LastError);
            Assert.InRange(sw.ElapsedMilliseconds, 190, 2000);

            // A second thread triggers after 200 ms, and the fetch returns long before the 5000 ms
            // delay, so trigger ends the wait early.
            new Thread(() => { Thread.Sleep(200); cam.trigger(); }).Start();
            sw.Restart();
            Assert.True(cam.fetchImage(ref pcBmp, ref nIndex, 10000));
            Assert.InRange(sw.ElapsedMilliseconds, 150, 2000);
            cam.uninit();
        }

        //稍后对打开的对话框执行操作
        static void actOnDialog(Action<Form> fnAct)
        {
            // A WinForms timer ticks on the UI thread's message loop, which keeps running while
            // showConfigWindow shows its dialog, so fnAct reaches the open form.
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                // Acts on the first open form and stops the timer first, so the action runs once;
                // while no form is open, the timer keeps ticking every 500 ms.
                foreach (Form frm in Application.OpenForms)
                {
                    timer.Stop();
                    fnAct(frm);
                    return;
                }
            };
            timer.Start();
        }

        [Fact]
        public void ConfigWindowsSaveOnOkOnly()
        {
            //虚拟相机: 设为 250 确定 -> 保存
            actOnDialog(frm =>
            {
                ((NumericUpDown)frm.Controls.Find("nudDelay", true)[0]).Value = 250;
                ((Button)frm.AcceptButton).PerformClick();
            });
            VirtualCam.getInstanceByID("V3").showConfigWindow();
            Assert.Equal("250", File.ReadAllText(settingFile("V3")));

            //本地文件夹相机: 取消 -> 不保存
            actOnDialog(frm => frm.Close());
            // Closing the form acts as cancel, so no setting file for L5 is written.
            LocalCam.getInstanceByID("L5").showConfigWindow();
            Assert.False(File.Exists(settingFile("L5")));
        }
    }
}
