// Stand-in for Basler's pylon C.NET SDK (PylonC.NET): the SDK and the cameras cannot be had, so this
// simulates two cameras (frames from StubSimulation.SimCamera), with only the members the project calls.
// Camera 0 names its features ExposureTime, Gain (float, dB), Gamma, BalanceRatio, TriggerDelay;
// camera 1 the older ExposureTimeAbs, GainRaw (integer, dB), GammaAbs, BalanceRatioAbs, TriggerDelayAbs.
// Gamma acts only with GammaEnable on; BalanceRatio(Abs) holds the ratio of the BalanceRatioSelector colour.
// Width, Height, OffsetX, OffsetY and PixelFormat cannot be written while grabbing. Errors are exceptions.
// A camera is open to one device handle at a time: opening it from another handle throws until that one closes it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using StubSimulation;

namespace PylonC.NET
{
    public enum EGenApiNodeType { IntegerNode, FloatNode, BooleanNode, EnumerationNode, CommandNode }

    public enum EPylonGrabStatus { Grabbed, Failed, Canceled }

    public enum EPylonPixelType
    {
        /// <summary>
        /// Members after Mono8 count up by one here, and deliver relies on that order matching
        /// s_aePixel. In pylon, each EPylonPixelType value is its own pixel format code, not the
        /// previous one plus one.
        /// </summary>
        PixelType_Mono8 = 0x01080001, PixelType_BayerRG8, PixelType_BayerGR8, PixelType_BayerGB8, PixelType_BayerBG8,
        PixelType_RGB8packed, PixelType_YUV422_YUYV_Packed
    }

    public class PYLON_DEVICE_INFO_HANDLE { internal SimDevice Dev; }
    public class PYLON_DEVICE_HANDLE { internal SimDevice Dev; internal int Mode; }
    public class NODEMAP_HANDLE { internal PYLON_DEVICE_HANDLE Dev; }
    public class NODE_HANDLE { internal SimFeature Feature; }
    public class PYLON_WAITOBJECT_HANDLE { internal PYLON_STREAMGRABBER_HANDLE Grabber; }
    public class PYLON_STREAMBUFFER_HANDLE { internal IntPtr Pointer; internal int Size; }

    public class PYLON_STREAMGRABBER_HANDLE
    {
        internal SimDevice Dev;
        internal uint MaxNumBuffer;
        internal uint MaxBufferSize;
        internal List<PYLON_STREAMBUFFER_HANDLE> Registered = new List<PYLON_STREAMBUFFER_HANDLE>();
        internal Queue<PylonGrabResult_t> Input = new Queue<PylonGrabResult_t>();     //排队等待填充的缓冲
        internal Queue<PylonGrabResult_t> Output = new Queue<PylonGrabResult_t>();    //已填充的结果
        internal Action<SimFrame> OnFrame;
    }

    public struct PylonGrabResult_t
    {
        public EPylonGrabStatus Status;
        public PYLON_STREAMBUFFER_HANDLE hBuffer;
        public int Context;
        public EPylonPixelType PixelType;
        public int SizeX;
        public int SizeY;
        public uint ErrorCode;
    }

    public class PylonBuffer<T> : IDisposable where T : struct
    {
        private GCHandle m_hPin;
        public T[] Array { get; private set; }
        public IntPtr Pointer { get { return m_hPin.AddrOfPinnedObject(); } }

        /// <summary>
        /// bPinned is ignored and the array is always pinned. In pylon, false gives a buffer in
        /// unmanaged memory, and reading Array copies the data out.
        /// </summary>
        public PylonBuffer(uint nSize, bool bPinned)
        {
            Array = new T[nSize];
            m_hPin = GCHandle.Alloc(Array, GCHandleType.Pinned);
        }

        public void Dispose()
        {
            if (m_hPin.IsAllocated)
            {
                m_hPin.Free();
            }
        }
    }

    internal class SimFeature
    {
        public EGenApiNodeType Type;
        public double Value, Min, Max, Inc;
        public string Text;
        public string[] Entries;
        public bool Locked;    //采集中不可写
    }

    internal class SimDevice
    {
        internal static readonly string[] s_astrPixFmt = { "Mono8", "BayerRG8", "BayerGR8", "BayerGB8", "BayerBG8", "RGB8Packed", "YUV422_YUYV_Packed" };
        internal static readonly SimPixel[] s_aePixel = { SimPixel.Mono8, SimPixel.BayerRG8, SimPixel.BayerGR8, SimPixel.BayerGB8, SimPixel.BayerBG8, SimPixel.RGB8, SimPixel.YUYV };

