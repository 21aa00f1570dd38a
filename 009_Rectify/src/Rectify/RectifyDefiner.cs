/*
 * Rectify keeps one instance per integer ID and creates it on first request under a static lock.
 * Each instance loads its rectify string from StaticDefine once. doRectify turns that string into
 * a two-int-per-pixel mapping matrix in unmanaged memory and corrects bitmaps in place through
 * RectifyArithm. The matrix is reused until the pixel count changes or setRectifyString stores a
 * new string, which frees it so the next doRectify rebuilds it. The static methods pass
 * calibration work straight to RectifyArithm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Definer;

namespace Rectifty
{
    /// <summary>
    /// 矫正处理类
    /// </summary>
    public class Rectify
    {
        /// <summary>
        /// 获取多ID的边缘多项式拟合实例
        /// </summary>
        /// <param name="nID">多ID边缘多项式拟合实例的ID</param>
        /// <returns>对象实例</returns>
        static public Rectify getInstance(int nID)
        {
            // The check and the add happen under one lock, so concurrent callers asking for the
            // same ID get the same instance.
            Rectify pcThis = null;
            lock (s_pcLocker)
            {
                if (!s_mapThis.ContainsKey(nID))
                    s_mapThis.Add(nID, new Rectify(nID));

                pcThis = s_mapThis[nID];
            }
            return pcThis;
        }
        static private Dictionary<int, Rectify> s_mapThis = new Dictionary<int, Rectify>();
        static private object s_pcLocker = new Object();
        private Rectify(int nID)
        {
            this.m_nID = nID;
        }

        /// <summary>
        /// 显示配置窗口
        /// </summary>
        public void showConfigWindow(Bitmap pcBmp)
        {
            // The dialog works on a clone, so the caller's bitmap is neither changed nor disposed
            // here; a 24-bit clone is converted to gray and then disposed.
            Bitmap bmp = (Bitmap)pcBmp.Clone();
            if (pcBmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                Bitmap bmpNew = bmp;
                bmp = RectifyArithm.DIB2Gray(bmp);
                bmpNew.Dispose();
            }
            // After conversion only 8-bit indexed images go on; any other format stops here with a
            // message.
            if (bmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                MessageBox.Show("仅支持8位灰度和24位彩图.");
                bmp.Dispose();
                return;
            }
            frmRectiry frm = new frmRectiry(bmp);
            // A new string is saved only when the dialog ends with OK; cancelling keeps the stored
            // one.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                setRectifyString(frm.RectifyString);
            }
            frm.Dispose();
            bmp.Dispose();

        }
        /// <summary>
        /// 清除字符串
        /// </summary>
        public void cleanRecifyString()
        {
            // Saving an empty string makes HaveRectifyString false and makes doRectify fail with
            // the empty-string error.
            setRectifyString("");
        }

        /// <summary>
        /// 矫正后最后操作的出错信息
        /// </summary>
        public string LastError { get; set; }
        /// <summary>
        /// 获取纠正字符串
        /// </summary>
        /// <returns>
        /// 字符串
        /// </returns>
        public string getRectifyString()
        {
            // The flag makes the first call the only disk read, even when that read gave an empty
            // string, so later edits to the file are not seen.
            if (!m_bRectifyStringGot)
            {
                m_bRectifyStringGot = true;
                m_strRectifyString = StaticDefine.getRectifyString(m_nID);
            }
            return m_strRectifyString;
        }

        /// <summary>
        /// 设置矫正字符串
        /// </summary>
        /// <param name="str">
        /// 字符串
        /// </param>
        public void setRectifyString(string str)
        {
            // Null becomes empty so the Length checks elsewhere never meet null.
            if (str == null)
                str = "";
            m_strRectifyString = str;
            StaticDefine.setRectifyString(str, m_nID);
            m_bRectifyStringGot = true;
            // The matrix is freed under the lock doRectify holds, so it is not released during a
            // correction; zeroing the pointer and length forces a rebuild from the new string.
            lock (m_pcLocker)
            {
                if (m_ipMtx != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(m_ipMtx);
                    m_ipMtx = IntPtr.Zero;
                    m_nMtxLen = 0;
                }
            }
        }


        /// <summary>
        /// Used to copy the locked bitmap bytes into a separate buffer before correction.
        /// </summary>
        [DllImport("ntdll.dll", EntryPoint = "memcpy")]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);

        /// <summary>
        /// Number of pixels the cached matrix was built for; the matrix holds two ints per pixel,
        /// so 640x480 takes 307200 * 8 = 2,457,600 bytes.
        /// </summary>
        private int m_nMtxLen = 0;
        private int m_nGridSize = 0;
        private IntPtr m_ipMtx = IntPtr.Zero;
        private string m_strRectifyString = "";
        private bool m_bRectifyStringGot = false;
        /// <summary>
        /// Result of the last matrix build, reused while the matrix stays cached, so a failed build
        /// keeps failing until the size or the string changes.
        /// </summary>
        private bool m_bMtxCreatedOK = false;
        private int m_nID = 0;
        private object m_pcLocker = new Object();

        /// <summary>
        /// 判断是否有修正字符串
        /// </summary>
        public bool HaveRectifyString
        {
            get
            {
                // The same one-time lazy load as getRectifyString.
                if (!m_bRectifyStringGot)
                {
                    m_bRectifyStringGot = true;
                    m_strRectifyString = StaticDefine.getRectifyString(m_nID);
                }
                if (m_strRectifyString.Length > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 修正图像
        /// </summary>
        /// <param name="pcBmp">
        /// 图片数据
        /// </param>
        /// <param name="bUseCuda">
        /// 是否要调用GPU修正图像
        /// </param>
        /// <returns>
        /// 修正成功返回true，失败返回false.
        /// </returns>
        public bool doRectify(Bitmap pcBmp, bool bUseCuda = false)
        {
            // The format is checked first, so unsupported images fail before any string loading or
            // allocation.
            if (pcBmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format8bppIndexed && pcBmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                this.LastError = "仅支持8位灰度和24位彩图.";
                return false;
            }
            if (!m_bRectifyStringGot)
            {
                m_bRectifyStringGot = true;
                m_strRectifyString = StaticDefine.getRectifyString(m_nID);
            }
            if (m_strRectifyString.Length == 0)
            {
                this.LastError = "纠正字符串为空.";
                return false;
            }
            lock (m_pcLocker)
            {
                // Only the pixel count is compared: a matrix built for 640x480 is rebuilt for
                // 800x600 but reused for 480x640.
                if (m_nMtxLen != (pcBmp.Width* pcBmp.Height) && m_ipMtx != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(m_ipMtx);
                    m_ipMtx = IntPtr.Zero;
                }
                if (m_ipMtx == IntPtr.Zero)
                {
                    m_nMtxLen = pcBmp.Width * pcBmp.Height;
                    m_ipMtx = Marshal.AllocHGlobal(m_nMtxLen * 2 * sizeof(int));
                    // Tags are stripped from a local copy so the cached string keeps its full
                    // content.
                    string strRectifyString = m_strRectifyString;
                    // GridSize and CenOff are taken out of the string, and the rest of the text
                    // goes to the matrix builder.
                    string strGridSize = getAndRemoveBody(ref strRectifyString, "<GridSize>", "</GridSize>");
                    string strCenOff = getAndRemoveBody(ref strRectifyString, "<CenOff>", "</CenOff>");
                    int nGridSize = 0;
                    float fCenOffX = 0, fCenOffY = 0;
                    // Parse errors are ignored and leave defaults: an empty or non-numeric
                    // GridSize throws, so both the grid size and the offsets stay 0. A CenOff of
                    // "1.5,-2" gives X 1.5 and Y -2, but it needs exactly two parts.
                    try
                    {
                        nGridSize = Convert.ToInt32(strGridSize);
                        string[] rgCenOff = strCenOff.Split(',');
                        if (rgCenOff.Length == 2)
                        {
                            fCenOffX = float.Parse(rgCenOff[0]);
                            fCenOffY = float.Parse(rgCenOff[1]);
                        }
                    }
                    catch (Exception) { }

                    m_bMtxCreatedOK = RectifyArithm.countRectifyMatrix(strRectifyString, m_ipMtx, pcBmp.Width, pcBmp.Height, ref nGridSize, fCenOffX, fCenOffY);
                }
                if (m_bMtxCreatedOK)
                {
                    System.Drawing.Imaging.BitmapData bmpData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, pcBmp.PixelFormat);

                    // The copy keeps the original pixels as the source while the routine writes
                    // its output into the bitmap's own buffer; the size uses Stride, so row
                    // padding is included.
                    IntPtr ipData = Marshal.AllocHGlobal(bmpData.Stride * bmpData.Height);
                    memcpy(ipData, bmpData.Scan0, (uint)(bmpData.Stride * bmpData.Height));

                    if (pcBmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                        RectifyArithm.correctFromMtxGray8(ipData, bmpData.Scan0, m_ipMtx, pcBmp.Width, pcBmp.Height, bUseCuda);
                    else
                        RectifyArithm.correctFromMtxDIB(ipData, bmpData.Scan0, m_ipMtx, pcBmp.Width, pcBmp.Height, bUseCuda);

                    Marshal.FreeHGlobal(ipData);
                    pcBmp.UnlockBits(bmpData);
                }
                else
                {
                    this.LastError = "创建畸变影射信息失败.";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the text between the first head tag and the first tail tag and removes both tags
        /// with their text. "a&lt;GridSize&gt;20&lt;/GridSize&gt;b" gives "20" and leaves "ab". If
        /// a tag is missing or the tail comes first, it returns empty and leaves str unchanged.
        /// </summary>
        private string getAndRemoveBody(ref string str, string strHeadTag, string strTailTag)
        {
            string strBody = "";
            int nHead = str.IndexOf(strHeadTag);
            int nTail = str.IndexOf(strTailTag);
            if (nHead < nTail && nHead >= 0 && nTail < str.Length)
            {
                strBody = str.Substring(nHead + strHeadTag.Length, nTail - nHead - strHeadTag.Length);
                str = str.Remove(nHead, nTail - nHead + strTailTag.Length);
            }
            return strBody;
        }

        /// <summary>
        /// [静态方法]读取CalibrationString
        /// </summary>
        static public double getResolution(string CalibrationString)
        {
            // Reads the resolution from a calibration string; it uses no instance state.
            return RectifyArithm.getResolution(CalibrationString);
        }

        /// <summary>
        /// [静态方法] 获取物理视野位置和大小
        /// </summary>
        static public RectangleF getPhysicalViewRange(string CalibrationString)
        {
            return RectifyArithm.getPhysicalViewRange(CalibrationString);
        }

        /// <summary>
        /// 通过QR定位点网格提取标定标定字符串
        /// </summary>
        /// <param name="Gray8">8位灰度图</param>
        /// <param name="str">返回的标定字符串</param>
        /// <param name="IntevalMM">标定时用到的网格实际物理尺寸</param>
        static public bool getCalibrationStringOfQRDot(Bitmap Gray8,out string str,int IntevalMM)
        {
            // Passes an 8-bit gray bitmap and the grid interval in millimetres to RectifyArithm,
            // which fills str with the calibration string.
            return RectifyArithm.getCalibrationStringOfQRDot(Gray8,out str,IntevalMM);
        }


        /// <summary>[静态方法] 对8位灰度位图根据透视变换矫正
        /// </summary>
        static public bool RectifyWithQRDotBoard(Bitmap Gray, string CalibrationString, double Resolution = 0)
        {
            // Both RectifyWithQRDotBoard overloads pass straight to RectifyArithm; this one has no
            // physical view range, and Resolution defaults to 0.
            return RectifyArithm.RectifyWithQRDotBoard(Gray, CalibrationString, Resolution);
        }


        /// <summary>
        /// [静态方法] 对8位灰度位图根据透视变换矫正，根据物理视野大小切割我们想要的部分。
        /// </summary>
        static public bool RectifyWithQRDotBoard(Bitmap Gray, string CalibrationString,RectangleF PhysicalViewRange,double Resolution = 0)
        {
            return RectifyArithm.RectifyWithQRDotBoard(Gray, CalibrationString, PhysicalViewRange, Resolution);
        }

    }
}
