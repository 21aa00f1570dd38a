// Stands in for the vendor's SDK (FLIR Spinnaker, SpinnakerNET) and simulates cameras: two simulated cameras whose
// GenICam nodes (GenApi.cs) drive StubSimulation.SimCamera, which synthesises the frames.
// Only the members SpinnakerCaller calls; the types named like the SDK's interfaces are classes here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SpinnakerNET.GenApi;
using StubSimulation;

namespace SpinnakerNET
{
    /// <summary>
    /// Simulates two cameras that every ManagedSystem shares. Each camera's constructor ties
    /// GenICam nodes to its SimCamera's fields through get and set delegates. Acquisition starts
    /// and stops the simulator, and each frame it waits for is pinned and wrapped in an
    /// IManagedImage, whose PixelFormat is looked up again through the parallel format arrays.
    /// </summary>
    public enum PixelFormatEnums { Mono8, BayerRG8, YUV422_8, RGB8, BGR8 }

    public class ManagedCameraList : List<IManagedCamera>
    {
    }

    public class ManagedSystem
    {
        // every ManagedSystem sees the same cameras and their state
        private static readonly IManagedCamera[] s_apcCameras = { new IManagedCamera("20190501"), new IManagedCamera("20190502") };

        public ManagedCameraList GetCameras()
        {
            ManagedCameraList lstCameras = new ManagedCameraList();
            lstCameras.AddRange(s_apcCameras);
            return lstCameras;
        }
    }

    public class IManagedCamera : IDisposable
    {
        // PixelFormat entries; the raw one delivers BayerRG8
        private static readonly string[] s_astrPixFmt = { "Mono8", "Raw8", "YUV422_8", "RGB8", "BGR8" };
        internal static readonly SimPixel[] s_aeSimPixel = { SimPixel.Mono8, SimPixel.BayerRG8, SimPixel.YUYV, SimPixel.RGB8, SimPixel.BGR8 };
        internal static readonly PixelFormatEnums[] s_aePixFmt = { PixelFormatEnums.Mono8, PixelFormatEnums.BayerRG8, PixelFormatEnums.YUV422_8, PixelFormatEnums.RGB8, PixelFormatEnums.BGR8 };

        private readonly string m_strID;
        private readonly SimCamera m_pcSim = new SimCamera();
        private readonly INodeMap m_pcNodeMap = new INodeMap();
        private bool m_bInited;
        private string m_strTriggerSource = "Software";
        private string m_strWBAuto = "Off";
        private int m_nRatioSel;
        private double m_dTriggerDelay;
        private long m_nThroughput = 380000000;

        internal IManagedCamera(string strID)
        {
            m_strID = strID;
            SimCamera s = m_pcSim;
            AddInt("Width", () => s.Width, v => s.Width = (int)v, () => s.SensorWidth - s.OffsetX, 4);
            AddInt("Height", () => s.Height, v => s.Height = (int)v, () => s.SensorHeight - s.OffsetY, 2);
            AddInt("OffsetX", () => s.OffsetX, v => s.OffsetX = (int)v, () => s.SensorWidth - s.Width, 4);
            AddInt("OffsetY", () => s.OffsetY, v => s.OffsetY = (int)v, () => s.SensorHeight - s.Height, 2);
            AddInt("DeviceLinkThroughputLimit", () => m_nThroughput, v => m_nThroughput = v, () => 380000000, 1);
            AddFloat("ExposureTime", 10, 1000000, () => s.ExposureUs, v => s.ExposureUs = v);
            AddFloat("Gain", 0, 24, () => s.GainDb, v => s.GainDb = v);
            AddFloat("Gamma", 0.25, 4, () => s.Gamma, v => s.Gamma = v);
            AddFloat("BalanceRatio", 0.125, 8, () => s.Balance[m_nRatioSel], v => s.Balance[m_nRatioSel] = v);
            AddFloat("TriggerDelay", 0, 65520, () => m_dTriggerDelay, v => m_dTriggerDelay = v);
            IBool pcRateEnable = new IBool();
            m_pcNodeMap.Add("AcquisitionFrameRateEnable", pcRateEnable);
            AddFloat("AcquisitionFrameRate", 1, 50, () => 1000.0 / s.FrameIntervalMs, v => s.FrameIntervalMs = (int)Math.Round(1000 / v)).m_fnWritable = () => pcRateEnable.Value;
            AddEnum("PixelFormat", s_astrPixFmt, () => s_astrPixFmt[Array.IndexOf(s_aeSimPixel, s.Pixel)], v => s.Pixel = s_aeSimPixel[Array.IndexOf(s_astrPixFmt, v)]);
            AddEnum("ExposureAuto", new[] { "Off" }, () => "Off", v => { });
            AddEnum("GainAuto", new[] { "Off" }, () => "Off", v => { });
            AddEnum("BalanceWhiteAuto", new[] { "Off", "On", "OnePush" }, () => m_strWBAuto, SetBalanceWhiteAuto);
            string[] astrRatio = { "Red", "Green", "Blue" };
            AddEnum("BalanceRatioSelector", astrRatio, () => astrRatio[m_nRatioSel], v => m_nRatioSel = Array.IndexOf(astrRatio, v));
            AddEnum("TriggerMode", new[] { "Off", "On" }, () => s.TriggerMode ? "On" : "Off", v => s.TriggerMode = v == "On");
            AddEnum("TriggerSource", new[] { "Software", "Line0", "Line1" }, () => m_strTriggerSource, v => m_strTriggerSource = v);
            m_pcNodeMap.Add("TriggerSoftware", new ICommand { m_fnExecute = s.SoftwareTrigger, m_fnWritable = () => s.TriggerMode && m_strTriggerSource == "Software" });
        }

