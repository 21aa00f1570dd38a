/*
 * Wraps one Spinnaker (GenICam) camera, picked by its unique ID string, behind the CameraCaller
 * contract. initExt finds and opens the device and records its largest frame size. startEx pushes
 * the shared Params settings to the device through storeParam and then begins acquisition.
 * fetchImageExt pulls the next frame and converts it into a reusable Bitmap. Settings move both
 * ways between Params and the device node map: loadParam reads nodes into Params, and storeParam
 * writes Params back, clamping each value to the node's range and saving the clamped value into
 * Params as well. The cam field and the bStarted flag are the state that every other method
 * checks.
 */
using Definer;
using Rectifty;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SpinnakerCaller
{
    /// <summary>
    /// Device-specific half of a camera: the overridden ...Ext hooks do the Spinnaker work, and the
    /// public helpers expose node-map settings to the configuration dialog.
    /// </summary>
    class SpinnakerCam : CameraCaller
    {
        /// <summary>
        /// Stays null until initExt finds a device whose unique ID matches m_strID. uninitExt
        /// deinitializes the camera but keeps this reference, so a later initExt skips the device
        /// search and only calls Init again.
        /// </summary>
        SpinnakerNET.IManagedCamera cam = null;
        /// <summary>
        /// True between a successful BeginAcquisition and the matching EndAcquisition, so repeated
        /// start or stop calls do not begin or end acquisition twice.
        /// </summary>
        bool bStarted = false;

        /// <summary>
        /// Raw block copy from the native frame buffer into locked Bitmap memory; the byte count is
        /// a uint.
        /// </summary>
        [DllImport("ntdll.dll", CallingConvention = CallingConvention.Cdecl)]
        protected static extern IntPtr memcpy(IntPtr dest, IntPtr src, uint _Size);

        /// <summary>
        /// The value set here lasts only until showConfigWindow runs, which overwrites m_bRectify
        /// from the Rectify state at its end.
        /// </summary>
        public void setRectifyFlag(bool bVal)
        {
            m_bRectify = bVal;
        }
        /// <summary>
        /// Only stores the ID; the device is not touched until initExt.
        /// </summary>
        public SpinnakerCam(string strID):base()
        {
            m_strID = strID;
        }
        /// <summary>
        /// Finds the camera by ID on the first call, initializes it, reads the maximum Width and
        /// Height into m_nWidth and m_nHeight, and switches automatic exposure off. Returns false
        /// with LastError set on failure.
        /// </summary>
        protected override bool initExt()
        {
            if (cam == null)
            {
                // Enumerates every camera the Spinnaker system reports and keeps the first whose
                // GetUniqueID equals m_strID exactly.
                SpinnakerNET.ManagedSystem spinnaker = new SpinnakerNET.ManagedSystem();
                SpinnakerNET.ManagedCameraList cameralist = spinnaker.GetCameras();
                foreach (SpinnakerNET.IManagedCamera camera in cameralist)
                {
                    if (camera.GetUniqueID() == m_strID)
                    {
                        cam = camera;
                        break;
                    }
                }
                // The list is cleared once the match is held in cam, and also when no camera
                // matched.
                cameralist.Clear();
                // No matching device: the message points the user at the device's presence and at
                // the network segment.
                if (cam == null)
                {
                    LastError = "相机初始化失败,检查相机是否存在或IP是否和网卡处于同一网段.";
                    return false;
                }
            }

            // An already initialized camera returns at once, without reading the frame size or
            // exposure mode again.
            if (cam.IsInitialized())
            {
                return true;
            }
            try
            {
                // If Init runs but the camera still reports itself uninitialized, the device is
                // disposed and cam is reset to null, so the next call searches for the device
                // again. When Init throws, cam is kept.
                cam.Init();
                if (!cam.IsInitialized())
                {
                    LastError = "打开相机失败.";
                    cam.Dispose();
                    cam = null;
                    return false;
                }
            }
            catch(System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }

            //获取相机分辨率和显示格式。
            // Retrieve GenICam nodemap
            INodeMap nodeMap_dev = cam.GetNodeMap();

            // Takes the node's Max rather than its current value, so m_nWidth is the largest width
            // the node allows now. An unreadable node leaves the earlier value unchanged.
            IInteger tW = nodeMap_dev.GetNode<IInteger>("Width");
            if (tW != null && tW.IsReadable)
            {
                m_nWidth = (uint)tW.Max;
            }
            IInteger tH = nodeMap_dev.GetNode<IInteger>("Height");
            if (tH != null && tH.IsReadable)
            {
                m_nHeight = (uint)tH.Max;
            }
             
            
            // Automatic exposure is turned off as soon as the device opens so the device does not
            // change exposure on its own. storeParam also turns it off before it writes
            // ExposureTime.
            IEnum cAutoExposure = nodeMap_dev.GetNode<IEnum>("ExposureAuto");
            if (cAutoExposure != null && cAutoExposure.IsWritable)
            {
                var entryVal = cAutoExposure.GetEntryByName("Off");
                if (entryVal != null && entryVal.IsReadable)
                {
                    // The entry's integer value is cast to EnumValue to select the Off entry.
                    cAutoExposure.Value = (EnumValue)entryVal.Value;
                }
            }
            return true;
        }
         
        /// <summary>
        /// Stops acquisition and then deinitializes the device. Exceptions only go to LastError,
        /// and cam is not cleared.
        /// </summary>
        protected override void uninitExt()
        {
            if (cam == null)
            {
                return;
            } 
            try
            {
                // stop() runs before DeInit, so acquisition is ended before the device is
                // deinitialized.
                stop();
                if (cam.IsInitialized())
                {
                    cam.DeInit();
                }
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
            }
        }

        /// <summary>
        /// Refuses to start unless the camera exists and is initialized. When it is not yet
        /// started, it pushes the settings and then begins acquisition.
        /// </summary>
        protected override bool startEx()
        {
            if (cam == null)
            {
                LastError = "相机未初始化";
                return false;
            }
            if(!cam.IsInitialized())
            {
                LastError = "相机未打开";
                return false;
            }
            try
            {
                if (!bStarted)
                {
                    // Settings are written before BeginAcquisition. storeParam skips any node that
                    // is not writable, and nodes such as PixelFormat, Width and Height are
                    // commonly locked while acquiring. Because of the bStarted guard, a second
                    // start call on a running camera does not push settings again.
                    updateCameraSetting();
                    cam.BeginAcquisition();
                    bStarted = true;
                }
            }
            catch (System.Exception ex)
            {
                // The exception text is dropped and LastError gets a fixed message instead.
                LastError = "运行相机失败";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true in every path, including when EndAcquisition throws; the failure then shows
        /// only in LastError.
        /// </summary>
        protected override bool stopEx()
        {
            if (cam == null)
            {
                return true;
            }
            if(!cam.IsInitialized())
            {
                return true;
            }
            try
            {
                if (bStarted)
                {
                    cam.EndAcquisition();
                    bStarted = false;
                }
            }
            catch(System.Exception ex)
            {
                LastError = ex.Message;
            }
            return true;
        }

         
        /// <summary>
        /// Forcing a GigE IP is not offered by this class; the call always fails with LastError
        /// set.
        /// </summary>
        public override bool GigeForceIP(string strAddress, string strSubNet, string strDefaultGateWay)
        {
            LastError = "Not supported.";
            return false;
        }
        /// <summary>
        /// The out strings are set to empty because an out parameter must be assigned before
        /// returning false.
        /// </summary>
        public override bool GigeNetInfo(out string strAddress, out string strSubNet, out string strDefaultGateWay)
        {
            LastError = "Not supported.";
            strAddress = "";
            strSubNet = "";
            strDefaultGateWay = "";
            return false;
        }
        /// <summary>
        /// Has event-handler form; it tears the camera down through uninit.
        /// </summary>
        void OnConnectLoss(object sender, EventArgs e)
        {
            uninit();
        }
        
        /// <summary>
        /// Looks up the TriggerSoftware command node each time and executes it only when the node
        /// is writable. Otherwise it prints to the console and returns false. A null cam returns
        /// false.
        /// </summary>
        bool ExecuteSoftTrigger()
        {
            if(cam == null)
            {
                return false;
            }
            SpinnakerNET.GenApi.ICommand iTriggerSoftware = cam.GetNodeMap().GetNode<SpinnakerNET.GenApi.ICommand>("TriggerSoftware");
            bool bResOk = false;
            if (iTriggerSoftware != null && iTriggerSoftware.IsWritable)
            {
                iTriggerSoftware.Execute();
                bResOk = true; // success
            }
            else
            {
                Console.WriteLine("Unable to execute trigger."); // failure
            }
            return bResOk;
        }
      
        /// <summary>
        /// Turns a failed software trigger into LastError. Exceptions thrown by the node lookup or
        /// Execute also end up in LastError with a false result.
        /// </summary>
        public override bool trigger()
        {
            if(cam == null)
            {
                return false;
            }
            try
            {
                if(!ExecuteSoftTrigger())
                {
                    LastError = "触发失败";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Waits for the next frame, rejects incomplete ones, and converts the pixels into pcBmp.
        /// pcBmp is reused when its pixel format and size already fit; otherwise it is disposed and
        /// replaced, and the caller receives the new Bitmap through the ref.
        /// </summary>
        protected override unsafe bool fetchImageExt(ref Bitmap pcBmp , ref uint nFrameIndex, uint nFetchTimeOutMS)
        {
            // m_nWidth and m_nHeight are filled by initExt; zero means the Width or Height node
            // was never read.
            if (m_nWidth <= 0 || m_nHeight <= 0)
            {
                LastError = "相机分辨率不能为0";
                return false;
            }
            
            try
            { 
                uint nTimeout = uint.MaxValue;
                if (nFetchTimeOutMS >= 0)
                {
                    nTimeout = nFetchTimeOutMS;
                }
                // The using block disposes the frame object when the block ends, including on the
                // early returns inside it.
                using (SpinnakerNET.IManagedImage rawImage = cam.GetNextImage(nTimeout))
                {
                    // Incomplete frames fail with the image status in LastError and leave pcBmp
                    // unchanged.
                    if (rawImage.IsIncomplete)
                    {
                        LastError = string.Format("获取图像失败. 状态:{0}", rawImage.ImageStatus);
                        return false;
                    }

                    // Mono8 frames become 8-bit indexed bitmaps; every other format becomes 24-bit
                    // RGB.
                    if(rawImage.PixelFormat == PixelFormatEnums.Mono8)
                    {
                        if (pcBmp != null)
                        {
                            if (pcBmp.PixelFormat != PixelFormat.Format8bppIndexed || pcBmp.Width != rawImage.Width || pcBmp.Height != rawImage.Height)
                            {
                                pcBmp.Dispose();
                                pcBmp = null;
                            }
                        }
                        if (pcBmp == null)
                        {
                            pcBmp = new Bitmap((int)rawImage.Width, (int)rawImage.Height, PixelFormat.Format8bppIndexed);
                             ColorPalette pal = pcBmp.Palette;
                            // A grayscale palette: index i maps to color (i,i,i), so pixel value 0
                            // shows black and 255 shows white across the 256 entries of an 8-bit
                            // palette.
                            for (int i = 0; i < pal.Entries.Length; i++)
                            {
                                pal.Entries[i] = Color.FromArgb(i, i, i); 
                            }
                            // Bitmap.Palette returns a copy, so the edited palette has to be
                            // assigned back or the bitmap keeps its default colors.
                            pcBmp.Palette = pal; 
                        }
                        BitmapData bmpData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadWrite, pcBmp.PixelFormat);
                        
                        byte* pData = (byte*)rawImage.NativeData;
                        // The copy length is the bitmap's row stride times its height. For
                        // example, a 1280x1024 Mono8 frame has a stride of 1280 and copies
                        // 1,310,720 bytes in one block.
                        memcpy(bmpData.Scan0, new IntPtr(pData), (uint)(bmpData.Stride * bmpData.Height));

                        pcBmp.UnlockBits(bmpData);
                    }
                    else
                    {
                        // Format24bppRgb stores each pixel as three bytes in blue, green, red
                        // order, so any source in another layout must be converted.
                        if (pcBmp != null)
                        {
                            if (pcBmp.PixelFormat != PixelFormat.Format24bppRgb || pcBmp.Width != rawImage.Width || pcBmp.Height != rawImage.Height)
                            {
                                pcBmp.Dispose();
                                pcBmp = null;
                            }
                        }
                        if (pcBmp == null)
                        {
                            pcBmp = new Bitmap((int)rawImage.Width, (int)rawImage.Height, PixelFormat.Format24bppRgb);
                        }
                        BitmapData bmpData = pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadWrite, pcBmp.PixelFormat);
                        var format = rawImage.PixelFormat;
                        switch (format)
                        {
                            // BGR8 already has the bitmap's byte order, so one block copy is
                            // enough; a 1280-wide frame has a 3840-byte stride.
                            case PixelFormatEnums.BGR8:
                                {
                                    byte* pData = (byte*)rawImage.NativeData;
                                    memcpy(bmpData.Scan0, new IntPtr(pData), (uint)(bmpData.Stride * bmpData.Height)); 
                                }
                                break;
                            // RGB8 has the reverse byte order of the bitmap. After the same block
                            // copy, this case alone passes the bitmap buffer with its width and
                            // height to Exg_RB.
                            case PixelFormatEnums.RGB8:
                                {
                                    byte* pData = (byte*)rawImage.NativeData;
                                    memcpy(bmpData.Scan0, new IntPtr(pData), (uint)(bmpData.Stride * bmpData.Height));
                                    PictureFormatTransformCaller.PictureFormatTransform.Instance.Exg_RB(bmpData.Scan0, bmpData.Width, bmpData.Height);
                                }
                                break;
                            // Bayer RGGB data is converted by BayerToColor24 with separate source
                            // and destination strides. This path also applies the three Params
                            // gamma and white balance values; the copy paths do not.
                            case PixelFormatEnums.BayerRG8:
                                {
                                    byte* pData = (byte*)rawImage.NativeData;
                                    PictureFormatTransformCaller.PictureFormatTransform.Instance.BayerToColor24(PictureFormatTransformCaller.PictureFormatTransform.BayerType.RGGB, false, new IntPtr(pData), (int)rawImage.Stride, bmpData.Scan0, bmpData.Stride, bmpData.Width, bmpData.Height, Params.m_afGamma[0], Params.m_afGamma[1], Params.m_afGamma[2], Params.m_afWhiteBalance[0], Params.m_afWhiteBalance[1], Params.m_afWhiteBalance[2]);
                                }
                                break;
                            // Packed YUV422 in YUYV order is converted by width and height only;
                            // no strides are passed.
                            case PixelFormatEnums.YUV422_8:
                                {
                                    byte* pData = (byte*)rawImage.NativeData;
                                    PictureFormatTransformCaller.PictureFormatTransform.Instance.YUV422Packed_To_DIB(PictureFormatTransformCaller.PictureFormatTransform.YUV422_Type.YUYV, new IntPtr(pData), bmpData.Scan0, bmpData.Width, bmpData.Height);
                                }
                                break;
                            // Unsupported formats unlock the bitmap before returning false, so it
                            // is not left locked. pcBmp stays allocated at the frame's size.
                            default:
                                {
                                    LastError = "不支持的像素格式.";
                                    pcBmp.UnlockBits(bmpData);
                                }
                                return false;
                        }
                        // Each supported conversion leaves the bitmap locked until this point.
                        pcBmp.UnlockBits(bmpData);

                    }
                    // Flipping runs after conversion on both the Mono8 and color paths. FlipBmp
                    // takes the bitmap by ref, so it may replace it.
                    if (Params.m_bFlipH || Params.m_bFlipV)
                    {
                        PictureFormatTransformCaller.PictureFormatTransform.Instance.FlipBmp(ref pcBmp, Params.m_bFlipH, Params.m_bFlipV);
                    } 
                }
            }
            catch (System.Exception ex)
            {
                // Any exception in the fetch, such as one from GetNextImage, becomes LastError and
                // a false result.
                LastError = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Persists the text form of Params under this camera's ID.
        /// </summary>
        public override void saveSetting()
        {
            StaticDefine.setCameraSetting(m_strID, Params.toString());
        }

        /// <summary>
        /// Opens the configuration dialog on a running camera. When the camera is not running, it
        /// is initialized and started first, and stopped again afterwards. Params is snapshotted
        /// before the dialog and restored if the dialog is not accepted.
        /// </summary>
        public override void showConfigWindow()
        {
            // Records whether the camera was running so that only a start made here is undone at
            // the end.
            bool bStartedB = Started;
            if (!bStartedB)
            {
                // Success is judged by this class's own cam state after init(), and LastError is
                // shown to the user on failure.
                init();
                if (cam == null || !cam.IsInitialized())
                {
                    MessageBox.Show(LastError);
                    return;
                }
                // The dialog needs a running camera; if Started is still false, LastError is shown
                // and the dialog is not opened.
                start(null, 1000);
                if (!Started)
                {
                    MessageBox.Show(LastError);
                    return;
                }
            }

            // Snapshot of 13 values (three gamma values, three white balance values, trigger flag,
            // exposure, gain, trigger delay, pixel format, trigger source and white balance mode)
            // used to roll back a cancelled dialog.
            CameraParams cptmp = new CameraParams();

            cptmp.m_afGamma[0] = Params.m_afGamma[0];
            cptmp.m_afGamma[1] = Params.m_afGamma[1];
            cptmp.m_afGamma[2] = Params.m_afGamma[2];
            cptmp.m_afWhiteBalance[0] = Params.m_afWhiteBalance[0];
            cptmp.m_afWhiteBalance[1] = Params.m_afWhiteBalance[1];
            cptmp.m_afWhiteBalance[2] = Params.m_afWhiteBalance[2];
            cptmp.m_bTrigger = Params.m_bTrigger;
            cptmp.m_nExposureUs = Params.m_nExposureUs;
            cptmp.m_fGain = Params.m_fGain;
            cptmp.m_nTriggerDelayUs = Params.m_nTriggerDelayUs;
            cptmp.m_strPixFmt = Params.m_strPixFmt;
            cptmp.m_strTriggerSource = Params.m_strTriggerSource;
            cptmp.m_strWhiteBalanceAuto = Params.m_strWhiteBalanceAuto;

            // On OK, Params is saved as it stands after the dialog closes.
            frmConfig frm = new frmConfig(this);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                StaticDefine.setCameraSetting(m_strID, Params.toString());
            }
            else
            {
                // On any other result, the snapshot is copied back and storeParam pushes the
                // restored values to the device, undoing changes already applied there.
                Params.m_afGamma[0] = cptmp.m_afGamma[0];
                Params.m_afGamma[1] = cptmp.m_afGamma[1];
                Params.m_afGamma[2] = cptmp.m_afGamma[2];
                Params.m_afWhiteBalance[0] = cptmp.m_afWhiteBalance[0];
                Params.m_afWhiteBalance[1] = cptmp.m_afWhiteBalance[1];
                Params.m_afWhiteBalance[2] = cptmp.m_afWhiteBalance[2];
                Params.m_bTrigger = cptmp.m_bTrigger;
                Params.m_nExposureUs = cptmp.m_nExposureUs;
                Params.m_fGain = cptmp.m_fGain;
                Params.m_nTriggerDelayUs = cptmp.m_nTriggerDelayUs;
                Params.m_strPixFmt = cptmp.m_strPixFmt;
                Params.m_strTriggerSource = cptmp.m_strTriggerSource;
                Params.m_strWhiteBalanceAuto = cptmp.m_strWhiteBalanceAuto;
                storeParam();
            }

            // Only a camera started by this method is stopped.
            if (!bStartedB)
            {
                stop();
            }
            // m_bRectify follows whether the Rectify instance for this camera's numeric ID has a
            // rectify string, replacing any value set through setRectifyFlag.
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
        /// The offered formats are the five names getCanUsedPixelFormat checks, filtered by what
        /// the device lists.
        /// </summary>
        public override string[] getFormatSupported()
        {
            return getCanUsedPixelFormat().ToArray();
        }
        public override string[] getTriggerSourceSupported()
        {
            // A fixed list that is not read from the device's TriggerSource node.
            string[] triggerSupported = { "Software", "Line0", "Line1"};
            return triggerSupported;
        }
        public override string[] getWhiteBalanceModeSupported()
        {
            string[] wbSupported = { "Off", "On", "OnePush" };
            return wbSupported; 
        }

        /// <summary>
        /// Applying settings and writing Params to the node map are the same step here.
        /// </summary>
        public override void updateCameraSetting()
        {
            storeParam();
        }

        /// <summary>
        /// The GPIO calls report success without touching the device; the ref values are left as
        /// passed.
        /// </summary>
        public override bool setGPIOOutput(int nPos, bool bTrue)
        {
            return true;
        }
        public override bool getGPIOInput(int nPos,ref bool bTrue)
        {
            return true;
        }
        public override bool getGPIOOutput(int nPos,ref bool bTrue)
        {
            return true;
        }

        /// <summary>
        /// Copies current device node values into Params. Any node that is missing or unreadable
        /// leaves its Params field unchanged, and gamma is read only while the pixel format is
        /// Mono8.
        /// </summary>
        public void loadParam()
        {
            if (cam == null)
            {
                return;
            }

            // Retrieve GenICam nodemap
            INodeMap nodeMap_dev = cam.GetNodeMap();
            if (nodeMap_dev == null)
            {
                return;
            }
            IEnum cPixelFormat = nodeMap_dev.GetNode<IEnum>("PixelFormat");
            if (cPixelFormat != null)
            {
                Params.m_strPixFmt = cPixelFormat.Value.String;

                if (cPixelFormat.Value.String.CompareTo("Mono8") == 0)
                {
                    IFloat iGamma = nodeMap_dev.GetNode<IFloat>("Gamma");
                    if (iGamma != null && iGamma.IsReadable)
                    {
                        Params.m_afGamma[0] = (float)iGamma.Value;
                    }
                }
            }
            IFloat iExp = nodeMap_dev.GetNode<IFloat>("ExposureTime");
            if (iExp != null && iExp.IsReadable)
            {
                // The float exposure is truncated to whole microseconds; for example, 9999.7
                // becomes 9999.
                Params.m_nExposureUs = ((int)iExp.Value); 
            }
            IFloat iGain = nodeMap_dev.GetNode<IFloat>("Gain");
            if (iGain != null && iGain.IsReadable)
            {
                Params.m_fGain = ((float)iGain.Value); 
            }
            IEnum balRatioSelector = nodeMap_dev.GetNode<IEnum>("BalanceRatioSelector");
            if (balRatioSelector!= null && balRatioSelector.IsReadable)
            {
                // At most the first three selector entries are read, and entry i fills
                // m_afWhiteBalance[i]. Each entry is selected before BalanceRatio is read, so the
                // selector is left on the last entry visited.
                for (int i = 0; i < balRatioSelector.Entries.Length; i++)
                {
                    if (i >= 3)
                    {
                        break;
                    }
                    balRatioSelector.Value = (EnumValue)balRatioSelector.Entries[i].Value;
                    IFloat iBal = nodeMap_dev.GetNode<IFloat>("BalanceRatio");
                    if (iBal != null && iBal.IsReadable)
                    {
                        Params.m_afWhiteBalance[i] = (float)iBal.Value ;
                    }
                }
            }
            IEnum balWhiteAuto = nodeMap_dev.GetNode<IEnum>("BalanceWhiteAuto");
            if (balWhiteAuto != null && balWhiteAuto.IsReadable)
            {
                Params.m_strWhiteBalanceAuto = (balWhiteAuto.Value).String;
            }
            IEnum iTriggerMode = nodeMap_dev.GetNode<IEnum>("TriggerMode");
            if (iTriggerMode != null && iTriggerMode.IsReadable)
            {
                // Only the entry named On counts as trigger mode; any other mode name clears
                // m_bTrigger.
                if (iTriggerMode.Value.String.CompareTo("On") == 0)
                {
                    Params.m_bTrigger = true;
                }
                else
                {
                    Params.m_bTrigger = false;
                }
            }
            IEnum iTriggerSource = nodeMap_dev.GetNode<IEnum>("TriggerSource");
            if (iTriggerSource != null && iTriggerSource.IsReadable)
            {
                Params.m_strTriggerSource = iTriggerSource.Value.String;
            }
            IFloat iTriggerDelay = nodeMap_dev.GetNode<IFloat>("TriggerDelay");
            if (iTriggerDelay != null && iTriggerDelay.IsReadable)
            {
                Params.m_nTriggerDelayUs = ((int)iTriggerDelay.Value); 
            }
            // The region in Params is rebuilt from the current offsets and the current Width and
            // Height, not from their maxima.
            IInteger iOffsetX = nodeMap_dev.GetNode<IInteger>("OffsetX");
            if (iOffsetX != null && iOffsetX.IsReadable)
            {
                Params.m_pcROI.X = ((int)iOffsetX.Value);
            }
            IInteger iOffsetY = nodeMap_dev.GetNode<IInteger>("OffsetY");
            if (iOffsetY != null && iOffsetY.IsReadable)
            {
                Params.m_pcROI.Y = ((int)iOffsetY.Value); 
            }
            IInteger iOffsetW = nodeMap_dev.GetNode<IInteger>("Width");
            if (iOffsetW != null && iOffsetW.IsReadable)
            { 
                Params.m_pcROI.Width = ((int)(iOffsetW.Value));
            }
            IInteger iOffsetH = nodeMap_dev.GetNode<IInteger>("Height");
            if (iOffsetH != null && iOffsetH.IsReadable)
            { 
                Params.m_pcROI.Height = ((int)(iOffsetH.Value));
            }
        }

        /// <summary>
        /// Fixed step sizes of 4 for width and 2 for height; the device is not queried.
        /// </summary>
        public void getWHStep(ref int w,ref int h)
        {
            w = 4;
            h = 2;
        }
        /// <summary>
        /// Writes Params to the device node map. Each setting has its own try block, so one failing
        /// node does not stop the rest. Order matters: pixel format comes first because gamma
        /// depends on it, auto exposure and auto gain are turned off before their manual values are
        /// written, and offsets and sizes are written in an order that keeps each value inside its
        /// node's current range.
        /// </summary>
        public void storeParam()
        {
            if (cam == null)
            {
                return;
            }
            // Retrieve GenICam nodemap
            INodeMap nodeMap_dev = cam.GetNodeMap();
            if (nodeMap_dev == null)
            {
                return;
            }
            try
            {
                IEnum cPixelFormat = nodeMap_dev.GetNode<IEnum>("PixelFormat");
                if (cPixelFormat != null && cPixelFormat.IsWritable)
                {
                    // The format name string is cast to EnumValue to select the entry by name.
                    cPixelFormat.Value = (EnumValue)(Params.m_strPixFmt);
                }
            }
            catch (System.Exception ex)
            {
            }
            try
            { 
                // The format is read back after the write, so gamma is set only when the device
                // actually ended up in Mono8.
                IEnum cPixelFormat = nodeMap_dev.GetNode<IEnum>("PixelFormat");
                if (cPixelFormat != null && cPixelFormat.IsReadable)
                {
                    if (cPixelFormat.Value.String.CompareTo("Mono8") == 0)
                    {
                        IFloat iGamma = nodeMap_dev.GetNode<IFloat>("Gamma");
                        if (iGamma != null && iGamma.IsWritable)
                        {
                            iGamma.Value = (Params.m_afGamma[0]);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
            try
            {
                IEnum cAd = nodeMap_dev.GetNode<IEnum>("ExposureAuto");
                if (cAd != null && cAd.IsWritable)
                {
                    cAd.Value = (EnumValue)("Off");
                } 
            }
            catch (System.Exception ex)
            {
            }
            try
            {                 
                IFloat iExp = nodeMap_dev.GetNode<IFloat>("ExposureTime");
                if (iExp != null && iExp.IsWritable)
                {
                    // Out-of-range values are clamped and the clamped value is kept in Params. For
                    // example, a requested 50000 with a node Max of 30000 stores and writes 30000.
                    if (Params.m_nExposureUs > iExp.Max)
                    {
                        Params.m_nExposureUs = (int)iExp.Max;
                    }
                    if (Params.m_nExposureUs < iExp.Min)
                    {
                        Params.m_nExposureUs = (int)iExp.Min;
                    }
                    iExp.Value = (Params.m_nExposureUs);
                }
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                IEnum cAd = nodeMap_dev.GetNode<IEnum>("GainAuto");
                if (cAd != null && cAd.IsWritable)
                {
                    cAd.Value = (EnumValue)("Off");
                }
            }
            catch (System.Exception ex)
            {
            }

            try
            { 
                IFloat iGain = nodeMap_dev.GetNode<IFloat>("Gain");
                if (iGain != null && iGain.IsWritable)
                {
                    if (Params.m_fGain > iGain.Max)
                    {
                        Params.m_fGain = (float)iGain.Max;
                    }
                    if (Params.m_fGain < iGain.Min)
                    {
                        Params.m_fGain = (float)iGain.Min;
                    }
                    iGain.Value = (Params.m_fGain);
                }
            }
            catch (System.Exception ex)
            {
            }
            try
            { 
                // The mode is written first; the three per-channel ratios are written only when
                // the mode is Off.
                IEnum iWhiteBalanceMode = nodeMap_dev.GetNode<IEnum>("BalanceWhiteAuto");
                if (iWhiteBalanceMode != null && iWhiteBalanceMode.IsWritable)
                {
                    iWhiteBalanceMode.Value = (EnumValue)(Params.m_strWhiteBalanceAuto);

                    if (Params.m_strWhiteBalanceAuto.CompareTo("Off") == 0)
                    {
                        IEnum iWhiteBalanceColor = nodeMap_dev.GetNode<IEnum>("BalanceRatioSelector");
                        if (iWhiteBalanceColor != null && iWhiteBalanceColor.IsWritable)
                        {
                            for (int i = 0; i < iWhiteBalanceColor.Entries.Length; i++)
                            {
                                if(i >= 3)
                                {
                                    break;
                                }
                                iWhiteBalanceColor.Value = (EnumValue)(iWhiteBalanceColor.Entries[i].Value);
                                IFloat iWhiteBalance = nodeMap_dev.GetNode<IFloat>("BalanceRatio");
                                if (iWhiteBalance != null && iWhiteBalance.IsWritable)
                                {
                                    // Each channel is clamped to the BalanceRatio range reported
                                    // for the entry currently selected, and the clamped value is
                                    // written back into Params.
                                    if (Params.m_afWhiteBalance[i] > iWhiteBalance.Max)
                                    {
                                        Params.m_afWhiteBalance[i] = (float)iWhiteBalance.Max;
                                    }
                                    if (Params.m_afWhiteBalance[i] < iWhiteBalance.Min)
                                    {
                                        Params.m_afWhiteBalance[i] = (float)iWhiteBalance.Min;
                                    }
                                    iWhiteBalance.Value = (Params.m_afWhiteBalance[i]);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
            }

            try
            { 
                IEnum iTriggerMode = nodeMap_dev.GetNode<IEnum>("TriggerMode");
                if (iTriggerMode != null && iTriggerMode.IsWritable)
                {
                    // With triggering on, source and delay are set after the mode. With triggering
                    // off, only the mode changes and source and delay keep their old device
                    // values.
                    if (Params.m_bTrigger)
                    {
                        iTriggerMode.Value = (EnumValue)("On");
                        IEnum iTriggerSource = nodeMap_dev.GetNode<IEnum>("TriggerSource");
                        if (iTriggerSource != null && iTriggerSource.IsWritable)
                        {
                            iTriggerSource.Value = (EnumValue)(Params.m_strTriggerSource);
                        }
                        IFloat iTriggerDelay = nodeMap_dev.GetNode<IFloat>("TriggerDelay");
                        if (iTriggerDelay != null && iTriggerDelay.IsWritable)
                        {
                            if (Params.m_nTriggerDelayUs > iTriggerDelay.Max)
                            {
                                Params.m_nTriggerDelayUs = (int)iTriggerDelay.Max;
                            }
                            if (Params.m_nTriggerDelayUs < iTriggerDelay.Min)
                            {
                                Params.m_nTriggerDelayUs = (int)iTriggerDelay.Min;
                            }
                            iTriggerDelay.Value = (Params.m_nTriggerDelayUs);
                        }
                    }
                    else
                    {
                        iTriggerMode.Value = (EnumValue)("Off");
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
             
            try
            {
                // The link throughput limit is raised to its maximum on every store.
                IInteger iNet = nodeMap_dev.GetNode<IInteger>("DeviceLinkThroughputLimit");
                if (iNet != null && iNet.IsWritable)
                {
                    iNet.Value = iNet.Max;
                }
            }
            catch (System.Exception ex)
            {
            }
            try
            {
                IInteger iOffsetX = nodeMap_dev.GetNode<IInteger>("OffsetX");
                IInteger iOffsetY = nodeMap_dev.GetNode<IInteger>("OffsetY");
                IInteger iOffsetW = nodeMap_dev.GetNode<IInteger>("Width");
                IInteger iOffsetH = nodeMap_dev.GetNode<IInteger>("Height");
                // A region needs X and Y of at least 0 and Width and Height of at least 1;
                // anything else resets to the full frame.
                if (Params.m_pcROI.X >= 0 && Params.m_pcROI.Y >= 0 && Params.m_pcROI.Width >= 1 && Params.m_pcROI.Height >= 1)
                {
                    // The allowed Width shrinks as OffsetX grows, so the write order depends on
                    // whether X moves left. Example on a 1280-wide sensor going from OffsetX 640,
                    // Width 640 to X 0, Width 1280: the offset is written first, which raises
                    // Width's Max to 1280, and then 1280 is accepted. Only X is compared.
                    if (Params.m_pcROI.X < iOffsetX.Value)
                    {
                        if (iOffsetX != null && iOffsetX.IsWritable)
                        {
                            iOffsetX.Value = Params.m_pcROI.X;
                        }
                        if (iOffsetY != null && iOffsetY.IsWritable)
                        {
                            iOffsetY.Value = Params.m_pcROI.Y;
                        }
                        // The nodes are fetched again after the offset writes so that the Max
                        // checks below see the ranges that apply now.
                        iOffsetW = nodeMap_dev.GetNode<IInteger>("Width");
                        iOffsetH = nodeMap_dev.GetNode<IInteger>("Height");
                        if (Params.m_pcROI.Width > iOffsetW.Max)
                        {
                            Params.m_pcROI.Width = (int)iOffsetW.Max;
                        }
                        if (Params.m_pcROI.Height > iOffsetH.Max)
                        {
                            Params.m_pcROI.Height = (int)iOffsetH.Max;
                        }
                        if (iOffsetW != null && iOffsetW.IsWritable)
                        {
                            iOffsetW.Value = (Params.m_pcROI.Width);
                        }
                        if (iOffsetH != null && iOffsetH.IsWritable)
                        {
                            iOffsetH.Value = (Params.m_pcROI.Height);
                        }
                    }
                    else
                    {
                        // When X does not move left, the size is shrunk first to make room for the
                        // larger offset. For example, going from X 0, Width 1280 to X 640, Width
                        // 640 writes Width 640 and then OffsetX 640. This branch does not clamp
                        // the size.
                        if (iOffsetW != null && iOffsetW.IsWritable)
                        {
                            iOffsetW.Value = (Params.m_pcROI.Width);
                        }
                        if (iOffsetH != null && iOffsetH.IsWritable)
                        {
                            iOffsetH.Value = (Params.m_pcROI.Height);
                        }
                        if (iOffsetX != null && iOffsetX.IsWritable)
                        {
                            iOffsetX.Value = (Params.m_pcROI.X);
                        }
                        if (iOffsetY != null && iOffsetY.IsWritable)
                        {
                            iOffsetY.Value = (Params.m_pcROI.Y);
                        }
                    }
                }
                else
                {
                    // Reset offset X to zero
                    if (iOffsetX != null && iOffsetX.IsWritable)
                    {
                        // Offsets go to zero before the sizes so that Width and Height can reach
                        // the full sensor through their Max values.
                        iOffsetX.Value = 0;
                    }

                    // Reset offset Y to zero
                    if (iOffsetY != null && iOffsetY.IsWritable)
                    {
                        iOffsetY.Value = 0;
                    }
                    iOffsetW = nodeMap_dev.GetNode<IInteger>("Width");
                    iOffsetH = nodeMap_dev.GetNode<IInteger>("Height");
                    // Set maximum width and height
                    if (iOffsetW != null && iOffsetW.IsWritable)
                    {
                        iOffsetW.Value = (iOffsetW.Max);
                    }
                    if (iOffsetH != null && iOffsetH.IsWritable)
                    {
                        iOffsetH.Value = (iOffsetH.Max);
                    }

                }
            }
            catch (System.Exception ex)
            {
            }

            try
            {
                IBool iFrameRateEnable = nodeMap_dev.GetNode<IBool>("AcquisitionFrameRateEnable");
                if (iFrameRateEnable != null && iFrameRateEnable.IsWritable)
                {
                    iFrameRateEnable.Value = true; // It is necessary to enable the AcquisitionFrameRate before setting the FrameRate values
                }
            }
            catch (System.Exception ex)
            { 
            }
            try
            {
                IFloat iFrameRate = nodeMap_dev.GetNode<IFloat>("AcquisitionFrameRate");
                if (iFrameRate != null && iFrameRate.IsWritable)
                {
                    // The frame rate is set to the node's Max on every store.
                    iFrameRate.Value = iFrameRate.Max;
                }
            }
            catch (System.Exception ex)
            { 
            }
        }

        /// <summary>
        /// Checks five format names in a fixed order (Mono8, Raw8, YUV422_8, RGB8, BGR8) and lists
        /// those the PixelFormat node has an entry for. The list is empty when cam is null or the
        /// node is unreadable.
        /// </summary>
        public List<string> getCanUsedPixelFormat()
        {
            List<string> lst = new List<string>();
            if (cam == null)
            {
                return lst;
            }
            INodeMap nodeMap_dev = cam.GetNodeMap();
            
            IEnum cPixelFormat = nodeMap_dev.GetNode<IEnum>("PixelFormat");
            if(cPixelFormat != null && cPixelFormat.IsReadable)
            { 
                IEnumEntry ccPixelFormat_Mono8 = cPixelFormat.GetEntryByName("Mono8");
                if (ccPixelFormat_Mono8 != null)
                {
                    lst.Add("Mono8");
                }
                IEnumEntry ccPixelFormat_Raw8 = cPixelFormat.GetEntryByName("Raw8");
                if (ccPixelFormat_Raw8 != null)
                {
                    lst.Add("Raw8");
                }
                IEnumEntry ccPixelFormat_YUV422_8 = cPixelFormat.GetEntryByName("YUV422_8");
                if (ccPixelFormat_YUV422_8 != null)
                {
                    lst.Add("YUV422_8");
                }
                IEnumEntry ccPixelFormat_RGB8 = cPixelFormat.GetEntryByName("RGB8");
                if (ccPixelFormat_RGB8 != null)
                {
                    lst.Add("RGB8");
                }
                IEnumEntry ccPixelFormat_BGR8 = cPixelFormat.GetEntryByName("BGR8");
                if (ccPixelFormat_BGR8 != null)
                {
                    lst.Add("BGR8");
                } 
            }
            return lst;
        }

        /// <summary>
        /// Writes the white balance mode from Params rather than from the arguments. Only when that
        /// mode is Off are the two integers written to the first and second selector entries and
        /// copied into Params. Unlike storeParam, no clamping is done, and the third ratio is left
        /// unchanged.
        /// </summary>
        public void SetAutoBalance(int wbrValue, int wbgValue)
        {
            if (cam == null)
            {
                return;
            }
            INodeMap nodeMap_dev = cam.GetNodeMap();
           
            IEnum iWhiteBalanceMode = nodeMap_dev.GetNode<IEnum>("BalanceWhiteAuto");
            if (iWhiteBalanceMode != null && iWhiteBalanceMode.IsWritable)
            {
                iWhiteBalanceMode.Value = (EnumValue)(Params.m_strWhiteBalanceAuto);
                if (Params.m_strWhiteBalanceAuto.CompareTo("Off") == 0)
                {
                    IEnum iWhiteBalanceColor = nodeMap_dev.GetNode<IEnum>("BalanceRatioSelector");
                    if (iWhiteBalanceColor != null && iWhiteBalanceColor.IsWritable && iWhiteBalanceColor.Entries.Length >= 2)
                    {
                        iWhiteBalanceColor.Value = (EnumValue)(iWhiteBalanceColor.Entries[0].Value);
                        IFloat iWhiteBalance = nodeMap_dev.GetNode<IFloat>("BalanceRatio");
                        if (iWhiteBalance != null && iWhiteBalance.IsWritable)
                        {
                            iWhiteBalance.Value = (wbrValue);
                            Params.m_afWhiteBalance[0] = wbrValue;
                        }
                        iWhiteBalanceColor.Value = (EnumValue)(iWhiteBalanceColor.Entries[1].Value);
                        iWhiteBalance = nodeMap_dev.GetNode<IFloat>("BalanceRatio");
                        if (iWhiteBalance != null && iWhiteBalance.IsWritable)
                        {
                            iWhiteBalance.Value = (wbgValue);
                            Params.m_afWhiteBalance[1] = wbgValue;
                        } 
                    }
                }
            }
        }

        /// <summary>
        /// Applies gamma only while the current pixel format's integer value equals the Mono8
        /// entry's value. The value is clamped to the Gamma node range, written to the device, and
        /// kept in m_afGamma[0]; for example, 5.0 with a node Max of 4.0 becomes 4.0.
        /// </summary>
        public void SetGamma(float gammaVal)
        {
            if (cam == null)
            {
                return;
            }
            INodeMap nodeMap_dev = cam.GetNodeMap();

            IEnum cPixelFormat = nodeMap_dev.GetNode<IEnum>("PixelFormat");
            if (cPixelFormat != null && cPixelFormat.IsReadable)
            {
                IEnumEntry ccPixelFormat_Mono8 = cPixelFormat.GetEntryByName("Mono8");
                if (ccPixelFormat_Mono8 != null)
                {
                    if ((long)cPixelFormat.Value == ccPixelFormat_Mono8.Value)
                    {
                        IFloat iGamma = nodeMap_dev.GetNode<IFloat>("Gamma");
                        if (iGamma != null && iGamma.IsWritable)
                        {
                            if (gammaVal > iGamma.Max)
                            {
                                gammaVal = (float)iGamma.Max;
                            }
                            if (gammaVal < iGamma.Min)
                            {
                                gammaVal = (float)iGamma.Min;
                            }
                            iGamma.Value = (gammaVal);
                            Params.m_afGamma[0] = gammaVal;
                        }
                    }
                }
            }
        }
    }
}
