// Stand-in for HikVision's MvCamCtrl.NET SDK: the real SDK and cameras cannot be had, so this simulates two cameras,
// a colour GigE camera (serial HK10000001, 127.0.10.1) and a mono USB3 camera (serial HK20000002).
// Each keeps the features the project sets and synthesises its frames with StubSimulation.SimCamera.
// Only the members the project calls are here; every call returns MV_OK or an error code.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using StubSimulation;

namespace MvCamCtrl.NET
{
    public class MyCamera
    {
        public const int MV_OK = 0;
        public const uint MV_GIGE_DEVICE = 1;
        public const uint MV_USB_DEVICE = 4;
        private const int MV_E_HANDLE = unchecked((int)0x80000000);
        private const int MV_E_SUPPORT = unchecked((int)0x80000001);
        private const int MV_E_CALLORDER = unchecked((int)0x80000003);
        private const int MV_E_PARAMETER = unchecked((int)0x80000004);
        private const int MV_E_ACCESS_DENIED = unchecked((int)0x80000007);

        /// <summary>
        /// Members count up from 1 here. In the SDK, each MvGvspPixelType value is a GigE Vision
        /// pixel format code, not a small sequential number.
        /// </summary>
        public enum MvGvspPixelType
        {
            PixelType_Gvsp_Mono8 = 1, PixelType_Gvsp_Mono10, PixelType_Gvsp_Mono12, PixelType_Gvsp_Mono16,
            PixelType_Gvsp_RGB8_Packed, PixelType_Gvsp_BGR8_Packed, PixelType_Gvsp_YUV422_YUYV_Packed,
            PixelType_Gvsp_BayerBG8, PixelType_Gvsp_BayerBG10, PixelType_Gvsp_BayerBG12, PixelType_Gvsp_BayerBG16,
            PixelType_Gvsp_BayerGB8, PixelType_Gvsp_BayerGB10, PixelType_Gvsp_BayerGB12, PixelType_Gvsp_BayerGB16,
            PixelType_Gvsp_BayerGR8, PixelType_Gvsp_BayerGR10, PixelType_Gvsp_BayerGR12, PixelType_Gvsp_BayerGR16,
            PixelType_Gvsp_BayerRG8, PixelType_Gvsp_BayerRG10, PixelType_Gvsp_BayerRG12, PixelType_Gvsp_BayerRG16
        }

        public enum MV_CAM_EXPOSURE_AUTO_MODE { MV_EXPOSURE_AUTO_MODE_OFF = 0 }
        public enum MV_CAM_ACQUISITION_MODE { MV_ACQ_MODE_CONTINUOUS = 0 }
        public enum MV_CAM_GAIN_MODE { MV_GAIN_MODE_OFF = 0 }
        public enum MV_CAM_BALANCEWHITE_AUTO { MV_BALANCEWHITE_AUTO_OFF = 0, MV_BALANCEWHITE_AUTO_CONTINUOUS = 1, MV_BALANCEWHITE_AUTO_ONCE = 2 }
        public enum MV_CAM_TRIGGER_MODE { MV_TRIGGER_MODE_OFF = 0, MV_TRIGGER_MODE_ON = 1 }
        public enum MV_CAM_TRIGGER_SOURCE
        {
            MV_TRIGGER_SOURCE_LINE0 = 0, MV_TRIGGER_SOURCE_LINE1 = 1, MV_TRIGGER_SOURCE_LINE2 = 2,
            MV_TRIGGER_SOURCE_LINE3 = 3, MV_TRIGGER_SOURCE_SOFTWARE = 7
        }

        public struct MV_CC_DEVICE_INFO_LIST
        {
            public uint nDeviceNum;
            public IntPtr[] pDeviceInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MV_CC_DEVICE_INFO
        {
            public uint nTLayerType;
            public SPECIAL_INFO SpecialInfo;
        }