        public readonly Dictionary<string, string> Info = new Dictionary<string, string>();
        public readonly SimCamera Cam = new SimCamera();
        public PYLON_DEVICE_HANDLE Owner;   //打开相机的句柄
        private readonly Dictionary<string, SimFeature> m_mapFeatures = new Dictionary<string, SimFeature>();
        private readonly string m_strAbs;

        public SimDevice(string strSerial, string strMac, string strIp, bool bAbs)
        {
            Info["SerialNumber"] = strSerial;
            Info["MacAddress"] = strMac;
            Info["IpAddress"] = strIp;
            Info["SubnetMask"] = "255.0.0.0";
            Info["DefaultGateway"] = "127.0.0.1";
            m_strAbs = bAbs ? "Abs" : "";
            Num("Width", EGenApiNodeType.IntegerNode, Cam.SensorWidth, 16, Cam.SensorWidth, 4).Locked = true;
            Num("Height", EGenApiNodeType.IntegerNode, Cam.SensorHeight, 16, Cam.SensorHeight, 2).Locked = true;
            Num("OffsetX", EGenApiNodeType.IntegerNode, 0, 0, Cam.SensorWidth - 16, 2).Locked = true;
            Num("OffsetY", EGenApiNodeType.IntegerNode, 0, 0, Cam.SensorHeight - 16, 2).Locked = true;
            Num("PayloadSize", EGenApiNodeType.IntegerNode, 0, 0, 0, 1);
            Num("AcquisitionFrameCount", EGenApiNodeType.IntegerNode, 1, 1, 255, 1);
            Num("ExposureTime" + m_strAbs, EGenApiNodeType.FloatNode, 10000, 20, 1000000, 0);
            if (bAbs)
            {
                Num("GainRaw", EGenApiNodeType.IntegerNode, 0, 0, 36, 1);
            }
            else
            {
                Num("Gain", EGenApiNodeType.FloatNode, 0, 0, 36, 0);
            }
            Num("GammaEnable", EGenApiNodeType.BooleanNode, 0, 0, 1, 1);
            Num("Gamma" + m_strAbs, EGenApiNodeType.FloatNode, 1, 0.25, 4, 0);
            Num("BalanceRatio" + m_strAbs, EGenApiNodeType.FloatNode, 0, 0, 10, 0);   //值在 Cam.Balance 中
            Num("TriggerDelay" + m_strAbs, EGenApiNodeType.FloatNode, 0, 0, 1000000, 0);
            Enum("PixelFormat", s_astrPixFmt).Locked = true;
            Enum("BalanceWhiteAuto", "Off", "Once", "Continuous");
            Enum("BalanceRatioSelector", "Red", "Green", "Blue");
            Enum("TriggerMode", "Off", "On");
            Enum("TriggerSource", "Software", "Line1", "Line2");
            Enum("AcquisitionMode", "Continuous", "SingleFrame");
            Enum("ExposureAuto", "Off", "Once", "Continuous");
            foreach (string strCmd in new string[] { "TriggerSoftware", "AcquisitionStart", "AcquisitionStop" })
            {
                m_mapFeatures[strCmd] = new SimFeature { Type = EGenApiNodeType.CommandNode };
            }
            Apply();
        }

        private SimFeature Num(string strName, EGenApiNodeType eType, double dValue, double dMin, double dMax, double dInc)
        {
            return m_mapFeatures[strName] = new SimFeature { Type = eType, Value = dValue, Min = dMin, Max = dMax, Inc = dInc };
        }

        private SimFeature Enum(string strName, params string[] astrEntries)
        {
            return m_mapFeatures[strName] = new SimFeature { Type = EGenApiNodeType.EnumerationNode, Text = astrEntries[0], Entries = astrEntries };
        }

        public SimFeature Get(string strName)
        {
            SimFeature pcFeature;
            if (!m_mapFeatures.TryGetValue(strName, out pcFeature))
            {
                throw new Exception("Node not existing: " + strName);
            }
            return pcFeature;
        }

        public SimFeature Get(string strName, EGenApiNodeType eType)
        {
            SimFeature pcFeature = Get(strName);
            if (pcFeature.Type != eType)
            {
                throw new Exception(strName + " is not a " + eType);
            }
            return pcFeature;
        }

