// Stand-in for the Dahua camera SDK (namespace ThridLibray): the SDK and its cameras cannot be had, so this
// simulates two GigE cameras (addresses in 127.0.0.0/8, no network touched). Only the members that DorneTor
// (MelnonexCam, frmConfig, CameraCaller) calls; frames are synthesised by StubSimulation.SimCamera.
using System;
using System.Collections.Generic;
using System.Net;
using StubSimulation;

namespace ThridLibray
{
    /// <summary>
    /// Simulates a camera SDK over two fixed devices held by Enumerator, each a SimDevice that
    /// serves as the device, its info, its stream grabber and its trigger set at once, and drives
    /// its own SimCamera. Each ParameterCollection indexer access returns a new wrapper that keeps
    /// only the device and a parameter name; its get and set read or write SimCamera fields or
    /// device fields. Writes are checked against the tables in SimDevice (choices, float ranges,
    /// integer range and step). Integer ranges are computed from the current ROI, so width and
    /// offset limit each other. SetEnum turns PixelFormat and TriggerMode into camera settings;
    /// "Once" (offered only by BalanceWhiteAuto) runs BalanceToGrey and is stored as "Off".
    /// GrabUsingGrabLoopThread needs Open first, ExecuteSoftwareTrigger needs trigger mode on with
    /// source "Software", and each frame from the camera thread reaches ImageGrabbed through
    /// OnFrame, with its pixel format mapped to EPixelType.
    /// </summary>
    public enum EPixelType
    {
        Gvsp_Mono8, Gvsp_Mono10, Gvsp_Mono12, Gvsp_Mono16, Gvsp_BayerGR8, Gvsp_BayerRG8, Gvsp_BayerGB8, Gvsp_BayerBG8,
        Gvsp_RGB8_Packed, Gvsp_BGR8, Gvsp_YUV422_Packed, Gvsp_YUV422_YUYV_Packed
    }

    public interface IIntegraParameter : IDisposable
    {
        long GetValue();
        bool SetValue(long nValue);
        long GetMinimum();
        long GetMaximum();
    }

    public interface IFloatParameter : IDisposable
    {
        double GetValue();
        bool SetValue(double dValue);
        double GetMinimum();
        double GetMaximum();
    }

    public interface IEnumParameter : IDisposable
    {
        string GetValue();
        bool SetValue(string strValue);
        bool CanSetValue(string strValue);
        List<string> GetAllValues();
    }

    // 参数名: 类型参数决定 ParameterCollection 的索引器返回哪种参数
    public sealed class ParameterName<T>
    {
        internal readonly string m_strName;

        internal ParameterName(string strName)
        {
            m_strName = strName;
        }
    }

    public static class ParametrizeNameSet
    {
        public static readonly ParameterName<IIntegraParameter> ImageWidth = new ParameterName<IIntegraParameter>("Width");
        public static readonly ParameterName<IIntegraParameter> ImageHeight = new ParameterName<IIntegraParameter>("Height");
        public static readonly ParameterName<IIntegraParameter> ImageOffsetX = new ParameterName<IIntegraParameter>("OffsetX");
        public static readonly ParameterName<IIntegraParameter> ImageOffsetY = new ParameterName<IIntegraParameter>("OffsetY");
        public static readonly ParameterName<IIntegraParameter> AcquisitionFrameCount = new ParameterName<IIntegraParameter>("AcquisitionFrameCount");
        public static readonly ParameterName<IFloatParameter> ExposureTime = new ParameterName<IFloatParameter>("ExposureTime");
        public static readonly ParameterName<IFloatParameter> GainRaw = new ParameterName<IFloatParameter>("GainRaw");
        public static readonly ParameterName<IFloatParameter> Gamma = new ParameterName<IFloatParameter>("Gamma");
        public static readonly ParameterName<IFloatParameter> BalanceRatio = new ParameterName<IFloatParameter>("BalanceRatio");
        public static readonly ParameterName<IFloatParameter> TriggerDelay = new ParameterName<IFloatParameter>("TriggerDelay");
        public static readonly ParameterName<IEnumParameter> ImagePixelFormat = new ParameterName<IEnumParameter>("PixelFormat");
        public static readonly ParameterName<IEnumParameter> ExposureAuto = new ParameterName<IEnumParameter>("ExposureAuto");
        public static readonly ParameterName<IEnumParameter> AcquisitionMode = new ParameterName<IEnumParameter>("AcquisitionMode");
        public static readonly ParameterName<IEnumParameter> BalanceWhiteAuto = new ParameterName<IEnumParameter>("BalanceWhiteAuto");
        public static readonly ParameterName<IEnumParameter> BalanceRatioSelector = new ParameterName<IEnumParameter>("BalanceRatioSelector");
        public static readonly ParameterName<IEnumParameter> TriggerMode = new ParameterName<IEnumParameter>("TriggerMode");
        public static readonly ParameterName<IEnumParameter> TriggerSource = new ParameterName<IEnumParameter>("TriggerSource");
        public static readonly ParameterName<IEnumParameter> TriggerSelector = new ParameterName<IEnumParameter>("TriggerSelector");
    }