        // One byte image, read as GigE or USB3 info according to nTLayerType
        [StructLayout(LayoutKind.Sequential)]
        public struct SPECIAL_INFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] stGigEInfo;
            public byte[] stUsb3VInfo { get { return stGigEInfo; } }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MV_GIGE_DEVICE_INFO
        {
            public uint nCurrentIp;
            public uint nCurrentSubNetMask;
            public uint nDefultGateWay;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string chSerialNumber;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MV_USB3_DEVICE_INFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string chSerialNumber;
        }

        public struct MVCC_INTVALUE
        {
            public uint nCurValue;
            public uint nMax;
            public uint nMin;
            public uint nInc;
        }

        public struct MVCC_FLOATVALUE
        {
            public float fCurValue;
            public float fMax;
            public float fMin;
        }

        public struct MVCC_ENUMVALUE
        {
            public uint nCurValue;
            public uint nSupportedNum;
            public uint[] nSupportValue;
        }

        public struct MV_FRAME_OUT_INFO
        {
            public uint nWidth;
            public uint nHeight;
            public MvGvspPixelType enPixelType;
        }

        public delegate void cbOutputdelegate(IntPtr pData, ref MV_FRAME_OUT_INFO pFrameInfo, IntPtr pUser);

        private static readonly Dictionary<MvGvspPixelType, SimPixel> s_pcPixels = new Dictionary<MvGvspPixelType, SimPixel>
        {
            { MvGvspPixelType.PixelType_Gvsp_BayerRG8, SimPixel.BayerRG8 }, { MvGvspPixelType.PixelType_Gvsp_BayerGB8, SimPixel.BayerGB8 },
            { MvGvspPixelType.PixelType_Gvsp_BayerGR8, SimPixel.BayerGR8 }, { MvGvspPixelType.PixelType_Gvsp_BayerBG8, SimPixel.BayerBG8 },
            { MvGvspPixelType.PixelType_Gvsp_Mono8, SimPixel.Mono8 }, { MvGvspPixelType.PixelType_Gvsp_RGB8_Packed, SimPixel.RGB8 },
            { MvGvspPixelType.PixelType_Gvsp_BGR8_Packed, SimPixel.BGR8 }, { MvGvspPixelType.PixelType_Gvsp_YUV422_YUYV_Packed, SimPixel.YUYV }
        };

        // name -> min, max of the float features
        private static readonly Dictionary<string, float[]> s_pcFloatRange = new Dictionary<string, float[]>
        {
            { "ExposureTime", new float[] { 20, 1000000 } }, { "Gain", new float[] { 0, 20 } }, { "Gamma", new float[] { 0.1f, 4 } },
            { "TriggerDelay", new float[] { 0, 1000000 } }, { "AcquisitionFrameRate", new float[] { 1, 50 } }
        };