        private int Selector
        {
            get
            {
                SimFeature pcSel = m_mapFeatures["BalanceRatioSelector"];
                return Array.IndexOf(pcSel.Entries, pcSel.Text);
            }
        }

        public bool IsAvailable(string strName)
        {
            if (strName.StartsWith("EnumEntry_"))
            {
                // EnumEntry_<Feature>_<Entry>
                string str = strName.Substring(10);
                int n = str.IndexOf('_');
                SimFeature pcFeature;
                return n > 0 && m_mapFeatures.TryGetValue(str.Substring(0, n), out pcFeature) && pcFeature.Entries != null &&
                    Array.IndexOf(pcFeature.Entries, str.Substring(n + 1)) >= 0;
            }
            return m_mapFeatures.ContainsKey(strName);
        }

        public bool IsWritable(string strName)
        {
            SimFeature pcFeature;
            return m_mapFeatures.TryGetValue(strName, out pcFeature) && pcFeature.Type != EGenApiNodeType.CommandNode &&
                strName != "PayloadSize" && !(pcFeature.Locked && Cam.Grabbing);
        }

        public double GetValue(string strName, EGenApiNodeType eType)
        {
            SimFeature pcFeature = Get(strName, eType);
            if (strName == "PayloadSize")
            {
                return Cam.PayloadSize;
            }
            if (strName == "BalanceRatio" + m_strAbs)
            {
                return Cam.Balance[Selector];
            }
            return pcFeature.Value;
        }

        public void SetValue(string strName, EGenApiNodeType eType, double dValue)
        {
            SimFeature pcFeature = Get(strName, eType);
            if (!IsWritable(strName))
            {
                throw new Exception("Node not writable: " + strName);
            }
            if (dValue < pcFeature.Min || dValue > pcFeature.Max || (pcFeature.Inc > 0 && (dValue - pcFeature.Min) % pcFeature.Inc != 0))
            {
                throw new Exception(string.Format("Value {0} out of range for {1}", dValue, strName));
            }
            if (strName == "BalanceRatio" + m_strAbs)
            {
                Cam.Balance[Selector] = dValue;
            }
            else
            {
                pcFeature.Value = dValue;
            }
            Apply();
        }

        public void SetText(string strName, string strValue)
        {
            SimFeature pcFeature = Get(strName, EGenApiNodeType.EnumerationNode);
            if (Array.IndexOf(pcFeature.Entries, strValue) < 0 || !IsWritable(strName))
            {
                throw new Exception(string.Format("Cannot set {0} to '{1}'", strName, strValue));
            }
            pcFeature.Text = strValue;
            Apply();
        }

        public void Execute(string strName)
        {
            Get(strName, EGenApiNodeType.CommandNode);
            if (strName == "AcquisitionStart")
            {
                Cam.Start();
            }
            else if (strName == "AcquisitionStop")
            {
                Cam.Stop();
            }
            else if (Cam.TriggerMode && m_mapFeatures["TriggerSource"].Text == "Software")
            {
                Cam.SoftwareTrigger();
            }
        }

        // 把特征值交给模拟相机
        private void Apply()
        {
            SimFeature pcWB = m_mapFeatures["BalanceWhiteAuto"];
            if (pcWB.Text != "Off")
            {
                // 自动白平衡: 场景的灰度世界比值为 1:1:1
                Cam.Balance[0] = Cam.Balance[1] = Cam.Balance[2] = 1;
                if (pcWB.Text == "Once")
                {
                    pcWB.Text = "Off";
                }
            }
            Cam.Width = (int)m_mapFeatures["Width"].Value;
            Cam.Height = (int)m_mapFeatures["Height"].Value;
            Cam.OffsetX = (int)m_mapFeatures["OffsetX"].Value;
            Cam.OffsetY = (int)m_mapFeatures["OffsetY"].Value;
            Cam.Pixel = s_aePixel[Array.IndexOf(s_astrPixFmt, m_mapFeatures["PixelFormat"].Text)];
            Cam.ExposureUs = m_mapFeatures["ExposureTime" + m_strAbs].Value;
            // GainRaw is taken as decibels here. On a camera, GainRaw counts device-specific raw
            // steps, not dB.
            Cam.GainDb = m_mapFeatures[m_strAbs.Length > 0 ? "GainRaw" : "Gain"].Value;
            Cam.Gamma = m_mapFeatures["GammaEnable"].Value == 0 ? 1 : m_mapFeatures["Gamma" + m_strAbs].Value;
            Cam.TriggerMode = m_mapFeatures["TriggerMode"].Text == "On";
        }
    }

