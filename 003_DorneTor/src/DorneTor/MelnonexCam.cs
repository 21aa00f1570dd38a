/*
 * Connects one camera from the ThridLibray SDK to the CameraCaller base, from opening the device
 * through delivering frames as Bitmaps and moving settings both ways. initExt finds the device by
 * its key, opens it, reads the image size and pushes the stored settings through storeParam.
 * startEx then attaches OnImageGrabbed and starts the SDK grab loop. Each grabbed frame is
 * converted into an unmanaged buffer and announced on an AutoResetEvent, which fetchImageExt waits
 * on before copying the newest frame into a Bitmap. Three unmanaged buffers rotate under one lock
 * so the grab thread and the fetching thread never write the same block. loadParam and storeParam
 * move settings between Params and the device's parameter collection, clamping each value to the
 * device's range.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;

using ThridLibray;
using PictureFormatTransformCaller;
using Definer;
using Rectifty;

namespace DorneTor
{
    /// <summary>
    /// m_strID, m_nWidth, m_nHeight, Params and m_bRectify are not declared in this class and come
    /// from CameraCaller; LastError is set through CameraCaller as a shared static.
    /// </summary>
    class MelnonexCam : CameraCaller
    {
        /// <summary>
        /// 大华接口类
        /// </summary>
        internal IDevice m_pcDev = null;

        /// <summary>
        /// Binds to the memcpy exported by ntdll, which copies exactly _Size bytes with no bounds
        /// checks, so every caller must size the source and destination itself.
        /// </summary>
        [DllImport("ntdll.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);

        /// <summary>
        /// showConfigWindow recomputes m_bRectify when it closes, so a value set here lasts only
        /// until the next config dialog.
        /// </summary>
        public void setRectifyFlag(bool bVal)
        {
            m_bRectify = bVal;
        }

        /// <summary>
        /// Auto-reset, so each Set releases exactly one WaitOne in fetchImageExt; trigger and
        /// stopEx Reset it so a frame signalled earlier is not mistaken for a new one.
        /// </summary>
        AutoResetEvent mreImgEvent = new AutoResetEvent(false);
        /// <summary>
        /// Guards the three buffer pointers, mnBmpBufferLength and mPixFmt, which the grab thread
        /// and the fetching thread both swap and reallocate.
        /// </summary>
        object mLockerForBuffs = new object();
        /// <summary>
        /// Owned by fetchImageExt; it copies out of this buffer after taking it in a swap.
        /// </summary>
        IntPtr mBmpDealing = IntPtr.Zero;//处理帧 
        /// <summary>
        /// The shared slot: it holds the newest finished frame, or an older buffer that
        /// fetchImageExt handed back.
        /// </summary>
        IntPtr mBmpBuffer = IntPtr.Zero;//回调帧 
        /// <summary>
        /// Owned by the grab callback, which writes the next frame here outside the lock before
        /// publishing it.
        /// </summary>
        IntPtr mBmpBufferTmp = IntPtr.Zero;//临时帧
        /// <summary>
        /// Byte size of each of the three buffers; they are allocated together at this size and
        /// only ever grow.
        /// </summary>
        int mnBmpBufferLength = 0;
        IGrabbedRawData mData = null;
        /// <summary>
        /// Format of the frame in mBmpBuffer, updated in the same locked swap that publishes the
        /// frame, so fetchImageExt always reads a matching format and buffer.
        /// </summary>
        PixelFormat mPixFmt = PixelFormat.Format8bppIndexed;

        /// <summary>
        /// The key given here is the one initExt uses to look up the device and that the GigE
        /// methods compare against enumerated device keys.
        /// </summary>
        public MelnonexCam(string strID)
        {
            m_strID = strID;
        }

        /// <summary>
        /// Returns true without touching any settings when the device is already open, so the size
        /// reads and storeParam below run only on the call that actually opens it.
        /// </summary>
        protected override bool initExt()
        {
            if (m_pcDev == null)
            {
                // The device list is refreshed before the key lookup; a missing key leaves m_pcDev
                // null and records an error message.
                Enumerator.EnumerateDevices();
                m_pcDev = Enumerator.GetDeviceByKey(m_strID);

				if (m_pcDev == null)
				{
					CameraCaller.LastError = "相机初始化失败,检查相机是否存在或IP是否和网卡处于同一网段.";
					return false;
				}
            }

			if (m_pcDev.IsOpen)
			{
				return true;
			}


            try
            {
                // Removing the handler before adding it keeps repeated opens from attaching
                // OnConnectLoss more than once.
                m_pcDev.ConnectionLost -= new EventHandler<EventArgs>(OnConnectLoss);
                m_pcDev.ConnectionLost += new EventHandler<EventArgs>(OnConnectLoss);
                // On a failed open the device is disposed and nulled, so the next initExt
                // enumerates again instead of reusing it.
                if (m_pcDev.Open() == false)
                {
                    CameraCaller.LastError = "打开相机失败,检查IP是否和网卡处于同一网段.";
                    m_pcDev.Dispose();
                    m_pcDev = null;
                    return false;
                }
            }
            catch (Exception e)
            {
                CameraCaller.LastError = e.Message;
                return false;
            }

            // These cached sizes are what OnImageGrabbed compares each frame against and what
            // fetchImageExt uses to shape the Bitmap.
            using (IIntegraParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageWidth])
            {
                if (p != null)
                {
                    this.m_nWidth = (uint)p.GetValue();
                }
            }

            using (IIntegraParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageHeight])
            {
                if (p != null)
                {
                    this.m_nHeight = (uint)p.GetValue();
                }
            }

            // Auto exposure is switched off only when the device accepts "Off"; storeParam later
            // writes ExposureTime from Params.
            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ExposureAuto])
            {
                if (p != null && p.CanSetValue("Off"))
                {
                    p.SetValue("Off");
                }
            }

            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.AcquisitionMode])
            {
                if (p != null && p.CanSetValue("Continuous"))
                {
                    p.SetValue("Continuous");
                }
            }


            // A frame count of 1 is written unconditionally whenever the parameter exists.
            using (IIntegraParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.AcquisitionFrameCount])
            {
                if (p != null)
                {
                    p.SetValue(1);
                }
            }

            // Pushes Params to the device through storeParam, which can change width and height
            // again after the reads above.
            updateCameraSetting();

            return true;
        }

        /// <summary>
        /// Frees the frame buffers first, under the lock, then stops and closes the device; m_pcDev
        /// is kept, closed, so a later initExt reopens it without enumerating.
        /// </summary>
        protected override void uninitExt()
        {
            lock (mLockerForBuffs)
            {
                // The three buffers are always allocated and freed together, so testing one of
                // them covers all three.
                if (mBmpDealing != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(mBmpDealing);
                    Marshal.FreeHGlobal(mBmpBuffer);
                    Marshal.FreeHGlobal(mBmpBufferTmp);
                }

                mBmpDealing = IntPtr.Zero;
                mBmpBuffer = IntPtr.Zero;
                mBmpBufferTmp = IntPtr.Zero;
                mnBmpBufferLength = 0;
            }

            if (m_pcDev == null)
            {
                return;
            }

            try
            {
                // stop() is the base-class entry point; when grabbing is active it ends up in
                // stopEx, which detaches the frame handler and shuts the grab down.
                stop();

                if (m_pcDev.IsOpen)
                {
                    m_pcDev.Close();
                }
            }
            catch (Exception e)
            {
                CameraCaller.LastError = e.Message;
            }
        }

        /// <summary>
        /// Needs initExt to have opened the device; every failure path records LastError and
        /// returns false.
        /// </summary>
        protected override bool startEx()
        {
            if (m_pcDev == null)
            {
                CameraCaller.LastError = "相机未初始化";
                return false;
            }

            if (m_pcDev.IsOpen == false)
            {
                CameraCaller.LastError = "相机未打开";
                return false;
            }

            try
            {
                // Remove-then-add keeps OnImageGrabbed attached exactly once across repeated
                // starts.
                m_pcDev.StreamGrabber.ImageGrabbed -= new EventHandler<GrabbedEventArgs>(OnImageGrabbed);
                m_pcDev.StreamGrabber.ImageGrabbed += new EventHandler<GrabbedEventArgs>(OnImageGrabbed);
                // stopEx closes the trigger, so it has to be reopened here with the stored source
                // before grabbing resumes.
                if (Params.m_bTrigger) //停止时关闭了触发, 重新打开
                {
                    m_pcDev.TriggerSet.Open(Params.m_strTriggerSource);
                }

                // Starts the SDK's own grab thread; OnImageGrabbed runs on that thread, not on the
                // caller's thread.
                if (m_pcDev.GrabUsingGrabLoopThread() == false)
                {
                    CameraCaller.LastError = "开启码流失败";
                    return false;
                }
            }
            catch (Exception e)
            {
                CameraCaller.LastError = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs once per grabbed frame: it checks the size, converts the pixels into mBmpBufferTmp
        /// using 4-byte-aligned rows in the layout GDI+ expects for the chosen PixelFormat, then
        /// publishes the buffer. Frames with the wrong size or an unhandled format set LastError
        /// and return without signalling, so a waiting fetch simply times out.
        /// </summary>
        void OnImageGrabbed(Object sender, GrabbedEventArgs e)
        {
            mData = e.GrabResult;

            // A frame whose size differs from the cached size is dropped, for example when the
            // device ROI changed without m_nWidth and m_nHeight being refreshed.
            if (m_nWidth != mData.Width || m_nHeight != mData.Height)
            {
                CameraCaller.LastError = String.Format("帧中图像大小({0},{1})和所设图像大小({2},{3})不符.", mData.Width, mData.Height, m_nWidth, m_nHeight);
                return;
            }

            PixelFormat ePixFmt = PixelFormat.Format8bppIndexed;


            // Source row length in bytes, used only by the Bayer cases; for a 1920x1080 Bayer8
            // frame with ImageSize 2073600, this gives 2073600 / 1080 = 1920.
            int stride = (int)mData.ImageSize / (int)mData.Height;
            int src_stride;

            // Mono8 frames stay 8bpp indexed, and fetchImageExt gives the bitmap a grayscale
            // palette.
            if (mData.PixelFmt == EPixelType.Gvsp_Mono8) //如果是灰度 只需拷贝内存即可
            {
                // Rows are rounded up to a multiple of 4 bytes to match a GDI+ stride; width 1278
                // gives (1281 / 4) * 4 = 1280.
                src_stride = (int)((m_nWidth + 3) / 4) * 4;
                // Buffers are reallocated only when a frame needs more room, so smaller frames
                // reuse the existing blocks.
                if (src_stride * (int)m_nHeight > mnBmpBufferLength)
                {
                    // Reallocation happens under the lock because fetchImageExt may be swapping or
                    // copying from these pointers at the same moment.
                    lock (mLockerForBuffs)
                    {
                        if (mBmpDealing != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(mBmpDealing);
                            Marshal.FreeHGlobal(mBmpBuffer);
                            Marshal.FreeHGlobal(mBmpBufferTmp);
                        }

                        mnBmpBufferLength = src_stride * (int)m_nHeight;
                        mBmpDealing = Marshal.AllocHGlobal(mnBmpBufferLength);
                        mBmpBuffer = Marshal.AllocHGlobal(mnBmpBufferLength);
                        mBmpBufferTmp = Marshal.AllocHGlobal(mnBmpBufferLength);
                    }
                }

                // Copies width * height bytes straight from the frame array into the temp buffer,
                // without padding each row.
                unsafe
                {
                    fixed (byte* ptr = &mData.Image[0])
                    {
                        //先固定，再转换IntPtr
                        memcpy(mBmpBufferTmp, new IntPtr(ptr), m_nWidth * m_nHeight);
                    }
                }
            }
            else if (mData.PixelFmt == EPixelType.Gvsp_Mono10 || mData.PixelFmt == EPixelType.Gvsp_Mono12 || mData.PixelFmt == EPixelType.Gvsp_Mono16)
            {
                // Mono10, Mono12 and Mono16 all end up as 16bpp grayscale in the output.
                ePixFmt = PixelFormat.Format16bppGrayScale;

                // Two bytes per pixel, rounded up to 4; width 1279 gives (2558 + 3) / 4 * 4 =
                // 2560.
                src_stride = (int)(m_nWidth * 2 + 3) / 4 * 4;
                if (src_stride * m_nHeight > mnBmpBufferLength)
                {
                    lock (mLockerForBuffs)
                    {
                        if (mBmpDealing != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(mBmpDealing);
                            Marshal.FreeHGlobal(mBmpBuffer);
                            Marshal.FreeHGlobal(mBmpBufferTmp);
                        }

                        mnBmpBufferLength = src_stride * (int)m_nHeight;
                        mBmpDealing = Marshal.AllocHGlobal(mnBmpBufferLength);
                        mBmpBuffer = Marshal.AllocHGlobal(mnBmpBufferLength);
                        mBmpBufferTmp = Marshal.AllocHGlobal(mnBmpBufferLength);
                    }
                }

                unsafe
                {
                    fixed (byte* ptr = &mData.Image[0])
                    {
                        //先固定，再转换IntPtr
                        memcpy(mBmpBufferTmp, new IntPtr(ptr), (uint)src_stride * m_nHeight);
                    }
                }

                // Mono10 and Mono12 are converted in place by the transform helper using the
                // aligned stride; Mono16 is left exactly as copied.
                if (mData.PixelFmt == EPixelType.Gvsp_Mono10)
                {
                    PictureFormatTransform.Instance.Gray10_To_Gray16(
                        mBmpBufferTmp, src_stride, (int)m_nWidth, (int)m_nHeight);
                }
                else if (mData.PixelFmt == EPixelType.Gvsp_Mono12)
                {
                    PictureFormatTransform.Instance.Gray12_To_Gray16(
                        mBmpBufferTmp, src_stride, (int)m_nWidth, (int)m_nHeight);
                }
            }
            else
            {
                // Every remaining format is turned into 24bpp output, whatever its source layout.
                ePixFmt = PixelFormat.Format24bppRgb;

                int dst_out_stride;

                // Three bytes per pixel rounded up to 4; width 1001 gives (3003 + 3) / 4 * 4 =
                // 3008.
                dst_out_stride = (int)(m_nWidth * 3 + 3) / 4 * 4;
                if (dst_out_stride * m_nHeight > mnBmpBufferLength)
                {
                    lock (mLockerForBuffs)
                    {
                        if (mBmpDealing != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(mBmpDealing);
                            Marshal.FreeHGlobal(mBmpBuffer);
                            Marshal.FreeHGlobal(mBmpBufferTmp);
                        }

                        mnBmpBufferLength = dst_out_stride * (int)m_nHeight;
                        mBmpDealing = Marshal.AllocHGlobal(mnBmpBufferLength);
                        mBmpBuffer = Marshal.AllocHGlobal(mnBmpBufferLength);
                        mBmpBufferTmp = Marshal.AllocHGlobal(mnBmpBufferLength);
                    }
                }
                switch (mData.PixelFmt)
                {
                    // GDI+ 24bpp keeps each pixel's bytes in B, G, R order, so RGB8 data is copied
                    // and then has its red and blue bytes swapped in place.
                    case EPixelType.Gvsp_RGB8_Packed:
                        {
                            unsafe
                            {
                                fixed (byte* ptr = &mData.Image[0])
                                {
                                    //先固定，再转换IntPtr
                                    memcpy(mBmpBufferTmp, new IntPtr(ptr), (uint)mData.ImageSize);
                                    PictureFormatTransform.Instance.Exg_RB(mBmpBufferTmp, (int)m_nWidth, (int)m_nHeight);
                                }
                            }
                        }
                        break;
                    // BGR8 already matches the GDI+ byte order, so ImageSize bytes are copied
                    // unchanged.
                    case EPixelType.Gvsp_BGR8:
                        {
                            unsafe
                            {
                                fixed (byte* ptr = &mData.Image[0])
                                {
                                    //先固定，再转换IntPtr
                                    memcpy(mBmpBufferTmp, new IntPtr(ptr), (uint)mData.ImageSize);
                                }
                            }
                        }
                        break;
                    // Bayer frames are demosaiced straight from the pinned frame into the temp
                    // buffer, using the source stride from ImageSize, the padded destination
                    // stride, and Params' three gamma and three white-balance values.
                    case EPixelType.Gvsp_BayerGR8:
                        {
                            unsafe
                            {
                                fixed (byte* ptr = &mData.Image[0])
                                {
                                    //先固定，再转换IntPtr
                                    PictureFormatTransform.Instance.BayerToColor24(
                                        PictureFormatTransform.BayerType.GRBG,
                                        false,
                                        new IntPtr(ptr),
                                        stride,
                                        mBmpBufferTmp,
                                        dst_out_stride,
                                        (int)m_nWidth,
                                        (int)m_nHeight,
                                        Params.m_afGamma[0],
                                        Params.m_afGamma[1],
                                        Params.m_afGamma[2],
                                        Params.m_afWhiteBalance[0],
                                        Params.m_afWhiteBalance[1],
                                        Params.m_afWhiteBalance[2]);
                                }
                            }
                            break;
                        }
                    // Same conversion as the other Bayer cases, with the RGGB pattern.
                    case EPixelType.Gvsp_BayerRG8:
                        {
                            unsafe
                            {
                                fixed (byte* ptr = &mData.Image[0])
                                {
                                    //先固定，再转换IntPtr
                                    PictureFormatTransform.Instance.BayerToColor24(
                                        PictureFormatTransform.BayerType.RGGB,
                                        false,
                                        new IntPtr(ptr),
                                        stride,
                                        mBmpBufferTmp,
                                        dst_out_stride,
                                        (int)m_nWidth,
                                        (int)m_nHeight,
                                        Params.m_afGamma[0],
                                        Params.m_afGamma[1],
                                        Params.m_afGamma[2],
                                        Params.m_afWhiteBalance[0],
                                        Params.m_afWhiteBalance[1],
                                        Params.m_afWhiteBalance[2]);
                                }
                                break;
                            }
                        }
                    // Same conversion as the other Bayer cases, with the BGGR pattern.
                    case EPixelType.Gvsp_BayerBG8:
                        {
                            unsafe
                            {
                                fixed (byte* ptr = &mData.Image[0])
                                {
                                    //先固定，再转换IntPtr
                                    PictureFormatTransform.Instance.BayerToColor24(
                                        PictureFormatTransform.BayerType.BGGR,
                                        false,
                                        new IntPtr(ptr),
                                        stride,
                                        mBmpBufferTmp,
                                        dst_out_stride,
                                        (int)m_nWidth,
                                        (int)m_nHeight,
                                        Params.m_afGamma[0],
                                        Params.m_afGamma[1],
                                        Params.m_afGamma[2],
                                        Params.m_afWhiteBalance[0],
                                        Params.m_afWhiteBalance[1],
                                        Params.m_afWhiteBalance[2]);
                                }
                                break;
                            }
                        }
                    // Same conversion as the other Bayer cases, with the GBRG pattern.
                    case EPixelType.Gvsp_BayerGB8:
                        {
                            unsafe
                            {
                                fixed (byte* ptr = &mData.Image[0])
                                {
                                    //先固定，再转换IntPtr
                                    PictureFormatTransform.Instance.BayerToColor24(
                                        PictureFormatTransform.BayerType.GBRG,
                                        false,
                                        new IntPtr(ptr),
                                        stride,
                                        mBmpBufferTmp,
                                        dst_out_stride,
                                        (int)m_nWidth,
                                        (int)m_nHeight,
                                        Params.m_afGamma[0],
                                        Params.m_afGamma[1],
                                        Params.m_afGamma[2],
                                        Params.m_afWhiteBalance[0],
                                        Params.m_afWhiteBalance[1],
                                        Params.m_afWhiteBalance[2]);
                                }
                                break;
                            }
                        }
                    // Plain YUV422Packed is decoded as UYVY byte order into the 24bpp buffer.
                    case EPixelType.Gvsp_YUV422_Packed:
                        {
                            unsafe
                            {
                                fixed (byte* ptr = &mData.Image[0])
                                {
                                    //先固定，再转换IntPtr
                                    PictureFormatTransform.Instance.YUV422Packed_To_DIB(
                                        PictureFormatTransform.YUV422_Type.UYVY,
                                        new IntPtr(ptr),
                                        mBmpBufferTmp,
                                        (int)m_nWidth,
                                        (int)m_nHeight);
                                }
                            }
                        }
                        break;
                    // The YUYV variant uses the same helper, with the YUYV byte order.
                    case EPixelType.Gvsp_YUV422_YUYV_Packed:
                        {
                            unsafe
                            {
                                fixed (byte* ptr = &mData.Image[0])
                                {
                                    //先固定，再转换IntPtr
                                    PictureFormatTransform.Instance.YUV422Packed_To_DIB(
                                        PictureFormatTransform.YUV422_Type.YUYV,
                                        new IntPtr(ptr),
                                        mBmpBufferTmp,
                                        (int)m_nWidth,
                                        (int)m_nHeight);
                                }
                            }
                        }
                        break;
                    // Any other format gets no conversion; the frame is dropped and no event is
                    // signalled.
                    default:
                        CameraCaller.LastError = "不支持的像素格式.";
                        return;
                }
            }
            
            // Publishes the frame: the finished temp buffer becomes the shared one, and the old
            // shared buffer becomes the next temp, so the next frame never overwrites the one just
            // handed over.
            lock (mLockerForBuffs)
            {
                IntPtr tmp = mBmpBufferTmp;
                mBmpBufferTmp = mBmpBuffer;
                mBmpBuffer = tmp;
                mPixFmt = ePixFmt;
            }

            // Signalled only after the swap, so a woken fetch finds the new frame. If nobody is
            // waiting the event stays set, and later frames replace the shared buffer, so the next
            // fetch gets the newest frame.
            mreImgEvent.Set();
        }

        /// <summary>
        /// Succeeds when there is no device or grabbing has not started, and also returns true
        /// after an exception, in which case only LastError records it.
        /// </summary>
        protected override bool stopEx()
        {
            if (m_pcDev == null)
            {
                return true;
            }

            if (m_pcDev.StreamGrabber.IsStart == false)
            {
                return true;
            }

            try
            {
                // The trigger is closed here, and startEx reopens it when Params.m_bTrigger is
                // set.
                if (m_pcDev.IsTriggerOn)
                {
                    m_pcDev.TriggerSet.Close();
                }

                m_pcDev.StreamGrabber.ImageGrabbed -= new EventHandler<GrabbedEventArgs>(OnImageGrabbed);
                m_pcDev.ShutdownGrab();
                // Clears any frame signalled before shutdown, so the next fetch after a restart
                // waits for fresh data.
                mreImgEvent.Reset();
            }
            catch (Exception e)
            {
                CameraCaller.LastError = e.Message;
            }
            return true;
        }

        /// <summary>
        /// Looks up this camera's enumeration index by comparing each key with m_strID; with no
        /// match the &amp;&amp; stops evaluation and false is returned without calling the SDK.
        /// </summary>
        public override bool GigeForceIP(string strAddress, string strSubNet, string strDefaultGateWay)
        {
            List<IDeviceInfo> lst = Enumerator.EnumerateDevices();

            int nIdx = -1;
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].Key.CompareTo(m_strID) == 0)
                {
                    nIdx = lst[i].Index;
                    break;
                }
            }

            return nIdx >= 0 && Enumerator.GigeForceIP(nIdx, strAddress, strSubNet, strDefaultGateWay);
        }

        /// <summary>
        /// The out strings start empty so they are defined even when no device matches; the MAC
        /// address from the SDK call is read and then discarded.
        /// </summary>
        public override bool GigeNetInfo(out String strAddress, out String strSubNet, out String strDefaultGateWay)
        {
            strAddress = "";
            strSubNet = "";
            strDefaultGateWay = "";

            List<IDeviceInfo> lst = Enumerator.EnumerateDevices();

            int nIdx = -1;
            for (int i=0; i<lst.Count; i++)
            {
                if (lst[i].Key.CompareTo(m_strID) == 0)
                {
                    nIdx = lst[i].Index;
                    break;
                }
            }

            String mac;
            return nIdx >= 0 && Enumerator.GigeCameraNetInfo(nIdx, out mac, out strAddress, out strSubNet, out strDefaultGateWay);
        }

        /// <summary>
        /// Runs when the SDK reports a lost connection; it shuts the grab down and releases the
        /// device, and the null reference makes the next initExt enumerate again.
        /// </summary>
        void OnConnectLoss(Object sender, EventArgs e)
        {
			m_pcDev.ShutdownGrab();
			m_pcDev.Dispose();
			m_pcDev = null;
        }

        /// <summary>
        /// Fires a software trigger only when the device's trigger is open; in free-run mode it
        /// returns true without doing anything.
        /// </summary>
        public override bool trigger()
        {
            try
            {
                if (m_pcDev.TriggerSet.IsOpen)
                {
                    // Cleared before the trigger so fetchImageExt waits for the frame this trigger
                    // produces, not one signalled earlier.
                    mreImgEvent.Reset();

                    if (m_pcDev.ExecuteSoftwareTrigger() == false)
                    {
                        CameraCaller.LastError = "触发失败";
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                CameraCaller.LastError = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Waits up to nFetchTimeOutMS for a frame signal, then fills the caller's Bitmap, creating
        /// or replacing it when its size or format is wrong; nFrameIndex is left unchanged.
        /// </summary>
        protected override bool fetchImageExt(ref Bitmap bitmap, ref uint nFrameIndex, uint nFetchTimeOutMS)
        {
            // Both sizes are unsigned, so this test catches only a zero width or height.
            if (m_nWidth <= 0 || m_nHeight <= 0)
            {
                CameraCaller.LastError = "相机分辨率不能为0";
                return false;
            }
            bool bRes = true;

            if (this.mreImgEvent.WaitOne((int)nFetchTimeOutMS))
            {
                if (bitmap != null)
                {
                    // A bitmap that does not match is disposed, and the caller's reference is
                    // replaced through ref with a new one below.
                    if ((int)m_nWidth != bitmap.Width || (int)m_nHeight != bitmap.Height 
                        || bitmap.PixelFormat != mPixFmt)
                    {
                        bitmap.Dispose();
                        bitmap = null;
                    }
                }

                if (bitmap == null)
                {
                    bitmap = new System.Drawing.Bitmap((int)m_nWidth, (int)m_nHeight, mPixFmt);

                    // An 8bpp indexed bitmap needs a palette; entry i is set to gray (i, i, i), so
                    // the byte values show as gray levels.
                    if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
                    {
                        ColorPalette cp = bitmap.Palette;
						for (int i = 0; i < cp.Entries.Length; i++)
						{
							cp.Entries[i] = Color.FromArgb(i, i, i);
						}
                        bitmap.Palette = cp;
                    }
                }

                // Locked read-write to get Scan0 and the real stride for the copy.
                System.Drawing.Imaging.BitmapData bmpData
                    = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);

                lock (mLockerForBuffs)
                {
                    // Takes the newest frame by swapping the shared buffer with the dealing
                    // buffer; the copy stays inside the lock so the grab thread cannot reallocate
                    // or free the block partway through.
                    IntPtr tmp = mBmpBuffer;
                    mBmpBuffer = mBmpDealing;
                    mBmpDealing = tmp;
                    // Copies whichever is smaller, the bitmap's bytes or the buffer length; a
                    // 1280x1024 8bpp bitmap takes 1280 * 1024 = 1310720 bytes.
                    memcpy(bmpData.Scan0, mBmpDealing, (uint)Math.Min(bmpData.Stride * bmpData.Height, mnBmpBufferLength));
                }

                bitmap.UnlockBits(bmpData);

                // Flipping is applied to the finished bitmap after UnlockBits, and the helper may
                // replace it through ref.
                if (Params.m_bFlipH || Params.m_bFlipV)
                {
                    PictureFormatTransform.Instance.FlipBmp(ref bitmap, Params.m_bFlipH, Params.m_bFlipV);
                }
            }
            else
            {
                // Sets the timeout message, and false is returned without touching the bitmap.
                CameraCaller.LastError = "取图超时";
                bRes = false;
            }
             
            return bRes;
        }

        /// <summary>
        /// Stores the serialized Params under this camera's key; nothing is read back from the
        /// device first.
        /// </summary>
        public override void saveSetting()
        {
            StaticDefine.setCameraSetting(m_strID, Params.toString());
        }

        /// <summary>
        /// Brings the camera up temporarily if needed, lets the config dialog edit it, then either
        /// persists Params or restores the backed-up fields and rewrites them to the device, and
        /// finally recomputes the rectify flag.
        /// </summary>
        public override void showConfigWindow()
        {
            bool bStarted = Started;
            if (!bStarted)
            {
                init();

                // init can leave m_pcDev null or closed; the dialog is not shown in that case.
                if (m_pcDev == null || m_pcDev.IsOpen == false)
                {
                    MessageBox.Show(CameraCaller.LastError);
                    return;
                }

                // Grabbing is started so the dialog can run against a live device; it is stopped
                // again at the end only if it was started here.
                start(null, 1000u);

                if (!Started)
                {
                    MessageBox.Show(CameraCaller.LastError);
                    return;
                }
            }

            // The backup covers gamma, white balance, the trigger fields, exposure, gain, pixel
            // format and white-balance mode.
            CameraParams params_backup = new CameraParams();
            params_backup.m_afGamma[0] = Params.m_afGamma[0];
            params_backup.m_afGamma[1] = Params.m_afGamma[1];
            params_backup.m_afGamma[2] = Params.m_afGamma[2];
            params_backup.m_afWhiteBalance[0] = Params.m_afWhiteBalance[0];
            params_backup.m_afWhiteBalance[1] = Params.m_afWhiteBalance[1];
            params_backup.m_afWhiteBalance[2] = Params.m_afWhiteBalance[2];
            params_backup.m_bTrigger = Params.m_bTrigger;
            params_backup.m_nExposureUs = Params.m_nExposureUs;
            params_backup.m_fGain = Params.m_fGain;
            params_backup.m_nTriggerDelayUs = Params.m_nTriggerDelayUs;
            params_backup.m_strPixFmt = Params.m_strPixFmt;
            params_backup.m_strTriggerSource = Params.m_strTriggerSource;
            params_backup.m_strWhiteBalanceAuto = Params.m_strWhiteBalanceAuto;

            frmConfig config_form = new frmConfig(this);
            // OK persists the settings under the camera key; any other result restores the backup
            // and calls storeParam to write those values back to the device.
            if (DialogResult.OK == config_form.ShowDialog())
            {
                StaticDefine.setCameraSetting(m_strID, Params.toString());
            }
            else
            {
                Params.m_afGamma[0] = params_backup.m_afGamma[0];
                Params.m_afGamma[1] = params_backup.m_afGamma[1];
                Params.m_afGamma[2] = params_backup.m_afGamma[2];
                Params.m_afWhiteBalance[0] = params_backup.m_afWhiteBalance[0];
                Params.m_afWhiteBalance[1] = params_backup.m_afWhiteBalance[1];
                Params.m_afWhiteBalance[2] = params_backup.m_afWhiteBalance[2];
                Params.m_bTrigger = params_backup.m_bTrigger;
                Params.m_nExposureUs = params_backup.m_nExposureUs;
                Params.m_fGain = params_backup.m_fGain;
                Params.m_nTriggerDelayUs = params_backup.m_nTriggerDelayUs;
                Params.m_strPixFmt = params_backup.m_strPixFmt;
                Params.m_strTriggerSource = params_backup.m_strTriggerSource;
                Params.m_strWhiteBalanceAuto = params_backup.m_strWhiteBalanceAuto;

                storeParam();
            }

            if (!bStarted)
            {
                stop();
            }

            // The rectify flag follows whether the Rectify instance for this camera ID holds a
            // rectify string, replacing anything setRectifyFlag set earlier.
            if (Rectify.getInstance(string2int(ID)).HaveRectifyString)
            {
                m_bRectify = true;
            }
            else
            {
                m_bRectify = false;
            }
        }


        /// <summary>
        /// Returns an empty array when no device is present; otherwise it lists the device's
        /// settable pixel formats that match one of the eleven names accepted below.
        /// </summary>
        public override string[] getFormatSupported()
        {
            if (null == m_pcDev)
            {
                return new string[] { };
            }
            List<String> vecs = new List<String>();

            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImagePixelFormat])
            {
                if (p != null)
                {
                    List<String> lst = p.GetAllValues();
                    foreach (string s in lst)
                    {
						if (p.CanSetValue(s))
						{
							if (s.CompareTo("Mono8") == 0 ||
								s.CompareTo("Mono10") == 0 ||
								s.CompareTo("Mono12") == 0 ||
								s.CompareTo("Mono16") == 0 ||
								s.CompareTo("RGB8Packed") == 0 ||
								s.CompareTo("BGR8") == 0 ||
								s.CompareTo("YUV422Packed") == 0 ||
								s.CompareTo("BayerBG8") == 0 ||
								s.CompareTo("BayerGB8") == 0 ||
								s.CompareTo("BayerGR8") == 0 ||
								s.CompareTo("BayerRG8") == 0)
							{
								vecs.Add(s);
							}
						}
                    }
                }
            }

            return vecs.ToArray();
        }

        /// <summary>
        /// Lists every trigger source the device reports, without checking CanSetValue.
        /// </summary>
        public override string[] getTriggerSourceSupported()
        {
            if (null == m_pcDev)
            {
                return new string[] { };
            }
            
            List<String> vecs = new List<String>();

            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerSource])
            {
                if (p != null)
                {
                    List<String> lst = p.GetAllValues();
                    foreach (string s in lst)
                    {
                        vecs.Add(s);
                    }
                }
            }

            return vecs.ToArray();
        }

        /// <summary>
        /// Lists every white-balance mode the device reports, in the device's own order.
        /// </summary>
        public override string[] getWhiteBalanceModeSupported()
        {
            if (null == m_pcDev)
            {
                return new string[] { };
            }

            List<String> vecs = new List<String>();

            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceWhiteAuto])
            {
                if (p != null)
                {
                    List<String> lst = p.GetAllValues();
                    for (int i = 0; i < lst.Count; i++)
                    {
                        vecs.Add(lst[i]);
                    }
                }
            }

            return vecs.ToArray();
        }


        /// <summary>
        /// Writes Params to the device through storeParam, so it needs m_pcDev to be non-null.
        /// </summary>
        public override void updateCameraSetting()
        {
            storeParam();
        }

		public override bool setGPIOOutput(int nPos, bool bTrue)
		{
			return true;
		}

		public override bool getGPIOInput(int nPos, ref bool bTrue)
		{
			return true;
		}

		public override bool getGPIOOutput(int nPos, ref bool bTrue)
		{
			return true;
		}



        /// <summary>
        /// Reads the device's current values into Params (the reverse of storeParam) and refreshes
        /// m_nWidth and m_nHeight from the ROI; it needs an open device.
        /// </summary>
        public void loadParam()
        {
            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImagePixelFormat])
            {
                if (p != null)
                {
                    Params.m_strPixFmt = p.GetValue();
                }
                else
                {
                    // An empty pixel format makes storeParam skip writing the format.
                    Params.m_strPixFmt = "";
                }
            }

            bool bManual = false;
            // Any non-empty white-balance mode read from the device turns on reading the
            // per-channel ratios below.
            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceWhiteAuto])
            {
                if (p != null)
                {
                    Params.m_strWhiteBalanceAuto = p.GetValue();
                    if (Params.m_strWhiteBalanceAuto.Length == 0)
                    {
                        bManual = false;
                    }
                    else
                    {
                        bManual = true;
                    }
                }
            }

            if (bManual) //手动白平衡
            {
                using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatioSelector])
                {
                    if (p != null)
                    {
                        List<String> lst = p.GetAllValues();

                        // Reads up to three selector entries in the order the device lists them,
                        // entry i going to m_afWhiteBalance[i].
                        for (int i = 0; i < 3; i++)
                        {
                            if (i >= lst.Count)
                            {
                                break;
                            }

                            if (p.SetValue(lst[i]))
                            {
                                using (IFloatParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatio])
                                {
                                    if (p1 != null)
                                    {
                                        // Maps the device ratio onto 0..10; with minimum 0,
                                        // maximum 15.99 and value 4, this gives 4 / 15.99 * 10 ≈
                                        // 2.5.
                                        double dbMin, dbMax, dbCur;
                                        dbMin = p1.GetMinimum();
                                        dbMax = p1.GetMaximum() - dbMin;
                                        dbCur = (p1.GetValue() - dbMin) / dbMax;
                                        Params.m_afWhiteBalance[i] = (float)dbCur * 10f;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            using (IFloatParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.Gamma])
            {
                if (p != null)
                {
                    // Gamma is clamped into the device range and stored in channel 0 only.
                    double db = p.GetValue();
                    if (db < p.GetMinimum())
                    {
                        db = p.GetMinimum();
                    }

                    if (db > p.GetMaximum())
                    {
                        db = p.GetMaximum();
                    }

                    Params.m_afGamma[0] = (float)db;
                }
            }

            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerMode])
            {
                if (p != null)
                {
                    // The trigger flag is true only when TriggerMode reads exactly "On".
                    if (p.GetValue().CompareTo("On") == 0)
                    {
                        Params.m_bTrigger = true;
                    }
                    else
                    {
                        Params.m_bTrigger = false;
                    }
                }
            }

            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerSource])
            {
                if (p != null)
                {
                    Params.m_strTriggerSource = p.GetValue();
                }
            }

            using (IFloatParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerDelay])
            {
                if (p != null)
                {
                    // Trigger delay is truncated to whole microseconds.
                    Params.m_nTriggerDelayUs = (int)p.GetValue();
                }
            }

            using (IFloatParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.GainRaw])
            {
                if (p != null)
                {
                    Params.m_fGain = (float)p.GetValue();
                }
            }

            using (IFloatParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ExposureTime])
            {
                if (p != null)
                {
                    Params.m_nExposureUs = (int)p.GetValue();
                }
            }

            // The ROI fields are read straight from the device, and the width and height also
            // update the cached frame size.
            using (IIntegraParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageOffsetX])
            {
                if (p != null)
                {
                    Params.m_pcROI.X = (int)p.GetValue();
                }
            }
            using (IIntegraParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageOffsetY])
            {
                if (p != null)
                {
                    Params.m_pcROI.Y = (int)p.GetValue();
                }
            }
            using (IIntegraParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageWidth])
            {
                if (p != null)
                {
                    Params.m_pcROI.Width = (int)p.GetValue();
                    this.m_nWidth = (uint)Params.m_pcROI.Width;
                }
            }
            using (IIntegraParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageHeight])
            {
                if (p != null)
                {
                    Params.m_pcROI.Height = (int)p.GetValue();
                    this.m_nHeight = (uint)Params.m_pcROI.Height;
                }
            }
        }

        /// <summary>
        /// Pushes Params to the device in this order: pixel format, white balance, gamma, trigger,
        /// gain, exposure, ROI. Values the device rejects or adjusts are written back into Params
        /// and the cached size. Needs an open device.
        /// </summary>
        public void storeParam()
        {
            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.ImagePixelFormat])
            {
                if (p != null)
                {
					// An empty or unsupported pixel format leaves the device's current format in
					// place.
					if (Params.m_strPixFmt.Length > 0 && p.CanSetValue(Params.m_strPixFmt))
					{
						p.SetValue(Params.m_strPixFmt);
					}
                }
            }
            // An empty mode string skips the whole white-balance section.
            if (Params.m_strWhiteBalanceAuto.Length > 0)
            {
				bool bManual = false;
				using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceWhiteAuto])
				{
					if (p != null)
					{
						if (p.CanSetValue(Params.m_strWhiteBalanceAuto))
						{
							if (p.SetValue(Params.m_strWhiteBalanceAuto))
							{
								// Ratios are written only when the device has accepted "Off";
								// other modes leave the ratios to the device.
								if (Params.m_strWhiteBalanceAuto.CompareTo("Off") == 0)
								{
									bManual = true;
								}
							}
						}
					}
				}

                if (bManual) //手动白平衡
                {
                    using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatioSelector])
                    {
                        if (p != null)
                        {
                            List<String> lst = p.GetAllValues();

                            for (int i = 0; i < 3; i++)
                            {
                                if (i >= lst.Count)
                                {
                                    break;
                                }

                                if (p.SetValue(lst[i]))
                                {
                                    using (IFloatParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.BalanceRatio])
                                    {
                                        if (p1 != null)
                                        {
                                            // Inverse of the loadParam mapping: 2.5 with minimum 0
                                            // and maximum 15.99 gives 0.25 * 15.99 ≈ 4.0.
                                            float db = Params.m_afWhiteBalance[i] / 10f;
                                            double dbCur, dbMin, dbMax;
                                            dbMin = p1.GetMinimum();
                                            dbMax = p1.GetMaximum() - dbMin;
                                            dbCur = db * dbMax + dbMin;
                                            p1.SetValue(dbCur);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Gamma comes from channel 0 and is clamped into the device range before writing.
            using (IFloatParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.Gamma])
            {
                if (p != null)
                {
                    double dbGamma;
                    dbGamma = Params.m_afGamma[0];

                    if (dbGamma < p.GetMinimum())
                    {
                        dbGamma = p.GetMinimum();
                    }
                    if (dbGamma > p.GetMaximum())
                    {
                        dbGamma = p.GetMaximum();
                    }
                    p.SetValue(dbGamma);                    
                }
            }


            // A hardware trigger (any source other than "Software") selects AcquisitionStart; a
            // software trigger or no trigger selects FrameStart.
            if (Params.m_bTrigger && Params.m_strTriggerSource != "Software")
            {
                using (IEnumParameter Param = m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerSelector])
                {
                    Param.SetValue("AcquisitionStart");
                }
            }
            else
            {
                using (IEnumParameter Param = m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerSelector])
                {
                    Param.SetValue("FrameStart");
                }              
            }

            // The trigger delay is written only after the trigger opens with the chosen source;
            // with triggering off, an open trigger is closed.
            using (IEnumParameter p = m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerMode])
            {
                if (p != null)
                {
                    if (Params.m_bTrigger)
                    {
                        if (m_pcDev.TriggerSet.Open(Params.m_strTriggerSource))
                        {
                            using (IFloatParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.TriggerDelay])
                            {
                                if (p1 != null)
                                {
                                    p1.SetValue((double)Params.m_nTriggerDelayUs);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (m_pcDev.TriggerSet.IsOpen)
                        {
                            m_pcDev.TriggerSet.Close();
                        }
                    }
                }
            }


            // Gain is clamped to the device range, and the clamped value is stored back so Params
            // matches the device.
            using (IFloatParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.GainRaw])
            {
                if (p1 != null)
                {
                    double v1 = p1.GetMinimum();
                    double v2 = p1.GetMaximum();
                    double v = Params.m_fGain;
                    if (v < v1)
                    {
                        v = v1;
                    }
                    if (v > v2)
                    {
                        v = v2;
                    }
                    p1.SetValue(v);
                    Params.m_fGain = (float)v;
                }
            }

            using (IFloatParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ExposureTime])
            {
                // An exposure of zero or less leaves the device's exposure unchanged.
                if (p1 != null && Params.m_nExposureUs > 0)
                {
                    p1.SetValue((double)Params.m_nExposureUs);
                }
            }

            // With no usable ROI, the full sensor is used: offsets go to their minimum, width to
            // its maximum rounded down to a multiple of 4, and height to its maximum.
            if (Params.m_pcROI.Width <= 0 || Params.m_pcROI.Height <= 0)
            {
                using (IIntegraParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageOffsetX])
                {
                    if (p1 != null)
                    {
                        p1.SetValue(p1.GetMinimum());
                        Params.m_pcROI.X = (int)p1.GetMinimum();
                    }
                }
                using (IIntegraParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageOffsetY])
                {
                    if (p1 != null)
                    {
                        p1.SetValue(p1.GetMinimum());
                        Params.m_pcROI.Y = (int)p1.GetMinimum();
                    }
                }

                using (IIntegraParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageWidth])
                {
                    if (p1 != null)
                    {
                        int nw = (int)p1.GetMaximum();
                        // Clearing the low two bits rounds down to a multiple of 4, for example
                        // 2590 becomes 2588. Up to four tries step down by 4 each time the device
                        // reads back a different value: 2588, 2584, 2580, 2576.
                        nw = (nw >> 2) << 2;
                        for (int i = 0; i < 4; i++)
                        {
                            p1.SetValue(nw);
                            if (p1.GetValue() == nw)
                            {
                                break;
                            }
                            nw -= 4;
                        }
                        // The cached width is whatever the device finally holds, even if none of
                        // the four tries read back exactly.
                        this.m_nWidth = (uint)p1.GetValue();
                        Params.m_pcROI.Width = (int)this.m_nWidth;
                    }
                }

                using (IIntegraParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageHeight])
                {
                    if (p1 != null)
                    {
                        // Height is set to the maximum without rounding, and the cache assumes the
                        // device kept it.
                        p1.SetValue(p1.GetMaximum());
                        this.m_nHeight = (uint)p1.GetMaximum();
                        Params.m_pcROI.Height = (int)this.m_nHeight;
                    }
                }
            }
            else
            {
                // With a ROI given, width is clamped to the device range, rounded down to a
                // multiple of 4, and tried up to four times, dropping 4 each time.
                using (IIntegraParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageWidth])
                {
                    if (p1 != null)
                    {
                        if (Params.m_pcROI.Width < p1.GetMinimum())
                        {
                            Params.m_pcROI.Width = (int)p1.GetMinimum();
                        }

                        if (Params.m_pcROI.Width > p1.GetMaximum())
                        {
                            Params.m_pcROI.Width = (int)p1.GetMaximum();
                        }

                        // For example, a requested width of 1023 becomes 1020 before the first
                        // try.
                        Params.m_pcROI.Width = (Params.m_pcROI.Width>>2)<<2;
                        for (int i = 0; i < 4; i++)
                        {
                            p1.SetValue(Params.m_pcROI.Width);
                            if (p1.GetValue() == Params.m_pcROI.Width)
                            {
                                break;
                            }
                            Params.m_pcROI.Width -= 4;
                        }
                        // Params and the cached width take the value the device actually holds
                        // after the tries.
                        Params.m_pcROI.Width = (int)p1.GetValue();
                        
                        this.m_nWidth = (uint)Params.m_pcROI.Width;
                    }
                }

                using (IIntegraParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageHeight])
                {
                    if (p1 != null)
                    {
                        if (Params.m_pcROI.Height < p1.GetMinimum())
                        {
                            Params.m_pcROI.Height = (int)p1.GetMinimum();
                        }

                        if (Params.m_pcROI.Height > p1.GetMaximum())
                        {
                            Params.m_pcROI.Height = (int)p1.GetMaximum();
                        }

                        // Height drops by 1 per try, up to 16 tries; if the device only kept even
                        // heights, a request of 1081 would fail and 1080 would be kept.
                        for (int i = 0; i < 16; i++)
                        {
                            p1.SetValue(Params.m_pcROI.Height);
                            if (p1.GetValue() == Params.m_pcROI.Height)
                            {
                                break;
                            }
                            Params.m_pcROI.Height -= 1;
                        }
                        Params.m_pcROI.Height = (int)p1.GetValue();
                    
                        this.m_nHeight = (uint)Params.m_pcROI.Height;
                    }
                }

                // The X offset is tried from the requested value, dropping by 1 up to 16 times,
                // and Params takes whatever the device ends with.
                using (IIntegraParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageOffsetX])
                {
                    if (p1 != null)
                    {
                        for (int i = 0; i < 16; i++)
                        {
                            p1.SetValue(Params.m_pcROI.X);
                            if (p1.GetValue() == Params.m_pcROI.X)
                            {
                                break;
                            }
                            --Params.m_pcROI.X;
                        }
                        Params.m_pcROI.X = (int)p1.GetValue();
                    }
                }

                // The Y offset goes through the same 16-step search as X, and the final device
                // value replaces Params.m_pcROI.Y.
                using (IIntegraParameter p1 = m_pcDev.ParameterCollection[ParametrizeNameSet.ImageOffsetY])
                {
                    if (p1 != null)
                    {
                        for (int i = 0; i < 16; i++)
                        {
                            p1.SetValue(Params.m_pcROI.Y);
                            if (p1.GetValue() == Params.m_pcROI.Y)
                            {
                                break;
                            }
                            --Params.m_pcROI.Y;
                        }

                        Params.m_pcROI.Y = (int)p1.GetValue();
                    }
                }
            }
        

        }

    }
}