        private void AddInt(string strName, Func<long> fnGet, Action<long> fnSet, Func<long> fnMax, long nInc)
        {
            m_pcNodeMap.Add(strName, new IInteger { m_fnGet = fnGet, m_fnSet = fnSet, m_fnMax = fnMax, m_nInc = nInc });
        }

        private IFloat AddFloat(string strName, double dMin, double dMax, Func<double> fnGet, Action<double> fnSet)
        {
            IFloat pcNode = new IFloat { m_dMin = dMin, m_dMax = dMax, m_fnGet = fnGet, m_fnSet = fnSet };
            m_pcNodeMap.Add(strName, pcNode);
            return pcNode;
        }

        private void AddEnum(string strName, string[] astrEntries, Func<string> fnGet, Action<string> fnSet)
        {
            IEnumEntry[] apcEntries = new IEnumEntry[astrEntries.Length];
            for (int i = 0; i < astrEntries.Length; i++)
            {
                // PixelFormat entries carry the value of the image format they deliver
                apcEntries[i] = new IEnumEntry { m_strName = astrEntries[i], Value = strName == "PixelFormat" ? (long)s_aePixFmt[i] : i };
            }
            m_pcNodeMap.Add(strName, new IEnum { Entries = apcEntries, m_fnGet = fnGet, m_fnSet = fnSet });
        }

        // On / OnePush: grey world over the scene, the ratios make the mean colour grey; OnePush then returns to Off
        private void SetBalanceWhiteAuto(string strMode)
        {
            m_strWBAuto = strMode == "On" ? "On" : "Off";
            if (strMode == "Off")
            {
                return;
            }
            m_pcSim.BalanceToGrey(0.125, 8);
        }

        public string GetUniqueID()
        {
            return m_strID;
        }

        public bool IsInitialized()
        {
            return m_bInited;
        }

        /// <summary>
        /// Init here only sets a flag, so the node map works before Init, whereas the Spinnaker SDK
        /// requires Init before the camera's GenICam node map is accessed.
        /// </summary>
        public void Init()
        {
            m_bInited = true;
        }

        public void DeInit()
        {
            if (m_pcSim.Grabbing)
            {
                m_pcSim.Stop();
            }
            m_bInited = false;
        }

        public void Dispose()
        {
            DeInit();
        }

        public INodeMap GetNodeMap()
        {
            return m_pcNodeMap;
        }

        public void BeginAcquisition()
        {
            // Here, and in EndAcquisition and GetNextImage, failures throw
            // InvalidOperationException or TimeoutException, whereas the Spinnaker SDK reports
            // such errors as SpinnakerException.
            if (!m_bInited || m_pcSim.Grabbing)
            {
                throw new InvalidOperationException("Camera is not initialized or already streaming");
            }
            m_pcSim.Start();
        }

        public void EndAcquisition()
        {
            if (!m_pcSim.Grabbing)
            {
                throw new InvalidOperationException("Camera is not streaming");
            }
            m_pcSim.Stop();
        }

        public IManagedImage GetNextImage(ulong nTimeoutMs)
        {
            SimFrame pcFrame;
            if (!m_pcSim.WaitFrame((int)Math.Min(nTimeoutMs, int.MaxValue), out pcFrame))
            {
                throw new TimeoutException("Failed waiting for EventData on NEW_BUFFER_DATA event.");
            }
            return new IManagedImage(pcFrame);
        }
    }

    public class IManagedImage : IDisposable
    {
        private readonly SimFrame m_pcFrame;
        private GCHandle m_hData;

        internal IManagedImage(SimFrame pcFrame)
        {
            m_pcFrame = pcFrame;
            m_hData = GCHandle.Alloc(pcFrame.Data, GCHandleType.Pinned);
        }

        // synthesised frames always arrive whole
        public bool IsIncomplete { get { return false; } }
        public string ImageStatus { get { return "IMAGE_NO_ERROR"; } }
        public PixelFormatEnums PixelFormat
        {
            get { return IManagedCamera.s_aePixFmt[Array.IndexOf(IManagedCamera.s_aeSimPixel, m_pcFrame.Pixel)]; }
        }
        public uint Width { get { return (uint)m_pcFrame.Width; } }
        public uint Height { get { return (uint)m_pcFrame.Height; } }
        public uint Stride { get { return (uint)m_pcFrame.Stride; } }
        public IntPtr NativeData { get { return m_hData.AddrOfPinnedObject(); } }

        public void Dispose()
        {
            if (m_hData.IsAllocated)
            {
                m_hData.Free();
            }
        }
    }
}
