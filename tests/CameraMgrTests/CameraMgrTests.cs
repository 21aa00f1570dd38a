/*
 * Exercises a camera manager end to end against files on disk. Each test builds a private folder
 * holding a three-camera list and one settings file per camera, gets the manager by an ID, points
 * it at that folder and then drives it. Cameras are addressed by their position in the list, and
 * each is taken through init, start, fetch, stop and uninit in that order. Parameter changes are
 * checked both in the frames they produce and in the settings file that saveParam rewrites. A
 * config dialog is driven by a timer while it is shown, and its result is read back from the list
 * file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace CameraMgrTests
{
    // Through CameraMgr.Environment as a host drives it: a stored list of cameras of several brands.
    public class CameraMgrTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own folder under
        /// the temp path.
        /// </summary>
        readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "CameraMgrTests-" + Guid.NewGuid().ToString("N"));
        readonly string m_strMgrPath;

        public CameraMgrTests()
        {
            Directory.CreateDirectory(m_strRoot);
            // This path is built with '/', while write and the assertions append '\\'; on Windows
            // both separators name the same folder.
            m_strMgrPath = m_strRoot + "/mgr";
        }

        public void Dispose()
        {
            // The recursive delete removes everything the manager and the helpers wrote, and it
            // runs after every test.
            Directory.Delete(m_strRoot, true);
        }

        // Paths as CameraMgr builds them: the manager's folder + "\" + file
        void write(string strFile, string strText)
        {
            Directory.CreateDirectory(m_strMgrPath + "\\");
            // The text is stored in the GB2312 code page, not the default encoding.
            File.WriteAllText(m_strMgrPath + "\\" + strFile, strText, Encoding.GetEncoding("GB2312"));
        }

        CameraMgr.Environment createMgr(string strMgrID)
        {
            // Two 8x6 24-bit bitmaps go into this folder. The LocalFiles camera's setting is the
            // folder's path, which is why its frames come out 8x6.
            string strImages = Path.Combine(m_strRoot, "images");
            Directory.CreateDirectory(strImages);
            for (int i = 0; i < 2; i++)
            {
                using (Bitmap pcBmp = new Bitmap(8, 6, PixelFormat.Format24bppRgb))
                {
                    pcBmp.Save(Path.Combine(strImages, i + ".bmp"), ImageFormat.Bmp);
                }
            }
            // List order sets the positions: 0 is 21500001, 1 is L1 and 2 is V1, each entry
            // written as [brand]ID.
            write(strMgrID + "-Cameras.txt", "<Cam>[Basler]21500001</Cam><Cam>[LocalFiles]L1</Cam><Cam>[VirtualCam]V1</Cam>");
            // This is the starting exposure of position 0; the parameter test reads it back as
            // 10000.
            write("Basler\\21500001-CameraSetting.txt", "<Exposure>10000</Exposure>");
            write("LocalFiles\\L1-CameraSetting.txt", strImages);
            write("VirtualCam\\V1-CameraSetting.txt", "20");
            CameraMgr.Environment pcMgr = CameraMgr.Environment.getInstance(strMgrID);
            // The manager is pointed at the folder written above, and the assertions that follow
            // show it reads the list and settings from there.
            pcMgr.SettingBasePath = m_strMgrPath;
            return pcMgr;
        }

        /// <summary>
        /// Averages the red value along the middle row, sampling every seventh column. The divisor
        /// is the sample count, ceil(Width/7): for a width of 640, x runs 0, 7, …, 637, which is 92
        /// samples, and (640+6)/7 = 92.
        /// </summary>
        static double meanOf(Bitmap pcBmp)
        {
            double dSum = 0;
            for (int x = 0; x < pcBmp.Width; x += 7)
            {
                dSum += pcBmp.GetPixel(x, pcBmp.Height / 2).R;
            }
            return dSum / ((pcBmp.Width + 6) / 7);
        }

        [Fact]
        public void CamerasOfSeveralBrandsRunThroughTheManager()
        {
            CameraMgr.Environment pcMgr = createMgr("Brands");
            // Position 3 is past the three-entry list and gives an empty serial rather than
            // failing.
            Assert.Equal(new[] { "21500001", "L1", "V1", "" },
                new[] { pcMgr.getCameraSN(0), pcMgr.getCameraSN(1), pcMgr.getCameraSN(2), pcMgr.getCameraSN(3) });
            // Expected frame sizes by position: the vendor and virtual cameras give 640x480, and
            // the file camera gives the 8x6 bitmaps.
            Size[] asz = { new Size(640, 480), new Size(8, 6), new Size(640, 480) };
            for (int nPos = 0; nPos < 3; nPos++)
            {
                Assert.True(pcMgr.initCamera(nPos), pcMgr.LastError);
                // Init alone does not start grabbing; start is a separate step.
                Assert.True(pcMgr.IsInited(nPos) && !pcMgr.IsStarted(nPos));
                Assert.True(pcMgr.startCamera(nPos), pcMgr.LastError);
                Assert.True(pcMgr.IsStarted(nPos));
                Bitmap pcBmp = null;
                uint nFrame = 0;
                Assert.True(pcMgr.fetchImage(nPos, ref pcBmp, ref nFrame, 5000), pcMgr.LastError);
                Assert.Equal(asz[nPos], pcBmp.Size);
                Assert.True(pcMgr.stopCamera(nPos));
                Assert.False(pcMgr.IsStarted(nPos));
                pcMgr.uninitCamera(nPos);
                Assert.False(pcMgr.IsInited(nPos));
            }
        }

        [Fact]
        public void ParamsOfAVendorCameraRoundTripReachTheFramesAndAreSaved()
        {
            CameraMgr.Environment pcMgr = createMgr("Params");
            // Here startCamera is called without a prior initCamera, and it still has to succeed.
            Assert.True(pcMgr.startCamera(0), pcMgr.LastError);
            Assert.NotEmpty(pcMgr.getFormatSupported(0));
            Bitmap pcBmp = null;
            uint nFrame = 0;
            Assert.True(pcMgr.fetchImage(0, ref pcBmp, ref nFrame, 5000));
            // This is the brightness at 10000 µs exposure, used as the baseline for the check
            // after the change.
            double dBright = meanOf(pcBmp);

            CameraMgr.CameraParams pcParam = new CameraMgr.CameraParams();
            Assert.True(pcMgr.getParam(0, ref pcParam));
            Assert.Equal(10000, pcParam.m_nExposureUs);
            // Halving the exposure should roughly halve the sampled red mean, hence the 40–60%
            // window.
            pcParam.m_nExposureUs = 5000;
            pcParam.m_bFlipH = true;
            Assert.True(pcMgr.setParam(0, pcParam));
            CameraMgr.CameraParams pcBack = new CameraMgr.CameraParams();
            pcMgr.getParam(0, ref pcBack);
            Assert.Equal(5000, pcBack.m_nExposureUs);
            Assert.True(pcBack.m_bFlipH);

            // frames already queued may still have the old exposure: take a later one
            for (int i = 0; i < 6; i++)
            {
                Assert.True(pcMgr.fetchImage(0, ref pcBmp, ref nFrame, 5000));
            }
            Assert.InRange(meanOf(pcBmp), dBright * 0.4, dBright * 0.6);

            // saveParam writes the current parameters back into that camera's settings file, which
            // the next line reads.
            Assert.True(pcMgr.saveParam(0));
            Assert.Contains("<Exposure>5000</Exposure>", File.ReadAllText(m_strMgrPath + "\\Basler\\21500001-CameraSetting.txt"));
            pcMgr.uninitCamera(0);
        }

        [Fact]
        public void APositionPastTheListFails()
        {
            CameraMgr.Environment pcMgr = createMgr("Past");
            // The list has three entries, so position 3 fails and LastError holds the fixed
            // not-present message.
            Assert.False(pcMgr.initCamera(3));
            Assert.Equal("指定序号不存在相机.", pcMgr.LastError);
        }

        [Fact]
        public void TheDialogAddsAndRemovesCameras()
        {
            CameraMgr.Environment pcMgr = createMgr("Dialog");
            // A Forms timer ticks on this thread's message loop, so the tick runs only while
            // showConfigWnd has the dialog open and pumping messages.
            Timer pcTimer = new Timer { Interval = 300 };
            pcTimer.Tick += (s, e) =>
            {
                pcTimer.Stop();
                // The dialog is the most recently opened form.
                Form frm = Application.OpenForms[Application.OpenForms.Count - 1];
                ((ComboBox)frm.Controls["cbBrand"]).SelectedItem = "VirtualCam";
                // This adds V9 under VirtualCam, then removes list entry 0 (21500001), and only OK
                // commits the changes.
                frm.Controls["cbID"].Text = "V9";
                ((Button)frm.Controls["btnAdd"]).PerformClick();
                ((ListBox)frm.Controls["lstCameras"]).SelectedIndex = 0;
                ((Button)frm.Controls["btnRemove"]).PerformClick();
                ((Button)frm.Controls["btnOK"]).PerformClick();
            };
            pcTimer.Start();
            pcMgr.showConfigWnd();
            // OK rewrites the list file: the removed first entry is gone, and V9 is appended after
            // the existing ones.
            Assert.Equal("<Cam>[LocalFiles]L1</Cam><Cam>[VirtualCam]V1</Cam><Cam>[VirtualCam]V9</Cam>",
                File.ReadAllText(m_strMgrPath + "\\Dialog-Cameras.txt"));
            // Positions shift down after the removal, and the manager's in-memory list matches the
            // file.
            Assert.Equal(new[] { "L1", "V1", "V9" }, new[] { pcMgr.getCameraSN(0), pcMgr.getCameraSN(1), pcMgr.getCameraSN(2) });
        }
    }
}