    public interface IGrabbedRawData
    {
        byte[] Image { get; }
        int Width { get; }
        int Height { get; }
        int ImageSize { get; }
        EPixelType PixelFmt { get; }
    }

    public class GrabbedEventArgs : EventArgs
    {
        public IGrabbedRawData GrabResult { get; internal set; }
    }

    public interface IStreamGrabber
    {
        event EventHandler<GrabbedEventArgs> ImageGrabbed;
        bool IsStart { get; }
    }

    public interface ITriggerSet
    {
        bool Open(string strSource);
        void Close();
        bool IsOpen { get; }
    }

    public interface IDeviceInfo
    {
        string Key { get; }
        int Index { get; }
    }

    public interface IDevice : IDisposable
    {
        event EventHandler<EventArgs> ConnectionLost;
        bool IsOpen { get; }
        bool IsTriggerOn { get; }
        ParameterCollection ParameterCollection { get; }
        IStreamGrabber StreamGrabber { get; }
        ITriggerSet TriggerSet { get; }
        bool Open();
        void Close();
        bool GrabUsingGrabLoopThread();
        void ShutdownGrab();
        bool ExecuteSoftwareTrigger();
    }

    public class ParameterCollection
    {
        private readonly SimDevice m_pcDev;

        internal ParameterCollection(SimDevice pcDev)
        {
            m_pcDev = pcDev;
        }

        // 每次访问得到一个新的包装, Dispose 后相机中的值保持不变
        public IIntegraParameter this[ParameterName<IIntegraParameter> pcName]
        {
            get { return new IntegerParameter(m_pcDev, pcName.m_strName); }
        }

        public IFloatParameter this[ParameterName<IFloatParameter> pcName]
        {
            get { return new FloatParameter(m_pcDev, pcName.m_strName); }
        }

        public IEnumParameter this[ParameterName<IEnumParameter> pcName]
        {
            get { return new EnumParameter(m_pcDev, pcName.m_strName); }
        }
    }

    public static class Enumerator
    {
        private static readonly SimDevice[] s_apcDevices =
        {
            new SimDevice(0, "Sim:DT20170001", "127.0.0.31", "00-1C-27-00-00-31"),
            new SimDevice(1, "Sim:DT20170002", "127.0.0.32", "00-1C-27-00-00-32")
        };

        public static List<IDeviceInfo> EnumerateDevices()
        {
            return new List<IDeviceInfo>(s_apcDevices);
        }

        public static IDevice GetDeviceByKey(string strKey)
        {
            foreach (SimDevice pcDev in s_apcDevices)
            {
                if (pcDev.Key == strKey)
                {
                    return pcDev;
                }
            }
            return null;
        }

        public static bool GigeCameraNetInfo(int nIndex, out string strMac, out string strIP, out string strSubnet, out string strGateway)
        {
            strMac = strIP = strSubnet = strGateway = "";
            if (nIndex < 0 || nIndex >= s_apcDevices.Length)
            {
                return false;
            }
            SimDevice pcDev = s_apcDevices[nIndex];
            strMac = pcDev.m_strMac;
            strIP = pcDev.m_strIP;
            strSubnet = pcDev.m_strSubnet;
            strGateway = pcDev.m_strGateway;
            return true;
        }

