/*
 * Drives one GigE or USB3 camera through the MvCamCtrl.NET SDK behind the CameraCaller lifecycle.
 * initExt finds the device by serial number, opens it and pushes Params to it; startEx registers
 * OnImageGrabbed and starts grabbing; fetchImageExt hands frames out as Bitmaps. The SDK callback
 * converts each frame into an unmanaged buffer whose rows are padded to 4 bytes, swaps it into
 * m_pcCurBmp under m_pcLockerForBmp and signals m_pcImgEvent. fetchImageExt waits on that event,
 * swaps the newest buffer into its own slot and copies it into the Bitmap, so the callback's write
 * buffer is never the one being copied out. loadParam and storeParam translate between Params and
 * the device's named features, and storeParam's readback of Width and Height sets the frame size
 * that incoming frames are checked against.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.Threading; 
using MvCamCtrl.NET; 
using PictureFormatTransformCaller;
using System.Drawing.Imaging;

namespace HikVisionCameraCaller
{
    /// <summary>
    /// 海康威视相机调用类
    /// </summary>
    internal class HikVisionCam : CameraCaller
    {
        /// <summary>
        /// Native device handle, created in the constructor. initExt binds it to a physical camera
        /// with MV_CC_CreateDevice_NET, and GigeForceIP also uses it for a short-lived handle that
        /// it destroys again.
        /// </summary>
        internal MyCamera m_pcDev = null;
        /// <summary>
        /// Keeps the callback delegate in a field so the garbage collector cannot reclaim it while
        /// the SDK still holds its function pointer. It is built on the first start and reused by
        /// later starts.
        /// </summary>
        MyCamera.cbOutputdelegate m_fnCamCB = null;
        // 取图等待事件
        AutoResetEvent m_pcImgEvent = new AutoResetEvent(false);
        // 为了保证线程安全，此类所有使用相同内存的操作均须加锁
        object m_pcLockerForBmp = new object();
        // 当前图像 
        IntPtr m_pcCurBmp = IntPtr.Zero;   
        /// <summary>
        /// Write buffer for OnImageGrabbed, which converts each frame here before swapping it with
        /// m_pcCurBmp. m_pcCurBmp itself always holds the newest complete frame, so a half-written
        /// frame is never the latest one.
        /// </summary>
        IntPtr m_pcCurBmpTmp = IntPtr.Zero;
        /// <summary>
        /// Read buffer for fetchImageExt, which swaps m_pcCurBmp into this slot under the lock and
        /// copies from it. The callback never writes here, so it can keep filling m_pcCurBmpTmp
        /// during the copy.
        /// </summary>
        IntPtr m_pcCurBmpTmp1 = IntPtr.Zero;
        /// <summary>
        /// Byte size shared by all three buffers, which are always allocated and freed together; 0
        /// means none are allocated. The buffers only grow: a frame that needs fewer bytes reuses
        /// the larger allocation.
        /// </summary>
        int m_nCurBmpLen = 0;
        /// <summary>
        /// Pixel format of the most recent frame. OnImageGrabbed writes it, and fetchImageExt reads
        /// it to decide whether the caller's Bitmap can be reused or must be rebuilt.
        /// </summary>
        PixelFormat m_pcCurFmt = PixelFormat.Format8bppIndexed;

        /// <summary>
        /// Stores the serial number that initExt, GigeForceIP and GigeNetInfo match devices
        /// against. The SDK handle is created here, but no camera is opened until initExt runs.
        /// </summary>
        public HikVisionCam(string strID)
            : base()
        {
            m_strID = strID;
            m_pcDev = new MyCamera();
        }

        /// <summary>
        /// Raw byte copy between unmanaged pointers through the C runtime export in ntdll.dll. It
        /// checks no bounds, so every caller must keep the size within both the source and the
        /// destination buffers.
        /// </summary>
        [DllImport("ntdll.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);

        /// <summary>
        /// Sets m_bRectify directly; showConfigWindow later replaces the value with one derived
        /// from the rectification data for this camera's ID.
        /// </summary>
        public void setRectifyFlag(bool bVal)
        {
            m_bRectify = bVal;
        }

        /// <summary>
        /// Enumerates GigE and USB3 devices, creates and opens the one whose serial number equals
        /// m_strID, and reads its size. It then fixes exposure and acquisition modes and pushes
        /// Params through updateCameraSetting. It returns false with LastError set when no device
        /// matches or when creating or opening fails; a failed enumeration is reported the same way
        /// as no match.
        /// </summary>
        protected override bool initExt()
        {
            MyCamera.MV_CC_DEVICE_INFO stInfo = new MyCamera.MV_CC_DEVICE_INFO();
            bool bFind = false;
            MyCamera.MV_CC_DEVICE_INFO_LIST stDevList = new MyCamera.MV_CC_DEVICE_INFO_LIST();
            // Both transport layers are requested in one call; the loop below tells them apart by
            // nTLayerType.
            int nRet = MyCamera.MV_CC_EnumDevices_NET(MyCamera.MV_GIGE_DEVICE | MyCamera.MV_USB_DEVICE, ref stDevList);
            if (nRet == MyCamera.MV_OK)
            {
                for (int i = 0; i < stDevList.nDeviceNum; i++)
                {
                    // Each list entry is an unmanaged pointer, so the descriptor is marshalled
                    // into a managed struct before its transport type can be read.
                    MyCamera.MV_CC_DEVICE_INFO Info =
                        (MyCamera.MV_CC_DEVICE_INFO)Marshal.PtrToStructure(stDevList.pDeviceInfo[i], typeof(MyCamera.MV_CC_DEVICE_INFO));
                    // 暂不处理2.0U系列USB相机 
                    if (Info.nTLayerType == MyCamera.MV_GIGE_DEVICE)
                    {
                        // The GigE fields sit inside a byte array in SpecialInfo. The address of
                        // its first element is reinterpreted as the GigE info struct to reach the
                        // serial number.
                        MyCamera.MV_GIGE_DEVICE_INFO GigeInfo =
                            (MyCamera.MV_GIGE_DEVICE_INFO)Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(Info.SpecialInfo.stGigEInfo, 0),
                            typeof(MyCamera.MV_GIGE_DEVICE_INFO));
                        // The serial number must compare equal (CompareTo returns 0). Any other
                        // GigE camera is skipped and the search moves on to the next entry.
                        if (m_strID.CompareTo(GigeInfo.chSerialNumber) != 0)
                        {
                            continue;
                        }
                        stInfo = Info;
                        bFind = true;
                        break;
                    }
                    else if (Info.nTLayerType == MyCamera.MV_USB_DEVICE)
                    {
                        // Same reinterpretation as the GigE branch, using the USB3 layout stored
                        // in SpecialInfo.
                        MyCamera.MV_USB3_DEVICE_INFO UsbInfo =
                            (MyCamera.MV_USB3_DEVICE_INFO)Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(Info.SpecialInfo.stUsb3VInfo, 0),
                            typeof(MyCamera.MV_USB3_DEVICE_INFO));
                        if (m_strID.CompareTo(UsbInfo.chSerialNumber) == 0)
                        {
                            stInfo = Info;
                            bFind = true;
                            break;
                        }
                    }
                }
            }
            // Reached when no entry matched and also when enumeration itself failed, because bFind
            // stays false in both cases.
            if (!bFind)
            {
                LastError = "未找到相机.";
                return false;
            }

            // 创建设备
            // ch:创建设备 | en:Create device
            nRet = m_pcDev.MV_CC_CreateDevice_NET(ref stInfo);
            if (nRet != MyCamera.MV_OK)
            {
                LastError = "相机初始化失败,检查相机是否存在或IP是否和网卡处于同一网段.";
                return false;
            }

            // 打开设备
            // ch:打开设备 | en:Open device
            nRet = m_pcDev.MV_CC_OpenDevice_NET();
            if (MyCamera.MV_OK != nRet)
            {
                LastError = "打开相机失败,检查IP是否和网卡处于同一网段.";
                // The handle created above is destroyed on an open failure, so a later initExt can
                // create it again from scratch.
                m_pcDev.MV_CC_DestroyDevice_NET();
                return false;
            }

            // Width and Height are read straight after opening, so m_nWidth and m_nHeight have
            // values even if later steps fail. updateCameraSetting below reads them again after
            // applying the ROI.
            MyCamera.MVCC_INTVALUE stParam = new MyCamera.MVCC_INTVALUE();
            nRet = m_pcDev.MV_CC_GetIntValue_NET("Width", ref stParam);
            if (MyCamera.MV_OK == nRet)
            {
                m_nWidth = stParam.nCurValue;
            }
            nRet = m_pcDev.MV_CC_GetIntValue_NET("Height", ref stParam);
            if (MyCamera.MV_OK == nRet)
            {
                m_nHeight = stParam.nCurValue;
            }

            // 连续模式和单帧分割模式
            m_pcDev.MV_CC_SetEnumValue_NET("ExposureAuto", (uint)MyCamera.MV_CAM_EXPOSURE_AUTO_MODE.MV_EXPOSURE_AUTO_MODE_OFF);
            // One frame per burst and continuous acquisition are set before the stored parameters.
            // Auto exposure is switched off just above, so the ExposureTime that storeParam writes
            // is a manual value.
            m_pcDev.MV_CC_SetIntValue_NET("AcquisitionBurstFrameCount", 1);
            m_pcDev.MV_CC_SetEnumValue_NET("AcquisitionMode", (uint)MyCamera.MV_CAM_ACQUISITION_MODE.MV_ACQ_MODE_CONTINUOUS);
            
            // Must run after opening, because storeParam writes through m_pcDev without checking
            // its state. Its final readback also refreshes m_nWidth and m_nHeight for the
            // frame-size check in OnImageGrabbed.
            updateCameraSetting();
            return true;
        }

        /// <summary>
        /// Stops grabbing, closes and destroys the device, and then frees the three frame buffers.
        /// Exceptions from the SDK calls are stored in LastError instead of propagating, so the
        /// buffers are released either way.
        /// </summary>
        protected override void uninitExt()
        {
            if (null == m_pcDev)
            {
                return;
            }
            try 
            {
                // stop runs first, so grabbing has ended before the device is closed and
                // destroyed.
                this.stop();
                m_pcDev.MV_CC_CloseDevice_NET();
                m_pcDev.MV_CC_DestroyDevice_NET();
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
            }
            // Uses the same lock the callback takes when it reallocates, so a reallocation and
            // this release never work on the pointers at once. The three buffers are always
            // allocated together, so testing one pointer is enough.
            lock (this.m_pcLockerForBmp)
            {
                if (m_pcCurBmp != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(m_pcCurBmp);
                    Marshal.FreeHGlobal(m_pcCurBmpTmp);
                    Marshal.FreeHGlobal(m_pcCurBmpTmp1);
                }
                // Zeroing the pointers and the length means the first frame after a later initExt
                // reallocates, since any positive size then exceeds m_nCurBmpLen.
                m_pcCurBmp = IntPtr.Zero;
                m_pcCurBmpTmp = IntPtr.Zero;
                m_pcCurBmpTmp1 = IntPtr.Zero;
                m_nCurBmpLen = 0;
            }
        }

        /// <summary>
        /// Registers OnImageGrabbed as the SDK frame callback and starts grabbing; initExt must
        /// have succeeded first. Without initialisation it returns false with LastError set; when
        /// grabbing cannot start it shows a message box and returns false.
        /// </summary>
        protected override bool startEx()
        {
			if (!this.Inited) 
			{
                LastError = "相机未初始化";
				return false;
			}
            // ch:注册回调函数 | en:Register image callback
            try
            {
                if (null == m_fnCamCB)
                {
                    m_fnCamCB = new MyCamera.cbOutputdelegate(OnImageGrabbed);
                }
                // Registration is repeated on every start with a null user pointer. OnImageGrabbed
                // reads its state from this instance rather than from pUser.
                m_pcDev.MV_CC_RegisterImageCallBack_NET(m_fnCamCB, IntPtr.Zero); 
                int nRet = m_pcDev.MV_CC_StartGrabbing_NET();
                if (nRet != MyCamera.MV_OK)
                {
                    MessageBox.Show("运行相机失败！");
                    return false;
                }
            }
            catch(Exception ex)
            {
                LastError = ex.Message;
            }
            return true;
        }

        /// <summary>
        /// SDK frame callback, run on a thread the SDK owns, once per grabbed frame. It checks the
        /// frame size, converts the pixels into m_pcCurBmpTmp with rows padded to a multiple of 4
        /// bytes, swaps that buffer into m_pcCurBmp and signals m_pcImgEvent to wake one waiting
        /// fetchImageExt. Frames of the wrong size or an unsupported type only set LastError and
        /// are dropped without a signal.
        /// </summary>
        void OnImageGrabbed(IntPtr pData, ref MyCamera.MV_FRAME_OUT_INFO pFrameInfo, IntPtr pUser)
        {
            // m_nWidth and m_nHeight come from the last Width/Height readback, so a frame grabbed
            // with another size is rejected here. Every buffer size below is computed from the
            // configured dimensions, which this check makes equal to the frame's own.
            if (pFrameInfo.nWidth != m_nWidth
                || pFrameInfo.nHeight != m_nHeight)
            {
                LastError = string.Format("帧中图像大小({0},{1})和所设图像大小({2},{3})不符.",
                    pFrameInfo.nWidth, pFrameInfo.nHeight, m_nWidth, m_nHeight);
                return;
            }
            
            // Defaults to 8-bit indexed; the 16-bit and colour branches below overwrite it.
            m_pcCurFmt = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
            if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono8)
            {
                // Row stride rounded up to a multiple of 4 bytes, the row alignment GDI+ uses for
                // Bitmaps, so fetchImageExt can copy the whole buffer into Bitmap memory in one
                // block. Example: width 1001 gives (1001 + 3) >> 2 << 2 = 1004.
                int nNew = ((int)m_nWidth + 3) >> 2 << 2;
                // Reallocation happens only when the padded image needs more bytes than the
                // buffers hold.
                if (nNew * m_nHeight > m_nCurBmpLen)
                {
                    // The lock stops fetchImageExt from copying out of a buffer while it is being
                    // freed and replaced. All three buffers are replaced so they keep one common
                    // size.
                    lock (m_pcLockerForBmp)
                    {
                        if (m_pcCurBmp != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(m_pcCurBmp);
                            Marshal.FreeHGlobal(m_pcCurBmpTmp);
                            Marshal.FreeHGlobal(m_pcCurBmpTmp1);
                        }
                        m_nCurBmpLen = nNew * (int)m_nHeight;
                        m_pcCurBmp = Marshal.AllocHGlobal(m_nCurBmpLen);
                        m_pcCurBmpTmp = Marshal.AllocHGlobal(m_nCurBmpLen);
                        m_pcCurBmpTmp1 = Marshal.AllocHGlobal(m_nCurBmpLen);
                    }
                }
                // Copied one row at a time because the source is packed at m_nWidth bytes per row,
                // while the destination uses the padded stride nNew.
                for (int i = 0; i < m_nHeight; i++)
                {
                    memcpy(m_pcCurBmpTmp + i * nNew, pData + i * (int)m_nWidth, m_nWidth);
                }
            }
            else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono10
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono12
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono16
                )
            {
                m_pcCurFmt = System.Drawing.Imaging.PixelFormat.Format16bppGrayScale;
                // Two bytes per pixel, padded to 4. Example: width 1001 gives 2002 + 3 = 2005,
                // which the shifts reduce to 2004.
                int nNew = ((int)m_nWidth * 2 + 3) >> 2 << 2;
                if (nNew * m_nHeight > m_nCurBmpLen)
                {
                    lock (m_pcLockerForBmp)
                    {
                        if (m_pcCurBmp != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(m_pcCurBmp);
                            Marshal.FreeHGlobal(m_pcCurBmpTmp);
                            Marshal.FreeHGlobal(m_pcCurBmpTmp1);
                        }
                        m_nCurBmpLen = nNew * (int)m_nHeight;
                        m_pcCurBmp = Marshal.AllocHGlobal(m_nCurBmpLen);
                        m_pcCurBmpTmp = Marshal.AllocHGlobal(m_nCurBmpLen);
                        m_pcCurBmpTmp1 = Marshal.AllocHGlobal(m_nCurBmpLen);
                    }
                }
                // Copies nNew × height bytes as one block. When the width is even, nNew is exactly
                // twice the width, so padded and packed rows coincide; for example, width 1000
                // gives nNew 2000.
                memcpy(m_pcCurBmpTmp, pData, (uint)(nNew * m_nHeight));

                // 10- and 12-bit samples are widened in place by the PictureFormatTransform
                // helpers using the padded stride. Mono16 data is used exactly as copied.
                if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono10)
                {
                    PictureFormatTransform.Instance.Gray10_To_Gray16(m_pcCurBmpTmp, nNew, (int)m_nWidth, (int)m_nHeight);
                }
                else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono12)
                {
                    PictureFormatTransform.Instance.Gray12_To_Gray16(m_pcCurBmpTmp, nNew, (int)m_nWidth, (int)m_nHeight);
                }
            }
            else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG10
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG12
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG16
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB10
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB12
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB16
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR10
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR12
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR16
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG10
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG12
                || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG16
                )
            {
                // Bayer data at 10, 12 or 16 bits is not demosaiced. It goes through the same path
                // as the matching Mono depth and is delivered as a 16-bit grayscale image.
                m_pcCurFmt = System.Drawing.Imaging.PixelFormat.Format16bppGrayScale;
                int nNew = ((int)m_nWidth * 2 + 3) >> 2 << 2;
                if (nNew * m_nHeight > m_nCurBmpLen)
                {
                    lock (m_pcLockerForBmp)
                    {
                        if (m_pcCurBmp != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(m_pcCurBmp);
                            Marshal.FreeHGlobal(m_pcCurBmpTmp);
                            Marshal.FreeHGlobal(m_pcCurBmpTmp1);
                        }
                        m_nCurBmpLen = nNew * (int)m_nHeight;
                        m_pcCurBmp = Marshal.AllocHGlobal(m_nCurBmpLen);
                        m_pcCurBmpTmp = Marshal.AllocHGlobal(m_nCurBmpLen);
                        m_pcCurBmpTmp1 = Marshal.AllocHGlobal(m_nCurBmpLen);
                    }
                }
                memcpy(m_pcCurBmpTmp, pData, (uint)(nNew * m_nHeight));

                // Same in-place widening as the Mono branch, chosen by bit depth alone whatever
                // the Bayer pattern; the 16-bit patterns are used as copied.
                if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG10
                    || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB10
                    || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR10
                    || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG10)
                {
                    PictureFormatTransform.Instance.Gray10_To_Gray16(m_pcCurBmpTmp, nNew, (int)m_nWidth, (int)m_nHeight);
                }
                else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG12
                    || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB12
                    || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR12
                    || pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG12)
                {
                    PictureFormatTransform.Instance.Gray12_To_Gray16(m_pcCurBmpTmp, nNew, (int)m_nWidth, (int)m_nHeight);
                }
            }
            else
            {
                // Every remaining pixel type is treated as 24-bit colour. Types the chain below
                // does not recognise are rejected at its end.
                m_pcCurFmt = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                // Three bytes per pixel, padded to 4. Example: width 1001 gives 3003 + 3 = 3006,
                // reduced to 3004.
                int nNew = ((int)m_nWidth * 3 + 3) >> 2 << 2;
                if (nNew * m_nHeight > m_nCurBmpLen)
                {
                    lock (m_pcLockerForBmp)
                    {
                        if (m_pcCurBmp != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(m_pcCurBmp);
                            Marshal.FreeHGlobal(m_pcCurBmpTmp);
                            Marshal.FreeHGlobal(m_pcCurBmpTmp1);
                        }
                        m_nCurBmpLen = nNew * (int)m_nHeight;
                        m_pcCurBmp = Marshal.AllocHGlobal(m_nCurBmpLen);
                        m_pcCurBmpTmp = Marshal.AllocHGlobal(m_nCurBmpLen);
                        m_pcCurBmpTmp1 = Marshal.AllocHGlobal(m_nCurBmpLen);
                    }
                }
                // RGB8 rows are copied with padding and then passed through Exg_RB, while BGR8
                // rows are only copied. GDI+ 24bpp Bitmaps store each pixel as blue, green, red,
                // the order BGR8 already has.
                if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_RGB8_Packed)
                {
                    for (int i = 0; i < m_nHeight; i++)
                    {
                        memcpy(m_pcCurBmpTmp + i * nNew, pData + i * (int)m_nWidth * 3, m_nWidth * 3);
                    }
                    PictureFormatTransform.Instance.Exg_RB(m_pcCurBmpTmp, (int)m_nWidth, (int)m_nHeight);
                }
                else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BGR8_Packed)
                {
                    for (int i = 0; i < m_nHeight; i++)
                    {
                        memcpy(m_pcCurBmpTmp + i * nNew, pData + i * (int)m_nWidth * 3, m_nWidth * 3);
                    }
                }
                else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG8)
                {
                    // 8-bit Bayer frames are converted straight from the SDK buffer into the
                    // padded colour buffer, applying per-channel gamma and white-balance factors
                    // from Params. The four Bayer branches differ only in the BayerType they pass.
                    PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.BGGR, false,
                        pData, (int)m_nWidth, m_pcCurBmpTmp, nNew, (int)m_nWidth,
                        (int)m_nHeight, Params.m_afGamma[0], Params.m_afGamma[1], Params.m_afGamma[2],
                        Params.m_afWhiteBalance[0], Params.m_afWhiteBalance[1], Params.m_afWhiteBalance[2]);
                }
                else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB8)
                {
                    PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.GBRG, false,
                        pData, (int)m_nWidth, m_pcCurBmpTmp, nNew, (int)m_nWidth,
                        (int)m_nHeight, Params.m_afGamma[0], Params.m_afGamma[1], Params.m_afGamma[2],
                        Params.m_afWhiteBalance[0], Params.m_afWhiteBalance[1], Params.m_afWhiteBalance[2]);
                }
                else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR8)
                {
                    PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.GRBG, false,
                        pData, (int)m_nWidth, m_pcCurBmpTmp, nNew, (int)m_nWidth,
                        (int)m_nHeight, Params.m_afGamma[0], Params.m_afGamma[1], Params.m_afGamma[2],
                        Params.m_afWhiteBalance[0], Params.m_afWhiteBalance[1], Params.m_afWhiteBalance[2]);
                }
                else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG8)
                {
                    PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.RGGB, false,
                        pData, (int)m_nWidth, m_pcCurBmpTmp, nNew, (int)m_nWidth,
                        (int)m_nHeight, Params.m_afGamma[0], Params.m_afGamma[1], Params.m_afGamma[2],
                        Params.m_afWhiteBalance[0], Params.m_afWhiteBalance[1], Params.m_afWhiteBalance[2]);
                }
                else if (pFrameInfo.enPixelType == MyCamera.MvGvspPixelType.PixelType_Gvsp_YUV422_YUYV_Packed)
                {
                    // YUYV packed frames are converted by YUV422Packed_To_DIB into m_pcCurBmpTmp.
                    // Only width and height are passed, with no stride argument.
                    PictureFormatTransform.Instance.YUV422Packed_To_DIB(PictureFormatTransform.YUV422_Type.YUYV, pData, m_pcCurBmpTmp,
                    (int)m_nWidth, (int)m_nHeight);
                }
                else
                {
                    // Returns before the swap and the signal below, so m_pcCurBmp keeps the
                    // previous frame. Unless another frame arrives, a waiting fetchImageExt times
                    // out.
                    LastError = "不支持的像素格式.";
                    return;
                } 
            }
            // Publishing swaps pointers instead of copying pixels. The finished buffer becomes
            // m_pcCurBmp, and the previous newest frame becomes the next write target, so frames
            // that arrive back to back only replace the newest unfetched one.
            lock (m_pcLockerForBmp)
            {
                IntPtr tmp = m_pcCurBmpTmp;
                m_pcCurBmpTmp = m_pcCurBmp;
                m_pcCurBmp = tmp;
            }
            // AutoResetEvent releases one waiter and then resets itself. Several frames arriving
            // before a fetch leave it set only once, so fetchImageExt receives the newest frame
            // rather than a queue of them.
            m_pcImgEvent.Set();
        }

        /// <summary>
        /// Stops grabbing and clears m_pcImgEvent, so a frame signalled before the stop cannot
        /// satisfy a later fetch. It returns true even without initialisation and even when the SDK
        /// throws; the exception text is kept in LastError.
        /// </summary>
        protected override bool stopEx()
		{
			if (!this.Inited)
			{
                return true;
			}
            try
            {
                m_pcDev.MV_CC_StopGrabbing_NET();
                m_pcImgEvent.Reset();
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
            }
            return true;
        }

        /// <summary>
        /// Assigns strAddress as the IP of the GigE camera whose serial number equals m_strID,
        /// through a temporary handle that is destroyed again before returning. It returns true
        /// only when both handle creation and MV_GIGE_ForceIp_NET succeed.
        /// </summary>
        public override bool GigeForceIP(string strAddress, string strSubNet, string strDefaultGateWay)
        {
            uint nIP = (uint)(IPAddress.NetworkToHostOrder(IPAddress.Parse(strAddress).Address) >> 32);
            MyCamera.MV_CC_DEVICE_INFO_LIST stDevList = new MyCamera.MV_CC_DEVICE_INFO_LIST();
            int nRet = MyCamera.MV_CC_EnumDevices_NET(MyCamera.MV_GIGE_DEVICE | MyCamera.MV_USB_DEVICE, ref stDevList);
            if (nRet == MyCamera.MV_OK)
            {
                for (int i = 0; i < stDevList.nDeviceNum; i++)
                {
                    MyCamera.MV_CC_DEVICE_INFO device =
                        (MyCamera.MV_CC_DEVICE_INFO)Marshal.PtrToStructure(stDevList.pDeviceInfo[i], typeof(MyCamera.MV_CC_DEVICE_INFO));
                    // Only GigE entries can match; USB devices in the list are passed over.
                    if (device.nTLayerType == MyCamera.MV_GIGE_DEVICE)
                    {
                        MyCamera.MV_GIGE_DEVICE_INFO GigeInfo =
                            (MyCamera.MV_GIGE_DEVICE_INFO)Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(device.SpecialInfo.stGigEInfo, 0),
                            typeof(MyCamera.MV_GIGE_DEVICE_INFO));
                        if (m_strID.CompareTo(GigeInfo.chSerialNumber) == 0)
                        {
                            bool bRet = false;
                            if ((nRet = m_pcDev.MV_CC_CreateDevice_NET(ref device)) == MyCamera.MV_OK)
                            {
                                if ((nRet = m_pcDev.MV_GIGE_ForceIp_NET(nIP)) == MyCamera.MV_OK)
                                {
                                    bRet = true;
                                }
                                // The temporary handle is destroyed whether or not the forced IP
                                // succeeded, so m_pcDev holds no device afterwards either way.
                                m_pcDev.MV_CC_DestroyDevice_NET();
                                return bRet;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // Reached when enumeration fails or when no GigE device has this serial number.
            return false;
        }

        /// <summary>
        /// Reports the current IP, subnet mask and default gateway of the GigE camera matching
        /// m_strID as dotted strings. When no such camera is found, all three outputs stay empty
        /// and the result is false.
        /// </summary>
        public override bool GigeNetInfo(out string strAddress, out string strSubNet, out string strDefaultGateWay)
        {
            strAddress = "";
            strSubNet = "";
            strDefaultGateWay = "";
            MyCamera.MV_CC_DEVICE_INFO_LIST stDevList = new MyCamera.MV_CC_DEVICE_INFO_LIST();
            int nRet = MyCamera.MV_CC_EnumDevices_NET(MyCamera.MV_GIGE_DEVICE | MyCamera.MV_USB_DEVICE, ref stDevList);
            if (nRet == MyCamera.MV_OK)
            {
                for (int i = 0; i < stDevList.nDeviceNum; i++)
                {
                    MyCamera.MV_CC_DEVICE_INFO device =
                        (MyCamera.MV_CC_DEVICE_INFO)Marshal.PtrToStructure(stDevList.pDeviceInfo[i], typeof(MyCamera.MV_CC_DEVICE_INFO));
                    if (device.nTLayerType == MyCamera.MV_GIGE_DEVICE)
                    {
                        MyCamera.MV_GIGE_DEVICE_INFO GigeInfo =
                            (MyCamera.MV_GIGE_DEVICE_INFO)Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(device.SpecialInfo.stGigEInfo, 0),
                            typeof(MyCamera.MV_GIGE_DEVICE_INFO));
                        if (m_strID.CompareTo(GigeInfo.chSerialNumber) == 0)
                        {
                            IPAddress net = new IPAddress((long)(uint)IPAddress.HostToNetworkOrder((int)GigeInfo.nCurrentIp));
                            strAddress = net.ToString();
                            net = new IPAddress((long)(uint)IPAddress.HostToNetworkOrder((int)GigeInfo.nCurrentSubNetMask));
                            strSubNet = net.ToString();
                            net = new IPAddress((long)(uint)IPAddress.HostToNetworkOrder((int)GigeInfo.nDefultGateWay));
                            strDefaultGateWay = net.ToString();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Event handler that tears the camera down through uninit when it is raised; it has the
        /// standard EventHandler signature.
        /// </summary>
        void OnConnectLoss(object sender, EventArgs e)
        {
            uninit();
        }

        /// <summary>
        /// Fires one software trigger. It returns false when the camera is not started, when the
        /// SDK rejects the command or when the call throws.
        /// </summary>
        public override bool trigger()
        {
            if (!Started)
            {
                return false;
            }
            try
            {
                // Clearing the event first discards a frame signalled earlier, so the next
                // fetchImageExt waits for a signal set after this point.
                m_pcImgEvent.Reset();
                // ch:触发命令 | en:Trigger command
                int nRet = m_pcDev.MV_CC_SetCommandValue_NET("TriggerSoftware");
                if (nRet == MyCamera.MV_OK)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Waits up to nFetchTimeOutMS for a frame signalled by OnImageGrabbed and copies it into
        /// pcBmp. The caller's Bitmap is reused when its size and pixel format match the newest
        /// frame; otherwise it is disposed and replaced. It returns false with LastError set when
        /// the size is zero or the wait times out.
        /// </summary>
        protected override bool fetchImageExt(ref Bitmap pcBmp, ref uint nFrameIndex, uint nFetchTimeOutMS)
        {
            // m_nWidth and m_nHeight are known only after initExt or a Width/Height readback;
            // without them no Bitmap can be built.
            if (m_nWidth <= 0 || m_nHeight <= 0)
            {
                LastError = "相机分辨率不能为0";
                return false;
            }
            bool bRet = true;
            // WaitOne consumes the auto-reset signal, so each signalled frame is handed out at
            // most once. A second fetch without a new frame waits and can time out.
            if (m_pcImgEvent.WaitOne((int)nFetchTimeOutMS))
            {
                if (null != pcBmp)
                {
                    // A reused Bitmap must match exactly, because the raw buffer is copied into it
                    // byte for byte with no conversion.
                    if (pcBmp.Width != m_nWidth || pcBmp.Height != m_nHeight
                        || pcBmp.PixelFormat != m_pcCurFmt)
                    {
                        pcBmp.Dispose();
                        pcBmp = null;
                    }
                }
                if (null == pcBmp)
                {
                    pcBmp = new Bitmap((int)m_nWidth, (int)m_nHeight, m_pcCurFmt);
                    // For 8-bit indexed output the palette is filled so that entry i is grey level
                    // i, which makes pixel values 0 to 255 display as black through white.
                    if (pcBmp.PixelFormat == PixelFormat.Format8bppIndexed)
                    {
                        ColorPalette pal = pcBmp.Palette;
                        for (int i = 0; i < pal.Entries.Length; ++i)
                        {
                            pal.Entries[i] = Color.FromArgb(i, i, i);
                        }
                        pcBmp.Palette = pal;
                    }
                }
                // LockBits exposes the Bitmap's pixel memory with GDI+'s 4-byte-aligned stride.
                // That matches the nNew stride OnImageGrabbed used, so one block copy suffices.
                BitmapData bmp_data = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height),
                    ImageLockMode.ReadWrite, pcBmp.PixelFormat);
                // Under the lock, the newest frame is swapped into m_pcCurBmpTmp1 and copied from
                // there. The lock also keeps a reallocation in the callback from freeing that
                // buffer during the copy.
                lock (m_pcLockerForBmp)
                {
                    IntPtr tmp = m_pcCurBmp;
                    m_pcCurBmp = m_pcCurBmpTmp1;
                    m_pcCurBmpTmp1 = tmp;
                    // The copy length is the smaller of the Bitmap size and the buffer size.
                    // Example: 8-bit frame, width 1001, height 10: stride 1004 × 10 = 10040 bytes,
                    // equal to m_nCurBmpLen when the buffers were sized for that frame.
                    memcpy(bmp_data.Scan0, m_pcCurBmpTmp1, (uint)Math.Min(bmp_data.Stride * bmp_data.Height, m_nCurBmpLen));
                }
                pcBmp.UnlockBits(bmp_data);

                // Flipping runs after UnlockBits on the managed Bitmap. FlipBmp takes pcBmp by
                // ref, so it can replace the caller's Bitmap object.
                if (Params.m_bFlipH || Params.m_bFlipV)
                {
                    PictureFormatTransform.Instance.FlipBmp(ref pcBmp, Params.m_bFlipH, Params.m_bFlipV);
                }
            }
            else
            {
                LastError = "取图超时";
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Persists the current Params, serialised by toString, under this camera's ID through
        /// Definer.StaticDefine.setCameraSetting; the device itself is not touched.
        /// </summary>
        public override void saveSetting()
        {
            Definer.StaticDefine.setCameraSetting(m_strID, Params.toString());
        }

        /// <summary>
        /// Opens the frmConfig dialog on a live camera, initialising and starting it temporarily if
        /// it was not already running. Params is snapshotted first: OK persists the edited Params,
        /// and any other result restores the snapshot and sends it back to the device with
        /// storeParam. A temporarily started camera is then stopped and uninitialised, and
        /// m_bRectify is refreshed from the rectification data for this ID.
        /// </summary>
        public override void showConfigWindow()
        {
            bool bPrevStarted = this.Started;
            if (!bPrevStarted)
            {
                // Any failure shows LastError in a message box. A failed start also calls uninit,
                // so the camera is left closed, as it was found.
                this.init();
                if (!this.Inited)
                {
                    MessageBox.Show(LastError);
                    return;
                }
                start(null, 1000);
                if (!this.Started)
                {
                    MessageBox.Show(LastError);
                    uninit();
                    return;
                }
            }
            // Copies values field by field instead of keeping a reference, because the dialog
            // works on the live Params object. The gamma and white-balance arrays are copied
            // element by element for the same reason.
            CameraParams prevParam = new CameraParams();
            prevParam.m_afGamma[0] = Params.m_afGamma[0];
            prevParam.m_afGamma[1] = Params.m_afGamma[1];
            prevParam.m_afGamma[2] = Params.m_afGamma[2];
            prevParam.m_afWhiteBalance[0] = Params.m_afWhiteBalance[0];
            prevParam.m_afWhiteBalance[1] = Params.m_afWhiteBalance[1];
            prevParam.m_afWhiteBalance[2] = Params.m_afWhiteBalance[2];
            prevParam.m_bTrigger = Params.m_bTrigger;
            prevParam.m_nExposureUs = Params.m_nExposureUs;
            prevParam.m_fGain = Params.m_fGain;
            prevParam.m_nTriggerDelayUs = Params.m_nTriggerDelayUs;
            prevParam.m_strPixFmt = Params.m_strPixFmt;
            prevParam.m_strTriggerSource = Params.m_strTriggerSource;
            prevParam.m_strWhiteBalanceAuto = Params.m_strWhiteBalanceAuto;

            frmConfig frm = new frmConfig(this);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // Only the accepted case writes to the settings store.
                Definer.StaticDefine.setCameraSetting(m_strID, Params.toString());
            }
            else
            {
                Params.m_afGamma[0] = prevParam.m_afGamma[0];
                Params.m_afGamma[1] = prevParam.m_afGamma[1];
                Params.m_afGamma[2] = prevParam.m_afGamma[2];
                Params.m_afWhiteBalance[0] = prevParam.m_afWhiteBalance[0];
                Params.m_afWhiteBalance[1] = prevParam.m_afWhiteBalance[1];
                Params.m_afWhiteBalance[2] = prevParam.m_afWhiteBalance[2];
                Params.m_bTrigger = prevParam.m_bTrigger;
                Params.m_nExposureUs = prevParam.m_nExposureUs;
                Params.m_fGain = prevParam.m_fGain;
                Params.m_nTriggerDelayUs = prevParam.m_nTriggerDelayUs;
                Params.m_strPixFmt = prevParam.m_strPixFmt;
                Params.m_strTriggerSource = prevParam.m_strTriggerSource;
                Params.m_strWhiteBalanceAuto = prevParam.m_strWhiteBalanceAuto;
                // storeParam sends the restored values to the camera too, so the device and Params
                // agree again after a cancelled dialog.
                storeParam();
            }
            // Only a camera this method started is shut down again; a camera that was already
            // running stays running.
            if (!bPrevStarted)
            {
                stop();
                uninit(); 
            }
            // m_bRectify follows whether the Rectify instance for this camera's numeric ID holds a
            // rectification string. This replaces any value set earlier by setRectifyFlag.
            if (Rectifty.Rectify.getInstance(string2int(ID)).HaveRectifyString)
            {
                m_bRectify = true;
            }
            else
            {
                m_bRectify = false;
            }
        }

        /// <summary>
        /// Lists the pixel formats the device advertises for its PixelFormat feature, using the
        /// same names loadParam and storeParam use, so a chosen entry maps back into m_strPixFmt.
        /// Types not named here are left out; a null handle or a failed query gives an empty array.
        /// </summary>
        public override string[] getFormatSupported()
        {
            if (null == m_pcDev)
            {
                return new string[0];
            }
            List<string> lst = new List<string>();
            MyCamera.MVCC_ENUMVALUE stValue = new MyCamera.MVCC_ENUMVALUE();
            if (MyCamera.MV_OK == m_pcDev.MV_CC_GetEnumValue_NET("PixelFormat", ref stValue))
            {
                for (int i = 0; i < stValue.nSupportedNum; ++i)
                {
                    switch ((MyCamera.MvGvspPixelType)stValue.nSupportValue[i])
                    {
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono8:
                            {
                                lst.Add("Mono8");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono10:
                            {
                                lst.Add("Mono10");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono12:
                            {
                                lst.Add("Mono12");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono16:
                            {
                                lst.Add("Mono16");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_RGB8_Packed:
                            {
                                lst.Add("RGB8Packed");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BGR8_Packed:
                            {
                                lst.Add("BGR8Packed");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG8:
                            {
                                lst.Add("BayerBG8");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG10:
                            {
                                lst.Add("BayerBG10");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG12:
                            {
                                lst.Add("BayerBG12");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG16:
                            {
                                lst.Add("BayerBG16");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB8:
                            {
                                lst.Add("BayerGB8");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB10:
                            {
                                lst.Add("BayerGB10");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB12:
                            {
                                lst.Add("BayerGB12");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB16:
                            {
                                lst.Add("BayerGB16");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR8:
                            {
                                lst.Add("BayerGR8");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR10:
                            {
                                lst.Add("BayerGR10");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR12:
                            {
                                lst.Add("BayerGR12");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR16:
                            {
                                lst.Add("BayerGR16");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG8:
                            {
                                lst.Add("BayerRG8");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG10:
                            {
                                lst.Add("BayerRG10");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG12:
                            {
                                lst.Add("BayerRG12");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG16:
                            {
                                lst.Add("BayerRG16");
                                break;
                            }
                        case MyCamera.MvGvspPixelType.PixelType_Gvsp_YUV422_YUYV_Packed:
                            {
                                lst.Add("YUV422_8");
                                break;
                            }
                    }
                }
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Lists the TriggerSource values the device supports, named as storeParam expects them.
        /// Unnamed sources are skipped, and a null handle or a failed query gives an empty array.
        /// </summary>
        public override string[] getTriggerSourceSupported()
        {
            if (null == m_pcDev)
            {
                return new string[0];
            }
            List<string> lst = new List<string>();
            MyCamera.MVCC_ENUMVALUE stValue = new MyCamera.MVCC_ENUMVALUE();
            if (MyCamera.MV_OK == m_pcDev.MV_CC_GetEnumValue_NET("TriggerSource", ref stValue))
            {
                for (int i = 0; i < stValue.nSupportedNum; ++i)
                {
                    switch (stValue.nSupportValue[i])
                    {
                        case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE0:
                            {
                                lst.Add("Line0");
                                break;
                            }
                        case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE1:
                            {
                                lst.Add("Line1");
                                break;
                            }
                        case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE2:
                            {
                                lst.Add("Line2");
                                break;
                            }
                        case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE3:
                            {
                                lst.Add("Line3");
                                break;
                            }
                        case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_SOFTWARE:
                            {
                                lst.Add("Software");
                                break;
                            }
                    }
                }
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Lists the supported BalanceWhiteAuto modes as Off, Continuous and Once, the strings
        /// storeParam and loadParam use for m_strWhiteBalanceAuto.
        /// </summary>
        public override string[] getWhiteBalanceModeSupported()
        {
            if (null == m_pcDev)
            {
                return new string[0];
            }
            List<string> lst = new List<string>();
            MyCamera.MVCC_ENUMVALUE stValue = new MyCamera.MVCC_ENUMVALUE();
            if (MyCamera.MV_OK == m_pcDev.MV_CC_GetEnumValue_NET("BalanceWhiteAuto", ref stValue))
            {
                for (int i = 0; i < stValue.nSupportedNum; ++i)
                {
                    switch (stValue.nSupportValue[i])
                    {
                        case (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_OFF:
                            {
                                lst.Add("Off");
                                break;
                            }
                        case (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_CONTINUOUS:
                            {
                                lst.Add("Continuous");
                                break;
                            }
                        case (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_ONCE:
                            {
                                lst.Add("Once");
                                break;
                            }
                    }
                }
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Pushes the current Params to the camera through storeParam; initExt uses this call to
        /// apply the stored settings right after opening.
        /// </summary>
        public override void updateCameraSetting()
        {
            storeParam();
        }

        /// <summary>
        /// Returns true without touching the device.
        /// </summary>
        public override bool setGPIOOutput(int nPos, bool bTrue)
        {
            // 暂不支持I/O输出 
            return true;
        }

        /// <summary>
        /// Returns true and leaves bTrue as the caller passed it.
        /// </summary>
        public override bool getGPIOInput(int nPos, ref bool bTrue)
        {
            // 暂不支持I/O输出
            return true;
        }

        /// <summary>
        /// Returns true and leaves bTrue as the caller passed it.
        /// </summary>
        public override bool getGPIOOutput(int nPos, ref bool bTrue)
        {
            // 暂不支持I/O输出
            return true;
        }
		
		/// <summary>
		/// Reads the camera's current pixel format, white balance, gamma, trigger settings, gain,
		/// exposure and ROI into Params, the reverse of storeParam. Each feature is read
		/// separately, so a failed read leaves that Params field unchanged. The Width and Height it
		/// reads also update m_nWidth and m_nHeight, which OnImageGrabbed checks frames against.
		/// </summary>
		public void loadParam()
        {
            MyCamera.MVCC_INTVALUE INtParam = new MyCamera.MVCC_INTVALUE(); 
            MyCamera.MVCC_FLOATVALUE FloatParam = new MyCamera.MVCC_FLOATVALUE();
            MyCamera.MVCC_ENUMVALUE EnumParam = new MyCamera.MVCC_ENUMVALUE();

            // A pixel type without a name here leaves m_strPixFmt as it was.
            if (m_pcDev.MV_CC_GetEnumValue_NET("PixelFormat", ref EnumParam) == MyCamera.MV_OK)
            {
                switch ((MyCamera.MvGvspPixelType)EnumParam.nCurValue)
                {
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono8:
                        {
                            Params.m_strPixFmt = "Mono8";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono10:
                        {
                            Params.m_strPixFmt = "Mono10";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono12:
                        {
                            Params.m_strPixFmt = "Mono12";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono16:
                        {
                            Params.m_strPixFmt = "Mono16";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_RGB8_Packed:
                        {
                            Params.m_strPixFmt = "RGB8Packed";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BGR8_Packed:
                        {
                            Params.m_strPixFmt = "BGR8Packed";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG8:
                        {
                            Params.m_strPixFmt = "BayerBG8";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG10:
                        {
                            Params.m_strPixFmt = "BayerBG10";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG12:
                        {
                            Params.m_strPixFmt = "BayerBG12";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG16:
                        {
                            Params.m_strPixFmt = "BayerBG16";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB8:
                        {
                            Params.m_strPixFmt = "BayerGB8";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB10:
                        {
                            Params.m_strPixFmt = "BayerGB10";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB12:
                        {
                            Params.m_strPixFmt = "BayerGB12";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB16:
                        {
                            Params.m_strPixFmt = "BayerGB16";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR8:
                        {
                            Params.m_strPixFmt = "BayerGR8";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR10:
                        {
                            Params.m_strPixFmt = "BayerGR10";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR12:
                        {
                            Params.m_strPixFmt = "BayerGR12";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR16:
                        {
                            Params.m_strPixFmt = "BayerGR16";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG8:
                        {
                            Params.m_strPixFmt = "BayerRG8";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG10:
                        {
                            Params.m_strPixFmt = "BayerRG10";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG12:
                        {
                            Params.m_strPixFmt = "BayerRG12";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG16:
                        {
                            Params.m_strPixFmt = "BayerRG16";
                            break;
                        }
                    case MyCamera.MvGvspPixelType.PixelType_Gvsp_YUV422_YUYV_Packed:
                        {
                            Params.m_strPixFmt = "YUV422_8";
                            break;
                        }
                }
            }
            // Ratios are read back only when auto white balance is Off, the only mode in which
            // storeParam writes them.
            bool bManualBalance = false; 
            if (m_pcDev.MV_CC_GetEnumValue_NET("BalanceWhiteAuto", ref EnumParam) == MyCamera.MV_OK)
            {
                switch (EnumParam.nCurValue)
                {
                    case (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_OFF:
                        {
                            Params.m_strWhiteBalanceAuto = "Off";
                            break;
                        }
                    case (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_CONTINUOUS:
                        {
                            Params.m_strWhiteBalanceAuto = "Continuous";
                            break;
                        }
                    case (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_ONCE:
                        {
                            Params.m_strWhiteBalanceAuto = "Once";
                            break;
                        }
                }
                if (EnumParam.nCurValue == (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_OFF)
                {
                    bManualBalance = true;
                }
            }
            if (bManualBalance)
            {
                //白平衡自动关闭则手动控制白平衡参数
                string[] pSource = {"Red", "Green", "Blue"};
                for (int i = 0; i < 3; i++)
                {
                    // Selector values 0, 1 and 2 are visited in the order of the pSource names,
                    // and each result goes to the matching index of m_afWhiteBalance.
                    if (m_pcDev.MV_CC_SetEnumValue_NET("BalanceRatioSelector", (uint)i) == MyCamera.MV_OK)
                    {
                        if (m_pcDev.MV_CC_GetIntValue_NET("BalanceRatio", ref INtParam) == MyCamera.MV_OK)
                        {
                            uint nMax = INtParam.nMax;
                            uint nMin = INtParam.nMin;
                            uint nSub = nMax - nMin;
                            // The raw ratio is mapped linearly onto 0 to 4: the device minimum
                            // gives 0 and the maximum gives 4. Example: range 1 to 4095 with
                            // current value 1024 gives 1023 / 4094 ≈ 0.25, stored as about 1.0;
                            // storeParam applies the inverse.
                            float fRate = (float)(INtParam.nCurValue - nMin) / nSub;
                            Params.m_afWhiteBalance[i] = 4.0f * fRate;
                        }
                    }
                }
            }
            if (m_pcDev.MV_CC_GetFloatValue_NET("Gamma", ref FloatParam) == MyCamera.MV_OK)
            {
                // Only the first gamma entry is read; entries 1 and 2 keep their values.
                Params.m_afGamma[0] = FloatParam.fCurValue;
            } 
            // TriggerMode values other than On and Off leave m_bTrigger unchanged; the source
            // below is read even when trigger mode is off.
            if (m_pcDev.MV_CC_GetEnumValue_NET("TriggerMode", ref EnumParam) == MyCamera.MV_OK)
            {
                switch (EnumParam.nCurValue)
                {
                    case (uint)MyCamera.MV_CAM_TRIGGER_MODE.MV_TRIGGER_MODE_OFF:
                        {
                            Params.m_bTrigger = false;
                            break;
                        }
                    case (uint)MyCamera.MV_CAM_TRIGGER_MODE.MV_TRIGGER_MODE_ON:
                        {
                            Params.m_bTrigger = true;
                            break;
                        }
                }
            }
            if (m_pcDev.MV_CC_GetEnumValue_NET("TriggerSource", ref EnumParam) == MyCamera.MV_OK)
            {
                switch (EnumParam.nCurValue)
                {
                    case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE0:
                        {
                            Params.m_strTriggerSource = "Line0";
                            break;
                        }
                    case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE1:
                        {
                            Params.m_strTriggerSource = "Line1";
                            break;
                        }
                    case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE2:
                        {
                            Params.m_strTriggerSource = "Line2";
                            break;
                        }
                    case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE3:
                        {
                            Params.m_strTriggerSource = "Line3";
                            break;
                        }
                    case (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_SOFTWARE:
                        {
                            Params.m_strTriggerSource = "Software";
                            break;
                        }
                }
            }
            if (m_pcDev.MV_CC_GetFloatValue_NET("TriggerDelay", ref FloatParam) == MyCamera.MV_OK)
            {
                // Trigger delay and exposure are device floats truncated toward zero when stored
                // as ints; 12.9 becomes 12.
                Params.m_nTriggerDelayUs = (int)FloatParam.fCurValue;
            }
            if (m_pcDev.MV_CC_GetFloatValue_NET("Gain", ref FloatParam) == MyCamera.MV_OK)
            {
                Params.m_fGain = FloatParam.fCurValue;
            }
            if (m_pcDev.MV_CC_GetFloatValue_NET("ExposureTime", ref FloatParam) == MyCamera.MV_OK)
            {
                Params.m_nExposureUs = (int)FloatParam.fCurValue;
            }

            // The ROI offset and size are taken exactly as the device reports them.
            if (m_pcDev.MV_CC_GetIntValue_NET("OffsetX", ref INtParam) == MyCamera.MV_OK)
            {
                Params.m_pcROI.X = (int)INtParam.nCurValue;
            }
            if (m_pcDev.MV_CC_GetIntValue_NET("OffsetY", ref INtParam) == MyCamera.MV_OK)
            {
                Params.m_pcROI.Y = (int)INtParam.nCurValue;
            }
            if (m_pcDev.MV_CC_GetIntValue_NET("Width", ref INtParam) == MyCamera.MV_OK)
            {
                Params.m_pcROI.Width = (int)INtParam.nCurValue;
                // Keeps the frame-size check in OnImageGrabbed and the Bitmap size in
                // fetchImageExt in step with the device.
                m_nWidth = (uint)Params.m_pcROI.Width;
            }
            if (m_pcDev.MV_CC_GetIntValue_NET("Height", ref INtParam) == MyCamera.MV_OK)
            {
                Params.m_pcROI.Height = (int)INtParam.nCurValue;
                m_nHeight = (uint)Params.m_pcROI.Height;
            }
        }

        /// <summary>
        /// Writes Params to the device. It disables the frame-rate limit and auto gain, sets pixel
        /// format, white balance, gamma, trigger, gain and exposure, requests the highest frame
        /// rate and then applies the ROI. Features whose ranges matter are read before they are
        /// written, so values are fitted to the reported limits, and the adjusted ROI is stored
        /// back into Params. The final readback of Width and Height sets m_nWidth and m_nHeight.
        /// </summary>
        public void storeParam()
        {
            MyCamera.MVCC_INTVALUE INtParam = new MyCamera.MVCC_INTVALUE();
            MyCamera.MVCC_FLOATVALUE FloatParam = new MyCamera.MVCC_FLOATVALUE();
            MyCamera.MVCC_ENUMVALUE EnumParam = new MyCamera.MVCC_ENUMVALUE();
            // The frame-rate enable is switched off and gain control is set to manual before
            // anything else, so the Gain written later is a manual value.
            m_pcDev.MV_CC_SetBoolValue_NET("AcquisitionFrameRateEnable", false);
            m_pcDev.MV_CC_SetEnumValue_NET("GainAuto", (uint)MyCamera.MV_CAM_GAIN_MODE.MV_GAIN_MODE_OFF);
            // A string not listed here leaves nCurValue at the struct default, and that value is
            // still written to PixelFormat.
            switch (Params.m_strPixFmt)
            {
                case "Mono8":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono8;
                        break;
                    }
                case "Mono10":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono10;
                        break;
                    }
                case "Mono12":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono12;
                        break;
                    }
                case "Mono16":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_Mono16;
                        break;
                    }
                case "RGB8Packed":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_RGB8_Packed;
                        break;
                    }
                case "BGR8Packed":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BGR8_Packed;
                        break;
                    }
                case "BayerBG8":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG8;
                        break;
                    }
                case "BayerBG10":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG10;
                        break;
                    }
                case "BayerBG12":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG12;
                        break;
                    }
                case "BayerBG16":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerBG16;
                        break;
                    }
                case "BayerGB8":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB8;
                        break;
                    }
                case "BayerGB10":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB10;
                        break;
                    }
                case "BayerGB12":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB12;
                        break;
                    }
                case "BayerGB16":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGB16;
                        break;
                    }
                case "BayerGR8":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR8;
                        break;
                    }
                case "BayerGR10":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR10;
                        break;
                    }
                case "BayerGR12":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR12;
                        break;
                    }
                case "BayerGR16":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerGR16;
                        break;
                    }
                case "BayerRG8":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG8;
                        break;
                    }
                case "BayerRG10":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG10;
                        break;
                    }
                case "BayerRG12":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG12;
                        break;
                    }
                case "BayerRG16":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_BayerRG16;
                        break;
                    }
                case "YUV422_8":
                    {
                        EnumParam.nCurValue = (uint)MyCamera.MvGvspPixelType.PixelType_Gvsp_YUV422_YUYV_Packed;
                        break;
                    }
            }
            m_pcDev.MV_CC_SetEnumValue_NET("PixelFormat", EnumParam.nCurValue);
            // An empty mode string skips white balance entirely; the device keeps its current mode
            // and ratios.
            if (Params.m_strWhiteBalanceAuto.Length > 0)
            {
                bool bAutoBalance = true;
                switch (Params.m_strWhiteBalanceAuto)
                {
                    case "Off":
                        {
                            EnumParam.nCurValue = (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_OFF;
                            break;
                        }
                    case "Continuous":
                        {
                            EnumParam.nCurValue = (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_CONTINUOUS;
                            break;
                        }
                    case "Once":
                        {
                            EnumParam.nCurValue = (uint)MyCamera.MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_ONCE;
                            break;
                        }
                }
                // Manual ratios are written only when the mode write succeeded and the mode is
                // Off. In the automatic modes the device's own ratios are left alone.
                if (m_pcDev.MV_CC_SetEnumValue_NET("BalanceWhiteAuto", EnumParam.nCurValue) == MyCamera.MV_OK && Params.m_strWhiteBalanceAuto.CompareTo("Off") == 0)
                {
                    bAutoBalance = false;
                }
                if (!bAutoBalance)
                {
                    //白平衡自动关闭则手动控制白平衡参数
                    string[] pSource = {"Red", "Green", "Blue"};
                    for (int i = 0; i < 3; i++)
                    {
                        if (m_pcDev.MV_CC_SetEnumValue_NET("BalanceRatioSelector", (uint)i) == MyCamera.MV_OK)
                        {
                            if (m_pcDev.MV_CC_GetIntValue_NET("BalanceRatio", ref INtParam) == MyCamera.MV_OK)
                            {
                                // Inverse of loadParam's mapping, rounded to the nearest step.
                                // Example: with range 1 to 4095, a factor of 1.0 gives 0.25 × 4094
                                // + 1 + 0.5 = 1025.0, written as 1025.
                                float fRate = Params.m_afWhiteBalance[i] / 4.0f;
                                uint nMax = INtParam.nMax;
                                uint nMin = INtParam.nMin;
                                uint nSub = nMax - nMin;
                                uint nRealValue = (uint)(fRate * nSub + nMin + 0.5);
                                m_pcDev.MV_CC_SetIntValue_NET("BalanceRatio", nRealValue);
                            }
                        }
                    }
                }
            } 
            if (m_pcDev.MV_CC_GetFloatValue_NET("Gamma", ref FloatParam) == MyCamera.MV_OK)
            {
                float fTmp = Params.m_afGamma[0];
                // Gamma is clamped into the device range before writing; only the first gamma
                // entry is sent.
                if (fTmp < FloatParam.fMin)
                {
                    fTmp = FloatParam.fMin;
                }
                if (fTmp > FloatParam.fMax)
                {
                    fTmp = FloatParam.fMax;
                }
                m_pcDev.MV_CC_SetFloatValue_NET("Gamma", fTmp);
            }
            // With trigger off, only the mode is written; source and delay keep their current
            // device values.
            if (Params.m_bTrigger)
            {
                m_pcDev.MV_CC_SetEnumValue_NET("TriggerMode", (uint)MyCamera.MV_CAM_TRIGGER_MODE.MV_TRIGGER_MODE_ON);
                switch (Params.m_strTriggerSource)
                {
                    case "Line0":
                        {
                            EnumParam.nCurValue = (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE0;
                            break;
                        }
                    case "Line1":
                        {
                            EnumParam.nCurValue = (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE1;
                            break;
                        }
                    case "Line2":
                        {
                            EnumParam.nCurValue = (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE2;
                            break;
                        }
                    case "Line3":
                        {
                            EnumParam.nCurValue = (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE3;
                            break;
                        }
                    case "Software":
                        {
                            EnumParam.nCurValue = (uint)MyCamera.MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_SOFTWARE;
                            break;
                        }
                }
                m_pcDev.MV_CC_SetEnumValue_NET("TriggerSource", EnumParam.nCurValue);
                m_pcDev.MV_CC_SetFloatValue_NET("TriggerDelay", Params.m_nTriggerDelayUs);
            }
            else
            {
                m_pcDev.MV_CC_SetEnumValue_NET("TriggerMode", (uint)MyCamera.MV_CAM_TRIGGER_MODE.MV_TRIGGER_MODE_OFF);
            }
            m_pcDev.MV_CC_SetFloatValue_NET("Gain", Params.m_fGain);
            // Exposure is an int in Params and converts implicitly to the float the SDK call
            // takes.
            m_pcDev.MV_CC_SetFloatValue_NET("ExposureTime", Params.m_nExposureUs);
            // Both frame-rate features are set to the maximum the device reports. A feature the
            // device lacks fails the read and is skipped.
            if (m_pcDev.MV_CC_GetFloatValue_NET("AcquisitionFrameRate", ref FloatParam) == MyCamera.MV_OK)
            {
                m_pcDev.MV_CC_SetFloatValue_NET("AcquisitionFrameRate", FloatParam.fMax);
            }
            if (m_pcDev.MV_CC_GetFloatValue_NET("ResultingFrameRate", ref FloatParam) == MyCamera.MV_OK)
            {
                m_pcDev.MV_CC_SetFloatValue_NET("ResultingFrameRate", FloatParam.fMax);
            }

            // A non-positive width or height in Params means full frame. Offsets are set to their
            // minimum first, then width and height to their maximum, so the maxima are read with
            // the offsets already at their minimum.
            if (Params.m_pcROI.Width <= 0 || Params.m_pcROI.Height <= 0)
            {
                if (m_pcDev.MV_CC_GetIntValue_NET("OffsetX", ref INtParam) == MyCamera.MV_OK)
                {
                    m_pcDev.MV_CC_SetIntValue_NET("OffsetX", INtParam.nMin);
                }
                if (m_pcDev.MV_CC_GetIntValue_NET("OffsetY", ref INtParam) == MyCamera.MV_OK)
                {
                    m_pcDev.MV_CC_SetIntValue_NET("OffsetY", INtParam.nMin);
                }
                if (m_pcDev.MV_CC_GetIntValue_NET("Width", ref INtParam) == MyCamera.MV_OK)
                {
                    m_pcDev.MV_CC_SetIntValue_NET("Width", INtParam.nMax);
                }
                if (m_pcDev.MV_CC_GetIntValue_NET("Height", ref INtParam) == MyCamera.MV_OK)
                {
                    m_pcDev.MV_CC_SetIntValue_NET("Height", INtParam.nMax);
                }
            }
            else
            {
                // Size is applied before the offsets, so the offset ranges read afterwards come
                // from a device already holding the new width and height.
                if (m_pcDev.MV_CC_GetIntValue_NET("Width", ref INtParam) == MyCamera.MV_OK)
                {
                    // Out-of-range values are clamped to the limit without rounding; in-range
                    // values are rounded down to the increment. Example: 1001 with increment 8
                    // becomes 1000, and 5000 with maximum 4096 becomes 4096.
                    if (Params.m_pcROI.Width < INtParam.nMin)
                    {
                        Params.m_pcROI.Width = (int)INtParam.nMin;
                    }
                    else if (Params.m_pcROI.Width > INtParam.nMax)
                    {
                        Params.m_pcROI.Width = (int)INtParam.nMax;
                    }
                    else
                    {
                        int nInc = (int)INtParam.nInc;
                        // A reported increment below 1 is treated as 1, so the division below can
                        // never be by zero.
                        if (nInc < 1)
                        {
                            nInc = 1;
                        }
                        Params.m_pcROI.Width = Params.m_pcROI.Width / nInc * nInc;
                    }
                    m_pcDev.MV_CC_SetIntValue_NET("Width", (uint)Params.m_pcROI.Width);
                }
                if (m_pcDev.MV_CC_GetIntValue_NET("Height", ref INtParam) == MyCamera.MV_OK)
                {
                    if (Params.m_pcROI.Height < INtParam.nMin)
                    {
                        Params.m_pcROI.Height = (int)INtParam.nMin;
                    }
                    else if (Params.m_pcROI.Height > INtParam.nMax)
                    {
                        Params.m_pcROI.Height = (int)INtParam.nMax;
                    }
                    else
                    {
                        int nInc = (int)INtParam.nInc;
                        if (nInc < 1)
                        {
                            nInc = 1;
                        }
                        Params.m_pcROI.Height = Params.m_pcROI.Height / nInc * nInc;
                    }
                    m_pcDev.MV_CC_SetIntValue_NET("Height", (uint)Params.m_pcROI.Height);
                }
                // Offsets follow the same clamp-then-round rule as the size. Params keeps the
                // adjusted values, so a later saveSetting stores them as adjusted.
                if (m_pcDev.MV_CC_GetIntValue_NET("OffsetX", ref INtParam) == MyCamera.MV_OK)
                {
                    if (Params.m_pcROI.X < INtParam.nMin)
                    {
                        Params.m_pcROI.X = (int)INtParam.nMin;
                    }
                    else if (Params.m_pcROI.X > INtParam.nMax)
                    {
                        Params.m_pcROI.X = (int)INtParam.nMax;
                    }
                    else
                    {
                        int nInc = (int)INtParam.nInc;
                        if (nInc < 1)
                        {
                            nInc = 1;
                        }
                        Params.m_pcROI.X = Params.m_pcROI.X / nInc * nInc;
                    }
                    m_pcDev.MV_CC_SetIntValue_NET("OffsetX", (uint)Params.m_pcROI.X);
                }
                if (m_pcDev.MV_CC_GetIntValue_NET("OffsetY", ref INtParam) == MyCamera.MV_OK)
                {
                    if (Params.m_pcROI.Y < INtParam.nMin)
                    {
                        Params.m_pcROI.Y = (int)INtParam.nMin;
                    }
                    else if (Params.m_pcROI.Y > INtParam.nMax)
                    {
                        Params.m_pcROI.Y = (int)INtParam.nMax;
                    }
                    else
                    {
                        int nInc = (int)INtParam.nInc;
                        if (nInc < 1)
                        {
                            nInc = 1;
                        }
                        Params.m_pcROI.Y = Params.m_pcROI.Y / nInc * nInc;
                    }
                    m_pcDev.MV_CC_SetIntValue_NET("OffsetY", (uint)Params.m_pcROI.Y);
                }
            }
            // Reads back the size the device actually holds, which can differ from the request if
            // a write was rejected, and makes it the frame size OnImageGrabbed expects.
            if (m_pcDev.MV_CC_GetIntValue_NET("Width", ref INtParam) == MyCamera.MV_OK)
            {
                Params.m_pcROI.Width = (int)INtParam.nCurValue;
                m_nWidth = (uint)Params.m_pcROI.Width;
            }
            if (m_pcDev.MV_CC_GetIntValue_NET("Height", ref INtParam) == MyCamera.MV_OK)
            {
                Params.m_pcROI.Height = (int)INtParam.nCurValue;
                m_nHeight = (uint)Params.m_pcROI.Height;
            }
        }
    }
}