    public static class GenApi
    {
        public static NODE_HANDLE NodeMapGetNode(NODEMAP_HANDLE hMap, string strName)
        {
            // An unknown name throws here. pylon instead returns a node handle whose IsValid is
            // false.
            return new NODE_HANDLE { Feature = Pylon.Dev(hMap.Dev).Get(strName) };
        }

        public static EGenApiNodeType NodeGetType(NODE_HANDLE hNode)
        {
            return hNode.Feature.Type;
        }
    }

    public static class Pylon
    {
        public const int cPylonAccessModeControl = 1;
        public const int cPylonAccessModeStream = 2;

        private static readonly SimDevice[] s_apcDevices =
        {
            new SimDevice("21500001", "02:00:00:00:00:01", "127.0.1.1", false),
            new SimDevice("21500002", "02:00:00:00:00:02", "127.0.1.2", true)
        };
        private static int s_nInitCount = 0;

        internal static SimDevice Dev(PYLON_DEVICE_HANDLE hDev)
        {
            if (hDev == null || hDev.Dev == null || hDev.Mode == 0)
            {
                throw new Exception("The device is not open.");
            }
            return hDev.Dev;
        }

        public static void Initialize()
        {
            s_nInitCount++;
        }

        public static void Terminate()
        {
            if (s_nInitCount > 0)
            {
                s_nInitCount--;
            }
        }

        public static uint EnumerateDevices()
        {
            if (s_nInitCount == 0)
            {
                throw new Exception("pylon is not initialized.");
            }
            return (uint)s_apcDevices.Length;
        }

        public static PYLON_DEVICE_INFO_HANDLE GetDeviceInfoHandle(uint nIndex)
        {
            return new PYLON_DEVICE_INFO_HANDLE { Dev = s_apcDevices[nIndex] };
        }

        public static string DeviceInfoGetPropertyValueByName(PYLON_DEVICE_INFO_HANDLE hInfo, string strName)
        {
            return hInfo.Dev.Info[strName];
        }

        public static void GigEForceIp(string strMac, string strIp, string strSubnet, string strGateway)
        {
            SimDevice pcDev = Array.Find(s_apcDevices, d => d.Info["MacAddress"] == strMac);
            if (pcDev == null)
            {
                throw new Exception("No device with MAC " + strMac);
            }
            pcDev.Info["IpAddress"] = strIp;
            pcDev.Info["SubnetMask"] = strSubnet;
            pcDev.Info["DefaultGateway"] = strGateway;
        }

        public static PYLON_DEVICE_HANDLE CreateDeviceByIndex(uint nIndex)
        {
            return new PYLON_DEVICE_HANDLE { Dev = s_apcDevices[nIndex] };
        }

        public static void DeviceOpen(PYLON_DEVICE_HANDLE hDev, int nMode)
        {
            if (hDev.Dev.Owner != null && hDev.Dev.Owner != hDev)
            {
                throw new Exception("The device is controlled by another application.");
            }
            hDev.Dev.Owner = hDev;
            hDev.Mode = nMode;
        }

        public static bool DeviceIsOpen(PYLON_DEVICE_HANDLE hDev)
        {
            return hDev.Mode != 0;
        }

        public static void DeviceClose(PYLON_DEVICE_HANDLE hDev)
        {
            if (hDev.Mode != 0)
            {
                hDev.Dev.Owner = null;
            }
            hDev.Mode = 0;
        }

        public static void DestroyDevice(PYLON_DEVICE_HANDLE hDev)
        {
            hDev.Dev = null;
        }

        public static NODEMAP_HANDLE DeviceGetNodeMap(PYLON_DEVICE_HANDLE hDev)
        {
            return new NODEMAP_HANDLE { Dev = hDev };
        }

        public static bool DeviceFeatureIsAvailable(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return Dev(hDev).IsAvailable(strName);
        }

        public static bool DeviceFeatureIsWritable(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return Dev(hDev).IsWritable(strName);
        }

        public static string DeviceFeatureToString(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return Dev(hDev).Get(strName, EGenApiNodeType.EnumerationNode).Text;
        }