        // 只接受 127.0.0.0/8 内的地址
        public static bool GigeForceIP(int nIndex, string strIP, string strSubnet, string strGateway)
        {
            IPAddress pcIP, pcSubnet, pcGateway;
            if (nIndex < 0 || nIndex >= s_apcDevices.Length || !IPAddress.TryParse(strIP, out pcIP) || pcIP.GetAddressBytes()[0] != 127
                || !IPAddress.TryParse(strSubnet, out pcSubnet) || !IPAddress.TryParse(strGateway, out pcGateway))
            {
                return false;
            }
            SimDevice pcDev = s_apcDevices[nIndex];
            pcDev.m_strIP = pcIP.ToString();
            pcDev.m_strSubnet = pcSubnet.ToString();
            pcDev.m_strGateway = pcGateway.ToString();
            return true;
        }
    }

    internal class GrabbedRawData : IGrabbedRawData
    {
        public byte[] Image { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int ImageSize { get; set; }
        public EPixelType PixelFmt { get; set; }
    }

    internal class SimDevice : IDevice, IDeviceInfo, IStreamGrabber, ITriggerSet
    {
        internal static readonly string[] s_astrPixFmts = { "Mono8", "BayerGR8", "BayerRG8", "BayerGB8", "BayerBG8", "RGB8Packed", "BGR8", "YUV422Packed" };
        private static readonly SimPixel[] s_aeSimPixels = { SimPixel.Mono8, SimPixel.BayerGR8, SimPixel.BayerRG8, SimPixel.BayerGB8, SimPixel.BayerBG8, SimPixel.RGB8, SimPixel.BGR8, SimPixel.UYVY };
        private static readonly EPixelType[] s_aePixelTypes = { EPixelType.Gvsp_Mono8, EPixelType.Gvsp_BayerGR8, EPixelType.Gvsp_BayerRG8, EPixelType.Gvsp_BayerGB8,
            EPixelType.Gvsp_BayerBG8, EPixelType.Gvsp_RGB8_Packed, EPixelType.Gvsp_BGR8, EPixelType.Gvsp_YUV422_Packed };

        internal static readonly Dictionary<string, string[]> s_dicEnumValues = new Dictionary<string, string[]>
        {
            { "PixelFormat", s_astrPixFmts },
            { "ExposureAuto", new[] { "Off", "Continuous" } },
            { "AcquisitionMode", new[] { "Continuous", "SingleFrame" } },
            { "BalanceWhiteAuto", new[] { "Off", "Once" } },
            { "BalanceRatioSelector", new[] { "Red", "Green", "Blue" } },
            { "TriggerMode", new[] { "Off", "On" } },
            { "TriggerSource", new[] { "Software", "Line1" } },
            { "TriggerSelector", new[] { "FrameStart", "AcquisitionStart" } }
        };

        // 浮点参数的范围 {最小, 最大}
        internal static readonly Dictionary<string, double[]> s_dicFloatRanges = new Dictionary<string, double[]>
        {
            { "ExposureTime", new double[] { 20, 1000000 } },
            { "GainRaw", new double[] { 0, 24 } },
            { "Gamma", new double[] { 0.1, 4 } },
            { "BalanceRatio", new double[] { 0, 10 } },
            { "TriggerDelay", new double[] { 0, 1000000 } }
        };

        internal readonly SimCamera m_pcCam = new SimCamera();
        internal readonly Dictionary<string, string> m_dicEnums = new Dictionary<string, string>();
        internal double m_dTriggerDelay;
        internal long m_nFrameCount = 1;
        internal string m_strIP, m_strMac, m_strSubnet = "255.0.0.0", m_strGateway = "127.0.0.1";
        private readonly int m_nIndex;
        private readonly string m_strKey;
        private readonly ParameterCollection m_pcParams;
        private bool m_bOpen;

        public event EventHandler<EventArgs> ConnectionLost;
        public event EventHandler<GrabbedEventArgs> ImageGrabbed;

