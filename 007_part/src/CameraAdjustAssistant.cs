/*
 * Wraps a native image-analysis library and exposes it through a single shared instance. The
 * analysis methods check the bitmap's pixel format, lock its pixels, pass the raw buffer and
 * stride to the native routine, and unlock the pixels again. On a rejected input they store a
 * message in LastError and return a sentinel: null, -1 or an empty array. The two show methods
 * store the caller's capture callback and open a modal assistant form. That form pulls frames
 * through a forwarding wrapper and calls back into the histogram methods here.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CameraAdjustAssistant
{
    /// <summary>
    /// 算法对象
    /// </summary>
    public class Environment
    {
        /*************算法接口************/
        /* getClarity::取对图片的清晰度评价值  
         * countDeviation::计算灰度图中像素灰度标准差
         * DIB2Gray::将24位位图转为灰度图
         * countHistogram::计算灰度图的灰度直方图
         * compareHistogram::计算两个灰度直方图的差异度(0~100)
         */
        [DllImport("CameraAdjustAssistant.dll", EntryPoint = "getClarity", CallingConvention = CallingConvention.Cdecl)]
        protected static extern unsafe float getClarityDll(IntPtr puchGray, int nWidth, int nStride, int nHeight, int nZoomOutDeg);
        /// <summary>
        /// Entry points taking a gray buffer also receive its stride, because locked bitmap rows
        /// are padded and the row pitch can exceed the pixel width.
        /// </summary>
        [DllImport("CameraAdjustAssistant.dll", EntryPoint = "countDeviation", CallingConvention = CallingConvention.Cdecl)]
        protected static extern unsafe float countDeviationDll(IntPtr puchGray, int nWidth, int nStride, int nHeight);
        [DllImport("CameraAdjustAssistant.dll", EntryPoint = "DIB2Gray", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void DIB2GrayDll(IntPtr puchDIB, int nWidth, int nHeight, IntPtr puchGray, int nStrideGray);
        [DllImport("CameraAdjustAssistant.dll", EntryPoint = "countHistogram", CallingConvention = CallingConvention.Cdecl)]
        protected static extern unsafe void countHistogramDll(IntPtr puchGray, int nWidth, int nStride, int nHeight, IntPtr pfHistogram);
        [DllImport("CameraAdjustAssistant.dll", EntryPoint = "compareHistogram", CallingConvention = CallingConvention.Cdecl)]
        protected static extern unsafe float compareHistogramDll(IntPtr pfHistogram1, IntPtr pfHistogram2);

        /***************C++ Memory Method***********/
        [DllImport("ntdll.dll", EntryPoint = "memset")]
        protected static extern IntPtr memset(IntPtr _Dst, int _Val, uint _Size);
        [DllImport("ntdll.dll", EntryPoint = "memcpy")]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);

        /// <summary>
        /// 全局Environment对象
        /// </summary>
        public static Environment Instance
        {
            get
            {
                // Every caller shares this one eagerly created object, so the stored capture
                // callback is shared too.
                return s_pcThis;
            }
        }
        private static Environment s_pcThis = new Environment();

        /// <summary>
        /// 最近一次错误信息
        /// </summary>
        public static string LastError
        {
            get;
            // Static and shared by all callers; the analysis methods set it just before returning
            // their failure value, and nothing clears it on success.
            set;
        }

        /// <summary>
        /// 取像回调
        /// </summary>
        public delegate Bitmap ImgRequester();
        /// <summary>
        /// Set by the show methods and read only through fnImgRequester, which returns null while
        /// it is unset.
        /// </summary>
        private ImgRequester m_fnCB = null;
        private Bitmap fnImgRequester()
        {
            if (m_fnCB != null)
            {
                return m_fnCB();
            }
            return null;
        }
        /// <summary>
        /// 曝光调节辅助
        /// </summary>
        /// <param name="pcReference">标准图片</param>
        /// <param name="pcCallBack"></param>
        public void showExposureAssistant(Bitmap pcReference, ImgRequester pcCallBack)
        {
            // With a null callback the form gets no requester, so it falls back to manual refresh
            // from a file; m_fnCB keeps whatever value it had before.
            frmExposureAssistant.ImgRequester fn = null;
            if (pcCallBack != null)
            {
                // The form receives this forwarding wrapper rather than the caller's delegate,
                // because the two delegate types are distinct and cannot be assigned to each
                // other.
                fn = new frmExposureAssistant.ImgRequester(fnImgRequester);
                m_fnCB = new ImgRequester(pcCallBack);
            }

            var frm = new frmExposureAssistant(pcReference, fn);
            // ShowDialog blocks until the form closes, so the form can be disposed right after it
            // returns.
            frm.ShowDialog();
            frm.Dispose();
        }
        /// <summary>
        /// 调焦调节辅助
        /// </summary>
        /// <param name="pcCallBack"></param>
        public void showFocusAssistant(ImgRequester pcCallBack)
        {
            frmFocus.ImgRequester fn = null;
            if (pcCallBack != null)
            {
                fn = new frmFocus.ImgRequester(fnImgRequester);
                m_fnCB = new ImgRequester(pcCallBack);
            }

            var frm = new frmFocus(fn);
            frm.ShowDialog();
            frm.Dispose();
        }

        /// <summary>
        /// 将24位位图转为灰度图
        /// </summary>
        /// <param name="pcBmp"></param>
        /// <returns></returns>
        public Bitmap DIB2Gray(Bitmap pcBmp)
        {
            // Only 24-bit RGB input is converted; any other format returns null with LastError
            // set.
            if (pcBmp.PixelFormat != PixelFormat.Format24bppRgb)
            {
                LastError = "图片非24位彩图.";
                return null;
            }

            var pcBmpGray = new Bitmap(pcBmp.Width, pcBmp.Height, PixelFormat.Format8bppIndexed);
            var pcBmpDataDIB = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadWrite, pcBmp.PixelFormat);
            var pcBmpDataGray = pcBmpGray.LockBits(new Rectangle(0, 0, pcBmpGray.Width, pcBmpGray.Height), ImageLockMode.ReadWrite, pcBmpGray.PixelFormat);
            // The native routine gets the colour bitmap's width and height but only the gray
            // bitmap's stride.
            DIB2GrayDll(pcBmpDataDIB.Scan0, pcBmpDataDIB.Width, pcBmpDataDIB.Height, pcBmpDataGray.Scan0, pcBmpDataGray.Stride);
            pcBmpGray.UnlockBits(pcBmpDataGray);
            // Both locks are released before the palette is edited.
            pcBmp.UnlockBits(pcBmpDataDIB);

            var pcPalette = pcBmpGray.Palette;
            for (int i = 0; i < pcPalette.Entries.Length; ++i)
            {
                // An 8-bit indexed bitmap has a 256-entry palette, so index i maps to the gray
                // level (i,i,i) and i stays within 0..255.
                pcPalette.Entries[i] = Color.FromArgb(i, i, i);
            }
            // Writing the palette back is what applies the edited entries to the bitmap.
            pcBmpGray.Palette = pcPalette;

            return pcBmpGray;
        }
        /// <summary>
        /// 取对图片的清晰度评价值 
        /// </summary>
        /// <param name="pcGray"></param>
        /// <param name="nZoomOutDeg"></param>
        /// <returns></returns>
        public float getClarity(Bitmap pcGray,int nZoomOutDeg)
        {
            if (pcGray.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                LastError = "图片非8位灰度图片.";
                // A return of -1 marks a rejected format; callers must check for it before
                // treating the value as a clarity score.
                return -1;
            }

            var pcBmpData = pcGray.LockBits(new Rectangle(0, 0, pcGray.Width, pcGray.Height), ImageLockMode.ReadWrite, pcGray.PixelFormat);
            // nZoomOutDeg is passed through unchanged to the native routine.
            var fRet = getClarityDll(pcBmpData.Scan0, pcBmpData.Width, pcBmpData.Stride, pcBmpData.Height, nZoomOutDeg);
            pcGray.UnlockBits(pcBmpData);

            return fRet;
        }
        /// <summary>
        /// 计算灰度图中像素灰度标准差
        /// </summary>
        /// <param name="pcGray"></param>
        /// <returns></returns>
        public float countDeviation(Bitmap pcGray)
        {
            if (pcGray.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                LastError = "图片非8位灰度图片.";
                return -1;
            }

            var pcBmpData = pcGray.LockBits(new Rectangle(0, 0, pcGray.Width, pcGray.Height), ImageLockMode.ReadWrite, pcGray.PixelFormat);
            var fRet = countDeviationDll(pcBmpData.Scan0, pcBmpData.Width, pcBmpData.Stride, pcBmpData.Height);
            pcGray.UnlockBits(pcBmpData);

            return fRet;
        }
        /// <summary>
        /// 计算灰度图的灰度直方图
        /// </summary>
        /// <param name="pcGray"></param>
        /// <returns></returns>
        public unsafe float[] countHisttogram(Bitmap pcGray)
        {
            if (pcGray.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                LastError = "图片非8位灰度图片.";
                // An empty array is the failure signal, which the exposure form tests through
                // Length.
                return new float[0];
            }

            var afRet = new float[256];

            var pcBmpData = pcGray.LockBits(new Rectangle(0, 0, pcGray.Width, pcGray.Height), ImageLockMode.ReadWrite, pcGray.PixelFormat);
            // The array is pinned so the native routine can write its 256 bins into it without the
            // garbage collector moving it.
            fixed (float* pfRet = &afRet[0])
            {
                countHistogramDll(pcBmpData.Scan0, pcBmpData.Width, pcBmpData.Stride, pcBmpData.Height, new IntPtr(pfRet));
            }
            pcGray.UnlockBits(pcBmpData);

            return afRet;
        }
        /// <summary>
        /// 计算两个灰度直方图的差异度(0~100)
        /// </summary>
        /// <param name="afHistogram1"></param>
        /// <param name="afHistogram2"></param>
        /// <returns></returns>
        public unsafe float compareHistogram(float[] afHistogram1, float[] afHistogram2)
        {
            // Both inputs must have exactly 256 bins, the size that countHisttogram produces;
            // otherwise the method returns -1.
            if (afHistogram1.Length != 256 || afHistogram2.Length != 256)
            {
                LastError = "直方图长度非256.";
                return -1;
            }
            float fRet;
            fixed (float* pfHistogram1 = &afHistogram1[0])
            {
                fixed (float* pfHistogram2 = &afHistogram2[0])
                {
                    fRet = compareHistogramDll(new IntPtr(pfHistogram1), new IntPtr(pfHistogram2));
                }
            }

            return fRet;
        }
    }
}
