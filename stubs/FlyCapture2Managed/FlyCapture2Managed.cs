// Stands in for Point Grey's FlyCapture2 managed SDK (FlyCapture2Managed), which cannot be had here, and
// simulates cameras: two GigE cameras, serial numbers 15230001 and 15230002 at 127.0.0.11 and 127.0.0.12,
// 640x480, their frames synthesised by StubSimulation.SimCamera. No network is touched.
// Only the members PointGrayCaller calls are here, written from its call sites.
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using StubSimulation;

namespace FlyCapture2Managed
{
    // Distinct bit flags, as Format7Info.pixelFormatBitField holds them.
    public enum PixelFormat
    {
        PIXEL_FORMAT_MONO8 = 0x1,
        PIXEL_FORMAT_RAW8 = 0x2,      // Bayer RGGB
        PIXEL_FORMAT_422YUV8 = 0x4,   // U,Y,V,Y
        PIXEL_FORMAT_RGB8 = 0x8
    }

    public enum PropertyType { SHUTTER, GAIN, GAMMA, WHITE_BALANCE, TRIGGER_MODE, TRIGGER_DELAY }

    public enum Mode { MODE_0 }

    public class FC2Exception : Exception
    {
        public FC2Exception(string strMessage) : base(strMessage)
        {
        }
    }

    public class ManagedPGRGuid
    {
        internal SimDevice m_pcDevice;
    }

    // Identifies the network interface of one simulated camera.
    public class MACAddress
    {
    }

    public class CameraInfo
    {
        public uint serialNumber;
        public MACAddress macAddress;
        public IPAddress ipAddress;
        public IPAddress subnetMask;
        public IPAddress defaultGateway;
    }

    public class CameraProperty
    {
        internal PropertyType m_eType;
        public bool present = true;
        public bool autoManualMode;
        public bool onePush;
        public bool onOff;
        public bool absControl;
        public float absValue;   // SHUTTER in ms, GAIN in dB, TRIGGER_DELAY in s
        public uint valueA;      // WHITE_BALANCE: red, 103 = 1.0
        public uint valueB;      // WHITE_BALANCE: green, 103 = 1.0

        internal CameraProperty Clone()
        {
            return (CameraProperty)MemberwiseClone();
        }
    }

    public class TriggerMode
    {
        public bool onOff;
        public uint mode;
        public uint parameter;
        public uint source;   // 0, 1: lines; 7: software
    }

    public class FC2Config
    {
        public int grabTimeout;   // ms
    }

    public class Format7ImageSettings
    {
        public uint offsetX;
        public uint offsetY;
        public uint width;
        public uint height;
        public PixelFormat pixelFormat;
    }

    public class Format7Info
    {
        public uint maxWidth;
        public uint maxHeight;
        public uint offsetHStepSize;
        public uint offsetVStepSize;
        public uint pixelFormatBitField;
    }

    public class ManagedImage
    {
        private IntPtr m_pBuffer = IntPtr.Zero;
        private int m_nCapacity;

        public uint receivedDataSize { get; private set; }
        public uint stride { get; private set; }
        public PixelFormat pixelFormat { get; private set; }
        // stays valid until the next RetrieveBuffer into this image
        public unsafe byte* data { get { return (byte*)m_pBuffer; } }

        internal void set(SimFrame pcFrame)
        {
            if (m_nCapacity < pcFrame.Data.Length)
            {
                m_pBuffer = m_pBuffer == IntPtr.Zero ? Marshal.AllocHGlobal(pcFrame.Data.Length)
                                                     : Marshal.ReAllocHGlobal(m_pBuffer, (IntPtr)pcFrame.Data.Length);
                m_nCapacity = pcFrame.Data.Length;
            }
            Marshal.Copy(pcFrame.Data, 0, m_pBuffer, pcFrame.Data.Length);
            receivedDataSize = (uint)pcFrame.Data.Length;
            stride = (uint)pcFrame.Stride;
            pixelFormat = SimDevice.toFormat(pcFrame.Pixel);
        }

