/*
 * Drives a Basler camera through the pylon C .NET API as a CameraCaller. It opens a device by its
 * position in the camera ID list and pushes the stored parameters to it. It then runs a two-buffer
 * stream grabber and turns each grabbed frame into a System.Drawing Bitmap. The expected order is
 * initExt, then startEx (which calls storeParam and queues both buffers), then fetchImageExt
 * calls, each optionally preceded by trigger, then stopEx and uninitExt. Params is the shared
 * state: loadParam copies camera values into it, storeParam writes it back with clamping and
 * rounding, and fetchImageExt reads its gamma, white-balance and flip fields. A static open-device
 * count decides when the pylon runtime is terminated.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PylonC.NET;
using System.Windows.Forms;
using System.Drawing;

using PictureFormatTransformCaller;

namespace BaslerCameraCaller
{
    /// <summary>
    /// One instance per camera ID; the device handle, grabber, wait object and buffer map belong to
    /// that instance, while s_nInitNum is shared by every instance in the process.
    /// </summary>
    class BaslerCam : CameraCaller
    {
        /// <summary>
        /// Number of instances whose initExt opened a device and whose uninitExt has not yet run;
        /// destroyIfCan terminates pylon only when it is back at zero, so closing one camera leaves
        /// the runtime up for others.
        /// </summary>
        static int s_nInitNum = 0;
        /// <summary>
        /// Pylon device handle; null means no device has been created or it was destroyed, and
        /// initExt, startEx and the get...Supported methods test for that.
        /// </summary>
        internal PYLON_DEVICE_HANDLE m_pcDev;

        /// <summary>
        /// Stream grabber for channel 0, obtained and opened in startEx and closed in stopEx;
        /// fetchImageExt retrieves results from it.
        /// </summary>
        private PYLON_STREAMGRABBER_HANDLE m_hGrabber;
        /// <summary>
        /// Holds the most recent grab result; fetchImageExt reads its buffer handle, size, pixel
        /// type, status and context, and stopEx overwrites it while draining the queue.
        /// </summary>
        private PylonGrabResult_t m_hGrabResult;
        /// <summary>
        /// Wait object of the grabber, signalled when a result is waiting in the output queue;
        /// fetchImageExt blocks on it with the caller's timeout.
        /// </summary>
        private PYLON_WAITOBJECT_HANDLE m_hWait;
        /// <summary>
        /// Maps each registered stream buffer handle to the managed buffer holding its pixels, so a
        /// grab result's hBuffer can be turned back into a memory pointer; it holds two entries
        /// between startEx and stopEx and is null before and after.
        /// </summary>
        private Dictionary<PYLON_STREAMBUFFER_HANDLE,PylonBuffer<byte>> m_mapBuffers;

        /// <summary>
        /// Native block copy used to move a whole frame from a pylon buffer into locked bitmap
        /// memory in one call; the size is a byte count passed as uint.
        /// </summary>
        [DllImport("ntdll.dll", CallingConvention = CallingConvention.Cdecl)]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);

        /// <summary>
        /// Sets the base-class rectify flag directly; showConfigWindow recomputes the same flag
        /// from the Rectify instance each time its dialog closes.
        /// </summary>
        public void setRectifyFlag(bool bVal)
        {
            m_bRectify = bVal;
        }

        /// <summary>
        /// Returns the position of strCamID in getCameraIDs, or -1 when absent. The match uses
        /// String.CompareTo, which is case-sensitive, so IDs must match exactly. The position is
        /// passed straight to CreateDeviceByIndex and GetDeviceInfoHandle, so the ID list must be
        /// in the same order as pylon's device enumeration.
        /// </summary>
        protected int getCameraIndex(string strCamID)
        {
            string[] strIDs = getCameraIDs();
            int nCamIndex = -1;
            for (int i = 0; i < strIDs.Length; i++)
            {
                if (strIDs[i].CompareTo(strCamID) == 0)
                {
                    // The first match wins, so a duplicated ID resolves to its lowest index.
                    nCamIndex = i;
                    break;
                }
            }
            return nCamIndex;
        }
		
        /// <summary>
        /// Only records the ID; no pylon call happens until initExt, so constructing an instance
        /// needs neither the runtime nor a connected camera.
        /// </summary>
        public BaslerCam(string strID)
        {
            m_strID = strID;
        }

        /// <summary>
        /// Terminates the pylon runtime when no instance holds an open device and it had been
        /// initialised; it runs on every initExt failure path and at the end of uninitExt, so a
        /// failed open by the only camera does not leave the runtime initialised.
        /// </summary>
        void destroyIfCan()
        {
            if (s_nInitNum == 0)
            {
                if (s_bInited)
                {
                    Pylon.Terminate();	// Releases all pylon resources. 
                    s_bInited = false;
                }
            }
        }

        /// <summary>
        /// Initialises pylon once, then creates and opens the device at this ID's enumeration
        /// index. Returns true at once if a device already exists, without counting it again. Every
        /// failure sets LastError, destroys any device that was created and calls destroyIfCan, so
        /// after false m_pcDev is null; only a full open increments s_nInitNum.
        /// </summary>
        protected override bool initExt()
        {
            if (!s_bInited)
            {
                // Pylon.Initialize must precede enumeration and device creation; the flag skips it
                // when it has already run.
                Pylon.Initialize();
                s_bInited = true;
            }

            if (m_pcDev != null)
            {
                return true;
            }
            if (m_pcDev == null)
            {
                // An unknown ID yields -1, skips creation, and is then reported by the null check
                // below.
                int nCamIndex = getCameraIndex(m_strID);
                if (nCamIndex >= 0)
                {
                    try
                    {
                        m_pcDev = Pylon.CreateDeviceByIndex( (uint)nCamIndex );
                    }
                    catch (Exception eEx)
                    {
                        LastError = eEx.Message;
                        destroyIfCan();
                        return false;
                    }                    
                }
                if (m_pcDev == null)
                {
                    // Reached when the ID is unknown or creation left the handle null.
                    LastError = "相机初始化失败";
                    destroyIfCan();
                    return false;
                }
            }

            // 打开相机
            try
            {
                // Control plus stream access is requested because the same handle is used both to
                // set features and to grab images.
                Pylon.DeviceOpen(m_pcDev, Pylon.cPylonAccessModeControl | Pylon.cPylonAccessModeStream);
                if (false == Pylon.DeviceIsOpen(m_pcDev))
                {
                    // The device is destroyed and the handle cleared so a later initExt starts
                    // again from creation.
                    LastError = "打开相机失败";
                    Pylon.DestroyDevice(m_pcDev);
                    m_pcDev = null;
                    destroyIfCan();
                    return false;
                }
            }
            catch (Exception eEx)
            {
                LastError = eEx.Message;
                Pylon.DestroyDevice(m_pcDev);
                m_pcDev = null;
                destroyIfCan();
                return false;
            }
            // Counted only after a successful open, matching the decrement in uninitExt.
            s_nInitNum++;
            return true;
        }

        /// <summary>
        /// Stops grabbing, closes and destroys the device, then decrements the shared count and
        /// lets destroyIfCan decide about terminating pylon. With no device it returns at once, so
        /// a second call leaves the count unchanged.
        /// </summary>
        protected override void uninitExt()
        {
            if (m_pcDev == null)
            {
                return;
            }
            // Errors from closing are recorded in LastError and DestroyDevice still runs; the
            // count below is decremented whenever a device existed on entry.
            try
            {
                // 停止采集
                stop();
                // Close the camera
                try
                {
                    if (Pylon.DeviceIsOpen(m_pcDev))
                    {
                        Pylon.DeviceClose(m_pcDev);
                    }

                }
                catch (Exception eEx)
                {
                    LastError = eEx.Message;
                }
                // Destroys the  Pylon Device representation object and frees underlying handle and resources.
                Pylon.DestroyDevice(m_pcDev);
                // Clearing the handle lets a later initExt create the device afresh.
                m_pcDev = null;
            }
            catch (Exception eEx)
            {
                LastError = eEx.Message;
            }
			
            s_nInitNum--;
            destroyIfCan();
        }

        /// <summary>
        /// Pushes Params to the camera, reads the resulting frame size, forces manual exposure and
        /// one frame per trigger, then sets up two grab buffers sized by PayloadSize, queues both
        /// and starts acquisition. It returns false with LastError only for a missing device or an
        /// unreadable size; exceptions from the grabber setup are not caught here.
        /// </summary>
        protected override bool startEx()
        {
            if (m_pcDev == null)
            {
                // Starting is refused until initExt has created and opened a device.
                LastError = "相机未初始化";
                return false;
            }

            // 从配置文件中载入配置项并配置相机
            updateCameraSetting();

            try
            {
                // Width and Height are read after storeParam has applied the ROI, so they match
                // the frames the grabber will deliver; fetchImageExt drops frames of any other
                // size.
                m_nWidth = (uint)Pylon.DeviceGetIntegerFeature(m_pcDev, "Width");
                m_nHeight = (uint)Pylon.DeviceGetIntegerFeature(m_pcDev, "Height");
            }
            catch (Exception eEx)
            {
                LastError = eEx.Message;
                // Zeroing the size also makes fetchImageExt refuse to convert if it is called
                // after this failure.
                m_nWidth = 0;
                m_nHeight = 0;
                return false;
            }

            // 关闭自动曝光
            try
            {
                // Auto exposure is switched off so the exposure written by storeParam stays in
                // force; cameras lacking or rejecting the feature are skipped silently.
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "ExposureAuto"))
                {
                    Pylon.DeviceFeatureFromString(m_pcDev, "ExposureAuto", "Off");
                }
            }
            catch (Exception )
            {
            }

            // 设置为每次触发只采集一帧
            try
            {
                // With AcquisitionFrameCount at 1 each trigger yields a single frame; a missing or
                // rejected feature is ignored.
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "AcquisitionFrameCount"))
                {
                    Pylon.DeviceSetIntegerFeature(m_pcDev, "AcquisitionFrameCount", 1);
                }
            }
            catch (Exception )
            {
            }

            // Only stream channel 0 is used.
            m_hGrabber = Pylon.DeviceGetStreamGrabber(m_pcDev, 0);
            Pylon.StreamGrabberOpen(m_hGrabber);
            m_hWait = Pylon.StreamGrabberGetWaitObject(m_hGrabber);
            // PayloadSize is the byte size of one frame in the current pixel format and ROI, so it
            // has to be read after storeParam. fetchImageExt compares each buffer's length against
            // the pixel count, so for Mono8 at 1280x1024 the payload must be 1310720 bytes for the
            // grey path to be taken.
            UInt32 nImgSize = Convert.ToUInt32(Pylon.DeviceGetIntegerFeature(m_pcDev, "PayloadSize"));
            // Buffer count and size limits are set before PrepareGrab; with two buffers one can
            // receive a frame while the other is still being converted, since fetchImageExt
            // requeues only after conversion.
            Pylon.StreamGrabberSetMaxNumBuffer(m_hGrabber, 2);
            Pylon.StreamGrabberSetMaxBufferSize(m_hGrabber, nImgSize);
            Pylon.StreamGrabberPrepareGrab(m_hGrabber);
            m_mapBuffers = new Dictionary<PYLON_STREAMBUFFER_HANDLE,PylonBuffer<byte>>();
            // Each buffer is allocated with the payload size and registered after PrepareGrab; the
            // returned handle is the key that a grab result carries back in hBuffer.
            for (int i = 0; i < 2; i++)
            {
                PylonBuffer<byte> pcBuffer = new PylonBuffer<byte>(nImgSize, true);
                PYLON_STREAMBUFFER_HANDLE hStreamHandle = Pylon.StreamGrabberRegisterBuffer<byte>(m_hGrabber, ref pcBuffer);
                m_mapBuffers.Add(hStreamHandle, pcBuffer);
            }
            // Buffers are queued with contexts 0 and 1 in dictionary enumeration order;
            // fetchImageExt passes the context back unchanged when it requeues.
            int nIndex = 0;
            foreach (var v in m_mapBuffers)
            {
                Pylon.StreamGrabberQueueBuffer(m_hGrabber, v.Key, nIndex++);
            }

            // 开始采集
            Pylon.DeviceExecuteCommandFeature(m_pcDev, "AcquisitionStart");

            return true;
        }

        /// <summary>
        /// Undoes startEx in reverse: stop acquisition, cancel and drain outstanding grabs,
        /// deregister and free both buffers, then finish and close the grabber. It uses m_hGrabber
        /// and m_mapBuffers without checks, so it expects startEx to have completed.
        /// </summary>
        protected override bool stopEx()
        {
            // 停止采集
            Pylon.DeviceExecuteCommandFeature(m_pcDev, "AcquisitionStop");

            // Cancels all active and pending buffer grabs. This function also resets the input queue and the output queue. 
            // Any frames currently waiting in the input queue or the output queue will be returned without image data.
            Pylon.StreamGrabberCancelGrab(m_hGrabber);

            // Flush the grab result queue. 
            bool bIsReady = false;
            // RetrieveResult returns false once the output queue is empty, so the loop discards
            // every cancelled result before the buffers are deregistered.
            do
            {
                bIsReady = Pylon.StreamGrabberRetrieveResult(m_hGrabber, out m_hGrabResult);
            } while (bIsReady == true);

            // Deregister all buffers
            foreach (var v in m_mapBuffers)
            {
                // Each buffer is deregistered before its managed memory is disposed, so the
                // grabber no longer refers to freed memory.
                Pylon.StreamGrabberDeregisterBuffer(m_hGrabber, v.Key);
                v.Value.Dispose();
            }

            // Free all system resources needed for grabbing 
            m_mapBuffers = null;
            // FinishGrab comes after all buffers are deregistered and before Close.
            Pylon.StreamGrabberFinishGrab(m_hGrabber);
            Pylon.StreamGrabberClose(m_hGrabber);

            return true;
        }

        /// <summary>
        /// Assigns a new IP configuration to this camera, addressing it by the MacAddress property
        /// of its device-info entry at the enumeration index. Returns true once the call returns;
        /// pylon exceptions are not caught here.
        /// </summary>
        public override bool GigeForceIP(string strAddress, string strSubNet, string strDefaultGateWay)
        {        
            int nCamIndex = getCameraIndex(m_strID);
            if (nCamIndex < 0)
            {
                LastError = "相机ID不存在";
                return false;
            }
            Pylon.GigEForceIp(Pylon.DeviceInfoGetPropertyValueByName(
                Pylon.GetDeviceInfoHandle((uint)nCamIndex), 
                "MacAddress"), strAddress,strSubNet,strDefaultGateWay);
            return true;
        }

        /// <summary>
        /// Reads the current IP address, subnet mask and default gateway from the device-info entry
        /// at this camera's enumeration index; it uses that entry only, not m_pcDev. On an unknown
        /// ID all three outputs are empty strings and false is returned.
        /// </summary>
        public override bool GigeNetInfo(out string strAddress, out string strSubNet, out string strDefaultGateWay)
        {
            int nCamIndex = getCameraIndex(m_strID);
            if (nCamIndex < 0)
            {
                strAddress = strSubNet = strDefaultGateWay = "";
                LastError = "相机ID不存在";
                return false;
            }
            PYLON_DEVICE_INFO_HANDLE hTemp = Pylon.GetDeviceInfoHandle((uint)nCamIndex);
            strAddress = Pylon.DeviceInfoGetPropertyValueByName(hTemp, "IpAddress");
            strSubNet = Pylon.DeviceInfoGetPropertyValueByName(hTemp, "SubnetMask");
            strDefaultGateWay = Pylon.DeviceInfoGetPropertyValueByName(hTemp, "DefaultGateway");
            return true;
        }

        /// <summary>
        /// Issues one software trigger when the camera exposes TriggerSoftware; otherwise it does
        /// nothing and still returns true, which covers hardware trigger sources and free-running
        /// mode alike. The result of the 1 ms wait is not checked, so the trigger is sent whether
        /// or not the wait object was signalled.
        /// </summary>
        public override bool trigger()
        {
            try
            {
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerSoftware"))
                {
                    // Before each software trigger, you must wait for the camera to become ready to accept the next software trigger. 
                    Pylon.WaitObjectWait(m_hWait, 1); // Wait 1 ms for the wait object to get signaled.
                    Pylon.DeviceExecuteCommandFeature(m_pcDev, "TriggerSoftware"); // Apply the software trigger.
                }
            }
            catch (Exception eEx)
            {
                LastError = eEx.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Waits up to nFetchTimeOutMS for a grab result and converts it into pcBmp. Once a result
        /// is retrieved its buffer is requeued before returning. pcBmp is reused when its format
        /// and size already match, otherwise disposed and replaced, so any other reference to the
        /// old bitmap then points to a disposed object. Returns true only when a supported pixel
        /// format was converted; nFrameIndex is not written.
        /// </summary>
        protected override bool fetchImageExt(ref Bitmap pcBmp, ref uint nFrameIndex, uint nFetchTimeOutMS)
        {
            bool bRetVal = false;
            // m_nWidth and m_nHeight come from startEx or storeParam; zero means no valid size was
            // read.
            if (m_nWidth <= 0 || m_nHeight <= 0)
            {
                LastError = "相机分辨率不能为0";
                return bRetVal;
            }

            // 等待采集完成
            if (false == Pylon.WaitObjectWait(m_hWait, nFetchTimeOutMS))
            {
                // On timeout nothing was retrieved, so there is no buffer to requeue.
                LastError = "取图超时.";
                return false;
            }

            // Get the grabbed image from the grabber's output queue.
            if(! Pylon.StreamGrabberRetrieveResult(m_hGrabber, out m_hGrabResult))
            {
                // Nothing was retrieved here either, so returning without a requeue keeps the
                // buffer count intact.
                LastError = "取图失败.";
                return false;
            }
            
            // The context is the index assigned in startEx, 0 or 1; it is handed back unchanged
            // when the buffer is requeued.
            Int32 context = (Int32)m_hGrabResult.Context;
            if (m_hGrabResult.Status == EPylonGrabStatus.Grabbed)
            {
                PylonBuffer<byte> pcPB;
                // A handle missing from the map gets no conversion but is still requeued at the
                // end.
                if (m_mapBuffers.TryGetValue(m_hGrabResult.hBuffer,out pcPB))
                {
                    // Buffer length in bytes as allocated in startEx from PayloadSize; each branch
                    // compares it with the pixel count below.
                    int nArraySize = pcPB.Array.Length;
                    IntPtr pPTR = pcPB.Pointer;
                    // Pixel count, not byte count: 1280x1024 gives 1310720. Each format branch
                    // checks the buffer length against this times its bytes per pixel: 1 for Mono8
                    // and Bayer, 2 for YUV422, 3 for RGB8 packed.
                    Int64 nDataSize = m_hGrabResult.SizeX * m_hGrabResult.SizeY;
                    // A frame whose size differs from the size read at start is dropped: its
                    // buffer is requeued at once and false is returned without setting LastError.
                    if ( m_nWidth != m_hGrabResult.SizeX || m_nHeight != m_hGrabResult.SizeY )
                    {
                        Pylon.StreamGrabberQueueBuffer(m_hGrabber, m_hGrabResult.hBuffer, context);
                        return bRetVal;
                    }  
                    
                    // Mono8 is copied straight into an 8-bit indexed bitmap. A Mono8 frame whose
                    // buffer length is not exactly width times height falls through to the colour
                    // branch and ends with the unsupported-format message.
                    if(m_hGrabResult.PixelType == EPylonPixelType.PixelType_Mono8 && nArraySize == nDataSize)
                    {
                        if (pcBmp != null)
                        {
                            if (pcBmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format8bppIndexed ||
                                pcBmp.Width != m_nWidth || pcBmp.Height != m_nHeight)
                            {
                                // A bitmap of the wrong format or size is disposed here and
                                // rebuilt below rather than converted.
                                pcBmp.Dispose();
                                pcBmp = null;
                            }
                        }
                        if (pcBmp == null)
                        {
                            // The new bitmap uses m_nWidth x m_nHeight, which equal the frame size
                            // after the check above.
                            pcBmp = new Bitmap((int)m_nWidth, (int)m_nHeight, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                            System.Drawing.Imaging.ColorPalette pcPalette = pcBmp.Palette;
                            // An 8bpp indexed bitmap has a 256-entry palette; entry i is set to
                            // grey (i,i,i) so each pixel byte shows as its intensity, for example
                            // 128 as mid grey.
                            for (int i = 0; i < pcPalette.Entries.Length; i++)
                            {
                                pcPalette.Entries[i] = Color.FromArgb(i, i, i);
                            }
                            // Palette returns a copy, so the edited palette only takes effect once
                            // it is assigned back.
                            pcBmp.Palette = pcPalette;
                        }
                        // we can directly grab to the Bitmap
                        System.Drawing.Imaging.BitmapData pcBmpData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height),
                            System.Drawing.Imaging.ImageLockMode.ReadWrite, pcBmp.PixelFormat);
                        // One contiguous copy requires the bitmap stride to equal the width. GDI+
                        // pads rows to a multiple of 4 bytes, and storeParam rounds a writable ROI
                        // width down to a multiple of 4, so a 1280-wide frame has stride 1280 and
                        // needs no per-row copy.
                        memcpy(pcBmpData.Scan0, pPTR, (uint)nDataSize);

                        // Make sure the bitmap is sent to the client
                        pcBmp.UnlockBits(pcBmpData);
                        bRetVal = true;
                    }
                    else
                    {
                        // 彩色图像
                        if (pcBmp != null)
                        {
                            // Same reuse rule as the grey path, but every colour format here is
                            // written into a 24bpp RGB bitmap.
                            if (pcBmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb ||
                                pcBmp.Width != m_nWidth || pcBmp.Height != m_nHeight)
                            {
                                pcBmp.Dispose();
                                pcBmp = null;
                            }
                        }
                        if (pcBmp == null)
                        {
                            pcBmp = new Bitmap((int)m_nWidth, (int)m_nHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        }

                        // The bitmap stays locked across whichever conversion runs and is unlocked
                        // after the format chain, including the unsupported-format case.
                        System.Drawing.Imaging.BitmapData pcBmpData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), 
                            System.Drawing.Imaging.ImageLockMode.ReadWrite, pcBmp.PixelFormat);

                        int nTempDataSize = nArraySize;
                        EPylonPixelType eBasPixelFmt = m_hGrabResult.PixelType;

                        // Bayer frames carry one byte per pixel, so the buffer length must equal
                        // the pixel count. The four Bayer branches differ only in the pattern
                        // passed to BayerToColor24, which also receives the source row length
                        // SizeX, the destination stride and size, and the three gamma and three
                        // white-balance values from Params.
                        if( eBasPixelFmt == EPylonPixelType.PixelType_BayerGR8 && nTempDataSize == nDataSize )
                        {	//如果是BayerGR8数据
                            PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.GRBG, false, pPTR,
		                        m_hGrabResult.SizeX, pcBmpData.Scan0, pcBmpData.Stride, pcBmpData.Width, pcBmpData.Height,
		                        Params.m_afGamma[0],Params.m_afGamma[1],Params.m_afGamma[2],
                                Params.m_afWhiteBalance[0],Params.m_afWhiteBalance[1],Params.m_afWhiteBalance[2]);
                            bRetVal = true;
                        }
                        else if( eBasPixelFmt == EPylonPixelType.PixelType_BayerRG8 && nTempDataSize == nDataSize )
                        {	//如果是BayerRG8数据
                            PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.RGGB, false, pPTR,
		                        m_hGrabResult.SizeX, pcBmpData.Scan0, pcBmpData.Stride, pcBmpData.Width, pcBmpData.Height,
		                        Params.m_afGamma[0],Params.m_afGamma[1],Params.m_afGamma[2],
                                Params.m_afWhiteBalance[0],Params.m_afWhiteBalance[1],Params.m_afWhiteBalance[2]);
                            bRetVal = true;
                        }
                        else if( eBasPixelFmt == EPylonPixelType.PixelType_BayerBG8 && nTempDataSize == nDataSize)
                        {	//如果是BayerBG8数据
                            PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.BGGR, false, pPTR,
		                        m_hGrabResult.SizeX, pcBmpData.Scan0, pcBmpData.Stride, pcBmpData.Width, pcBmpData.Height,
		                        Params.m_afGamma[0],Params.m_afGamma[1],Params.m_afGamma[2],
                                Params.m_afWhiteBalance[0],Params.m_afWhiteBalance[1],Params.m_afWhiteBalance[2]);
                            bRetVal = true;
                        }
                        else if( eBasPixelFmt == EPylonPixelType.PixelType_BayerGB8 && nTempDataSize == nDataSize)
                        {	//如果是BayerGB8数据
                            PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.GBRG, false, pPTR,
		                        m_hGrabResult.SizeX, pcBmpData.Scan0, pcBmpData.Stride, pcBmpData.Width, pcBmpData.Height,
		                        Params.m_afGamma[0],Params.m_afGamma[1],Params.m_afGamma[2],
                                Params.m_afWhiteBalance[0],Params.m_afWhiteBalance[1],Params.m_afWhiteBalance[2]);
                            bRetVal = true;
                        }
                        else if (eBasPixelFmt == EPylonPixelType.PixelType_YUV422_YUYV_Packed && nTempDataSize == nDataSize * 2)
                        {
                            // YUV422 YUYV uses two bytes per pixel, so a 1280x1024 frame needs a
                            // 2621440-byte buffer; this path passes no gamma or white-balance
                            // values.
                            PictureFormatTransform.Instance.YUV422Packed_To_DIB(PictureFormatTransform.YUV422_Type.YUYV,
                                pPTR, pcBmpData.Scan0, pcBmpData.Width, pcBmpData.Height);
                            bRetVal = true;
                        } 
                        else if (eBasPixelFmt == EPylonPixelType.PixelType_RGB8packed)
                        {
                            // RGB8 packed uses three bytes per pixel, 3932160 for 1280x1024; a
                            // length mismatch leaves bRetVal false without setting LastError.
                            if (nTempDataSize == nDataSize * 3)
                            {
                                // The single copy relies on the 24bpp stride equalling width times
                                // 3, which holds when the width is a multiple of 4 (1280 * 3 =
                                // 3840, already 4-aligned); Exg_RB then rewrites the copied pixels
                                // in place.
                                memcpy(pcBmpData.Scan0, pPTR, (uint)(nDataSize * 3));
                                PictureFormatTransform.Instance.Exg_RB(pcBmpData.Scan0,pcBmpData.Width,pcBmpData.Height);
                                bRetVal = true;
                            }
                        }
                        else
                        {
                            // LastError is set, but the buffer is still requeued below and false
                            // is returned.
                            LastError = "不支持的像素格式.";
                        }
                        
                        // Make sure the bitmap is sent to the client
                        pcBmp.UnlockBits(pcBmpData);
                    }

                    // Flipping runs for any frame whose buffer was found, whether or not a
                    // conversion succeeded; FlipBmp receives pcBmp by reference.
                    if(Params.m_bFlipH || Params.m_bFlipV)
                    {
                        PictureFormatTransform.Instance.FlipBmp(ref pcBmp,Params.m_bFlipH,Params.m_bFlipV);
                    }
                }
                else
                {
                    // For an unknown buffer handle the error is recorded and the handle is still
                    // requeued below.
                    LastError = "获取图像缓冲失败.";
                }
            }
            else if (m_hGrabResult.Status == EPylonGrabStatus.Failed)
            {
                // Failed results report the pylon error code; other non-Grabbed statuses neither
                // set LastError nor return true.
                LastError = String.Format("取图失败. 错误码:{0}",m_hGrabResult.ErrorCode);
            }
            // Requeueing hands the buffer back to the grabber with its original context; without
            // it each call would leave one buffer fewer, and after two such calls none would be
            // left to grab into.
            Pylon.StreamGrabberQueueBuffer(m_hGrabber, m_hGrabResult.hBuffer, context);
            return bRetVal;
        }
		
        /// <summary>
        /// Shows frmConfig against a running camera, initialising and starting it first if needed
        /// and stopping it afterwards in that case. The editable Params fields are backed up before
        /// the dialog. On OK Params is saved to the settings store under this ID; otherwise the
        /// backup is restored and written to the camera with storeParam so the device matches the
        /// restored values. Finally the rectify flag follows whether the Rectify instance for this
        /// ID has a rectify string.
        /// </summary>
        public override void showConfigWindow()
        {
            bool bStart = Started;
            if (!bStart)
            {
                init();
                // init's outcome is judged by the device handle rather than a return value, and
                // the message shown is LastError.
                if (m_pcDev == null)
                {
                    MessageBox.Show(LastError);
                    return;
                }
                start();
                if (!Started)
                {
                    MessageBox.Show(LastError);
                    return;
                }
            }

            // 记住之前值
            CameraParams pcParamsBack = new CameraParams();
            // Array elements are copied one by one rather than the arrays themselves, so the
            // backup is unaffected when Params' arrays are edited in place.
            pcParamsBack.m_afGamma[0] = Params.m_afGamma[0];
            pcParamsBack.m_afGamma[1] = Params.m_afGamma[1];
            pcParamsBack.m_afGamma[2] = Params.m_afGamma[2];
            pcParamsBack.m_afWhiteBalance[0] = Params.m_afWhiteBalance[0];
            pcParamsBack.m_afWhiteBalance[1] = Params.m_afWhiteBalance[1];
            pcParamsBack.m_afWhiteBalance[2] = Params.m_afWhiteBalance[2];
            pcParamsBack.m_bTrigger = Params.m_bTrigger;
            pcParamsBack.m_nExposureUs = Params.m_nExposureUs;
            pcParamsBack.m_fGain = Params.m_fGain;
            pcParamsBack.m_nTriggerDelayUs = Params.m_nTriggerDelayUs;
            pcParamsBack.m_strPixFmt = Params.m_strPixFmt;
            pcParamsBack.m_strTriggerSource = Params.m_strTriggerSource;
            pcParamsBack.m_strWhiteBalanceAuto = Params.m_strWhiteBalanceAuto;
						
			frmConfig pcFrm = new frmConfig(this);
			// Only DialogResult.OK persists; any other result, including closing the window,
			// restores the backup.
			if(pcFrm.ShowDialog()== DialogResult.OK)
			{
	            // 修改了配置, 写入配置文件
				Definer.StaticDefine.setCameraSetting(m_strID,Params.toString());
			}				
			else
			{
	            // 未修改配置, 恢复之前值
	            Params.m_afGamma[0] = pcParamsBack.m_afGamma[0];
	            Params.m_afGamma[1] = pcParamsBack.m_afGamma[1];
	            Params.m_afGamma[2] = pcParamsBack.m_afGamma[2];
	            Params.m_afWhiteBalance[0] = pcParamsBack.m_afWhiteBalance[0];
	            Params.m_afWhiteBalance[1] = pcParamsBack.m_afWhiteBalance[1];
	            Params.m_afWhiteBalance[2] = pcParamsBack.m_afWhiteBalance[2];
	            Params.m_bTrigger = pcParamsBack.m_bTrigger;
	            Params.m_nExposureUs = pcParamsBack.m_nExposureUs;
	            Params.m_fGain = pcParamsBack.m_fGain;
	            Params.m_nTriggerDelayUs = pcParamsBack.m_nTriggerDelayUs;
	            Params.m_strPixFmt = pcParamsBack.m_strPixFmt;
	            Params.m_strTriggerSource = pcParamsBack.m_strTriggerSource;
	            Params.m_strWhiteBalanceAuto = pcParamsBack.m_strWhiteBalanceAuto;
	            
	            // 将以前正确的配置参数写入相机
	            storeParam();
			}
			// The camera is stopped again only if this method started it, so a camera that was
			// already grabbing keeps running.
			if (!bStart)
			{
				stop();
			}
            // The rectify flag is recomputed after every dialog, overriding any value set through
            // setRectifyFlag; the Rectify instance is looked up by the number string2int gives for
            // ID.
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
        /// Persists the current Params text under the camera ID without touching the device.
        /// </summary>
        public override void saveSetting()
        {
            // Write settings to config file
            Definer.StaticDefine.setCameraSetting(m_strID, Params.toString());		
        }

        /// <summary>
        /// Lists which of six pixel formats the open device offers, probing each format's EnumEntry
        /// node; the order is fixed and an empty array is returned when no device is open.
        /// </summary>
        public override string[] getFormatSupported()
        {
            if (m_pcDev == null)
                return new string[0];
            List<string> vTemp = new List<string>();
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_PixelFormat_Mono8"))
            {
                vTemp.Add("Mono8");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_PixelFormat_BayerGR8"))
            {
                vTemp.Add("BayerGR8");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_PixelFormat_BayerRG8"))
            {
                vTemp.Add("BayerRG8");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_PixelFormat_BayerGB8"))
            {
                vTemp.Add("BayerGB8");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_PixelFormat_BayerBG8"))
            {
                vTemp.Add("BayerBG8");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_PixelFormat_YUV422_YUYV_Packed"))
            {
                vTemp.Add("YUV422_YUYV_Packed");
            }
            return vTemp.ToArray();
        }

        /// <summary>
        /// Same probing for the trigger sources Software, Line1 and Line2; storeParam writes the
        /// chosen string into TriggerSource.
        /// </summary>
        public override string[] getTriggerSourceSupported()
        {
            if (m_pcDev == null)
                return new string[0];
            List<string> vTemp = new List<string>();
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_TriggerSource_Software"))
            {
                vTemp.Add("Software");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_TriggerSource_Line1"))
            {
                vTemp.Add("Line1");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_TriggerSource_Line2"))
            {
                vTemp.Add("Line2");
            }
            return vTemp.ToArray();
        }

        /// <summary>
        /// Same probing for the BalanceWhiteAuto modes Off, Once and Continuous; storeParam writes
        /// manual ratios only when the mode is Off.
        /// </summary>
        public override string[] getWhiteBalanceModeSupported()
        {
            if (m_pcDev == null)
                return new string[0];
            List<string> vTemp = new List<string>();
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_BalanceWhiteAuto_Off"))
            {
                vTemp.Add("Off");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_BalanceWhiteAuto_Once"))
            {
                vTemp.Add("Once");
            }
            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "EnumEntry_BalanceWhiteAuto_Continuous"))
            {
                vTemp.Add("Continuous");
            }
            return vTemp.ToArray();
        }

        /// <summary>
        /// Writes the in-memory Params to the device through storeParam; no file is read here, so
        /// Params must already hold the wanted settings.
        /// </summary>
        public override void updateCameraSetting()
        {
            // 从文件中配置项信息载入配置并应用到相机	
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
        /// Copies the device's current settings into Params and m_nWidth/m_nHeight: pixel format,
        /// white-balance mode and ratios, gamma, trigger mode, source and delay, gain, exposure and
        /// ROI. Each setting is read in its own try block, so a missing or failing feature leaves
        /// that Params field unchanged and does not stop the rest. Where a feature has two names
        /// the plain name is tried first, then the Abs or Raw variant, and both integer and float
        /// nodes are accepted.
        /// </summary>
        public void loadParam()
        {
            // The node map is used only to ask whether a feature is an integer or a float node,
            // which decides which getter applies.
            NODEMAP_HANDLE hNodeMap = Pylon.DeviceGetNodeMap(m_pcDev);

            // 像素格式
            try
            {
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "PixelFormat"))
                {
                    Params.m_strPixFmt = Pylon.DeviceFeatureToString(m_pcDev, "PixelFormat");
                }
            }
            catch (Exception )
            {

            }

            // 白平衡
            bool bWhiteBalanceEnabled = false;
            try
            {
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "BalanceWhiteAuto"))
                {
                    Params.m_strWhiteBalanceAuto = Pylon.DeviceFeatureToString(m_pcDev, "BalanceWhiteAuto");
                }
            }
            catch (Exception )
            {

            }
            // Ratios are read only when the mode string is non-empty, whether it came from the
            // camera or was already in Params.
            if (Params.m_strWhiteBalanceAuto.Length == 0)
            {
                bWhiteBalanceEnabled = false;
            }
            else
            {
                bWhiteBalanceEnabled = true;
            }
            if (bWhiteBalanceEnabled)
            {
                // BalanceRatioSelector chooses which channel BalanceRatio refers to, so it is
                // written before each read; index i maps Red, Green and Blue to
                // m_afWhiteBalance[0..2].
                string[] acBalanceRatioSelector = { "Red", "Green", "Blue" };
                for (int i = 0; i < 3; i++)
                {
                    // An exception for one channel is swallowed and the loop goes on with the next
                    // channel.
                    try
                    {
                        if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "BalanceRatioSelector"))
                        {
                            Pylon.DeviceFeatureFromString(m_pcDev, "BalanceRatioSelector", acBalanceRatioSelector[i]);
                            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "BalanceRatio"))
                            {
                                EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "BalanceRatio"));
                                switch (eNodeType)
                                {
                                    case EGenApiNodeType.IntegerNode:
                                        {
                                            // The raw ratio is stored as its position within the
                                            // device range scaled to 0..10: with min 0, max 4 and
                                            // value 1 the stored value is 10 * 1/4 = 2.5.
                                            // storeParam applies the inverse mapping.
                                            double dblMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "BalanceRatio");
                                            double dblMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "BalanceRatio");
                                            double dblRange = dblMax - dblMin;
                                            double dblValue = Pylon.DeviceGetIntegerFeature(m_pcDev, "BalanceRatio");
                                            float percentage = (float)((dblValue - dblMin) / dblRange);
                                            Params.m_afWhiteBalance[i] = (10.0f * percentage);
                                        }
                                        break;
                                    case EGenApiNodeType.FloatNode:
                                        {
                                            double dblMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "BalanceRatio");
                                            double dblMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "BalanceRatio");
                                            double dblRange = dblMax - dblMin;
                                            double dblValue = Pylon.DeviceGetFloatFeature(m_pcDev, "BalanceRatio");
                                            float percentage = (float)((dblValue - dblMin) / dblRange);
                                            Params.m_afWhiteBalance[i] = (10.0f * percentage);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "BalanceRatioAbs"))
                            {
                                // The same 0..10 mapping is applied to BalanceRatioAbs when
                                // BalanceRatio is absent.
                                EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "BalanceRatioAbs"));
                                switch (eNodeType)
                                {
                                    case EGenApiNodeType.IntegerNode:
                                        {
                                            double dblMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "BalanceRatioAbs");
                                            double dblMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "BalanceRatioAbs");
                                            double dblRange = dblMax - dblMin;
                                            double dblValue = Pylon.DeviceGetIntegerFeature(m_pcDev, "BalanceRatioAbs");
                                            float percentage = (float)((dblValue - dblMin) / dblRange);
                                            Params.m_afWhiteBalance[i] = (10.0f * percentage);
                                        }
                                        break;
                                    case EGenApiNodeType.FloatNode:
                                        {
                                            double dblMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "BalanceRatioAbs");
                                            double dblMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "BalanceRatioAbs");
                                            double dblRange = dblMax - dblMin;
                                            double dblValue = Pylon.DeviceGetFloatFeature(m_pcDev, "BalanceRatioAbs");
                                            float percentage = (float)((dblValue - dblMin) / dblRange);
                                            Params.m_afWhiteBalance[i] = (10.0f * percentage);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ) { }
                }
            }

            // Gamma
            try
            {
                // Only m_afGamma[0] is read from the camera; the other two gamma entries keep
                // whatever Params held, yet fetchImageExt passes all three to the Bayer
                // conversion.
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "Gamma"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "Gamma"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                // An integer Gamma node is stored as a float without scaling.
                                Params.m_afGamma[0] = Pylon.DeviceGetIntegerFeature(m_pcDev, "Gamma");
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                Params.m_afGamma[0] = (float)Pylon.DeviceGetFloatFeature(m_pcDev, "Gamma");
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "GammaAbs"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "GammaAbs"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                Params.m_afGamma[0] = Pylon.DeviceGetIntegerFeature(m_pcDev, "GammaAbs");
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                Params.m_afGamma[0] = (float)Pylon.DeviceGetFloatFeature(m_pcDev, "GammaAbs");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception )
            {

            }


            // 触发模式
            try
            {
                // Any TriggerMode text other than On, including Off, means untriggered.
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerMode"))
                {
                    if (Pylon.DeviceFeatureToString(m_pcDev, "TriggerMode").CompareTo("On") == 0)
                    {
                        Params.m_bTrigger = true;
                    }
                    else
                    {
                        Params.m_bTrigger = false;
                    }
                }
            }
            catch (Exception )
            {

            }
            // 触发源
            try
            {
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerSource"))
                {
                    // Stored as the device names it; storeParam writes it back only when
                    // triggering is on.
                    Params.m_strTriggerSource = Pylon.DeviceFeatureToString(m_pcDev, "TriggerSource");
                }
            }
            catch (Exception )
            {

            }

            // 触发延迟
            try
            {
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerDelay"))
                {
                    // The delay is truncated to whole units by the int cast, so 12.7 becomes 12.
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "TriggerDelay"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                Params.m_nTriggerDelayUs = (int)Pylon.DeviceGetIntegerFeature(m_pcDev, "TriggerDelay");
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                Params.m_nTriggerDelayUs = (int)Pylon.DeviceGetFloatFeature(m_pcDev, "TriggerDelay");
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerDelayAbs"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "TriggerDelayAbs"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                Params.m_nTriggerDelayUs = (int)Pylon.DeviceGetIntegerFeature(m_pcDev, "TriggerDelayAbs");
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                Params.m_nTriggerDelayUs = (int)Pylon.DeviceGetFloatFeature(m_pcDev, "TriggerDelayAbs");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception )
            {

            }

            // 增益
            try
            {
                // Gain falls back to GainRaw; both land in m_fGain with no conversion, so the
                // value's scale depends on which node the camera has.
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "Gain"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "Gain"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                Params.m_fGain = Pylon.DeviceGetIntegerFeature(m_pcDev, "Gain");
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                Params.m_fGain = (float)Pylon.DeviceGetFloatFeature(m_pcDev, "Gain");
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "GainRaw"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "GainRaw"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                Params.m_fGain = Pylon.DeviceGetIntegerFeature(m_pcDev, "GainRaw");
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                Params.m_fGain = (float)Pylon.DeviceGetFloatFeature(m_pcDev, "GainRaw");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception )
            {

            }

            // 曝光时间
            try
            {
                // Exposure is truncated to int, like the trigger delay.
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "ExposureTime"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "ExposureTime"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                Params.m_nExposureUs = (int)Pylon.DeviceGetIntegerFeature(m_pcDev, "ExposureTime");
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                Params.m_nExposureUs = (int)Pylon.DeviceGetFloatFeature(m_pcDev, "ExposureTime");
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "ExposureTimeAbs"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "ExposureTimeAbs"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                Params.m_nExposureUs = (int)Pylon.DeviceGetIntegerFeature(m_pcDev, "ExposureTimeAbs");
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                Params.m_nExposureUs = (int)Pylon.DeviceGetFloatFeature(m_pcDev, "ExposureTimeAbs");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception )
            {

            }

            // 图像格式
            try
            {
                // ROI offsets and size are read without availability checks; an exception on any
                // of the four leaves the following fields and m_nWidth/m_nHeight unchanged.
                Params.m_pcROI.X = (int)Pylon.DeviceGetIntegerFeature(m_pcDev, "OffsetX");
                Params.m_pcROI.Y = (int)Pylon.DeviceGetIntegerFeature(m_pcDev, "OffsetY");
                Params.m_pcROI.Width = (int)Pylon.DeviceGetIntegerFeature(m_pcDev, "Width");
                Params.m_pcROI.Height = (int)Pylon.DeviceGetIntegerFeature(m_pcDev, "Height");
                // Keeps the frame size used by fetchImageExt in step with the ROI just read.
                m_nWidth = (uint)Params.m_pcROI.Width;
                m_nHeight = (uint)Params.m_pcROI.Height;
            }
            catch (Exception )
            {

            }
        }

        /// <summary>
        /// Writes Params to the device, clamping values to the feature limits and, for trigger
        /// delay, exposure and ROI, storing the adjusted values back into Params. Each block has
        /// its own try, so one rejected feature does not stop the rest, and the exceptions are
        /// swallowed, so callers get no failure report. Pixel format is written first and the ROI
        /// last; startEx reads Width, Height and PayloadSize only after this returns.
        /// </summary>
        public void storeParam()
        {
            NODEMAP_HANDLE hNodeMap = Pylon.DeviceGetNodeMap(m_pcDev);
            // 像素格式
            try
            {
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "PixelFormat"))
                {
                    // The format is written by name; a name the device rejects throws and is
                    // swallowed.
                    Pylon.DeviceFeatureFromString(m_pcDev, "PixelFormat", Params.m_strPixFmt);
                }
            }
            catch (Exception )
            {

            }

            // 白平衡
            if (Params.m_strWhiteBalanceAuto.Length > 0)
            {
                // An empty mode skips white balance entirely; otherwise the mode is written and,
                // only when it is Off, the three manual ratios follow.
                bool bWhiteBalanceEnabled = true;
                try
                {
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "BalanceWhiteAuto"))
                    {
                        Pylon.DeviceFeatureFromString(m_pcDev, "BalanceWhiteAuto", Params.m_strWhiteBalanceAuto);
                    }
                }
                catch (Exception )
                {

                }
                // Manual ratios are written only when automatic balance is Off; in Once or
                // Continuous the camera sets the ratios itself.
                if (Params.m_strWhiteBalanceAuto.CompareTo("Off") == 0) 
                {
                    bWhiteBalanceEnabled = false;
                }
                if (!bWhiteBalanceEnabled)
                {
                    string[] acBalanceRatioSelector = { "Red", "Green", "Blue" };
                    for (int i = 0; i < 3; i++)
                    {
                        try
                        {
                            if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "BalanceRatioSelector"))
                            {
                                Pylon.DeviceFeatureFromString(m_pcDev, "BalanceRatioSelector", acBalanceRatioSelector[i]);
                                // Here BalanceRatioAbs is tried before BalanceRatio, the reverse
                                // of loadParam's order.
                                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "BalanceRatioAbs"))
                                {
                                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "BalanceRatioAbs"));
                                    switch (eNodeType)
                                    {
                                        case EGenApiNodeType.IntegerNode:
                                            {
                                                double dblMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "BalanceRatioAbs");
                                                double dblMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "BalanceRatioAbs");
                                                double dblRange = dblMax - dblMin;
                                                // Inverse of loadParam's mapping: the 0..10 value
                                                // becomes min + value/10 * range. With min 1, max 5
                                                // and a stored 2.5 the written ratio is 1 + 0.25 * 4
                                                // = 2.0; on an integer node the (long) cast
                                                // truncates, so 2.9 would be written as 2.
                                                double dblValue = (double)(Params.m_afWhiteBalance[i] / 10.0f); 
                                                double dblBalanceValue = dblValue * dblRange + dblMin;
                                                Pylon.DeviceSetIntegerFeature(m_pcDev, "BalanceRatioAbs", (long)dblBalanceValue);
                                            }
                                            break;
                                        case EGenApiNodeType.FloatNode:
                                            {
                                                double dblMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "BalanceRatioAbs");
                                                double dblMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "BalanceRatioAbs");
                                                double dblRange = dblMax - dblMin;
                                                double dblValue = (double)(Params.m_afWhiteBalance[i] / 10.0f); 
                                                double dblBalanceValue = dblValue * dblRange + dblMin;
                                                Pylon.DeviceSetFloatFeature(m_pcDev, "BalanceRatioAbs", dblBalanceValue);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "BalanceRatio"))
                                {
                                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "BalanceRatio"));
                                    switch (eNodeType)
                                    {

                                        case EGenApiNodeType.IntegerNode:
                                            {
                                                double dblMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "BalanceRatio");
                                                double dblMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "BalanceRatio");
                                                double dblRange = dblMax - dblMin;
                                                double dblValue = (double)(Params.m_afWhiteBalance[i] / 10.0f); 
                                                double dblBalanceValue = dblValue * dblRange + dblMin;
                                                Pylon.DeviceSetIntegerFeature(m_pcDev, "BalanceRatio", (long)dblBalanceValue);
                                            }
                                            break;
                                        case EGenApiNodeType.FloatNode:
                                            {
                                                double dblMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "BalanceRatio");
                                                double dblMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "BalanceRatio");
                                                double dblRange = dblMax - dblMin;
                                                double dblValue = (double)(Params.m_afWhiteBalance[i] / 10.0f); 
                                                double dblBalanceValue = dblValue * dblRange + dblMin;
                                                Pylon.DeviceSetFloatFeature(m_pcDev, "BalanceRatio", dblBalanceValue);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }

                            }
                        }
                        catch (Exception ) { }
                    }
                }
            }
            
            // Gamma	
            if (Math.Abs(Params.m_afGamma[0] - 1.0f) < 0.01f)
            {
                // A gamma within 0.01 of 1.0, such as 1.005, counts as linear: GammaEnable is
                // switched off and no gamma value is written.
                try
                {
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "GammaEnable"))
                    {
                        Pylon.DeviceSetBooleanFeature(m_pcDev, "GammaEnable", false);
                    }
                }
                catch (Exception )
                {

                }
            }
            else
            {
                // Otherwise gamma is enabled and the value clamped to the device range before
                // writing; 0.8 with range 0..4 is written as 0.8 on a float node, or as 0 on an
                // integer node after the (long) cast. The clamped value is not stored back into
                // Params.
                try
                {
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "GammaEnable"))
                    {
                        Pylon.DeviceSetBooleanFeature(m_pcDev, "GammaEnable", true);
                    }
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "Gamma"))
                    {
                        EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "Gamma"));
                        switch (eNodeType)
                        {
                            case EGenApiNodeType.IntegerNode:
                                {
                                    double dbGammaMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "Gamma");
                                    double dbGammaMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "Gamma");
                                    double dbSettingGamma = Params.m_afGamma[0];
                                    if (dbSettingGamma < dbGammaMin)
                                    { dbSettingGamma = dbGammaMin; }
                                    if (dbSettingGamma > dbGammaMax)
                                    { dbSettingGamma = dbGammaMax; }
                                    Pylon.DeviceSetIntegerFeature(m_pcDev, "Gamma", (long)dbSettingGamma);
                                }
                                break;
                            case EGenApiNodeType.FloatNode:
                                {
                                    double dbGammaMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "Gamma");
                                    double dbGammaMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "Gamma");
                                    double dbSettingGamma = Params.m_afGamma[0];
                                    if (dbSettingGamma < dbGammaMin)
                                    { dbSettingGamma = dbGammaMin; }
                                    if (dbSettingGamma > dbGammaMax)
                                    { dbSettingGamma = dbGammaMax; }
                                    Pylon.DeviceSetFloatFeature(m_pcDev, "Gamma", dbSettingGamma);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "GammaAbs"))
                    {
                        EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "GammaAbs"));
                        switch (eNodeType)
                        {
                            case EGenApiNodeType.IntegerNode:
                                {
                                    double dbGammaMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "GammaAbs");
                                    double dbGammaMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "GammaAbs");
                                    double dbSettingGamma = Params.m_afGamma[0];
                                    if (dbSettingGamma < dbGammaMin)
                                    { dbSettingGamma = dbGammaMin; }
                                    if (dbSettingGamma > dbGammaMax)
                                    { dbSettingGamma = dbGammaMax; }
                                    Pylon.DeviceSetIntegerFeature(m_pcDev, "GammaAbs", (long)dbSettingGamma);
                                }
                                break;
                            case EGenApiNodeType.FloatNode:
                                {
                                    double dbGammaMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "GammaAbs");
                                    double dbGammaMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "GammaAbs");
                                    double dbSettingGamma = Params.m_afGamma[0];
                                    if (dbSettingGamma < dbGammaMin)
                                    { dbSettingGamma = dbGammaMin; }
                                    if (dbSettingGamma > dbGammaMax)
                                    { dbSettingGamma = dbGammaMax; }
                                    Pylon.DeviceSetFloatFeature(m_pcDev, "GammaAbs", dbSettingGamma);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception )
                {

                }
            }

            // 触发模式
            try
            {
                // When triggering is on this block sets AcquisitionMode to Continuous, otherwise
                // TriggerMode to Off; the next block then sets TriggerMode for both cases.
                if (Params.m_bTrigger)
                {
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "AcquisitionMode"))
                    {
                        Pylon.DeviceFeatureFromString(m_pcDev, "AcquisitionMode", "Continuous");
                    }
                }
                else
                {
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerMode"))
                    {
                        Pylon.DeviceFeatureFromString(m_pcDev, "TriggerMode", "Off");
                    }
                }
            }
            catch (Exception )
            {

            }

            try
            {
                if (Params.m_bTrigger)
                {
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerMode"))
                    {
                        Pylon.DeviceFeatureFromString(m_pcDev, "TriggerMode", "On");
                    }
                }
                else
                {
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerMode"))
                    {
                        Pylon.DeviceFeatureFromString(m_pcDev, "TriggerMode", "Off");
                    }
                }
            }
            catch (Exception )
            {

            }

            // 触发源
            try
            {
                // TriggerSource is written without an availability check; a value the device
                // rejects throws and is swallowed.
                if (Params.m_bTrigger)
                {
                    Pylon.DeviceFeatureFromString(m_pcDev, "TriggerSource", Params.m_strTriggerSource);
                }
            }
            catch (Exception )
            {

            }

            // 触发延迟
            try
            {
                if (Params.m_bTrigger)
                {
                    if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerDelay"))
                    {
                        EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "TriggerDelay"));
                        switch (eNodeType)
                        {
                            case EGenApiNodeType.IntegerNode:
                                {
                                    // The delay is clamped to the device range and the clamped
                                    // value is saved into Params; with a maximum of 10000 a
                                    // requested 50000 becomes 10000. The limits are truncated to
                                    // int before the comparison.
                                    int nMinDelayUs = (int)Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "TriggerDelay");
                                    int nMaxDelayUs = (int)Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "TriggerDelay");
                                    if (Params.m_nTriggerDelayUs < nMinDelayUs)
                                    {
                                        Params.m_nTriggerDelayUs = nMinDelayUs;
                                    }
                                    if (Params.m_nTriggerDelayUs > nMaxDelayUs)
                                    {
                                        Params.m_nTriggerDelayUs = nMaxDelayUs;
                                    }
                                    Pylon.DeviceSetIntegerFeature(m_pcDev, "TriggerDelay", Params.m_nTriggerDelayUs);
                                }
                                break;
                            case EGenApiNodeType.FloatNode:
                                {
                                    int nMinDelayUs = (int)Pylon.DeviceGetFloatFeatureMin(m_pcDev, "TriggerDelay");
                                    int nMaxDelayUs = (int)Pylon.DeviceGetFloatFeatureMax(m_pcDev, "TriggerDelay");
                                    if (Params.m_nTriggerDelayUs < nMinDelayUs)
                                    {
                                        Params.m_nTriggerDelayUs = nMinDelayUs;
                                    }
                                    if (Params.m_nTriggerDelayUs > nMaxDelayUs)
                                    {
                                        Params.m_nTriggerDelayUs = nMaxDelayUs;
                                    }
                                    Pylon.DeviceSetFloatFeature(m_pcDev, "TriggerDelay", Params.m_nTriggerDelayUs);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "TriggerDelayAbs"))
                    {
                        EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "TriggerDelayAbs"));
                        switch (eNodeType)
                        {
                            case EGenApiNodeType.IntegerNode:
                                {
                                    int nMinDelayUs = (int)Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "TriggerDelayAbs");
                                    int nMaxDelayUs = (int)Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "TriggerDelayAbs");
                                    if (Params.m_nTriggerDelayUs < nMinDelayUs)
                                    {
                                        Params.m_nTriggerDelayUs = nMinDelayUs;
                                    }
                                    if (Params.m_nTriggerDelayUs > nMaxDelayUs)
                                    {
                                        Params.m_nTriggerDelayUs = nMaxDelayUs;
                                    }
                                    Pylon.DeviceSetIntegerFeature(m_pcDev, "TriggerDelayAbs", Params.m_nTriggerDelayUs);
                                }
                                break;
                            case EGenApiNodeType.FloatNode:
                                {
                                    int nMinDelayUs = (int)Pylon.DeviceGetFloatFeatureMin(m_pcDev, "TriggerDelayAbs");
                                    int nMaxDelayUs = (int)Pylon.DeviceGetFloatFeatureMax(m_pcDev, "TriggerDelayAbs");
                                    if (Params.m_nTriggerDelayUs < nMinDelayUs)
                                    {
                                        Params.m_nTriggerDelayUs = nMinDelayUs;
                                    }
                                    if (Params.m_nTriggerDelayUs > nMaxDelayUs)
                                    {
                                        Params.m_nTriggerDelayUs = nMaxDelayUs;
                                    }
                                    Pylon.DeviceSetFloatFeature(m_pcDev, "TriggerDelayAbs", Params.m_nTriggerDelayUs);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception )
            {

            }

            // 增益
            try
            {
                // Gain is clamped like gamma and cast to long on integer nodes; unlike delay and
                // exposure, the clamped value stays local and Params keeps the requested gain.
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "Gain"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "Gain"));
                    switch (eNodeType)
                    {
                        case EGenApiNodeType.IntegerNode:
                            {
                                double dbGainMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "Gain");
                                double dbGainMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "Gain");
                                double dbSettingGain = Params.m_fGain;
                                if (dbSettingGain < dbGainMin)
                                { dbSettingGain = dbGainMin; }
                                if (dbSettingGain > dbGainMax)
                                { dbSettingGain = dbGainMax; }
                                Pylon.DeviceSetIntegerFeature(m_pcDev, "Gain", (long)dbSettingGain);
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                double dbGainMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "Gain");
                                double dbGainMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "Gain");
                                double dbSettingGain = Params.m_fGain;
                                if (dbSettingGain < dbGainMin)
                                { dbSettingGain = dbGainMin; }
                                if (dbSettingGain > dbGainMax)
                                { dbSettingGain = dbGainMax; }
                                Pylon.DeviceSetFloatFeature(m_pcDev, "Gain", dbSettingGain);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "GainRaw"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "GainRaw"));
                    switch (eNodeType)
                    {
                        case EGenApiNodeType.IntegerNode:
                            {
                                double dbGainMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "GainRaw");
                                double dbGainMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "GainRaw");
                                double dbSettingGain = Params.m_fGain;
                                if (dbSettingGain < dbGainMin)
                                { dbSettingGain = dbGainMin; }
                                if (dbSettingGain > dbGainMax)
                                { dbSettingGain = dbGainMax; }
                                Pylon.DeviceSetIntegerFeature(m_pcDev, "GainRaw", (long)dbSettingGain);
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                double dbGainMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "GainRaw");
                                double dbGainMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "GainRaw");
                                double dbSettingGain = Params.m_fGain;
                                if (dbSettingGain < dbGainMin)
                                { dbSettingGain = dbGainMin; }
                                if (dbSettingGain > dbGainMax)
                                { dbSettingGain = dbGainMax; }
                                Pylon.DeviceSetFloatFeature(m_pcDev, "GainRaw", dbSettingGain);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception )
            {

            }

            // 曝光时间
            try
            {
                // Exposure is clamped into Params itself: a requested 5 with a minimum of 20
                // becomes 20 and is what a later saveSetting stores.
                if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "ExposureTime"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "ExposureTime"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                double dbExposureMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "ExposureTime");
                                double dbExposureMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "ExposureTime");
                                if (Params.m_nExposureUs < dbExposureMin)
                                { Params.m_nExposureUs = (int)dbExposureMin; }
                                if (Params.m_nExposureUs > dbExposureMax)
                                { Params.m_nExposureUs = (int)dbExposureMax; }
                                Pylon.DeviceSetIntegerFeature(m_pcDev, "ExposureTime", Params.m_nExposureUs);
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                double dbExposureMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "ExposureTime");
                                double dbExposureMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "ExposureTime");
                                if (Params.m_nExposureUs < dbExposureMin)
                                { Params.m_nExposureUs = (int)dbExposureMin; }
                                if (Params.m_nExposureUs > dbExposureMax)
                                { Params.m_nExposureUs = (int)dbExposureMax; }
                                Pylon.DeviceSetFloatFeature(m_pcDev, "ExposureTime", Params.m_nExposureUs);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (Pylon.DeviceFeatureIsAvailable(m_pcDev, "ExposureTimeAbs"))
                {
                    EGenApiNodeType eNodeType = GenApi.NodeGetType(GenApi.NodeMapGetNode(hNodeMap, "ExposureTimeAbs"));
                    switch (eNodeType)
                    {

                        case EGenApiNodeType.IntegerNode:
                            {
                                double dbExposureMin = Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "ExposureTimeAbs");
                                double dbExposureMax = Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "ExposureTimeAbs");
                                if (Params.m_nExposureUs < dbExposureMin)
                                { Params.m_nExposureUs = (int)dbExposureMin; }
                                if (Params.m_nExposureUs > dbExposureMax)
                                { Params.m_nExposureUs = (int)dbExposureMax; }
                                Pylon.DeviceSetIntegerFeature(m_pcDev, "ExposureTimeAbs", Params.m_nExposureUs);
                            }
                            break;
                        case EGenApiNodeType.FloatNode:
                            {
                                double dbExposureMin = Pylon.DeviceGetFloatFeatureMin(m_pcDev, "ExposureTimeAbs");
                                double dbExposureMax = Pylon.DeviceGetFloatFeatureMax(m_pcDev, "ExposureTimeAbs");
                                if (Params.m_nExposureUs < dbExposureMin)
                                { Params.m_nExposureUs = (int)dbExposureMin; }
                                if (Params.m_nExposureUs > dbExposureMax)
                                { Params.m_nExposureUs = (int)dbExposureMax; }
                                Pylon.DeviceSetFloatFeature(m_pcDev, "ExposureTimeAbs", Params.m_nExposureUs);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception )
            {

            }


            // 图像格式
            try
            {
                // The ROI is applied only when all four features are writable; if any is read-only
                // the whole block is skipped and m_nWidth/m_nHeight keep their values.
                if (Pylon.DeviceFeatureIsWritable(m_pcDev, "OffsetX") &&
                    Pylon.DeviceFeatureIsWritable(m_pcDev, "OffsetY") &&
                    Pylon.DeviceFeatureIsWritable(m_pcDev, "Width") &&
                    Pylon.DeviceFeatureIsWritable(m_pcDev, "Height"))
                {

                    int nMinWidth;
                    int nMaxWidth;
                    int nMinHeight;
                    int nMaxHeight;
                    // A non-positive width or height requests the full sensor: offsets go to their
                    // minimum first, so the maximum Width and Height read next cover the whole
                    // sensor.
                    if (Params.m_pcROI.Width <= 0 || Params.m_pcROI.Height <= 0)
                    {
                        Params.m_pcROI.X = (int)Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "OffsetX");
                        Params.m_pcROI.Y = (int)Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "OffsetY");
                        Pylon.DeviceSetIntegerFeature(m_pcDev, "OffsetX", Params.m_pcROI.X);
                        Pylon.DeviceSetIntegerFeature(m_pcDev, "OffsetY", Params.m_pcROI.Y);
                        Params.m_pcROI.Width = (int)Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "Width");
                        Params.m_pcROI.Height = (int)Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "Height");
                        int nInc = (int)Pylon.DeviceGetIntegerFeatureInc(m_pcDev, "Width");
                        // Width is reduced until it is a multiple of both 4 and the Width
                        // increment; with max 1294 and increment 2 it steps 1294, 1293 to 1292.
                        // Multiples of 4 keep the 8bpp and 24bpp bitmap strides equal to the row
                        // length that fetchImageExt copies.
                        while ((Params.m_pcROI.Width >> 2 << 2) != Params.m_pcROI.Width || 
                            (Params.m_pcROI.Width / nInc * nInc) != Params.m_pcROI.Width)
                        {
                            Params.m_pcROI.Width--;
                        }
                        // Height is written at its maximum without rounding; only Width is
                        // adjusted in this branch.
                        Pylon.DeviceSetIntegerFeature(m_pcDev, "Width", Params.m_pcROI.Width);
                        Pylon.DeviceSetIntegerFeature(m_pcDev, "Height", Params.m_pcROI.Height);
                    }
                    else
                    {
                        // A requested width is first rounded down to a multiple of 4 (1283 to
                        // 1280), then clamped, then reduced until it also fits the increment,
                        // since clamping to a maximum that is not a multiple of 4 can undo the
                        // first rounding.
                        Params.m_pcROI.Width = (Params.m_pcROI.Width >> 2 << 2);
                        nMinWidth = (int)Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "Width");
                        nMaxWidth = (int)Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "Width");
                        if (Params.m_pcROI.Width < nMinWidth) { Params.m_pcROI.Width = nMinWidth; }
                        if (Params.m_pcROI.Width > nMaxWidth) { Params.m_pcROI.Width = nMaxWidth; }
                        int nInc = (int)Pylon.DeviceGetIntegerFeatureInc(m_pcDev, "Width");
                        while ((Params.m_pcROI.Width >> 2 << 2) != Params.m_pcROI.Width ||
                            (Params.m_pcROI.Width / nInc * nInc) != Params.m_pcROI.Width)
                        {
                            Params.m_pcROI.Width--;
                        }
                        // Width and Height are written before the offsets, so the offsets are
                        // checked against the new size.
                        Pylon.DeviceSetIntegerFeature(m_pcDev, "Width", Params.m_pcROI.Width);
                        nMinHeight = (int)Pylon.DeviceGetIntegerFeatureMin(m_pcDev, "Height");
                        nMaxHeight = (int)Pylon.DeviceGetIntegerFeatureMax(m_pcDev, "Height");
                        if (Params.m_pcROI.Height < nMinHeight) { Params.m_pcROI.Height = nMinHeight; }
                        if (Params.m_pcROI.Height > nMaxHeight) { Params.m_pcROI.Height = nMaxHeight; }
                        nInc = (int)Pylon.DeviceGetIntegerFeatureInc(m_pcDev, "Height");
                        // Height is reduced only to fit its own increment; no multiple-of-4 rule
                        // applies to rows.
                        while ((Params.m_pcROI.Height / nInc * nInc) != Params.m_pcROI.Height)
                        {
                            Params.m_pcROI.Height--;
                        }
                        Pylon.DeviceSetIntegerFeature(m_pcDev, "Height", Params.m_pcROI.Height);
                        nInc = (int)Pylon.DeviceGetIntegerFeatureInc(m_pcDev, "OffsetX");
                        // Offsets are rounded down to their increment but not clamped; X 101 with
                        // increment 4 becomes 100.
                        while ((Params.m_pcROI.X / nInc * nInc) != Params.m_pcROI.X)
                        {
                            Params.m_pcROI.X--;
                        }
                        Pylon.DeviceSetIntegerFeature(m_pcDev, "OffsetX", Params.m_pcROI.X);
                        nInc = (int)Pylon.DeviceGetIntegerFeatureInc(m_pcDev, "OffsetY");
                        while ((Params.m_pcROI.Y / nInc * nInc) != Params.m_pcROI.Y)
                        {
                            Params.m_pcROI.Y--;
                        }
                        Pylon.DeviceSetIntegerFeature(m_pcDev, "OffsetY", Params.m_pcROI.Y);
                    }
                    // The frame size follows the final ROI so fetchImageExt accepts frames of the
                    // new size; startEx also re-reads Width and Height after storeParam.
                    m_nWidth = (uint)Params.m_pcROI.Width;
                    m_nHeight = (uint)Params.m_pcROI.Height;
                }
            }
            catch (Exception ) { }
        }
    }
}
