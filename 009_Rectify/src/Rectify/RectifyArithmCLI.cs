/*
 * Calls a native image-rectification library through P/Invoke and adapts System.Drawing bitmaps
 * and .NET strings to the raw pointers it expects. Each public wrapper locks a bitmap's pixels
 * with LockBits, hands Scan0 (and sometimes Stride) to the native routine, and unlocks afterwards;
 * strings are copied into ANSI unmanaged memory and freed after the call. Where the native side
 * wants tightly packed 8-bit rows, images whose width is not a multiple of four are repacked
 * through a temporary buffer. Failures are reported through the shared static LastError, filled
 * either from the library's own error text or from a fixed message when a pixel format is
 * rejected. getCalibrationStringOfQRDot produces a calibration string, which getResolution,
 * getPhysicalViewRange and the RectifyWithQRDotBoard overloads take as input.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Rectifty
{
    /// <summary>
    /// Every public wrapper is static and independent of the others, but they all share LastError.
    /// Only some wrappers write it, and only on failure. It is never cleared, so its value means
    /// something only right after a call that reported failure, and concurrent callers overwrite
    /// each other's value.
    /// </summary>
    class RectifyArithm
    {
        /// <summary>
        /// 记录最近的错误
        /// </summary>
        public static string LastError { get; set; }
        /// <summary>
        /// Reads the library's most recent error message. PtrToStringAnsi copies the native text
        /// into a managed string, so the result does not change when later native calls replace the
        /// library's message, and a zero pointer yields null.
        /// </summary>
        private static string getLastError()
        {
            return Marshal.PtrToStringAnsi(getLastErrorDll());
        }

        private int m_nMtxLen;
        private int m_nGridSize;
        private IntPtr m_ipMtx = IntPtr.Zero;
        private string m_strRectifyString = "";
        private bool m_bRectifyStringGot = false;
        private bool m_bMtxCreatedOK = false;
        private int m_nID = 0;

        /// <summary>
        /// 从图片中获取小点中心点坐标
        /// </summary>
        /// <param name="puchGray">灰度图像数据首地址</param>
        /// <param name="nWidth">图像宽度</param>
        /// <param name="nHeight">图片高度</param>
        /// <param name="nPointWidth">小点平均宽度</param>
        /// <param name="nThreshold">有效小点与噪点的强度差阈值</param>
        /// <param name="pfBuff">(返回)小点中心点坐标数组缓存</param>
        /// <param name="nBuffLen">pfBuff有效长度</param>
        /// <returns>小点数量</returns>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "getSmallPoints", CallingConvention = CallingConvention.Cdecl)]
        protected static extern int getSmallPointsDll(IntPtr puchGray, int nWidth, int nHeight,
            int nPointWidth, int nThreshold, IntPtr pfBuff, int nBuffLen);

        /// <summary>
        /// 获取最近的错误信息
        /// </summary>
        /// <returns>最近的错误信息</returns>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "getLastError", CallingConvention = CallingConvention.Cdecl)]
        protected static extern IntPtr getLastErrorDll();

        /// <summary>
        /// 计算bpszFormatedString对应的校正矩阵
        /// </summary>
        /// <param name="pchFormatedString">类似"(-231.2,-562.2),(23.8,56.5);(-312.1,-567.1),(126.8,56.8);..."的字符串</param>
        /// <param name="pfMatrix2f">(返回)校正矩阵</param>
        /// <param name="nWidth">小点坐标最大x(mm)</param>
        /// <param name="nHeight">小点坐标最大y(mm)</param>
        /// <param name="nGridSize">栅格尺寸</param>
        /// <param name="fOffX">校正图像坐标偏移X(mm)</param>
        /// <param name="fOffY">校正图像坐标偏移Y(mm)</param>
        /// <returns>true,false</returns>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "countRectifyMatrix", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        protected static extern bool countRectifyMatrixDll(IntPtr pchFormatedString, IntPtr pfMatrix2f, int nWidth, int nHeight, ref int nGridSize, float fOffX, float fOffY);

        /// <summary>
        /// 对灰度图puchGray根据校正矩阵pfCorrectMatrix进行校正，输出灰度图puchDstGray
        /// </summary>
        /// <param name="puchGray">灰度图像数据首地址</param>
        /// <param name="puchDstGray">(返回)校正后灰度图像数据首地址, 尺寸和puchGray相同</param>
        /// <param name="pfCorrectMatrix">校正矩阵</param>
        /// <param name="nWidth">puchGray的width</param>
        /// <param name="nHeight">puchGray的height</param>
        /// <param name="bUseCuda">是否使用cuda</param>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "correctFromMtxGray8", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void correctFromMtxGray8Dll(IntPtr puchGray, IntPtr puchDstGray, IntPtr pfCorrectMatrix, int nWidth, int nHeight, [MarshalAs(UnmanagedType.I1)] bool bUseCuda);

        /// <summary>
        /// 对彩色位图puchDIB根据校正矩阵pfCorrectMatrix进行校正，输出彩色位图puchDstDIB
        /// </summary>
        /// <param name="puchDIB">彩色位图像数据首地址</param>
        /// <param name="puchDstDIB">(返回)校正后彩色位图像数据首地址, 尺寸和puchDIB相同</param>
        /// <param name="pfCorrectMatrix">校正矩阵</param>
        /// <param name="nWidth">puchGray的width</param>
        /// <param name="nHeight">puchGray的height</param>
        /// <param name="bUseCuda">是否使用cuda</param>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "correctFromMtxDIB", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void correctFromMtxDIBDll(IntPtr puchDIB, IntPtr puchDstDIB, IntPtr pfCorrectMatrix, int nWidth, int nHeight, [MarshalAs(UnmanagedType.I1)] bool bUseCuda);

        /// <summary>
        /// 从彩色位图PixelFormat为Format24bppRgb格式的图片中获取灰度图PixelFormat为Format8bppIndexed的图片
        /// </summary>
        /// <param name="puchDIB">彩色数据首地址</param>
        /// <param name="puchGray">(返回)灰度图数据首地址</param>
        /// <param name="nWidth">图片宽度(像素)</param>
        /// <param name="nHeight">图片高度(像素)</param>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "DIB2Gray", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void DIB2GrayDll(IntPtr puchDIB, IntPtr puchGray, int nWidth, int nHeight);

        /// <summary>
        /// 将Windows Bitmap内存中使用4字节对齐的灰度图puchGrayAligned转换成非4字节对齐的灰度图puchGray
        /// </summary>
        /// <param name="puchGrayAligned">灰度图数据首地址(Width可以不是4的倍数)</param>
        /// <param name="puchGray">(返回)灰度图数据首地址(使用该地址时Width必须为4的倍数)</param>
        /// <param name="nWidth">图片宽度(像素)</param>
        /// <param name="nHeight">图片高度(像素)</param>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "GrayAligned2Gray", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void GrayAligned2GrayDll(IntPtr puchGrayAligned, IntPtr puchGray, int nWidth, int nHeight);

        /// <summary>
        /// 将非4字节对齐的灰度图puchGray转换为Windows Bitmap内存中使用的4字节对齐的灰度图puchGrayAligned
        /// </summary>
        /// <param name="puchGray">灰度图数据首地址(Width可以不是4的倍数)</param>
        /// <param name="puchGrayAligned">(返回)灰度图数据首地址(使用该地址时Width必须为4的倍数)</param>
        /// <param name="nWidth">图片宽度(像素)</param>
        /// <param name="nHeight">图片高度(像素)</param>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "Gray2GrayAligned", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void Gray2GrayAlignedDll(IntPtr puchGray, IntPtr puchGrayAligned, int nWidth, int nHeight);

        /// <summary>
        /// 从校正板图片获得校正字符串,小点坐标已经过矩阵校正,所有的小点坐标间距为IntevalMM
        /// </summary>
        /// <param name="puchGray8">灰度图像数据首地址</param>
        /// <param name="nWidth">灰度图像宽度</param>
        /// <param name="nStride">灰度图像实际宽度,建议使用</param>
        /// <param name="nHeight">灰度图像高度</param>
        /// <param name="szBuff">(返回)校正字符串缓存指针</param>
        /// <param name="nBuffLen">buff总长度</param>
        /// <param name="nIntevalMM">小点坐标均布间距(mm)</param>
        /// <returns>(返回)校正字符串是否正确生成</returns>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "getCalibrationStringOfQRDot", CallingConvention = CallingConvention.Cdecl)]
        protected static extern bool getCalibrationStringOfQRDotDll(IntPtr puchGray8, int nWidth, int nStride, int nHeight, IntPtr szBuff, int nBuffLen, int nIntevalMM);

        /// <summary>
        /// 根据校正字符串执行在线校正,当已知mm像素分辨率时可以将该数写入dResolution来提高精度
        /// </summary>
        /// <param name="szCalibrationString">校正字符串</param>
        /// <param name="puchGray">灰度图像数据首地址</param>
        /// <param name="nWidth">灰度图像宽度</param>
        /// <param name="nStride">灰度图像实际宽度,建议使用</param>
        /// <param name="nHeight">灰度图像高度</param>
        /// <param name="dResolution">分辨率点阵/mm,>0时有效</param>
        /// <param name="fCenX">校正后图像有效区域中心X(mm)</param>
        /// <param name="fCenY">校正后图像有效区域中心Y(mm)</param>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "RectifyWithQRDotBoard", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void RectifyWithQRDotBoard(IntPtr szCalibrationString, IntPtr puchGray,int nWidth, int nStride, int nHeight, double dResolution, float fCenX, float fCenY);

        /// <summary>
        /// 根据校正字符串执行在线16位灰度图像校正,当已知mm像素分辨率时可以将该数写入dResolution来提高精度
        /// </summary>
        /// <param name="szCalibrationString">校正字符串</param>
        /// <param name="puchGray16">灰度图像数据首地址</param>
        /// <param name="nWidth">灰度图像宽度</param>
        /// <param name="nStride">灰度图像实际宽度,建议使用</param>
        /// <param name="nHeight">灰度图像高度</param>
        /// <param name="dResolution">分辨率点阵/mm,>0时有效</param>
        /// <param name="fCenX">校正后图像有效区域中心X(mm)</param>
        /// <param name="fCenY">校正后图像有效区域中心Y(mm)</param>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "RectifyWithQRDotBoard16", CallingConvention = CallingConvention.Cdecl)]
        protected static extern void RectifyWithQRDotBoard16(IntPtr szCalibrationString, IntPtr puchGray16, int nWidth, int nStride, int nHeight, double dResolution, float fCenX, float fCenY);

        /// <summary>
        /// 根据校正字符串获得图片分辨率,如果校正字符串不包含分辨率,则计算小点间平均像素距离近视为分辨率
        /// </summary>
        /// <param name="szCalibrationString">校正字符串</param>
        /// <returns>分辨率((像素/mm)点阵/mm)</returns>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "getResolution", CallingConvention = CallingConvention.Cdecl)]
        protected static extern double getResolution(IntPtr szCalibrationString);

        /// <summary>
        /// 从校正字符串获得图片校正数据采集时的物理有效显示区域
        /// </summary>
        /// <param name="szCalibrationString">校正字符串</param>
        /// <param name="pdTop">上边坐标(mm).</param>
        /// <param name="pdBtm">下边坐标(mm).</param>
        /// <param name="pdLeft">左边坐标(mm).</param>
        /// <param name="pdRight">右边坐标(mm).</param>
        [DllImport(@"RectifyArithm.dll", EntryPoint = "getPhysicalViewRange", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        protected static extern bool getPhysicalViewRange(IntPtr szCalibrationString, ref double pdTop, ref double pdBtm, ref double pdLeft, ref double pdRight);

        /// <summary>
        /// 直接内存操作,将src内存中的数据复制到dest指向的内存
        /// </summary>
        [DllImport("ntdll.dll", EntryPoint = "memcpy")]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);

        /// <summary>
        /// PixelFormat为Format24bppRgb的原始图片转换为PixelFormat为Format8bppIndexed的8位灰度图
        /// </summary>
        /// <param name="pcBmp">原始图片</param>
        /// <returns>灰度图</returns>
        public static Bitmap DIB2Gray(Bitmap pcBmp)
        {
            // Only 24-bit RGB input is accepted; any other format returns null without touching
            // LastError.
            if (pcBmp.PixelFormat != PixelFormat.Format24bppRgb)
            {
                return null;
            }

            // The new 8-bit indexed bitmap has the source's size. Both bitmaps stay locked for the
            // whole conversion, so their Scan0 pointers remain fixed while native code reads and
            // writes through them.
            Bitmap pcBmpGray = new Bitmap(pcBmp.Width, pcBmp.Height, PixelFormat.Format8bppIndexed);
            BitmapData dataDIB = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadWrite, pcBmp.PixelFormat);
            BitmapData dataGray = pcBmpGray.LockBits(new Rectangle(0, 0, pcBmpGray.Width, pcBmpGray.Height), ImageLockMode.ReadWrite, pcBmpGray.PixelFormat);

            IntPtr ipDIB = dataDIB.Scan0;
            IntPtr ipGray = dataGray.Scan0;

            // (Width + 3) >> 2 << 2 rounds the width up to a multiple of four, because + binds
            // tighter than the shifts. A width of 1023 gives 1026 >> 2 = 256 and 256 << 2 = 1024,
            // which differs, so the padded path runs; 1024 gives 1027 >> 2 = 256 and back to 1024,
            // so it does not. Bitmap rows are padded to four bytes, so only a width that is
            // already a multiple of four lets packed gray data land directly in the bitmap.
            if (pcBmp.Width + 3 >> 2 << 2 != pcBmp.Width)
            {
                // For an unaligned width, the native conversion writes packed rows of exactly
                // Width bytes into this temporary Width*Height buffer. Gray2GrayAligned then
                // spreads them into the padded rows of the destination bitmap, and the buffer is
                // freed.
                IntPtr tmp = Marshal.AllocHGlobal(pcBmp.Width * pcBmp.Height);
                DIB2GrayDll(ipDIB, tmp, pcBmp.Width, pcBmp.Height);
                Gray2GrayAlignedDll(tmp, ipGray, pcBmp.Width, pcBmp.Height);
                Marshal.FreeHGlobal(tmp);
            }
            else
            {
                // When the width is a multiple of four, packed and padded rows coincide, so the
                // native conversion can write straight into the bitmap.
                DIB2GrayDll(ipDIB, ipGray, pcBmp.Width, pcBmp.Height);
            }

            pcBmpGray.UnlockBits(dataGray);
            pcBmp.UnlockBits(dataDIB);

            // An 8-bit indexed bitmap shows pixel values through its palette, so each index i is
            // mapped to the gray color (i, i, i), making index 0 black and 255 white. The Palette
            // getter hands back a copy, which is why the edited palette is assigned back.
            ColorPalette pcPalette = pcBmpGray.Palette;
            for (int i = 0; i < pcPalette.Entries.Length; ++i)
            {
                pcPalette.Entries[i] = Color.FromArgb(i, i, i);
            }
            pcBmpGray.Palette = pcPalette;

            return pcBmpGray;
        }

        /// <summary>
        /// 计算校正字符串对应的校正矩阵
        /// </summary>
        /// <param name="strFormatedString">类似"(-231.2,-562.2),(23.8,56.5);(-312.1,-567.1),(126.8,56.8);..."的字符串</param>
        /// <param name="pfMatrix2f">(返回)校正矩阵首地址</param>
        /// <param name="nWidth">小点坐标最大x(mm)</param>
        /// <param name="nHeight">小点坐标最大y(mm)</param>
        /// <param name="nGridSize">栅格尺寸</param>
        /// <param name="fOffX">校正图像坐标偏移X(mm)</param>
        /// <param name="fOffY">校正图像坐标偏移Y(mm)</param>
        /// <returns>true,false</returns>
        public static bool countRectifyMatrix(string strFormatedString, IntPtr pfMatrix2f, int nWidth, int nHeight, ref int nGridSize, float fOffX, float fOffY)
        {
            // The string is copied into unmanaged memory as single-byte, zero-terminated text for
            // the native call, and the copy is freed after it.
            IntPtr ipString = Marshal.StringToHGlobalAnsi(strFormatedString);
            // pfMatrix2f must point to memory the caller allocated for the matrix. nGridSize is
            // passed by reference, so any value the library writes back reaches the caller's
            // variable.
            bool bRes = countRectifyMatrixDll(ipString, pfMatrix2f, nWidth, nHeight, ref nGridSize, fOffX, fOffY);
            if (!bRes)
            {
                // On failure the library's own message replaces LastError; a successful call
                // leaves the previous value in place.
                LastError = getLastError();
            }
            Marshal.FreeHGlobal(ipString);
            return bRes;
        }

        /// <summary>
        /// 对灰度图puchGray根据校正矩阵pfCorrectMatrix进行校正，输出灰度图puchDstGray
        /// </summary>
        /// <param name="puchGray">灰度图像数据首地址</param>
        /// <param name="puchDstGray">(返回)校正后灰度图像数据首地址, 尺寸和puchGray相同</param>
        /// <param name="pfCorrectMatrix">校正矩阵</param>
        /// <param name="nWidth">puchGray的width</param>
        /// <param name="nHeight">puchGray的height</param>
        /// <param name="bUseCuda">是否使用cuda</param>
        public static void correctFromMtxGray8(IntPtr puchGray, IntPtr puchDstGray, IntPtr pfCorrectMatrix, int nWidth, int nHeight, bool bUseCuda)
        {
            // This is a thin pass-through: the caller supplies and owns all three buffers, and no
            // LastError is set because the native call reports nothing back.
            correctFromMtxGray8Dll(puchGray, puchDstGray, pfCorrectMatrix, nWidth, nHeight, bUseCuda);
        }

        /// <summary>
        /// 对彩色位图puchDIB根据校正矩阵pfCorrectMatrix进行校正，输出彩色位图puchDstDIB
        /// </summary>
        /// <param name="puchDIB">彩色位图像数据首地址</param>
        /// <param name="puchDstDIB">(返回)校正后彩色位图像数据首地址, 尺寸和puchDIB相同</param>
        /// <param name="pfCorrectMatrix">校正矩阵</param>
        /// <param name="nWidth">puchGray的width</param>
        /// <param name="nHeight">puchGray的height</param>
        /// <param name="bUseCuda">是否使用cuda</param>
        public static void correctFromMtxDIB(IntPtr puchDIB, IntPtr puchDstDIB, IntPtr pfCorrectMatrix, int nWidth, int nHeight, bool bUseCuda)
        {
            // Works like the gray version but on color bitmap data; it returns no result and sets
            // no error.
            correctFromMtxDIBDll(puchDIB, puchDstDIB, pfCorrectMatrix, nWidth, nHeight, bUseCuda);
        }

        /// <summary>
        /// 从图片中获取小点中心点坐标列表
        /// </summary>
        /// <param name="pcGray">8位灰度图</param>
        /// <param name="nPointWidth">小点平均宽度</param>
        /// <param name="nThreshold">有效小点与噪点的强度差阈值</param>
        /// <returns>小点中心点坐标列表</returns>
        public static unsafe PointF[] getSmallPoints(Bitmap pcGray, int nPointWidth, int nThreshold)
        {
            // Every rejected input yields this empty array, so callers can test Length rather than
            // null.
            PointF[] aptRes = new PointF[0];
            // Null, zero-size and non-8-bit-indexed bitmaps are rejected with a fixed LastError
            // message.
            if (pcGray != null && pcGray.Width > 0 && pcGray.Height > 0 && pcGray.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                //初始缓存空间为sizeof(int)*1000000, 约4MB
                float[] buff = new float[1000000];
                // The native routine writes coordinates into the float buffer, and nBuffLen passes
                // the array's element count, here 1000000.
                int nBuffLen = 1000000;
                BitmapData dataGray = pcGray.LockBits(new Rectangle(0, 0, pcGray.Width, pcGray.Height), ImageLockMode.ReadWrite, pcGray.PixelFormat);
                IntPtr ipGray = dataGray.Scan0;
                //转换图片尺寸
                if (pcGray.Width + 3 >> 2 << 2 != pcGray.Width)
                {
                    ipGray = Marshal.AllocHGlobal(pcGray.Width * pcGray.Height);
                    GrayAligned2GrayDll(dataGray.Scan0, ipGray, pcGray.Width, pcGray.Height);
                }

                int nCount = 0;

                // fixed pins the managed array so the garbage collector cannot move it while
                // native code writes through its address; the pointer is valid only inside this
                // block.
                fixed (float* pBuff = &buff[0])
                {
                    IntPtr ipBuff = new IntPtr(pBuff);
                    nCount = getSmallPointsDll(ipGray, pcGray.Width, pcGray.Height, nPointWidth, nThreshold, ipBuff, nBuffLen);
                }
                // The native return value is the point count, and point i occupies floats 2i and
                // 2i+1. For example, a count of 3 reads (buff[0], buff[1]), (buff[2], buff[3]) and
                // (buff[4], buff[5]).
                aptRes = new PointF[nCount];
                for (int i = 0; i < nCount; i++)
                {
                    aptRes[i].X = buff[2 * i];
                    aptRes[i].Y = buff[2 * i + 1];
                }

                //释放图片尺寸转换产生的内存
                if (pcGray.Width + 3 >> 2 << 2 != pcGray.Width)
                {
                    Marshal.FreeHGlobal(ipGray);
                }

                pcGray.UnlockBits(dataGray);
            }
            else
            {
                LastError = "图片只支持8位灰度格式.";
            }
            return aptRes;
        }

        /// <summary>
        /// 根据校正字符串获得图片分辨率
        /// </summary>
        /// <param name="CalibrationString">校正字符串</param>
        /// <returns>分辨率(像素/mm)</returns>
        public static double getResolution(string CalibrationString)
        {
            // Copies the string to unmanaged ANSI memory, lets the library parse it, and frees the
            // copy. The native resolution is returned as is, and no LastError is set.
            IntPtr ipString = Marshal.StringToHGlobalAnsi(CalibrationString);
            double dResolution = getResolution(ipString);
            Marshal.FreeHGlobal(ipString);
            return dResolution;
        }

        /// <summary>
        /// 从校正板图片获得校正字符串
        /// </summary>
        /// <param name="Gray8">灰度图像,小点坐标已经过矩阵校正,所有的小点坐标间距为IntevalMM</param>
        /// <param name="str">校正字符串</param>
        /// <param name="IntevalMM">已知校正板图片中小点坐标均布间距(mm)</param>
        /// <returns>true,false</returns>
        public static bool getCalibrationStringOfQRDot(Bitmap Gray8, out string str, int IntevalMM)
        {
            bool bRes = false;
            // str starts empty so the out parameter is assigned on every path, including the
            // rejected-format path.
            str = "";
            // Only 8-bit indexed images are accepted; any other format fails with a fixed message.
            if (Gray8.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                // The native routine writes the calibration text into this 10240-byte unmanaged
                // buffer, and the same length is passed so it knows the capacity.
                IntPtr pbuff = Marshal.AllocHGlobal(10240);
                BitmapData data = Gray8.LockBits(new Rectangle(0, 0, Gray8.Width, Gray8.Height), ImageLockMode.ReadWrite, Gray8.PixelFormat);
                // Stride is passed along with Width, so the native code can step over row padding
                // itself instead of needing a repacked copy as in getSmallPoints.
                bRes = getCalibrationStringOfQRDotDll(data.Scan0, data.Width, data.Stride, data.Height, pbuff, 10240, IntevalMM);
                Gray8.UnlockBits(data);
                // The text is copied into a managed string before the unmanaged buffer is freed.
                str = Marshal.PtrToStringAnsi(pbuff);
                Marshal.FreeHGlobal(pbuff);
                if (!bRes)
                {
                    // LastError is taken from the library only when the native call reports
                    // failure.
                    LastError = getLastError();
                }
            }
            else
            {
                LastError = "图片只支持8位灰度格式.";
            }
            return bRes;
        }

        /// <summary>
        /// 根据校正字符串执行在线校正
        /// </summary>
        /// <param name="Gray">灰度图像,小点坐标已经过矩阵校正,所有的小点坐标间距为IntevalMM</param>
        /// <param name="CalibrationString">校正字符串</param>
        /// <param name="Resolution">分辨率(像素/mm),>0时有效</param>
        /// <returns>true,false</returns>
        public static bool RectifyWithQRDotBoard(Bitmap Gray, string CalibrationString, double Resolution = 0)
        {
            // The result reflects only whether the pixel format was supported, since the native
            // rectification returns nothing.
            bool bRes = false;
            // The calibration string is marshaled once before the format check and freed at the
            // end on every path, including the rejected one.
            IntPtr ipCalibrationString = Marshal.StringToHGlobalAnsi(CalibrationString);
            if (Gray.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                // The bitmap is locked ReadWrite and only one pixel pointer is passed, so the
                // rectified image is written back into Gray itself.
                BitmapData dataGray = Gray.LockBits(new Rectangle(0, 0, Gray.Width, Gray.Height), ImageLockMode.ReadWrite, Gray.PixelFormat);
                // Both centre coordinates are passed as -1 here, whereas the overload taking a
                // view range passes that range's centre. Resolution is forwarded as given,
                // defaulting to 0.
                RectifyWithQRDotBoard(ipCalibrationString,dataGray.Scan0, dataGray.Width, dataGray.Stride, dataGray.Height, Resolution, -1, -1);
                Gray.UnlockBits(dataGray);
                bRes = true;
            }
            else if (Gray.PixelFormat == PixelFormat.Format16bppGrayScale)
            {
                // 16-bit grayscale follows the same steps but calls the 16-bit native variant;
                // Stride from LockBits is in bytes.
                BitmapData dataGray = Gray.LockBits(new Rectangle(0, 0, Gray.Width, Gray.Height), ImageLockMode.ReadWrite, Gray.PixelFormat);
                RectifyWithQRDotBoard16(ipCalibrationString,dataGray.Scan0, dataGray.Width, dataGray.Stride, dataGray.Height, Resolution, -1, -1);
                Gray.UnlockBits(dataGray);
                bRes = true;
            }
            else
            {
                // Any other format is not passed to the library, and the method returns false.
                LastError = "图片只支持8位或16位灰度格式.";
            }

            Marshal.FreeHGlobal(ipCalibrationString);
            return bRes;
        }
        
        /// <summary>
        /// 根据校正字符串获取图片校正数据采集时的物理有效显示区域
        /// </summary>
        /// <param name="CalibrationString">校正字符串</param>
        /// <returns>校正数据采集时的物理有效显示区域(mm)</returns>
        public static RectangleF getPhysicalViewRange(string CalibrationString)
        {
            // The default is an all-zero rectangle, which is what the caller gets when the library
            // reports it cannot read a range from the string.
            RectangleF rect = new RectangleF();
            double pdTop = 0;
            double pdBtm = 0;
            double pdLeft = 0;
            double pdRight = 0;
            IntPtr ipString = Marshal.StringToHGlobalAnsi(CalibrationString);
            // The four edges come back through the ref parameters.
            if (getPhysicalViewRange(ipString, ref pdTop, ref pdBtm, ref pdLeft, ref pdRight))
            {
                // X and Y are the left and bottom edges, and the size is right minus left and top
                // minus bottom, so top is the larger y value. For example, top 50, bottom -50,
                // left -80 and right 80 give X -80, Y -50, Width 160 and Height 100.
                rect.X = (float)pdLeft;
                rect.Y = (float)pdBtm;
                rect.Width = (float)(pdRight - pdLeft);
                rect.Height = (float)(pdTop - pdBtm);
            }
            Marshal.FreeHGlobal(ipString);
            return rect;
        }

        /// <summary>
        /// 根据校正字符串执行在线校正
        /// </summary>
        /// <param name="Gray">灰度图像,小点坐标已经过矩阵校正,所有的小点坐标间距为IntevalMM</param>
        /// <param name="CalibrationString">校正字符串</param>
        /// <param name="PhysicalViewRange">校正数据采集时的物理有效显示区域(mm)</param>
        /// <param name="Resolution">分辨率(像素/mm), 为0时根据校正字符串计算分辨率</param>
        /// <returns>true,false</returns>
        public static bool RectifyWithQRDotBoard(Bitmap Gray, string CalibrationString, RectangleF PhysicalViewRange, double Resolution = 0)
        {
            bool bRes = false;
            IntPtr ipCalibrationString = Marshal.StringToHGlobalAnsi(CalibrationString);
            // The centre is the middle of the range: X -80 with Width 160 and Y -50 with Height
            // 100 give (0, 0). A rectangle from getPhysicalViewRange fits directly, since that
            // method puts X and Y at the left and bottom edges.
            float fCenX = PhysicalViewRange.X + PhysicalViewRange.Width / 2;
            float fCenY = PhysicalViewRange.Y + PhysicalViewRange.Height / 2;
            // Format handling, locking and the return value match the overload without a range;
            // only the centre passed to the native call differs.
            if (Gray.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                BitmapData dataGray = Gray.LockBits(new Rectangle(0, 0, Gray.Width, Gray.Height), ImageLockMode.ReadWrite, Gray.PixelFormat);
                RectifyWithQRDotBoard(ipCalibrationString, dataGray.Scan0, dataGray.Width, dataGray.Stride, dataGray.Height, Resolution, fCenX, fCenY);
                Gray.UnlockBits(dataGray);
                bRes = true;
            }
            else if (Gray.PixelFormat == PixelFormat.Format16bppGrayScale)
            {
                BitmapData dataGray = Gray.LockBits(new Rectangle(0, 0, Gray.Width, Gray.Height), ImageLockMode.ReadWrite, Gray.PixelFormat);
                RectifyWithQRDotBoard16(ipCalibrationString, dataGray.Scan0, dataGray.Width, dataGray.Stride, dataGray.Height, Resolution, fCenX, fCenY);
                Gray.UnlockBits(dataGray);
                bRes = true;
            }
            else
            {
                LastError = "图片只支持8位或16位灰度格式.";
            }

            // The marshaled string is freed on every path, including the rejected format.
            Marshal.FreeHGlobal(ipCalibrationString);
            return bRes;
        }
    }
}
