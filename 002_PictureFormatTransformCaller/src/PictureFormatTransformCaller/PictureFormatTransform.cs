/*
 * Exposes a native image-conversion library as instance methods of a singleton. Each pointer-based
 * method casts its enum to int and passes raw pointers, sizes and strides to a Cdecl export of the
 * library, so the caller owns every buffer and must size it for the given width and height. The
 * two Bitmap-based methods, getChannel and FlipBmp, lock a System.Drawing bitmap and pass its
 * Scan0 and Stride to the native routine. They unlock the bitmap afterwards. getChannel also
 * creates or reuses an 8-bit indexed output bitmap and loads a gray palette into it before the
 * native call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace PictureFormatTransformCaller
{
    /// <summary>
    /// Instances come only through Instance, because the constructor is private. The class holds no
    /// per-instance fields, so the single object just gives callers something to call the methods
    /// on.
    /// </summary>
    public class PictureFormatTransform
    {
        #region Kernal32

        /// <summary>
        /// This function copies a block of memory from a source to a destination.
        /// If the source and destination blocks overlap, the results are undefined. 
        /// </summary>
        /// <param name="dest"> Pointer to destination buffer</param>
        /// <param name="src"> Pointer to source buffer</param>
        /// <param name="_Size"> Specifies number of bytes to copy</param>
        /// <returns> The return value pointer to the destination buffer</returns>
        [DllImport("ntdll.dll", EntryPoint = "memcpy")]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);

        #endregion

        #region Private DLL Function

        //YUV422打包格式的数据转换为DIB
        [DllImport("PictureFormatTransform.dll", EntryPoint = "YUV422Packed_To_DIB", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void YUV422Packed_To_DIBDll(int nType, IntPtr puchYUV, IntPtr puchDIB, int nWidth, int nHeight);

        //YUV422打包格式的数据转换为Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "YUV422Packed_To_Gray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void YUV422Packed_To_Gray8Dll([MarshalAs(UnmanagedType.I1)] bool bGrayAligned, int nType, IntPtr puchYUV, IntPtr puchGray, int nWidth, int nHeight);

        //YUV420半平面格式的数据转换为DIB
        [DllImport("PictureFormatTransform.dll", EntryPoint = "YUV420SP_To_DIB", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void YUV420SP_To_DIBDll(int nType, IntPtr puchYUV, IntPtr puchDIB, int nWidth, int nHeight);

        //YUV420半平面格式的数据转换为Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "YUV420SP_To_Gray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void YUV420SP_To_Gray8Dll([MarshalAs(UnmanagedType.I1)] bool bGrayAligned, int nType, IntPtr puchYUV, IntPtr puchGray, int nWidth, int nHeight);

        //DIB转换为Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "DIB_To_Gray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void DIB_To_Gray8Dll([MarshalAs(UnmanagedType.I1)] bool bGrayAligned, IntPtr puchDIB, IntPtr puchGray, int nWidth, int nHeight);

        //Gray8转换为DIB
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Gray8_To_DIB", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray8_To_DIBDll([MarshalAs(UnmanagedType.I1)] bool bGrayAligned, IntPtr puchGray, IntPtr puchDIB, int nWidth, int nHeight);

        //Gray8转换为Gray8Aligned
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Gray8_To_Gray8Aligned", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray8_To_Gray8AlignedDll(IntPtr puchGray, IntPtr puchGrayAligned, int nWidth, int nHeight);

        //Gray8Aligned转换为Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Gray8Aligned_To_Gray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray8Aligned_To_Gray8Dll(IntPtr puchGrayAligned, IntPtr puchGray, int nWidth, int nHeight);

        //交换DIB的红蓝分量
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Exg_RB", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Exg_RBDll(IntPtr puchDIB, int nWidth, int nHeight);

        //Bayer格式的数据转换为Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "BayerToGray", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void BayerToGrayDll(int nType, IntPtr puchRAW, int nBytesPerLine, IntPtr puchGray, int nBytesPerLineGray, int nWidth, int nHeight, float fGamma);

        //Bayer格式的数据转换为Color24
        [DllImport("PictureFormatTransform.dll", EntryPoint = "BayerToColor24", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void BayerToColor24Dll(int nType, [MarshalAs(UnmanagedType.I1)] bool bRGB, IntPtr puchRAW, int nBytesPerLine, IntPtr puchDIB, int nBytesPerLineDIB,
            int nWidth, int nHeight, float fGammaR, float fGammaG, float fGammaB,
            float fWBR, float fWBG, float fWBB);

        //上下左右镜像Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "FlipGray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void FlipGray8Dll(IntPtr puchGray, int nWidth, int nStride, int nHeight, [MarshalAs(UnmanagedType.I1)] bool bFlipH, [MarshalAs(UnmanagedType.I1)] bool bFlipV);

        //上下左右镜像Gray16
        [DllImport("PictureFormatTransform.dll", EntryPoint = "FlipGray16", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void FlipGray16Dll(IntPtr puchGray, int nWidth, int nStride, int nHeight, [MarshalAs(UnmanagedType.I1)] bool bFlipH, [MarshalAs(UnmanagedType.I1)] bool bFlipV);

        //上下左右镜像DIB
        [DllImport("PictureFormatTransform.dll", EntryPoint = "FlipDIB", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void FlipDIBDll(IntPtr puchDIB, int nWidth, int nStride, int nHeight, [MarshalAs(UnmanagedType.I1)] bool bFlipH, [MarshalAs(UnmanagedType.I1)] bool bFlipV);

        //从Gray16数据内部取出Gray10的八位分量到Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Gray10_To_Gray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray10_To_Gray8Dll(IntPtr puchGray16, IntPtr puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8, int nWidth, int nHeight);

        //从Gray16数据内部取出Gray12的八位分量到Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Gray12_To_Gray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray12_To_Gray8Dll(IntPtr puchGray16, IntPtr puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8, int nWidth, int nHeight);

        //从Gray16数据内部取出Gray8
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Gray16_To_Gray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray16_To_Gray8Dll(IntPtr puchGray16, IntPtr puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8, int nWidth, int nHeight);

        //将Gray10的数据推移成为Gray16数据
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Gray10_To_Gray16", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray10_To_Gray16Dll(IntPtr puchGray16, int nBytesPerLineGray16, int nWidth, int nHeight);

        //将Gray12的数据推移成为Gray16数据
        [DllImport("PictureFormatTransform.dll", EntryPoint = "Gray12_To_Gray16", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray12_To_Gray16Dll(IntPtr puchGray16, int nBytesPerLineGray16, int nWidth, int nHeight);

        //获取DIB里的分量，nBGR：0=R，1=G，2=B
        [DllImport("PictureFormatTransform.dll", EntryPoint = "getChannel", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void getChannelDll(IntPtr puchDIB, IntPtr puchChannelGray, int nWidth, int nHeight, int nStrideDIB, int nStrideGray, int nBGR);
        #endregion

        #region Public Enum

        //Bayer格式
        public enum BayerType
        {
            /// <summary>
            /// The member order matters because the wrappers pass (int)enumType: BGGR goes as 0,
            /// RGGB as 1, GRBG as 2 and GBRG as 3. Reordering or inserting members changes the
            /// value the native Bayer routines receive.
            /// </summary>
            BGGR,    //BGBGBGBG
                     //GRGRGRGR

            RGGB,    //RGRGRGRG
                     //GBGBGBGB

            GRBG,    //GRGRGRGR
                     //BGBGBGBG

            GBRG     //GBGBGBGB
                     //RGRGRGRG
        };

        /// <summary>
        /// Also passed by ordinal, from YUYV=0 to UYVY=3, so the declaration order must stay as it
        /// is.
        /// </summary>
        public enum YUV422_Type
        {
            YUYV,   //光照				色彩
            YVYU,   //光照				色彩
            VYUY,   //色彩				光照
            UYVY    //色彩				光照
        };

        /// <summary>
        /// Sent to the native YUV420SP routines through an int cast, UV as 0 and VU as 1.
        /// </summary>
        public enum YUV420_Type
        {
            UV,
            VU
        };

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// 建構子
        /// </summary>
        private PictureFormatTransform()
        {
        }
        #endregion

        #region Public Property

        /// <summary>
        /// Created by the static field initializer, so Instance never returns null and needs no
        /// locking.
        /// </summary>
        private static PictureFormatTransform s_pcThis = new PictureFormatTransform();

        public static PictureFormatTransform Instance
        {
            get
            {
                return s_pcThis;
            }
        }

        #endregion

        #region Public Function

        //YUV422打包格式的数据转换为DIB
        public void YUV422Packed_To_DIB(YUV422_Type enumType, IntPtr puchYUV, IntPtr puchDIB, int nWidth, int nHeight)
        {
            // No buffer sizes are passed, only width and height, so puchDIB must already be large
            // enough for whatever the native routine writes for nWidth by nHeight.
            YUV422Packed_To_DIBDll((int)enumType, puchYUV, puchDIB, nWidth, nHeight);
        }

        //YUV422打包格式的数据转换为Gray8
        public void YUV422Packed_To_Gray8(bool bGrayAligned, YUV422_Type enumType, IntPtr puchYUV, IntPtr puchGray, int nWidth, int nHeight)
        {
            // bGrayAligned is marshalled with MarshalAs I1, so the native side receives a single
            // byte rather than a four-byte BOOL.
            YUV422Packed_To_Gray8Dll(bGrayAligned, (int)enumType, puchYUV, puchGray, nWidth, nHeight);
        }

        //YUV420半平面格式的数据转换为DIB
        public void YUV420SP_To_DIB(YUV420_Type enumType, IntPtr puchYUV, IntPtr puchDIB, int nWidth, int nHeight)
        {
            YUV420SP_To_DIBDll((int)enumType, puchYUV, puchDIB, nWidth, nHeight);
        }

        //YUV420半平面格式的数据转换为Gray8
        public void YUV420SP_To_Gray8(bool bGrayAligned, YUV420_Type enumType, IntPtr puchYUV, IntPtr puchGray, int nWidth, int nHeight)
        {
            YUV420SP_To_Gray8Dll(bGrayAligned, (int)enumType, puchYUV, puchGray, nWidth, nHeight);
        }

        //DIB转换为Gray8
        public void DIB_To_Gray8(bool bGrayAligned, IntPtr puchDIB, IntPtr puchGray, int nWidth, int nHeight)
        {
            DIB_To_Gray8Dll(bGrayAligned, puchDIB, puchGray, nWidth, nHeight);
        }

        //Gray8转换为DIB
        public void Gray8_To_DIB(bool bGrayAligned, IntPtr puchGray, IntPtr puchDIB, int nWidth, int nHeight)
        {
            Gray8_To_DIBDll(bGrayAligned, puchGray, puchDIB, nWidth, nHeight);
        }

        //Gray8转换为Gray8Aligned
        public void Gray8_To_Gray8Aligned(IntPtr puchGray, IntPtr puchGrayAligned, int nWidth, int nHeight)
        {
            // Only width and height cross the boundary, with no stride, so any row padding of the
            // aligned buffer is worked out inside the native routine.
            Gray8_To_Gray8AlignedDll(puchGray, puchGrayAligned, nWidth, nHeight);
        }

        //Gray8Aligned转换为Gray8
        public void Gray8Aligned_To_Gray8(IntPtr puchGrayAligned, IntPtr puchGray, int nWidth, int nHeight)
        {
            Gray8Aligned_To_Gray8Dll(puchGrayAligned, puchGray, nWidth, nHeight);
        }

        //交换DIB的红蓝分量
        public void Exg_RB(IntPtr puchDIB, int nWidth, int nHeight)
        {
            // Works in place on puchDIB; no second buffer is used, so the original channel order
            // is overwritten.
            Exg_RBDll(puchDIB, nWidth, nHeight);
        }

        //Bayer格式的数据转换为Gray8
        public void BayerToGray(BayerType enumType, IntPtr puchRAW, int nBytesPerLine,
            IntPtr puchGray, int nBytesPerLineGray, int nWidth, int nHeight, float fGamma)
        {
            // Unlike the YUV conversions, the Bayer routines take explicit bytes-per-line for
            // input and output. Padded rows, such as those described by a BitmapData.Stride, can
            // therefore be passed directly.
            BayerToGrayDll((int)enumType, puchRAW, nBytesPerLine, puchGray, nBytesPerLineGray, nWidth, nHeight, fGamma);
        }

        //Bayer格式的数据转换为Color24
        public void BayerToColor24(BayerType enumType, bool bRGB, IntPtr puchRAW, int nBytesPerLine,
            IntPtr puchDIB, int nBytesPerLineDIB,
            int nWidth, int nHeight, float fGammaR, float fGammaG, float fGammaB,
            float fWBR, float fWBG, float fWBB)
        {
            // The fourteen arguments go through in the order the import declares. Swapping two
            // floats, such as a gamma and a white-balance value, would still compile but would
            // change the output.
            BayerToColor24Dll((int)enumType, bRGB, puchRAW, nBytesPerLine,
                puchDIB, nBytesPerLineDIB,
                nWidth, nHeight, fGammaR, fGammaG, fGammaB,
                fWBR, fWBG, fWBB);
        }

        //从Gray16数据内部取出Gray12的八位分量到Gray8
        public void Gray12_To_Gray8(IntPtr puchGray16, IntPtr puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8,
            int nWidth, int nHeight)
        {
            // Both strides are in bytes, so a tightly packed 16-bit source row of nWidth pixels is
            // 2*nWidth bytes; for example, width 640 gives 1280.
            Gray12_To_Gray8Dll(puchGray16, puchGray8, nBytesPerLineGray16, nBytesPerLineGray8, nWidth, nHeight);
        }

        //从Gray16数据内部取出Gray10的八位分量到Gray8
        public void Gray10_To_Gray8(IntPtr puchGray16, IntPtr puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8,
            int nWidth, int nHeight)
        {
            Gray10_To_Gray8Dll(puchGray16, puchGray8, nBytesPerLineGray16, nBytesPerLineGray8, nWidth, nHeight);
        }

        //从Gray16数据内部取出Gray8
        public void Gray16_To_Gray8(IntPtr puchGray16, IntPtr puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8,
            int nWidth, int nHeight)
        {
            Gray16_To_Gray8Dll(puchGray16, puchGray8, nBytesPerLineGray16, nBytesPerLineGray8, nWidth, nHeight);
        }

        //将Gray10的数据推移成为Gray16数据
        public void Gray10_To_Gray16(IntPtr puchGray16, int nBytesPerLineGray16, int nWidth, int nHeight)
        {
            // Rewrites puchGray16 in place; there is no output buffer, so the values held before
            // the call are not kept.
            Gray10_To_Gray16Dll(puchGray16, nBytesPerLineGray16, nWidth, nHeight);
        }

        //将Gray12的数据推移成为Gray16数据
        public void Gray12_To_Gray16(IntPtr puchGray16, int nBytesPerLineGray16, int nWidth, int nHeight)
        {
            Gray12_To_Gray16Dll(puchGray16, nBytesPerLineGray16, nWidth, nHeight);
        }

        //获取DIB里的分量，nBGR：0=R，1=G，2=B
        public void getChannel(IntPtr puchDIB, IntPtr puchChannelGray, int nWidth, int nHeight, int nStrideDIB, int nStrideGray, int nBGR)
        {
            // Pointer form of getChannel. The Bitmap overload below calls the same import with
            // values taken from locked BitmapData.
            getChannelDll(puchDIB, puchChannelGray, nWidth, nHeight, nStrideDIB, nStrideGray, nBGR);
        }

        //获取DIB里的分量，nBGR：0=R，1=G，2=B
        public bool getChannel(Bitmap pcDIB, ref Bitmap pcGray, int nBGR)
        {
            #region Check if Channel of DIB could Output

            // Only Format24bppRgb input is accepted, which is three bytes per pixel. An empty or
            // other-format bitmap returns false before pcGray is touched.
            if (pcDIB.PixelFormat != PixelFormat.Format24bppRgb || pcDIB.Width == 0 || pcDIB.Height == 0)
            {
                return false;
            }

            #endregion

            #region Create Channel of DIB

            // A pcGray with the same width and height is reused as is. One of another size is
            // disposed here, which is why pcGray is passed by ref and the caller's reference may
            // be replaced.
            if (pcGray != null)
            {
                if (pcGray.Width != pcDIB.Width || pcGray.Height != pcDIB.Height)
                {
                    pcGray.Dispose();
                    pcGray = null;
                }
            }

            if (pcGray == null)
            {
                // New output bitmaps are 8-bit indexed: one byte per pixel, with rows padded to
                // Stride.
                pcGray = new Bitmap(pcDIB.Width, pcDIB.Height, PixelFormat.Format8bppIndexed);
            }

            ColorPalette pcColorPalette = pcGray.Palette;
            for (int i = 0; i < pcColorPalette.Entries.Length; i++)
            {
                // Entry i becomes the gray (i, i, i), so a stored channel byte of 200 is shown as
                // RGB 200, 200, 200.
                pcColorPalette.Entries[i] = Color.FromArgb(i, i, i);
            }
            // Assigning back is required because the Palette getter hands out a copy. Without
            // this, the bitmap keeps its earlier palette.
            pcGray.Palette = pcColorPalette;

            #endregion

            #region Convert DIB to Gray

            // Each bitmap is locked in its own pixel format so that Scan0 and Stride describe its
            // real memory. The strides differ: width 10 gives a 24bpp stride of 32 (30 rounded up
            // to a multiple of 4) and an 8bpp stride of 12.
            BitmapData bmpDataDIB = pcDIB.LockBits(new Rectangle(0, 0, pcDIB.Width, pcDIB.Height),
                                                           ImageLockMode.ReadWrite, pcDIB.PixelFormat);
            BitmapData bmpDataGray = pcGray.LockBits(new Rectangle(0, 0, pcGray.Width, pcGray.Height),
                                                           ImageLockMode.ReadWrite, pcGray.PixelFormat);

            // Width and height are taken from the DIB; they equal pcGray's because of the size
            // check above. The two separate strides let each buffer keep its own row padding.
            getChannelDll(bmpDataDIB.Scan0, bmpDataGray.Scan0, bmpDataDIB.Width, bmpDataDIB.Height,
                bmpDataDIB.Stride, bmpDataGray.Stride, nBGR);

            // Both locks must be released before either bitmap is drawn, saved or locked again;
            // this also writes the new channel bytes back into pcGray.
            pcGray.UnlockBits(bmpDataGray);
            pcDIB.UnlockBits(bmpDataDIB);

            #endregion

            // true means pcGray now holds the selected channel with a gray palette.
            return true;
        }

        /// <summary>
        /// Flips the pixel data in place for the three formats the native library has routines for;
        /// the bitmap object itself is not replaced.
        /// </summary>
        public void FlipBmp(ref Bitmap pcBmp, bool bFlipH, bool bFlipV)
        {
            // Any other pixel format returns without changes and without telling the caller, since
            // the method has no result.
            if (pcBmp.PixelFormat != PixelFormat.Format8bppIndexed &&
                pcBmp.PixelFormat != PixelFormat.Format16bppGrayScale &&
                pcBmp.PixelFormat != PixelFormat.Format24bppRgb)
            {
                return;
            }

            // Locks the whole image in its own format. The native routine gets Scan0, the width in
            // pixels and the padded Stride, so it can tell pixel bytes from row padding.
            BitmapData pcBmpData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadWrite, pcBmp.PixelFormat);

            // The branch fixes the bytes per pixel the native routine works with: 1 for 8bpp
            // indexed, 2 for 16bpp grayscale and 3 for 24bpp.
            if (pcBmp.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                FlipGray8Dll(pcBmpData.Scan0, pcBmpData.Width, pcBmpData.Stride, pcBmpData.Height, bFlipH, bFlipV);
            }
            else if (pcBmp.PixelFormat == PixelFormat.Format16bppGrayScale)
            {
                FlipGray16Dll(pcBmpData.Scan0, pcBmpData.Width, pcBmpData.Stride, pcBmpData.Height, bFlipH, bFlipV);
            }
            else
            {
                // Only Format24bppRgb reaches this branch, because of the format check at the top.
                FlipDIBDll(pcBmpData.Scan0, pcBmpData.Width, pcBmpData.Stride, pcBmpData.Height, bFlipH, bFlipV);
            }

            // Must follow the flip so that the changes are written back and the bitmap can be
            // locked or drawn again.
            pcBmp.UnlockBits(pcBmpData);
        }

        #endregion
    }
}
