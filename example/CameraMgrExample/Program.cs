/*
 * Command-line host for CameraMgr. "config" opens its configuration window, "grab N DIR" saves N
 * frames from each configured camera as BMP files, and "exposure" or "focus" opens a
 * CameraAdjustAssistant tool fed with images from the first camera. Each camera is taken through
 * init, start, fetching, stop and uninit. The exit code is 0 on success, 1 for bad usage and 2
 * when a camera or a frame failed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CameraMgrExample
{
    //示例宿主程序: 通过 CameraMgr 配置相机, 取图, 以及使用相机调节辅助
    class Program
    {
        static CameraMgr.Environment s_pcMgr = CameraMgr.Environment.getInstance("Example");

        [STAThread]
        static int Main(string[] astrArgs)
        {
            string strCmd = astrArgs.Length > 0 ? astrArgs[0] : "";
            if (strCmd == "config")
            {
                s_pcMgr.showConfigWnd();
                return 0;
            }
            if (strCmd == "grab" && astrArgs.Length == 3)
            {
                // Convert.ToInt32 throws on a count that is not a number, so such input ends the
                // program with an exception rather than with the usage text.
                return grab(Convert.ToInt32(astrArgs[1]), astrArgs[2]);
            }
            if (strCmd == "exposure" || strCmd == "focus")
            {
                return assist(strCmd == "exposure");
            }
            Console.WriteLine("usage: CameraMgrExample.exe config | grab N DIR | exposure | focus");
            return 1;
        }

        //每个已配置的相机取 N 帧, 存为 BMP
        static int grab(int nCount, string strDir)
        {
            Directory.CreateDirectory(strDir);
            int nErrors = 0;
            // Cameras are walked by position until an empty serial number is returned.
            for (int nPos = 0; s_pcMgr.getCameraSN(nPos).Length > 0; nPos++)
            {
                string strSN = s_pcMgr.getCameraSN(nPos);
                if (!s_pcMgr.initCamera(nPos) || !s_pcMgr.startCamera(nPos))
                {
                    Console.WriteLine("{0}: {1}", strSN, s_pcMgr.LastError);
                    // Uninit also runs when init itself failed, so a half-opened camera is
                    // released before moving on.
                    s_pcMgr.uninitCamera(nPos);
                    nErrors++;
                    continue;
                }
                CameraMgr.CameraParams pcParam = new CameraMgr.CameraParams();
                s_pcMgr.getParam(nPos, ref pcParam);
                for (int i = 0; i < nCount; i++)
                {
                    Bitmap pcBmp = null;
                    uint nFrame = 0;
                    // When the camera is set to trigger mode, a trigger is sent before each fetch.
                    if (pcParam.m_bTrigger)
                    {
                        s_pcMgr.triggerCamera(nPos);
                    }
                    // Each fetch waits up to 3000 ms. A failed fetch or a null bitmap counts as
                    // one error, and the loop goes on to the next frame.
                    if (s_pcMgr.fetchImage(nPos, ref pcBmp, ref nFrame, 3000) && pcBmp != null)
                    {
                        string strFile = Path.Combine(strDir, string.Format("{0}-{1}.bmp", strSN, i));
                        pcBmp.Save(strFile, ImageFormat.Bmp);
                        Console.WriteLine("{0}: {1}x{2} {3} frame {4} -> {5}", strSN, pcBmp.Width, pcBmp.Height, pcBmp.PixelFormat, nFrame, strFile);
                        pcBmp.Dispose();
                    }
                    else
                    {
                        Console.WriteLine("{0}: {1}", strSN, s_pcMgr.LastError);
                        nErrors++;
                    }
                }
                s_pcMgr.stopCamera(nPos);
                s_pcMgr.uninitCamera(nPos);
            }
            return nErrors == 0 ? 0 : 2;
        }

        //第一个相机的 8 位灰度图
        static Bitmap fetchGray()
        {
            Bitmap pcBmp = null;
            uint nFrame = 0;
            if (!s_pcMgr.fetchImage(0, ref pcBmp, ref nFrame, 3000) || pcBmp == null)
            {
                return null;
            }
            // Only 24-bit RGB frames are converted and the original is disposed. Other formats are
            // returned unchanged. The result is null when the fetch fails.
            if (pcBmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                Bitmap pcGray = CameraAdjustAssistant.Environment.Instance.DIB2Gray(pcBmp);
                pcBmp.Dispose();
                return pcGray;
            }
            return pcBmp;
        }

        //曝光辅助 / 调焦辅助, 取第一个相机的图像
        static int assist(bool bExposure)
        {
            if (!s_pcMgr.initCamera(0) || !s_pcMgr.startCamera(0))
            {
                Console.WriteLine(s_pcMgr.LastError);
                s_pcMgr.uninitCamera(0);
                return 2;
            }
            if (bExposure)
            {
                // The exposure assistant receives one frame now and the fetch method as a
                // delegate, so it can pull new frames itself. The focus assistant receives only
                // the delegate.
                CameraAdjustAssistant.Environment.Instance.showExposureAssistant(fetchGray(), fetchGray);
            }
            else
            {
                CameraAdjustAssistant.Environment.Instance.showFocusAssistant(fetchGray);
            }
            s_pcMgr.stopCamera(0);
            s_pcMgr.uninitCamera(0);
            return 0;
        }
    }
}