        public static void DeviceFeatureFromString(PYLON_DEVICE_HANDLE hDev, string strName, string strValue)
        {
            Dev(hDev).SetText(strName, strValue);
        }

        public static long DeviceGetIntegerFeature(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return (long)Dev(hDev).GetValue(strName, EGenApiNodeType.IntegerNode);
        }

        public static long DeviceGetIntegerFeatureMin(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return (long)Dev(hDev).Get(strName, EGenApiNodeType.IntegerNode).Min;
        }

        public static long DeviceGetIntegerFeatureMax(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return (long)Dev(hDev).Get(strName, EGenApiNodeType.IntegerNode).Max;
        }

        public static long DeviceGetIntegerFeatureInc(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return (long)Dev(hDev).Get(strName, EGenApiNodeType.IntegerNode).Inc;
        }

        public static void DeviceSetIntegerFeature(PYLON_DEVICE_HANDLE hDev, string strName, long nValue)
        {
            Dev(hDev).SetValue(strName, EGenApiNodeType.IntegerNode, nValue);
        }

        public static double DeviceGetFloatFeature(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return Dev(hDev).GetValue(strName, EGenApiNodeType.FloatNode);
        }

        public static double DeviceGetFloatFeatureMin(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return Dev(hDev).Get(strName, EGenApiNodeType.FloatNode).Min;
        }

        public static double DeviceGetFloatFeatureMax(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            return Dev(hDev).Get(strName, EGenApiNodeType.FloatNode).Max;
        }

        public static void DeviceSetFloatFeature(PYLON_DEVICE_HANDLE hDev, string strName, double dValue)
        {
            Dev(hDev).SetValue(strName, EGenApiNodeType.FloatNode, dValue);
        }

        public static void DeviceSetBooleanFeature(PYLON_DEVICE_HANDLE hDev, string strName, bool bValue)
        {
            Dev(hDev).SetValue(strName, EGenApiNodeType.BooleanNode, bValue ? 1 : 0);
        }

        public static void DeviceExecuteCommandFeature(PYLON_DEVICE_HANDLE hDev, string strName)
        {
            Dev(hDev).Execute(strName);
        }

        public static PYLON_STREAMGRABBER_HANDLE DeviceGetStreamGrabber(PYLON_DEVICE_HANDLE hDev, uint nIndex)
        {
            SimDevice pcDev = Dev(hDev);
            if ((hDev.Mode & cPylonAccessModeStream) == 0 || nIndex != 0)
            {
                throw new Exception("No stream grabber " + nIndex);
            }
            return new PYLON_STREAMGRABBER_HANDLE { Dev = pcDev };
        }

        public static void StreamGrabberOpen(PYLON_STREAMGRABBER_HANDLE hGrabber)
        {
            hGrabber.OnFrame = pcFrame => deliver(hGrabber, pcFrame);
            hGrabber.Dev.Cam.FrameReady += hGrabber.OnFrame;
        }

        public static void StreamGrabberClose(PYLON_STREAMGRABBER_HANDLE hGrabber)
        {
            hGrabber.Dev.Cam.FrameReady -= hGrabber.OnFrame;
        }

        public static PYLON_WAITOBJECT_HANDLE StreamGrabberGetWaitObject(PYLON_STREAMGRABBER_HANDLE hGrabber)
        {
            return new PYLON_WAITOBJECT_HANDLE { Grabber = hGrabber };
        }

        public static void StreamGrabberSetMaxNumBuffer(PYLON_STREAMGRABBER_HANDLE hGrabber, uint nCount)
        {
            hGrabber.MaxNumBuffer = nCount;
        }

        public static void StreamGrabberSetMaxBufferSize(PYLON_STREAMGRABBER_HANDLE hGrabber, uint nSize)
        {
            hGrabber.MaxBufferSize = nSize;
        }

        public static void StreamGrabberPrepareGrab(PYLON_STREAMGRABBER_HANDLE hGrabber)
        {
            StreamGrabberFinishGrab(hGrabber);
        }

        public static void StreamGrabberFinishGrab(PYLON_STREAMGRABBER_HANDLE hGrabber)
        {
            lock (hGrabber)
            {
                hGrabber.Input.Clear();
                hGrabber.Output.Clear();
            }
        }

