/*
 * Drives one FlyCapture2 camera behind the CameraCaller base class: initExt finds the camera by
 * serial number and connects, startEx pushes Params to the device and starts capture,
 * fetchImageExt pulls a frame into a reusable Bitmap, and stopEx and uninitExt tear this down in
 * reverse. The fields cam, guid, rawImage and bStarted, plus the inherited m_nWidth, m_nHeight and
 * Params, are shared by all methods. The code expects initExt to succeed before start, trigger,
 * fetch or parameter calls, because those use cam without checking it for null. storeParam writes
 * Params to the camera and loadParam reads them back. storeParam also refreshes m_nWidth and
 * m_nHeight, which fetchImageExt uses to size its bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using FlyCapture2Managed;
using PictureFormatTransformCaller;

namespace PointGrayCaller
{
    /// <summary>
    /// Camera identity is m_strID, a decimal serial number string. It is parsed as a number in
    /// initExt and compared with serialNumber.ToString() in the GigE helpers.
    /// </summary>
    internal class PointGrayCam : CameraCaller
    {
        /// <summary>
        /// Holds the grab timeout last pushed to the camera. The value -1 never equals a uint
        /// argument, so the first fetchImageExt after startEx always writes the timeout.
        /// </summary>
        private       int m_nCurTimeOut = -1;
        /// <summary>
        /// Created lazily by initExt. It is set back to null only when Connect leaves the camera
        /// unconnected, which makes the next initExt run the bus lookup again.
        /// </summary>
        private ManagedCamera     cam;
        /// <summary>
        /// Bus identifier resolved from the serial number. It stays null when no camera is on the
        /// bus.
        /// </summary>
        private ManagedPGRGuid    guid;
        /// <summary>
        /// Reused for every RetrieveBuffer call. Its data pointer is read directly by the unsafe
        /// copies in fetchImageExt.
        /// </summary>
        private ManagedImage      rawImage;
        //相机是否开始抓取
        private bool              bStarted;
        /// <summary>
        /// Raw byte copy between unmanaged buffers, used to move camera rows into locked bitmap
        /// memory.
        /// </summary>
        [DllImport("ntdll.dll", CallingConvention= CallingConvention.Cdecl)]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);  
        
        /// <summary>
        /// Sets m_bRectify directly. showConfigWindow overwrites it from the rectify data each time
        /// the dialog closes.
        /// </summary>
        public void setRectifyFlag(bool bVal)
        {
            m_bRectify = bVal;
        }

        /// <summary>
        /// Only stores the serial string. No device access happens until initExt.
        /// </summary>
        public PointGrayCam(string strID) : base()
        {
            m_strID = strID;
        }

        /// <summary>
        /// Looks up the camera, connects it, and caches the Format7 width and height. It returns
        /// true early when the camera is already connected, so a repeated init does not reread
        /// settings.
        /// </summary>
        protected override bool initExt()
        {
            if (cam == null)
            {
                cam = new ManagedCamera();
                rawImage = new ManagedImage();

                ManagedBusManager busMgr = new ManagedBusManager();

                // The serial lookup runs only when the bus reports at least one camera. Otherwise
                // guid keeps its previous value, which may be null.
                if (busMgr.GetNumOfCameras() > 0)
                {
                    // A non-numeric m_strID makes Convert.ToInt32 throw here, outside the try
                    // block, so the exception goes to the caller.
                    guid = busMgr.GetCameraFromSerialNumber((uint)Convert.ToInt32(m_strID));
                }

                if (guid == null)
                {
                    LastError = "相机初始化失败,检查相机是否存在或IP是否和网卡处于同一网段.";
                    return false;
                }
            }

            // A second call on a live connection skips the Format7 read and the property setup
            // below.
            if (cam.IsConnected()) return true;

            //连接
            try
            {
                cam.Connect(guid);
                if (cam.IsConnected() == false)
                {
                    LastError = "打开相机失败,检查IP是否和网卡处于同一网段.";
                    // Disposing and clearing cam makes the next initExt build a new ManagedCamera
                    // and repeat the lookup.
                    cam.Dispose();
                    cam = null;
                    return false;
                }
            }
            catch (Exception except)
            {
                LastError = except.Message;
                return false; 
            }

            uint packetBytes = 0;
            float percentage = 0.0f;
            Format7ImageSettings settings = new Format7ImageSettings();

            // Reads the current Format7 region so that m_nWidth and m_nHeight are non-zero before
            // any fetch. fetchImageExt rejects a zero size.
            cam.GetFormat7Configuration(settings, ref packetBytes, ref percentage);

            m_nWidth = settings.width;
            m_nHeight = settings.height;

            PropertyType propType = PropertyType.SHUTTER;
            CameraProperty camProp = cam.GetProperty(propType);
            if (camProp != null)
            {
                // Clearing autoManualMode puts the shutter in manual mode. storeParam later writes
                // an exposure value into it.
                camProp.autoManualMode = false;
                cam.SetProperty(camProp);
            }

            propType = PropertyType.TRIGGER_MODE;
            camProp = cam.GetProperty(propType);
            if (camProp != null)
            {
                camProp.autoManualMode = false;
                cam.SetProperty(camProp);
            }

            return true;
        }

        /// <summary>
        /// Stops capture, then disconnects. cam and guid are kept, so a later initExt reconnects
        /// without another bus lookup. Errors only land in LastError.
        /// </summary>
        protected override void uninitExt()
        {
            if (cam == null) return;
            try
            {
                //先停止抓取
                stop();

                //再关闭相机
                if (cam.IsConnected())
                {
                    cam.Disconnect();
                }
            }
            catch (Exception e)
            {
                LastError = e.Message;
            }
        }

        /// <summary>
        /// Guards against an uninitialised or disconnected camera. It then applies Params and
        /// starts capture once, with bStarted preventing a second StartCapture.
        /// </summary>
        protected override bool startEx()
        {
            // Forces the next fetchImageExt to push its timeout again.
            m_nCurTimeOut = -1;
            if (cam == null)
            {
                LastError = "相机未初始化";
                return false;
            }

            if (cam.IsConnected() == false)
            {
                LastError = "相机未打开";
                return false;
            }

            try
            {
                if (!bStarted)
                {
                    // storeParam runs before StartCapture, so the pixel format, region, trigger
                    // and exposure from Params are on the camera when streaming begins.
                    updateCameraSetting();

                    cam.StartCapture();

                    bStarted = true;
                }
            }
            catch (Exception)
            {
                // Any failure during setup or StartCapture is reported with this one message, and
                // bStarted stays false.
                LastError = "运行相机失败";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns true. A failure during stop is only recorded in LastError, and bStarted
        /// is then left set.
        /// </summary>
        protected override bool stopEx()
        {
            if (cam == null) return true;
            if (cam.IsConnected() == false) return true;

            try
            {
                if (bStarted)
                {
                    // Trigger mode is switched off and a 500 ms pause follows before StopCapture.
                    // storeParam switches the trigger back on at the next startEx when
                    // Params.m_bTrigger is set.
                    TriggerMode mode = cam.GetTriggerMode();
                    mode.onOff = false;
                    cam.SetTriggerMode(mode);
                    System.Threading.Thread.Sleep(500);

                    cam.StopCapture();
                    bStarted = false;
                }
            }
            catch (Exception e)
            {
                LastError = e.Message;
            }

            return true;
        }

        //强制改IP
        public override bool GigeForceIP(string strAddress, string strSubNet, string strDefaultGateWay)
        {
            try
            {
                List<CameraInfo> camInfoList = ManagedBusManager.DiscoverGigECameras();
                foreach (CameraInfo camInfo in camInfoList)
                {
                    if (camInfo.serialNumber.ToString() == m_strID)
                    {
                        // All three strings are parsed before the force call. A malformed address
                        // throws into the catch, which shows a message box and returns false.
                        System.Net.IPAddress ipaddress   = System.Net.IPAddress.Parse(strAddress);
                        System.Net.IPAddress subnetIpaddress  = System.Net.IPAddress.Parse(strSubNet);
                        System.Net.IPAddress gatewayIpaddress = System.Net.IPAddress.Parse(strDefaultGateWay);
                        ManagedBusManager.ForceIPAddressToCamera(camInfo.macAddress, ipaddress, subnetIpaddress, gatewayIpaddress);
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message,
                    "Error auto forcing IP",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                LastError = "Error auto forcing IP";
                return false;
            }

            return true;
        }

        //获取网络参数
        public override bool GigeNetInfo(out string strAddress, out string strSubNet, out string strDefaultGateWay)
        {
            strAddress = "";
            strSubNet = "";
            strDefaultGateWay = "";

            List<CameraInfo> camInfoList = ManagedBusManager.DiscoverGigECameras();
            foreach (CameraInfo camInfo in camInfoList)
            {
                if (camInfo.serialNumber.ToString() == m_strID)
                {
                    strAddress = camInfo.ipAddress.ToString();
                    strSubNet = camInfo.subnetMask.ToString();
                    strDefaultGateWay = camInfo.defaultGateway.ToString();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Event-handler signature. It tears the camera down through the base uninit.
        /// </summary>
        private void OnConnectLoss(object sender, EventArgs e)
        {
            uninit();
        }

        /// <summary>
        /// Writes a value with only bit 31 set to the register that PollForTriggerReady reads.
        /// Write errors propagate to the catch in trigger.
        /// </summary>
        private bool FireSoftwareTrigger(ManagedCamera cam)
        {
            // Software trigger camera
            const uint k_softwareTrigger = 0x62C;
            const uint softwareTriggerVal = 0x80000000;
            cam.WriteRegister(k_softwareTrigger, softwareTriggerVal);
            return true;
        }

        /// <summary>
        /// Reads the register repeatedly, with no delay or limit, until bit 31 is clear. The
        /// calling thread blocks until then.
        /// </summary>
        private bool PollForTriggerReady(ManagedCamera cam)
        {
            const uint k_softwareTrigger = 0x62C;
            uint regVal = 0;
            // Check to see if this register is ready/completed
            do
            {
                regVal = cam.ReadRegister(k_softwareTrigger);
            } while ((regVal >> 31) != 0);
            return true;
        }

        /// <summary>
        /// Sets mode 0, parameter 0 and source 7 on every call. Source 7 is the value storeParam
        /// maps to "Software", and it is applied whatever Params.m_strTriggerSource holds. The
        /// method then waits for the register to become ready before firing.
        /// </summary>
        private bool ExecuteSoftTrigger()
        {
            TriggerMode mTrigMode = cam.GetTriggerMode();
            mTrigMode.mode = 0;
            mTrigMode.parameter = 0;
            mTrigMode.source = 7;

            cam.SetTriggerMode(mTrigMode);

            if (!PollForTriggerReady(cam) ||
                !FireSoftwareTrigger(cam))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fires a software trigger only when the camera reports trigger mode on. In free-run mode
        /// it returns true without doing anything. Exceptions, including a null cam, return false
        /// with the message in LastError.
        /// </summary>
        public override bool trigger()
        {
            try
            {
                if (cam.GetTriggerMode().onOff)
                {
                    //工作在触发模式
                    if (!ExecuteSoftTrigger())
                    {
                        LastError = "触发失败";
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retrieves one frame and converts it into pcBmp, which is reused when its format and size
        /// already match. Mono8 becomes an 8-bit indexed grey image. RGB8, RAW8 and 422YUV8 become
        /// 24-bit colour images. It returns false on a zero size, a retrieve failure, an empty
        /// buffer or an unsupported pixel format.
        /// </summary>
        protected override bool fetchImageExt(ref Bitmap pcBmp, ref uint nFrameIndex, uint nFetchTimeOutMS)
        {
            bool bOK = false;

            if (m_nWidth <= 0 || m_nHeight <= 0)
            {
                LastError = "相机分辨率不能为0";
                return bOK;
            }

            // The grab timeout is written to the camera only when it differs from the cached
            // value. For example, the first call after startEx compares -1 with 1000, writes 1000,
            // and skips the configuration round trip on later calls with 1000.
            if (m_nCurTimeOut != nFetchTimeOutMS)
            {
                m_nCurTimeOut = (int)nFetchTimeOutMS;
                FC2Config config = cam.GetConfiguration();
                config.grabTimeout = m_nCurTimeOut;
                cam.SetConfiguration(config);
            }

            bool bRet = false;
            try
            {
                cam.RetrieveBuffer(rawImage);
                bRet = true;
            }
            catch (Exception)
            {
                bRet = false;
            }

            // A timeout or retrieve error returns false without setting LastError, and pcBmp is
            // left untouched.
            if (bRet==false)
            {
                return false;
            }

            // When receivedDataSize is 0, no branch runs and bOK stays false.
            if (rawImage.receivedDataSize > 0)
            {
                if (rawImage.pixelFormat == PixelFormat.PIXEL_FORMAT_MONO8)
                {
                    // The caller's bitmap is replaced when its format or size no longer fits. The
                    // new object reaches the caller through the ref parameter.
                    if (pcBmp != null)
                    {
                        if (pcBmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format8bppIndexed ||
                             pcBmp.Width != m_nWidth || pcBmp.Height != m_nHeight)
                        {
                            pcBmp.Dispose();
                            pcBmp = null;
                        }
                        
                    }

                    if (pcBmp == null)
                    {
                        // A new 8bpp indexed bitmap gets a palette in which entry i is the colour
                        // (i, i, i), so pixel values display as grey levels.
                        pcBmp = new Bitmap((int)m_nWidth, (int)m_nHeight, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

                        System.Drawing.Imaging.ColorPalette palette = pcBmp.Palette;
                        for (int i = 0; i < palette.Entries.Length; i++)
                        {
                            palette.Entries[i] = Color.FromArgb(i, i, i);
                        }
                        pcBmp.Palette = palette;
                    }

                    System.Drawing.Imaging.BitmapData bitmapData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height),
                                                                                  System.Drawing.Imaging.ImageLockMode.ReadWrite, pcBmp.PixelFormat);
                    unsafe
                    {
                        byte* pImageData = rawImage.data;
                        // GDI+ pads each row to a multiple of 4 bytes. For example, a width of
                        // 1280 gives a stride of 1280 on both sides and the frame is copied in one
                        // call. A width of 1278 gives a bitmap stride of 1280 against a camera
                        // stride of 1278, so the row-by-row aligned copy is used instead.
                        if (rawImage.stride == bitmapData.Stride)
                        {
                            memcpy(bitmapData.Scan0, new IntPtr(pImageData), rawImage.receivedDataSize);
                        }
                        else
                        {
                            PictureFormatTransform.Instance.Gray8_To_Gray8Aligned(new IntPtr(pImageData), bitmapData.Scan0, bitmapData.Width, bitmapData.Height);
                        }
                    }

                    pcBmp.UnlockBits(bitmapData);
                    bOK = true;
                }
                else
                {
                    // All non-mono formats share one 24bpp buffer, which is reused or replaced
                    // under the same rule as the mono path.
                    if (pcBmp != null)
                    {
                        if (pcBmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb ||
                            pcBmp.Width != m_nWidth || pcBmp.Height != m_nHeight)
                        {
                            pcBmp.Dispose();
                            pcBmp = null;
                        }
                    }

                    if (pcBmp == null)
                    {
                        //缓存图片
                        pcBmp = new Bitmap((int)m_nWidth, (int)m_nHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    }

                    System.Drawing.Imaging.BitmapData bitmapData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height),
                                                                                  System.Drawing.Imaging.ImageLockMode.ReadWrite, pcBmp.PixelFormat);

                    switch (rawImage.pixelFormat)
                    {
                        // Each row is copied separately because the two strides can differ. Only
                        // width × 3 bytes are copied, for example 3840 bytes for a width of 1280.
                        // Format24bppRgb stores bytes as blue, green, red, so the copied rows are
                        // then passed through Exg_RB.
                        case PixelFormat.PIXEL_FORMAT_RGB8:
                            {
                                unsafe
                                {
                                    byte* pImageData = rawImage.data;
                                    for (int y = 0; y < bitmapData.Height; y++)
                                    {
                                        memcpy(bitmapData.Scan0 + y * bitmapData.Stride, new IntPtr(pImageData + y * rawImage.stride), (uint)bitmapData.Width * 3);
                                    }
                                    PictureFormatTransform.Instance.Exg_RB(bitmapData.Scan0, bitmapData.Width, bitmapData.Height);
                                }
                                bOK = true;
                            }
                            break;
                        case PixelFormat.PIXEL_FORMAT_RAW8:
                            {
                                unsafe
                                {
                                    byte* pImageData = rawImage.data;

                                    // Demosaics with a fixed RGGB pattern and applies per-channel
                                    // gamma and white balance from Params. Both strides are
                                    // passed, so row padding is handled on each side.
                                    PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransform.BayerType.RGGB, false,
                                                                                      new System.IntPtr(pImageData), (int) rawImage.stride,
                                                                                      bitmapData.Scan0, bitmapData.Stride, bitmapData.Width, bitmapData.Height,
                                                                                      Params.m_afGamma[0], Params.m_afGamma[1], Params.m_afGamma[2],
                                                                                      Params.m_afWhiteBalance[0], Params.m_afWhiteBalance[1], Params.m_afWhiteBalance[2]);
                                }
                                bOK = true;
                            }
                            break;
                        case PixelFormat.PIXEL_FORMAT_422YUV8:
                            {
                                unsafe
                                {
                                    byte* pImageData = rawImage.data;

                                    // Unpacks the buffer as UYVY. No source stride is passed here.
                                    PictureFormatTransform.Instance.YUV422Packed_To_DIB(PictureFormatTransform.YUV422_Type.UYVY,
                                                                                           new System.IntPtr(pImageData),
                                                                                           bitmapData.Scan0, bitmapData.Width, bitmapData.Height);
                                }
                                bOK = true;
                            }
                            break;
                        // An unsupported format leaves bOK false. The bitmap is still unlocked
                        // below and the flip step still runs.
                        default:
                            LastError = "不支持的像素格式.";
                            break;
                    }

                    pcBmp.UnlockBits(bitmapData);
                }

                // FlipBmp takes pcBmp by ref, so the caller may receive a different bitmap object
                // after a flip.
                if (Params.m_bFlipH || Params.m_bFlipV)
                {
                    PictureFormatTransform.Instance.FlipBmp(ref pcBmp, Params.m_bFlipH, Params.m_bFlipV);
                }
            }

            return bOK;
        }

        /// <summary>
        /// Persists the serialised Params under this camera's serial string.
        /// </summary>
        public override void saveSetting()
        {
            Definer.StaticDefine.setCameraSetting(m_strID, Params.toString());
        }

        /// <summary>
        /// Opens the configuration dialog on a running camera. If the camera is not already
        /// streaming, it initialises and starts it here, and stops it again afterwards. Params are
        /// snapshotted before the dialog. OK saves them, and Cancel restores the snapshot and
        /// writes it back to the camera.
        /// </summary>
        public override void showConfigWindow()
        {
            bool bAlready = this.Started;
            if (!bAlready)
            {
                init();
                if (cam == null || cam.IsConnected() == false)
                {
                    System.Windows.Forms.MessageBox.Show(LastError);
                    return;
                }

                // A start failure, like an init failure, shows LastError and returns before the
                // dialog opens.
                start(null, 1000);
                if (!Started)
                {
                    System.Windows.Forms.MessageBox.Show(LastError);
                    return;
                }
            }

            // Arrays are copied element by element into the snapshot's own arrays. Copying the
            // array references would let the dialog's edits change the snapshot too. m_pcROI is
            // not part of the snapshot, so after Cancel, Params keeps whatever region the dialog
            // left in it.
            CameraParams saveParams = new CameraParams(); 
            saveParams.m_afGamma[0] = Params.m_afGamma[0];
            saveParams.m_afGamma[1] = Params.m_afGamma[1];
            saveParams.m_afGamma[2] = Params.m_afGamma[2];
            saveParams.m_afWhiteBalance[0] = Params.m_afWhiteBalance[0];
            saveParams.m_afWhiteBalance[1] = Params.m_afWhiteBalance[1];
            saveParams.m_afWhiteBalance[2] = Params.m_afWhiteBalance[2];
            saveParams.m_bTrigger = Params.m_bTrigger;
            saveParams.m_nExposureUs = Params.m_nExposureUs;
            saveParams.m_fGain = Params.m_fGain;
            saveParams.m_nTriggerDelayUs = Params.m_nTriggerDelayUs;
            saveParams.m_strPixFmt = Params.m_strPixFmt;
            saveParams.m_strTriggerSource = Params.m_strTriggerSource;
            saveParams.m_strWhiteBalanceAuto = Params.m_strWhiteBalanceAuto;
            
            
            frmConfig dlg = new frmConfig(this);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // OK only persists Params. It does not call storeParam here.
                Definer.StaticDefine.setCameraSetting(m_strID, Params.toString());
            }
            else
            {
                Params.m_afGamma[0] = saveParams.m_afGamma[0];
                Params.m_afGamma[1] = saveParams.m_afGamma[1];
                Params.m_afGamma[2] = saveParams.m_afGamma[2];
                Params.m_afWhiteBalance[0] = saveParams.m_afWhiteBalance[0];
                Params.m_afWhiteBalance[1] = saveParams.m_afWhiteBalance[1];
                Params.m_afWhiteBalance[2] = saveParams.m_afWhiteBalance[2];
                Params.m_bTrigger = saveParams.m_bTrigger;
                Params.m_nExposureUs = saveParams.m_nExposureUs;
                Params.m_fGain = saveParams.m_fGain;
                Params.m_nTriggerDelayUs = saveParams.m_nTriggerDelayUs;
                Params.m_strPixFmt = saveParams.m_strPixFmt;
                Params.m_strTriggerSource = saveParams.m_strTriggerSource;
                Params.m_strWhiteBalanceAuto = saveParams.m_strWhiteBalanceAuto;

                // Writes the restored values back to the camera, undoing any settings the dialog
                // applied to the device.
                storeParam();
            }

            if (!bAlready)
            {
                stop();
            }

            // m_bRectify is reset from the rectify data for this ID each time the dialog closes,
            // replacing any value from setRectifyFlag.
            if (Rectifty.Rectify.getInstance(string2int(ID)).HaveRectifyString)
            {
                m_bRectify = true;
            }
            else
            {
                m_bRectify = false;
            }
        }

        //获取相机支持的像素格式
        public override string[] getFormatSupported()
        {
            // Returns the enum names from getCanUsedPixelFormat. storeParam can parse these names
            // back into PixelFormat values.
            return getCanUsedPixelFormat().ToArray();
        }

        //获取相机支持的触发源
        public override string[] getTriggerSourceSupported()
        {
            // These three strings are the only sources storeParam and loadParam map, to 7, 0 and
            // 1.
            return new string[]{"Software", "Line0", "Line1"};
        }

        //获取相机支持的白平衡方式
        public override string[] getWhiteBalanceModeSupported()
        {
            // These three strings match the cases storeParam handles for white balance.
            return new string[] { "Off", "On", "OnePush" };
        }

        /// <summary>
        /// Delegates to storeParam, so the same exception-swallowing behaviour applies.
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

        //加载相机参数
        public void loadParam()
        {
            Format7ImageSettings curSettings = new Format7ImageSettings();

            uint packetBytes = 0;
            float percentage = 0.0f;

            cam.GetFormat7Configuration(curSettings, ref packetBytes, ref percentage);

            Params.m_strPixFmt = curSettings.pixelFormat.ToString();

            PropertyType propType = PropertyType.WHITE_BALANCE;
            CameraProperty camProp = cam.GetProperty(propType);
            if(camProp != null)
            {
                // onePush takes precedence over onOff. Manual gains are read only in "Off" mode.
                if (camProp.onePush)
                {
                    Params.m_strWhiteBalanceAuto = "OnePush";
                }
                else
                {
                    if (camProp.onOff)
                    {
                        Params.m_strWhiteBalanceAuto = "On";
                    }
                    else
                    {
                        Params.m_strWhiteBalanceAuto = "Off";
                        if (camProp.present)
                        {
                            // Raw values are divided by 103, which undoes the multiplication in
                            // storeParam. For example, 206 becomes 2.0 and is written back as 206.
                            // The third channel is always set to 1.
                            Params.m_afWhiteBalance[0] = camProp.valueA/103.0f;
                            Params.m_afWhiteBalance[1] = camProp.valueB/103.0f;
                            Params.m_afWhiteBalance[2] = 1;
                        }
                    }
                }
            }

            propType = PropertyType.GAMMA;
            camProp = cam.GetProperty(propType);
            if (camProp != null)
            {
                // Only the first gamma entry is read back. The other two keep their previous
                // values.
                Params.m_afGamma[0] = camProp.absValue;
            }

            TriggerMode tmd = cam.GetTriggerMode();
            if (tmd != null)
            {
                if (tmd.onOff)
                {
                    Params.m_bTrigger = true;
                    // Sources other than 7, 0 and 1 leave m_strTriggerSource unchanged. The
                    // trigger delay is read only for the two hardware lines.
                    if (tmd.source == 7)
                    {
                        Params.m_strTriggerSource = "Software";
                    }
                    else if (tmd.source == 0)
                    {
                        Params.m_strTriggerSource = "Line0";
                        Params.m_nTriggerDelayUs = (int)getCameraTriggerDelay();
                    }
                    else if (tmd.source == 1)
                    {
                        Params.m_strTriggerSource = "Line1";
                        Params.m_nTriggerDelayUs = (int)getCameraTriggerDelay();
                    }
                }
                else
                {
                    Params.m_bTrigger = false;
                }
            }

            propType = PropertyType.GAIN;
            camProp = cam.GetProperty(propType);
            if (camProp != null)
            {
                Params.m_fGain = camProp.absValue;
            }

            propType = PropertyType.SHUTTER;
            camProp = cam.GetProperty(propType);
            if (camProp != null)
            {
                // absValue is multiplied by 1000 to give m_nExposureUs, so 12.5 becomes 12500.
                // storeParam divides by 1000 again.
                Params.m_nExposureUs = (int)(camProp.absValue*1000);
            }

            Params.m_pcROI.X = (int)curSettings.offsetX;
            Params.m_pcROI.Y = (int)curSettings.offsetY;
            Params.m_pcROI.Width = (int)curSettings.width;
            m_nWidth = (uint)Params.m_pcROI.Width;
            Params.m_pcROI.Height = (int)curSettings.height;
            m_nHeight = (uint)Params.m_pcROI.Height;
        }

        /// <summary>
        /// Returns the Format7 offset step sizes for MODE_0, raised to at least 1 so that a zero
        /// step never reaches the caller.
        /// </summary>
        public void getWHStep(ref int w, ref int h)
        {
            bool supported = false;
            Format7Info fmt7Info = cam.GetFormat7Info(FlyCapture2Managed.Mode.MODE_0, ref supported);
            w = (int)fmt7Info.offsetHStepSize;
            h = (int)fmt7Info.offsetVStepSize;
            if (w < 1) w = 1;
            if (h < 1) h = 1;
        }

        //设置相机触发延时
        private void setCameraTriggerDelay(float delayValue)
        {
            CameraProperty triggerDelayProp = null;
            try
            {
                triggerDelayProp = cam.GetProperty(PropertyType.TRIGGER_DELAY);
            }
            catch (FC2Exception)
            {
                return;
            }

            triggerDelayProp.absControl = true;
            triggerDelayProp.absValue = delayValue / 1000000.0f;
            triggerDelayProp.onOff = true;
            try
            {
                cam.SetProperty(triggerDelayProp);
            }
            catch (FC2Exception)
            {
            }
        }

        //获取相机触发延时
        private float getCameraTriggerDelay()
        {
            float fValue = 0;

            try
            {
                CameraProperty triggerDelayProp = cam.GetProperty(PropertyType.TRIGGER_DELAY);
                fValue = triggerDelayProp.absValue * 1000000.0f;
            }
            catch (FC2Exception)
            {
            }

            return fValue;
        }

        //保存相机参数
        public void storeParam()
        {
            try
            {
                Format7ImageSettings settings = new Format7ImageSettings();
                uint packetBytes = 0;
                float percentage = 0.0f;
                cam.GetFormat7Configuration(settings, ref packetBytes, ref percentage);

                bool supported = false;

                Format7Info fmt7Info = cam.GetFormat7Info(FlyCapture2Managed.Mode.MODE_0, ref supported);

                // The pixel format name is parsed as a PixelFormat member name, such as those
                // produced by getCanUsedPixelFormat. An empty string keeps the camera's current
                // format.
                if (Params.m_strPixFmt.Length > 0)
                {
                    int nVal = Convert.ToInt32(Enum.Parse(typeof (PixelFormat), Params.m_strPixFmt));

                    settings.pixelFormat = (PixelFormat) nVal;
                }

                // A valid region is clipped to the sensor. For example, X = 100 and Width = 2000
                // on a maxWidth of 2048 becomes Width = 1948, and the clipped value is also
                // written back into Params. An invalid region selects the full sensor. Step sizes
                // are not applied here.
                if (Params.m_pcROI.X >= 0 && Params.m_pcROI.Y >= 0 &&
                    Params.m_pcROI.Width >= 1 && Params.m_pcROI.Height >= 1)
                {
                    if (Params.m_pcROI.X + Params.m_pcROI.Width > fmt7Info.maxWidth)
                    {
                        Params.m_pcROI.Width = (int) fmt7Info.maxWidth - Params.m_pcROI.X;
                    }
                    if (Params.m_pcROI.Y + Params.m_pcROI.Height > fmt7Info.maxHeight)
                    {
                        Params.m_pcROI.Height = (int) fmt7Info.maxHeight - Params.m_pcROI.Y;
                    }

                    settings.offsetX = (uint) Params.m_pcROI.X;
                    settings.offsetY = (uint) Params.m_pcROI.Y;
                    settings.width = (uint) Params.m_pcROI.Width;
                    settings.height = (uint) Params.m_pcROI.Height;
                }
                else
                {
                    settings.offsetX = 0;
                    settings.offsetY = 0;
                    settings.width = fmt7Info.maxWidth;
                    settings.height = fmt7Info.maxHeight;
                }

                if (Params.m_strWhiteBalanceAuto.Length > 0)
                {
                    PropertyType propType = PropertyType.WHITE_BALANCE;
                    CameraProperty camProp = cam.GetProperty(propType);
                    if (camProp != null && camProp.present)
                    {
                        camProp.autoManualMode = false;

                        // "OnePush" requests a one-shot balance and "On" enables the balance.
                        // "Off" writes manual gains scaled by 103 and capped at 1023: for example,
                        // 2.0 becomes 206, and 12.0 becomes 1236, which is capped to 1023. Any
                        // other string changes nothing.
                        switch (Params.m_strWhiteBalanceAuto)
                        {
                            case "OnePush":
                                camProp.onePush = true;
                                camProp.onOff = false;
                                cam.SetProperty(camProp);
                                break;
                            case "On":
                                camProp.onOff = true;
                                cam.SetProperty(camProp);
                                break;
                            case "Off":
                                camProp.onOff = false;

                                camProp.valueA = (uint)(Params.m_afWhiteBalance[0] * 103);
                                if (camProp.valueA >= 1024)
                                    camProp.valueA = 1023;
                                camProp.valueB = (uint)(Params.m_afWhiteBalance[1] * 103);
                                if (camProp.valueB >= 1024)
                                    camProp.valueB = 1023;

                                if (camProp.present)
                                {
                                    cam.SetProperty(camProp);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // An empty mode string puts white balance into auto mode with onOff false.
                    PropertyType propType = PropertyType.WHITE_BALANCE;
                    CameraProperty camProp = cam.GetProperty(propType);
                    if (camProp != null)
                    {
                        camProp.autoManualMode = true;
                        camProp.onOff = false;
                        if (camProp.present)
                        {
                            cam.SetProperty(camProp);
                        }
                    }
                }


                // Gamma is written only when it is positive. Only the first entry is used.
                if (Params.m_afGamma[0] > 0)
                {
                    PropertyType propType = PropertyType.GAMMA;
                    CameraProperty camProp = cam.GetProperty(propType);
                    if (camProp != null)
                    {
                        camProp.autoManualMode = false;
                        camProp.onOff = true;
                        camProp.absValue = Params.m_afGamma[0];
                        if (camProp.present)
                        {
                            cam.SetProperty(camProp);
                        }
                    }
                }

                if (Params.m_bTrigger)
                {
                    TriggerMode triggerMode = cam.GetTriggerMode();

                    bool isHWTrigger = false;

                    if (triggerMode != null)
                    {
                        triggerMode.onOff = true;

                        // Source names match case-insensitively. An unknown name still turns
                        // trigger mode on, but keeps the camera's current source.
                        if (string.Compare(Params.m_strTriggerSource, "Software", true) == 0)
                        {
                            triggerMode.source = 7;
                        }
                        else if (string.Compare(Params.m_strTriggerSource, "Line0", true) == 0)
                        {
                            triggerMode.source = 0;
                            isHWTrigger = true;
                        }
                        else if (string.Compare(Params.m_strTriggerSource, "Line1", true) == 0)
                        {
                            triggerMode.source = 1;
                            isHWTrigger = true;
                        }

                        cam.SetTriggerMode(triggerMode);
                    }

                    // A delay is written only for a hardware line and only when it is positive.
                    // The int microsecond value becomes the float argument.
                    if (isHWTrigger && Params.m_nTriggerDelayUs > 0)
                    {
                        setCameraTriggerDelay(Params.m_nTriggerDelayUs);
                    }
                }
                else
                {
                    TriggerMode triggerMode = cam.GetTriggerMode();

                    if (triggerMode != null)
                    {
                        triggerMode.onOff = false;

                        cam.SetTriggerMode(triggerMode);
                    }
                }


                PropertyType gainPropType = PropertyType.GAIN;
                CameraProperty gainProp = cam.GetProperty(gainPropType);
                if (gainProp != null)
                {
                    // Gain is written as an absolute value without changing the property's auto or
                    // manual flag.
                    gainProp.absValue = Params.m_fGain;
                    if (gainProp.present)
                    {
                        cam.SetProperty(gainProp);
                    }
                }


                PropertyType shutterPropType = PropertyType.SHUTTER;
                CameraProperty shutterProp = cam.GetProperty(shutterPropType);
                if (shutterProp != null)
                {
                    shutterProp.autoManualMode = false;
                    // Microseconds are divided by 1000 for the absolute shutter value, so 12500
                    // becomes 12.5.
                    shutterProp.absValue = (float)Params.m_nExposureUs / 1000;
                    if (shutterProp.present)
                    {
                        cam.SetProperty(shutterProp);
                    }
                }                

                // Uses the packet percentage read at the top. The cached size is updated only
                // after this call succeeds.
                cam.SetFormat7Configuration(settings, percentage);
                m_nWidth = settings.width;
                m_nHeight = settings.height;
            }
            catch (Exception)
            {
                return;
            }
        }

        private bool IsPixelFormatMatch(uint pixelFormatBitField, PixelFormat checkFormat)
        {
            // A format counts as supported when its enum value shares any bit with the camera's
            // Format7 bit field.
            return (pixelFormatBitField & (int)checkFormat) != 0;
        }

        /// <summary>
        /// Checks MONO8, RAW8, 422YUV8 and RGB8 in that order. These are exactly the formats
        /// fetchImageExt converts. The list is empty if none of their bits are set.
        /// </summary>
        public List<string> getCanUsedPixelFormat()
        {
            List<string> ret = new List<string>();

            bool supported = false;
            Format7Info fmt7Info = cam.GetFormat7Info(FlyCapture2Managed.Mode.MODE_0, ref supported);

            uint formatBit = fmt7Info.pixelFormatBitField;
            if (IsPixelFormatMatch(formatBit, PixelFormat.PIXEL_FORMAT_MONO8))
            {
                ret.Add(PixelFormat.PIXEL_FORMAT_MONO8.ToString());
            }
            if (IsPixelFormatMatch(formatBit, PixelFormat.PIXEL_FORMAT_RAW8))
            {
                ret.Add(PixelFormat.PIXEL_FORMAT_RAW8.ToString());
            }
            if (IsPixelFormatMatch(formatBit, PixelFormat.PIXEL_FORMAT_422YUV8))
            {
                ret.Add(PixelFormat.PIXEL_FORMAT_422YUV8.ToString());
            }
            if (IsPixelFormatMatch(formatBit, PixelFormat.PIXEL_FORMAT_RGB8))
            {
                ret.Add(PixelFormat.PIXEL_FORMAT_RGB8.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Writes the raw white-balance values valueA and valueB without changing the auto or
        /// on/off flags. A negative argument leaves that value unchanged, and values above 1023 are
        /// capped at 1023.
        /// </summary>
        public void SetAutoBalance(int wbrValue, int wbgValue)
        {
            //自动白平衡
            PropertyType propType = PropertyType.WHITE_BALANCE;
            CameraProperty camProp = cam.GetProperty(propType);
            if (camProp != null)
            {
                if (wbrValue >= 0)
                {
                    camProp.valueA = (uint)wbrValue;
                    if (camProp.valueA >= 1024)
                        camProp.valueA = 1023;
                }

                if (wbgValue >= 0)
                {
                    camProp.valueB = (uint)wbgValue;
                    if (camProp.valueB >= 1024)
                        camProp.valueB = 1023;
                }

                if (camProp.present)
                {
                    cam.SetProperty(camProp);
                }
            }
        }

        /// <summary>
        /// Does the same as the gamma block in storeParam, but without the positive-value check, so
        /// zero or negative values are also written.
        /// </summary>
        public void SetGamma(float gammaVal)
        {
            PropertyType propType = PropertyType.GAMMA;
            CameraProperty camProp = cam.GetProperty(propType);
            if (camProp != null)
            {
                camProp.autoManualMode = false;
                camProp.onOff = true;
                camProp.absValue = gammaVal;
                if (camProp.present)
                {
                    cam.SetProperty(camProp);
                }
            }
        }
    }
}