        ~ManagedImage()
        {
            if (m_pBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_pBuffer);
            }
        }
    }

    // One simulated camera: its features as the caller set them, and the frame synthesis.
    internal class SimDevice
    {
        public static readonly SimDevice[] s_apcAll = { new SimDevice(15230001, 11, SimPixel.Mono8), new SimDevice(15230002, 12, SimPixel.BayerRG8) };

        private static readonly PixelFormat[] s_aeFormats = { PixelFormat.PIXEL_FORMAT_MONO8, PixelFormat.PIXEL_FORMAT_RAW8,
                                                              PixelFormat.PIXEL_FORMAT_422YUV8, PixelFormat.PIXEL_FORMAT_RGB8 };
        private static readonly SimPixel[] s_aePixels = { SimPixel.Mono8, SimPixel.BayerRG8, SimPixel.UYVY, SimPixel.RGB8 };

        public readonly uint m_nSerial;
        public readonly MACAddress m_pcMac = new MACAddress();
        public IPAddress m_pcAddress;
        public IPAddress m_pcSubnet = IPAddress.Parse("255.0.0.0");
        public IPAddress m_pcGateway = IPAddress.Parse("127.0.0.1");
        public readonly SimCamera m_pcSim = new SimCamera(640, 480);
        public TriggerMode m_pcTrigger = new TriggerMode();
        public readonly Dictionary<PropertyType, CameraProperty> m_mapProps = new Dictionary<PropertyType, CameraProperty>();

        private SimDevice(uint nSerial, int nHost, SimPixel ePixel)
        {
            m_nSerial = nSerial;
            m_pcAddress = IPAddress.Parse("127.0.0." + nHost);
            m_pcSim.Pixel = ePixel;
            foreach (PropertyType eType in Enum.GetValues(typeof(PropertyType)))
            {
                m_mapProps[eType] = new CameraProperty { m_eType = eType };
            }
            m_mapProps[PropertyType.SHUTTER].absValue = 10;
            m_mapProps[PropertyType.GAMMA].absValue = 1;
            m_mapProps[PropertyType.WHITE_BALANCE].valueA = m_mapProps[PropertyType.WHITE_BALANCE].valueB = 103;
        }

        public static PixelFormat toFormat(SimPixel ePixel)
        {
            return s_aeFormats[Array.IndexOf(s_aePixels, ePixel)];
        }

        public static int indexOf(PixelFormat eFormat)
        {
            return Array.IndexOf(s_aeFormats, eFormat);
        }

        public static SimPixel toPixel(PixelFormat eFormat)
        {
            return s_aePixels[indexOf(eFormat)];
        }

        public void setProperty(CameraProperty pcProp)
        {
            pcProp = pcProp.Clone();
            switch (pcProp.m_eType)
            {
                case PropertyType.SHUTTER:
                    m_pcSim.ExposureUs = pcProp.absValue * 1000;
                    break;
                case PropertyType.GAIN:
                    m_pcSim.GainDb = pcProp.absValue;
                    break;
                case PropertyType.GAMMA:
                    m_pcSim.Gamma = pcProp.onOff ? pcProp.absValue : 1;
                    break;
                case PropertyType.WHITE_BALANCE:
                    if (pcProp.onOff || pcProp.onePush)
                    {
                        // On balances the ROI to grey, OnePush does it once and keeps the ratios as values
                        m_pcSim.BalanceToGrey(0, 1023 / 103.0);
                        pcProp.valueA = (uint)Math.Round(m_pcSim.Balance[0] * 103);
                        pcProp.valueB = (uint)Math.Round(m_pcSim.Balance[1] * 103);
                        pcProp.onePush = false;
                    }
                    else
                    {
                        m_pcSim.Balance = new double[] { pcProp.valueA / 103.0, pcProp.valueB / 103.0, 1 };
                    }
                    break;
            }
            m_mapProps[pcProp.m_eType] = pcProp;
        }
    }

    public class ManagedBusManager
    {
        public uint GetNumOfCameras()
        {
            // Always the two simulated devices in this stub, whereas the SDK counts the cameras
            // actually found on the bus.
            return (uint)SimDevice.s_apcAll.Length;
        }

        public uint GetCameraSerialNumberFromIndex(uint nIndex)
        {
            return SimDevice.s_apcAll[nIndex].m_nSerial;
        }

        // null when no camera has that serial number
        public ManagedPGRGuid GetCameraFromSerialNumber(uint nSerial)
        {
            foreach (SimDevice pcDevice in SimDevice.s_apcAll)
            {
                if (pcDevice.m_nSerial == nSerial)
                {
                    return new ManagedPGRGuid { m_pcDevice = pcDevice };
                }
            }
            return null;
        }

        public static List<CameraInfo> DiscoverGigECameras()
        {
            // Builds the list from the fixed simulated devices with no network search, unlike the
            // SDK, which broadcasts on the network to find GigE cameras.
            List<CameraInfo> lstInfo = new List<CameraInfo>();
            foreach (SimDevice pcDevice in SimDevice.s_apcAll)
            {
                lstInfo.Add(new CameraInfo
                {
                    serialNumber = pcDevice.m_nSerial,
                    macAddress = pcDevice.m_pcMac,
                    ipAddress = pcDevice.m_pcAddress,
                    subnetMask = pcDevice.m_pcSubnet,
                    defaultGateway = pcDevice.m_pcGateway
                });
            }
            return lstInfo;
        }

        public static void ForceIPAddressToCamera(MACAddress pcMac, IPAddress pcAddress, IPAddress pcSubnet, IPAddress pcGateway)
        {
            foreach (SimDevice pcDevice in SimDevice.s_apcAll)
            {
                if (pcDevice.m_pcMac == pcMac)
                {
                    // Only the stored fields change here. The SDK sends the new address to the
                    // camera over the network.
                    pcDevice.m_pcAddress = pcAddress;
                    pcDevice.m_pcSubnet = pcSubnet;
                    pcDevice.m_pcGateway = pcGateway;
                    return;
                }
            }
            throw new FC2Exception("No camera with that MAC address");
        }
    }

    public class ManagedCamera
    {
        private const uint c_nSoftwareTrigger = 0x62C;
        private SimDevice m_pcDevice;
        private int m_nGrabTimeout;

        private SimDevice device()
        {
            if (m_pcDevice == null)
            {
                throw new FC2Exception("Camera is not connected");
            }
            return m_pcDevice;
        }

        public void Connect(ManagedPGRGuid pcGuid)
        {
            m_pcDevice = pcGuid.m_pcDevice;
        }

        public bool IsConnected()
        {
            return m_pcDevice != null;
        }

        public void Disconnect()
        {
            device().m_pcSim.Stop();
            m_pcDevice = null;
        }

        public void Dispose()
        {
            if (m_pcDevice != null)
            {
                Disconnect();
            }
        }

        public void StartCapture()
        {
            device().m_pcSim.Start();
        }

        public void StopCapture()
        {
            device().m_pcSim.Stop();
        }

        public FC2Config GetConfiguration()
        {
            device();
            return new FC2Config { grabTimeout = m_nGrabTimeout };
        }

        public void SetConfiguration(FC2Config pcConfig)
        {
            device();
            m_nGrabTimeout = pcConfig.grabTimeout;
        }

        // throws when no frame comes within grabTimeout
        public void RetrieveBuffer(ManagedImage pcImage)
        {
            SimFrame pcFrame;
            if (!device().m_pcSim.Grabbing)
            {
                throw new FC2Exception("Capture is not started");
            }
            if (!m_pcDevice.m_pcSim.WaitFrame(m_nGrabTimeout, out pcFrame))
            {
                throw new FC2Exception("Timeout retrieving buffer");
            }
            pcImage.set(pcFrame);
        }

        public Format7Info GetFormat7Info(Mode eMode, ref bool bSupported)
        {
            SimCamera pcSim = device().m_pcSim;
            bSupported = eMode == Mode.MODE_0;
            return new Format7Info
            {
                maxWidth = (uint)pcSim.SensorWidth,
                maxHeight = (uint)pcSim.SensorHeight,
                offsetHStepSize = 4,
                offsetVStepSize = 2,
                pixelFormatBitField = (uint)(PixelFormat.PIXEL_FORMAT_MONO8 | PixelFormat.PIXEL_FORMAT_RAW8 |
                                             PixelFormat.PIXEL_FORMAT_422YUV8 | PixelFormat.PIXEL_FORMAT_RGB8)
            };
        }

        public void GetFormat7Configuration(Format7ImageSettings pcSettings, ref uint nPacketSize, ref float fPercentage)
        {
            SimCamera pcSim = device().m_pcSim;
            pcSettings.offsetX = (uint)pcSim.OffsetX;
            pcSettings.offsetY = (uint)pcSim.OffsetY;
            pcSettings.width = (uint)pcSim.Width;
            pcSettings.height = (uint)pcSim.Height;
            pcSettings.pixelFormat = SimDevice.toFormat(pcSim.Pixel);
            // Packet size and speed percentage are fixed values here, and SetFormat7Configuration
            // ignores fPercentSpeed. In the SDK both are camera settings that are read back and
            // applied.
            nPacketSize = 9000;
            fPercentage = 100;
        }

        // Offsets in steps of 4 (horizontal) and 2 (vertical), sizes in steps of 2, inside the sensor; one supported format.
        // While capturing, the stream restarts with the new settings (frames of the old ones are dropped).
        public void SetFormat7Configuration(Format7ImageSettings pcSettings, float fPercentSpeed)
        {
            SimCamera pcSim = device().m_pcSim;
            if (pcSettings.width == 0 || pcSettings.height == 0 ||
                pcSettings.offsetX + pcSettings.width > pcSim.SensorWidth || pcSettings.offsetY + pcSettings.height > pcSim.SensorHeight ||
                (pcSettings.offsetX & 3) != 0 || ((pcSettings.width | pcSettings.offsetY | pcSettings.height) & 1) != 0 ||
                SimDevice.indexOf(pcSettings.pixelFormat) < 0)
            {
                throw new FC2Exception("Invalid Format7 settings");
            }
            bool bGrabbing = pcSim.Grabbing;
            pcSim.Stop();
            pcSim.OffsetX = (int)pcSettings.offsetX;
            pcSim.OffsetY = (int)pcSettings.offsetY;
            pcSim.Width = (int)pcSettings.width;
            pcSim.Height = (int)pcSettings.height;
            pcSim.Pixel = SimDevice.toPixel(pcSettings.pixelFormat);
            if (bGrabbing)
            {
                pcSim.Start();
            }
        }

        public CameraProperty GetProperty(PropertyType eType)
        {
            return device().m_mapProps[eType].Clone();
        }

        public void SetProperty(CameraProperty pcProp)
        {
            device().setProperty(pcProp);
        }

        public TriggerMode GetTriggerMode()
        {
            TriggerMode pcMode = device().m_pcTrigger;
            return new TriggerMode { onOff = pcMode.onOff, mode = pcMode.mode, parameter = pcMode.parameter, source = pcMode.source };
        }

        public void SetTriggerMode(TriggerMode pcMode)
        {
            SimDevice pcDevice = device();
            pcDevice.m_pcTrigger = new TriggerMode { onOff = pcMode.onOff, mode = pcMode.mode, parameter = pcMode.parameter, source = pcMode.source };
            pcDevice.m_pcSim.TriggerMode = pcMode.onOff;
        }

        // 0x62C: software trigger; bit 31 written fires one frame (trigger on, source 7), read back clear = ready.
        public void WriteRegister(uint nAddress, uint nValue)
        {
            SimDevice pcDevice = device();
            // Only the software-trigger register is accepted in this stub. The SDK writes any
            // register address to the camera.
            if (nAddress != c_nSoftwareTrigger)
            {
                throw new FC2Exception("Register not supported");
            }
            if ((nValue >> 31) != 0 && pcDevice.m_pcTrigger.onOff && pcDevice.m_pcTrigger.source == 7)
            {
                pcDevice.m_pcSim.SoftwareTrigger();
            }
        }

        public uint ReadRegister(uint nAddress)
        {
            device();
            if (nAddress != c_nSoftwareTrigger)
            {
                throw new FC2Exception("Register not supported");
            }
            // Always reads 0 here, so the trigger always looks ready. The SDK returns the
            // register's real content.
            return 0;
        }
    }
}