        public SimDevice(int nIndex, string strKey, string strIP, string strMac)
        {
            m_nIndex = nIndex;
            m_strKey = strKey;
            m_strIP = strIP;
            m_strMac = strMac;
            m_pcParams = new ParameterCollection(this);
            foreach (KeyValuePair<string, string[]> kv in s_dicEnumValues)
            {
                m_dicEnums[kv.Key] = kv.Value[0];
            }
            m_pcCam.FrameReady += OnFrame;
        }

        public string Key { get { return m_strKey; } }
        public int Index { get { return m_nIndex; } }
        public bool IsOpen { get { return m_bOpen; } }
        public bool IsTriggerOn { get { return m_pcCam.TriggerMode; } }
        public ParameterCollection ParameterCollection { get { return m_pcParams; } }
        public IStreamGrabber StreamGrabber { get { return this; } }
        public ITriggerSet TriggerSet { get { return this; } }
        public bool IsStart { get { return m_pcCam.Grabbing; } }
        bool ITriggerSet.IsOpen { get { return m_pcCam.TriggerMode; } }

        public bool Open()
        {
            m_bOpen = true;
            return true;
        }

        public void Close()
        {
            ShutdownGrab();
            m_bOpen = false;
        }

        public void Dispose()
        {
            Close();
        }

        public bool GrabUsingGrabLoopThread()
        {
            if (!m_bOpen)
            {
                return false;
            }
            m_pcCam.Start();
            return true;
        }

        public void ShutdownGrab()
        {
            m_pcCam.Stop();
        }

        bool ITriggerSet.Open(string strSource)
        {
            return SetEnum("TriggerSource", strSource) && SetEnum("TriggerMode", "On");
        }

        void ITriggerSet.Close()
        {
            SetEnum("TriggerMode", "Off");
        }

        public bool ExecuteSoftwareTrigger()
        {
            if (!m_bOpen || !m_pcCam.TriggerMode || m_dicEnums["TriggerSource"] != "Software")
            {
                return false;
            }
            m_pcCam.SoftwareTrigger();
            return true;
        }

        internal bool SetEnum(string strName, string strValue)
        {
            if (Array.IndexOf(s_dicEnumValues[strName], strValue) < 0)
            {
                return false;
            }
            if (strName == "PixelFormat")
            {
                m_pcCam.Pixel = s_aeSimPixels[Array.IndexOf(s_astrPixFmts, strValue)];
            }
            else if (strName == "TriggerMode")
            {
                m_pcCam.TriggerMode = strValue == "On";
            }
            else if (strValue == "Once")
            {
                m_pcCam.BalanceToGrey(0, 10);
                strValue = "Off";
            }
            m_dicEnums[strName] = strValue;
            return true;
        }

        // {最小, 最大, 步长}; 宽高与偏移互相限制在传感器内
        internal long[] IntRange(string strName)
        {
            switch (strName)
            {
                case "Width":
                    return new long[] { 16, m_pcCam.SensorWidth - m_pcCam.OffsetX, 4 };
                case "Height":
                    return new long[] { 16, m_pcCam.SensorHeight - m_pcCam.OffsetY, 1 };
                case "OffsetX":
                    return new long[] { 0, m_pcCam.SensorWidth - m_pcCam.Width, 1 };
                case "OffsetY":
                    return new long[] { 0, m_pcCam.SensorHeight - m_pcCam.Height, 1 };
                default:
                    return new long[] { 1, 255, 1 };
            }
        }

        private void OnFrame(SimFrame pcFrame)
        {
            EventHandler<GrabbedEventArgs> fnHandler = ImageGrabbed;
            if (fnHandler != null)
            {
                GrabbedRawData pcData = new GrabbedRawData
                {
                    Image = pcFrame.Data,
                    Width = pcFrame.Width,
                    Height = pcFrame.Height,
                    ImageSize = pcFrame.Data.Length,
                    PixelFmt = s_aePixelTypes[Array.IndexOf(s_aeSimPixels, pcFrame.Pixel)]
                };
                fnHandler(this, new GrabbedEventArgs { GrabResult = pcData });
            }
        }
    }

    internal class IntegerParameter : IIntegraParameter
    {
        private readonly SimDevice m_pcDev;
        private readonly string m_strName;

        public IntegerParameter(SimDevice pcDev, string strName)
        {
            m_pcDev = pcDev;
            m_strName = strName;
        }