        /// <summary>
        /// This stub does not check that StreamGrabberPrepareGrab has been called. pylon only lets
        /// buffers be registered after that call.
        /// </summary>
        public static PYLON_STREAMBUFFER_HANDLE StreamGrabberRegisterBuffer<T>(PYLON_STREAMGRABBER_HANDLE hGrabber, ref PylonBuffer<T> pcBuffer) where T : struct
        {
            int nSize = Buffer.ByteLength(pcBuffer.Array);
            if (hGrabber.Registered.Count >= hGrabber.MaxNumBuffer || nSize > hGrabber.MaxBufferSize)
            {
                throw new Exception("Buffer exceeds MaxNumBuffer or MaxBufferSize.");
            }
            PYLON_STREAMBUFFER_HANDLE hBuffer = new PYLON_STREAMBUFFER_HANDLE { Pointer = pcBuffer.Pointer, Size = nSize };
            hGrabber.Registered.Add(hBuffer);
            return hBuffer;
        }

        public static void StreamGrabberDeregisterBuffer(PYLON_STREAMGRABBER_HANDLE hGrabber, PYLON_STREAMBUFFER_HANDLE hBuffer)
        {
            hGrabber.Registered.Remove(hBuffer);
        }

        public static void StreamGrabberQueueBuffer(PYLON_STREAMGRABBER_HANDLE hGrabber, PYLON_STREAMBUFFER_HANDLE hBuffer, int nContext)
        {
            if (!hGrabber.Registered.Contains(hBuffer))
            {
                throw new Exception("Buffer is not registered.");
            }
            lock (hGrabber)
            {
                hGrabber.Input.Enqueue(new PylonGrabResult_t { hBuffer = hBuffer, Context = nContext });
            }
        }

        public static bool StreamGrabberRetrieveResult(PYLON_STREAMGRABBER_HANDLE hGrabber, out PylonGrabResult_t pcResult)
        {
            lock (hGrabber)
            {
                if (hGrabber.Output.Count == 0)
                {
                    pcResult = new PylonGrabResult_t();
                    return false;
                }
                pcResult = hGrabber.Output.Dequeue();
                return true;
            }
        }

        public static void StreamGrabberCancelGrab(PYLON_STREAMGRABBER_HANDLE hGrabber)
        {
            lock (hGrabber)
            {
                while (hGrabber.Input.Count > 0)
                {
                    PylonGrabResult_t pcResult = hGrabber.Input.Dequeue();
                    pcResult.Status = EPylonGrabStatus.Canceled;
                    hGrabber.Output.Enqueue(pcResult);
                }
                Monitor.PulseAll(hGrabber);
            }
        }

        // 等到有结果可取, 超时返回 false
        public static bool WaitObjectWait(PYLON_WAITOBJECT_HANDLE hWait, uint nTimeOutMS)
        {
            PYLON_STREAMGRABBER_HANDLE hGrabber = hWait.Grabber;
            DateTime tEnd = DateTime.Now.AddMilliseconds(nTimeOutMS);
            lock (hGrabber)
            {
                while (hGrabber.Output.Count == 0)
                {
                    int nLeft = (int)(tEnd - DateTime.Now).TotalMilliseconds;
                    if (nLeft <= 0)
                    {
                        return false;
                    }
                    Monitor.Wait(hGrabber, nLeft);
                }
                return true;
            }
        }

        // 模拟相机出帧: 填入最早排队的缓冲, 没有空缓冲则丢帧
        private static void deliver(PYLON_STREAMGRABBER_HANDLE hGrabber, SimFrame pcFrame)
        {
            lock (hGrabber)
            {
                if (hGrabber.Input.Count == 0)
                {
                    return;
                }
                PylonGrabResult_t pcResult = hGrabber.Input.Dequeue();
                pcResult.SizeX = pcFrame.Width;
                pcResult.SizeY = pcFrame.Height;
                pcResult.PixelType = EPylonPixelType.PixelType_Mono8 + Array.IndexOf(SimDevice.s_aePixel, pcFrame.Pixel);
                if (pcFrame.Data.Length > pcResult.hBuffer.Size)
                {
                    pcResult.Status = EPylonGrabStatus.Failed;
                    pcResult.ErrorCode = 1;     //缓冲太小
                }
                else
                {
                    Marshal.Copy(pcFrame.Data, 0, pcResult.hBuffer.Pointer, pcFrame.Data.Length);
                    pcResult.Status = EPylonGrabStatus.Grabbed;
                }
                hGrabber.Output.Enqueue(pcResult);
                Monitor.PulseAll(hGrabber);
            }
        }
    }
}