        private class SimDevice
        {
            public string m_strSerial;
            public uint m_nTLayerType;
            public uint m_nIp = 0x7F000A01, m_nSubNet = 0xFF000000, m_nGateWay = 0x7F000001;
            public SimCamera m_pcCam = new SimCamera();
            public IntPtr m_pInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MV_CC_DEVICE_INFO)));   // stays valid
            public bool m_bOpen;
            public bool m_bFrameRateEnable;
            public Dictionary<string, uint[]> m_pcEnumSupport = new Dictionary<string, uint[]>();
            public Dictionary<string, uint> m_pcEnums = new Dictionary<string, uint>();
            public Dictionary<string, float> m_pcFloats = new Dictionary<string, float>
            {
                { "ExposureTime", 10000 }, { "Gain", 0 }, { "Gamma", 1 }, { "TriggerDelay", 0 }, { "AcquisitionFrameRate", 50 }
            };

            public SimDevice(string strSerial, uint nTLayerType, bool bColor)
            {
                m_strSerial = strSerial;
                m_nTLayerType = nTLayerType;
                List<uint> lstPix = new List<uint>();
                foreach (MvGvspPixelType e in s_pcPixels.Keys)
                {
                    if (bColor || e == MvGvspPixelType.PixelType_Gvsp_Mono8)
                    {
                        lstPix.Add((uint)e);
                    }
                }
                m_pcEnumSupport["PixelFormat"] = lstPix.ToArray();
                m_pcEnumSupport["ExposureAuto"] = m_pcEnumSupport["AcquisitionMode"] = m_pcEnumSupport["GainAuto"] = new uint[] { 0 };
                m_pcEnumSupport["TriggerMode"] = new uint[] { (uint)MV_CAM_TRIGGER_MODE.MV_TRIGGER_MODE_OFF, (uint)MV_CAM_TRIGGER_MODE.MV_TRIGGER_MODE_ON };
                m_pcEnumSupport["TriggerSource"] = new uint[] { (uint)MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_LINE0, (uint)MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_SOFTWARE };
                if (bColor)
                {
                    m_pcEnumSupport["BalanceWhiteAuto"] = m_pcEnumSupport["BalanceRatioSelector"] = new uint[] { 0, 1, 2 };
                }
                foreach (KeyValuePair<string, uint[]> kv in m_pcEnumSupport)
                {
                    m_pcEnums[kv.Key] = kv.Value[0];
                }
                Apply();
            }

            public void Apply()
            {
                m_pcCam.Pixel = s_pcPixels[(MvGvspPixelType)m_pcEnums["PixelFormat"]];
                m_pcCam.TriggerMode = m_pcEnums["TriggerMode"] == (uint)MV_CAM_TRIGGER_MODE.MV_TRIGGER_MODE_ON;
                m_pcCam.ExposureUs = m_pcFloats["ExposureTime"];
                m_pcCam.GainDb = m_pcFloats["Gain"];
                m_pcCam.Gamma = m_pcFloats["Gamma"];
                // With AcquisitionFrameRateEnable off, frames come every fixed 20 ms here, while a
                // camera then runs at the fastest rate it can. With it on, 1000 / rate is
                // truncated to whole milliseconds, so 50 fps gives 20 ms and 3 fps gives 333 ms.
                m_pcCam.FrameIntervalMs = m_bFrameRateEnable ? (int)(1000 / m_pcFloats["AcquisitionFrameRate"]) : 20;
            }

            // writes the unmanaged MV_CC_DEVICE_INFO image that enumeration hands out
            public void WriteInfo()
            {
                object stInfo = m_nTLayerType == MV_GIGE_DEVICE
                    ? (object)new MV_GIGE_DEVICE_INFO { nCurrentIp = m_nIp, nCurrentSubNetMask = m_nSubNet, nDefultGateWay = m_nGateWay, chSerialNumber = m_strSerial }
                    : new MV_USB3_DEVICE_INFO { chSerialNumber = m_strSerial };
                int nSize = Marshal.SizeOf(stInfo);
                byte[] auchInfo = new byte[128];
                IntPtr p = Marshal.AllocHGlobal(nSize);
                Marshal.StructureToPtr(stInfo, p, false);
                Marshal.Copy(p, auchInfo, 0, nSize);
                Marshal.FreeHGlobal(p);
                MV_CC_DEVICE_INFO stDev = new MV_CC_DEVICE_INFO { nTLayerType = m_nTLayerType };
                stDev.SpecialInfo.stGigEInfo = auchInfo;
                Marshal.StructureToPtr(stDev, m_pInfo, false);
            }
        }

        private static readonly SimDevice[] s_apcDevices =
        {
            new SimDevice("HK10000001", MV_GIGE_DEVICE, true),
            new SimDevice("HK20000002", MV_USB_DEVICE, false)
        };

        private SimDevice m_pcDev = null;    // created device
        private bool m_bOpened = false;
        private cbOutputdelegate m_fnCallBack = null;
        private IntPtr m_pUser = IntPtr.Zero;

        private SimDevice Opened { get { return m_bOpened ? m_pcDev : null; } }

        public static int MV_CC_EnumDevices_NET(uint nTLayerType, ref MV_CC_DEVICE_INFO_LIST stDevList)
        {
            List<IntPtr> lst = new List<IntPtr>();
            foreach (SimDevice d in s_apcDevices)
            {
                if ((d.m_nTLayerType & nTLayerType) != 0)
                {
                    d.WriteInfo();
                    lst.Add(d.m_pInfo);
                }
            }
            stDevList.nDeviceNum = (uint)lst.Count;
            stDevList.pDeviceInfo = lst.ToArray();
            return MV_OK;
        }

        public int MV_CC_CreateDevice_NET(ref MV_CC_DEVICE_INFO stDevInfo)
        {
            if (m_pcDev != null)
            {
                return MV_E_CALLORDER;
            }
            if (stDevInfo.SpecialInfo.stGigEInfo == null)
            {
                return MV_E_PARAMETER;
            }
            GCHandle h = GCHandle.Alloc(stDevInfo.SpecialInfo.stGigEInfo, GCHandleType.Pinned);
            string strSerial = stDevInfo.nTLayerType == MV_GIGE_DEVICE
                ? ((MV_GIGE_DEVICE_INFO)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(MV_GIGE_DEVICE_INFO))).chSerialNumber
                : ((MV_USB3_DEVICE_INFO)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(MV_USB3_DEVICE_INFO))).chSerialNumber;
            h.Free();
            foreach (SimDevice d in s_apcDevices)
            {
                if (d.m_strSerial == strSerial && d.m_nTLayerType == stDevInfo.nTLayerType)
                {
                    m_pcDev = d;
                    return MV_OK;
                }
            }
            return MV_E_PARAMETER;
        }

        public int MV_CC_OpenDevice_NET()
        {
            if (m_pcDev == null)
            {
                return MV_E_HANDLE;
            }
            if (m_bOpened || m_pcDev.m_bOpen)
            {
                return MV_E_ACCESS_DENIED;
            }
            m_pcDev.m_bOpen = m_bOpened = true;
            return MV_OK;
        }

        public int MV_CC_CloseDevice_NET()
        {
            if (!m_bOpened)
            {
                return MV_E_CALLORDER;
            }
            MV_CC_StopGrabbing_NET();
            m_pcDev.m_bOpen = m_bOpened = false;
            return MV_OK;
        }

        public int MV_CC_DestroyDevice_NET()
        {
            if (m_pcDev == null)
            {
                return MV_E_HANDLE;
            }
            if (m_bOpened)
            {
                MV_CC_CloseDevice_NET();
            }
            m_pcDev = null;
            return MV_OK;
        }

        public int MV_GIGE_ForceIp_NET(uint nIP)
        {
            if (m_pcDev == null || m_pcDev.m_nTLayerType != MV_GIGE_DEVICE)
            {
                return MV_E_HANDLE;
            }
            if (m_pcDev.m_bOpen)
            {
                return MV_E_ACCESS_DENIED;
            }
            // Only addresses whose first octet is 127 are accepted here. The SDK has no such limit
            // on the address it forces.
            if ((nIP >> 24) != 127)
            {
                return MV_E_PARAMETER;
            }
            m_pcDev.m_nIp = nIP;
            return MV_OK;
        }

        public int MV_CC_GetIntValue_NET(string strKey, ref MVCC_INTVALUE stValue)
        {
            SimDevice d = Opened;
            if (d == null)
            {
                return MV_E_HANDLE;
            }
            SimCamera c = d.m_pcCam;
            // Only these five integer features exist in this stub. Any other key gives
            // MV_E_SUPPORT, while the SDK reads any integer node in the camera's feature
            // description.
            switch (strKey)
            {
                case "Width":
                    return IntValue(ref stValue, c.Width, 64, c.SensorWidth - c.OffsetX, 4);
                case "Height":
                    return IntValue(ref stValue, c.Height, 64, c.SensorHeight - c.OffsetY, 2);
                case "OffsetX":
                    return IntValue(ref stValue, c.OffsetX, 0, c.SensorWidth - c.Width, 4);
                case "OffsetY":
                    return IntValue(ref stValue, c.OffsetY, 0, c.SensorHeight - c.Height, 2);
                case "BalanceRatio":
                    if (d.m_pcEnumSupport.ContainsKey("BalanceRatioSelector"))
                    {
                        // 1000 = ratio 1.0
                        return IntValue(ref stValue, (int)Math.Round(c.Balance[d.m_pcEnums["BalanceRatioSelector"]] * 1000), 0, 4000, 1);
                    }
                    break;
            }
            return MV_E_SUPPORT;
        }

        private static int IntValue(ref MVCC_INTVALUE stValue, int nCur, int nMin, int nMax, int nInc)
        {
            stValue.nCurValue = (uint)nCur;
            stValue.nMin = (uint)nMin;
            stValue.nMax = (uint)nMax;
            stValue.nInc = (uint)nInc;
            return MV_OK;
        }

        public int MV_CC_SetIntValue_NET(string strKey, uint nValue)
        {
            MVCC_INTVALUE st = new MVCC_INTVALUE();
            int nRet = MV_CC_GetIntValue_NET(strKey, ref st);
            if (nRet != MV_OK)
            {
                return nRet;
            }
            if (nValue < st.nMin || nValue > st.nMax || (nValue - st.nMin) % st.nInc != 0)
            {
                return MV_E_PARAMETER;
            }
            SimCamera c = m_pcDev.m_pcCam;
            switch (strKey)
            {
                case "Width":
                    c.Width = (int)nValue;
                    break;
                case "Height":
                    c.Height = (int)nValue;
                    break;
                case "OffsetX":
                    c.OffsetX = (int)nValue;
                    break;
                case "OffsetY":
                    c.OffsetY = (int)nValue;
                    break;
                default:
                    c.Balance[m_pcDev.m_pcEnums["BalanceRatioSelector"]] = nValue / 1000.0;
                    break;
            }
            return MV_OK;
        }

        public int MV_CC_GetFloatValue_NET(string strKey, ref MVCC_FLOATVALUE stValue)
        {
            float[] afRange;
            if (Opened == null)
            {
                return MV_E_HANDLE;
            }
            // Only the five names in s_pcFloatRange are known here. The SDK reads any float node
            // the camera describes.
            if (!s_pcFloatRange.TryGetValue(strKey, out afRange))
            {
                return MV_E_SUPPORT;
            }
            stValue.fCurValue = m_pcDev.m_pcFloats[strKey];
            stValue.fMin = afRange[0];
            stValue.fMax = afRange[1];
            return MV_OK;
        }

        public int MV_CC_SetFloatValue_NET(string strKey, float fValue)
        {
            MVCC_FLOATVALUE st = new MVCC_FLOATVALUE();
            int nRet = MV_CC_GetFloatValue_NET(strKey, ref st);
            if (nRet != MV_OK)
            {
                return nRet;
            }
            if (fValue < st.fMin || fValue > st.fMax)
            {
                return MV_E_PARAMETER;
            }
            m_pcDev.m_pcFloats[strKey] = fValue;
            m_pcDev.Apply();
            return MV_OK;
        }

        public int MV_CC_SetBoolValue_NET(string strKey, bool bValue)
        {
            if (Opened == null)
            {
                return MV_E_HANDLE;
            }
            if (strKey != "AcquisitionFrameRateEnable")
            {
                return MV_E_SUPPORT;
            }
            m_pcDev.m_bFrameRateEnable = bValue;
            m_pcDev.Apply();
            return MV_OK;
        }

        public int MV_CC_GetEnumValue_NET(string strKey, ref MVCC_ENUMVALUE stValue)
        {
            uint[] anSupport;
            if (Opened == null)
            {
                return MV_E_HANDLE;
            }
            if (!m_pcDev.m_pcEnumSupport.TryGetValue(strKey, out anSupport))
            {
                return MV_E_SUPPORT;
            }
            stValue.nCurValue = m_pcDev.m_pcEnums[strKey];
            stValue.nSupportedNum = (uint)anSupport.Length;
            stValue.nSupportValue = (uint[])anSupport.Clone();
            return MV_OK;
        }

        public int MV_CC_SetEnumValue_NET(string strKey, uint nValue)
        {
            MVCC_ENUMVALUE st = new MVCC_ENUMVALUE();
            int nRet = MV_CC_GetEnumValue_NET(strKey, ref st);
            if (nRet != MV_OK)
            {
                return nRet;
            }
            if (Array.IndexOf(st.nSupportValue, nValue) < 0)
            {
                return MV_E_PARAMETER;
            }
            if (strKey == "BalanceWhiteAuto" && nValue != (uint)MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_OFF)
            {
                // balance the mean colour of the scene in the ROI to grey; "Once" returns to Off when done
                m_pcDev.m_pcCam.BalanceToGrey(0, 4);
                if (nValue == (uint)MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_ONCE)
                {
                    nValue = (uint)MV_CAM_BALANCEWHITE_AUTO.MV_BALANCEWHITE_AUTO_OFF;
                }
            }
            m_pcDev.m_pcEnums[strKey] = nValue;
            m_pcDev.Apply();
            return MV_OK;
        }

        public int MV_CC_SetCommandValue_NET(string strKey)
        {
            if (Opened == null)
            {
                return MV_E_HANDLE;
            }
            if (strKey != "TriggerSoftware")
            {
                return MV_E_SUPPORT;
            }
            if (!m_pcDev.m_pcCam.Grabbing || !m_pcDev.m_pcCam.TriggerMode
                || m_pcDev.m_pcEnums["TriggerSource"] != (uint)MV_CAM_TRIGGER_SOURCE.MV_TRIGGER_SOURCE_SOFTWARE)
            {
                return MV_E_CALLORDER;
            }
            m_pcDev.m_pcCam.SoftwareTrigger();
            return MV_OK;
        }

        public int MV_CC_RegisterImageCallBack_NET(cbOutputdelegate fnCallBack, IntPtr pUser)
        {
            if (Opened == null)
            {
                return MV_E_HANDLE;
            }
            m_fnCallBack = fnCallBack;
            m_pUser = pUser;
            return MV_OK;
        }

        public int MV_CC_StartGrabbing_NET()
        {
            if (Opened == null)
            {
                return MV_E_HANDLE;
            }
            if (m_pcDev.m_pcCam.Grabbing)
            {
                return MV_E_CALLORDER;
            }
            m_pcDev.m_pcCam.FrameReady += OnFrame;
            m_pcDev.m_pcCam.Start();
            return MV_OK;
        }

        // returns after any callback in progress has ended
        public int MV_CC_StopGrabbing_NET()
        {
            if (Opened == null || !m_pcDev.m_pcCam.Grabbing)
            {
                return MV_E_CALLORDER;
            }
            m_pcDev.m_pcCam.Stop();
            m_pcDev.m_pcCam.FrameReady -= OnFrame;
            return MV_OK;
        }

        private void OnFrame(SimFrame pcFrame)
        {
            cbOutputdelegate fnCallBack = m_fnCallBack;
            if (fnCallBack == null)
            {
                return;
            }
            MV_FRAME_OUT_INFO stInfo = new MV_FRAME_OUT_INFO { nWidth = (uint)pcFrame.Width, nHeight = (uint)pcFrame.Height };
            foreach (KeyValuePair<MvGvspPixelType, SimPixel> kv in s_pcPixels)
            {
                if (kv.Value == pcFrame.Pixel)
                {
                    stInfo.enPixelType = kv.Key;
                }
            }
            GCHandle h = GCHandle.Alloc(pcFrame.Data, GCHandleType.Pinned);
            try
            {
                fnCallBack(h.AddrOfPinnedObject(), ref stInfo, m_pUser);
            }
            finally
            {
                h.Free();
            }
        }
    }
}