        public long GetValue()
        {
            SimCamera pcCam = m_pcDev.m_pcCam;
            switch (m_strName)
            {
                case "Width": return pcCam.Width;
                case "Height": return pcCam.Height;
                case "OffsetX": return pcCam.OffsetX;
                case "OffsetY": return pcCam.OffsetY;
                default: return m_pcDev.m_nFrameCount;
            }
        }

        // 超出范围或不合步长的值不被接受, 原值不变
        public bool SetValue(long nValue)
        {
            long[] anRange = m_pcDev.IntRange(m_strName);
            if (nValue < anRange[0] || nValue > anRange[1] || (nValue - anRange[0]) % anRange[2] != 0)
            {
                return false;
            }
            SimCamera pcCam = m_pcDev.m_pcCam;
            switch (m_strName)
            {
                case "Width": pcCam.Width = (int)nValue; break;
                case "Height": pcCam.Height = (int)nValue; break;
                case "OffsetX": pcCam.OffsetX = (int)nValue; break;
                case "OffsetY": pcCam.OffsetY = (int)nValue; break;
                default: m_pcDev.m_nFrameCount = nValue; break;
            }
            return true;
        }

        public long GetMinimum()
        {
            return m_pcDev.IntRange(m_strName)[0];
        }

        public long GetMaximum()
        {
            return m_pcDev.IntRange(m_strName)[1];
        }

        public void Dispose()
        {
        }
    }

    internal class FloatParameter : IFloatParameter
    {
        private readonly SimDevice m_pcDev;
        private readonly string m_strName;

        public FloatParameter(SimDevice pcDev, string strName)
        {
            m_pcDev = pcDev;
            m_strName = strName;
        }

        // BalanceRatio 作用于 BalanceRatioSelector 所选的通道
        private int Channel
        {
            get { return Array.IndexOf(SimDevice.s_dicEnumValues["BalanceRatioSelector"], m_pcDev.m_dicEnums["BalanceRatioSelector"]); }
        }

        public double GetValue()
        {
            SimCamera pcCam = m_pcDev.m_pcCam;
            switch (m_strName)
            {
                case "ExposureTime": return pcCam.ExposureUs;
                case "GainRaw": return pcCam.GainDb;
                case "Gamma": return pcCam.Gamma;
                case "BalanceRatio": return pcCam.Balance[Channel];
                default: return m_pcDev.m_dTriggerDelay;
            }
        }

        public bool SetValue(double dValue)
        {
            if (dValue < GetMinimum() || dValue > GetMaximum())
            {
                return false;
            }
            SimCamera pcCam = m_pcDev.m_pcCam;
            switch (m_strName)
            {
                case "ExposureTime": pcCam.ExposureUs = dValue; break;
                case "GainRaw": pcCam.GainDb = dValue; break;
                case "Gamma": pcCam.Gamma = dValue; break;
                case "BalanceRatio": pcCam.Balance[Channel] = dValue; break;
                default: m_pcDev.m_dTriggerDelay = dValue; break;
            }
            return true;
        }

        public double GetMinimum()
        {
            return SimDevice.s_dicFloatRanges[m_strName][0];
        }

        public double GetMaximum()
        {
            return SimDevice.s_dicFloatRanges[m_strName][1];
        }

        public void Dispose()
        {
        }
    }

    internal class EnumParameter : IEnumParameter
    {
        private readonly SimDevice m_pcDev;
        private readonly string m_strName;

        public EnumParameter(SimDevice pcDev, string strName)
        {
            m_pcDev = pcDev;
            m_strName = strName;
        }

        public string GetValue()
        {
            return m_pcDev.m_dicEnums[m_strName];
        }

        public bool SetValue(string strValue)
        {
            return m_pcDev.SetEnum(m_strName, strValue);
        }

        public bool CanSetValue(string strValue)
        {
            return Array.IndexOf(SimDevice.s_dicEnumValues[m_strName], strValue) >= 0;
        }

        public List<string> GetAllValues()
        {
            return new List<string>(SimDevice.s_dicEnumValues[m_strName]);
        }

        public void Dispose()
        {
        }
    }
}
