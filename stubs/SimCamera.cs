// Stand-in core shared by the vendor SDK stand-ins in stubs/ (linked into each): it simulates one camera.
// The real SDKs and cameras cannot be had; this keeps the features the project sets and synthesises frames.
//
// Scene (sensor coordinates, so an offset ROI shows another part of it):
//   three vertical bands of equal width, left R,G,B = 180,60,60, middle 60,180,60, right 60,60,180;
//   a 32x32 white square on the bottom rows that moves 16 px to the right each frame (frame-to-frame change).
// Levels are scaled by ExposureUs / 10000 and by the gain (dB), then by the white-balance ratios (R, G, B),
// then the gamma (out = 255 * (v / 255) ^ (1 / Gamma)), clamped to 0..255, and rendered in Pixel.
using System;
using System.Collections.Generic;
using System.Threading;

namespace StubSimulation
{
    internal enum SimPixel { Mono8, BayerRG8, BayerGR8, BayerGB8, BayerBG8, RGB8, BGR8, YUYV, UYVY }

    internal class SimFrame
    {
        public byte[] Data;
        public int Width;
        public int Height;
        public int Stride;
        public SimPixel Pixel;
        public long Index;
    }

    internal class SimCamera
    {
        public readonly int SensorWidth;
        public readonly int SensorHeight;
        public int Width;
        public int Height;
        public int OffsetX;
        public int OffsetY;
        public SimPixel Pixel = SimPixel.Mono8;
        public double ExposureUs = 10000;
        public double GainDb = 0;
        public double Gamma = 1;
        public double[] Balance = { 1, 1, 1 };
        public bool TriggerMode;
        public int FrameIntervalMs = 20;
        public event Action<SimFrame> FrameReady;

        private readonly object m_pcLock = new object();
        private readonly Queue<SimFrame> m_pcFrames = new Queue<SimFrame>();
        private int m_nTriggers;
        private long m_nIndex;
        private Thread m_pcThread;
        private volatile bool m_bRunning;

        public SimCamera(int nSensorWidth = 640, int nSensorHeight = 480)
        {
            SensorWidth = Width = nSensorWidth;
            SensorHeight = Height = nSensorHeight;
        }

        public bool Grabbing { get { return m_bRunning; } }

        public static int BytesPerPixel(SimPixel ePixel)
        {
            switch (ePixel)
            {
                case SimPixel.RGB8:
                case SimPixel.BGR8:
                    return 3;
                case SimPixel.YUYV:
                case SimPixel.UYVY:
                    return 2;
                default:
                    return 1;
            }
        }

        public int PayloadSize { get { return Width * Height * BytesPerPixel(Pixel); } }

        public void Start()
        {
            lock (m_pcLock)
            {
                if (m_bRunning)
                {
                    return;
                }
                m_pcFrames.Clear();
                m_nTriggers = 0;
                m_bRunning = true;
            }
            m_pcThread = new Thread(Run) { IsBackground = true };
            m_pcThread.Start();
        }

        // Returns after the producing thread (and any FrameReady handler in progress) has ended.
        public void Stop()
        {
            lock (m_pcLock)
            {
                m_bRunning = false;
                Monitor.PulseAll(m_pcLock);
            }
            if (m_pcThread != null && m_pcThread != Thread.CurrentThread)
            {
                m_pcThread.Join();
            }
            m_pcThread = null;
        }

        public void SoftwareTrigger()
        {
            lock (m_pcLock)
            {
                m_nTriggers++;
                Monitor.PulseAll(m_pcLock);
            }
        }

        // Waits up to nTimeoutMs for the next frame; false when none came.
        public bool WaitFrame(int nTimeoutMs, out SimFrame pcFrame)
        {
            DateTime tEnd = DateTime.Now.AddMilliseconds(nTimeoutMs);
            lock (m_pcLock)
            {
                while (m_pcFrames.Count == 0)
                {
                    int nLeft = (int)(tEnd - DateTime.Now).TotalMilliseconds;
                    if (nLeft <= 0 || !m_bRunning)
                    {
                        pcFrame = null;
                        return false;
                    }
                    Monitor.Wait(m_pcLock, nLeft);
                }
                pcFrame = m_pcFrames.Dequeue();
                return true;
            }
        }

        private void Run()
        {
            while (true)
            {
                lock (m_pcLock)
                {
                    if (TriggerMode)
                    {
                        while (m_bRunning && TriggerMode && m_nTriggers == 0)
                        {
                            Monitor.Wait(m_pcLock, 50);
                        }
                        if (m_nTriggers > 0)
                        {
                            m_nTriggers--;
                        }
                    }
                    else if (m_bRunning)
                    {
                        Monitor.Wait(m_pcLock, FrameIntervalMs);
                    }
                    if (!m_bRunning)
                    {
                        return;
                    }
                }
                SimFrame pcFrame = Render(m_nIndex++);
                lock (m_pcLock)
                {
                    m_pcFrames.Enqueue(pcFrame);
                    while (m_pcFrames.Count > 4)
                    {
                        m_pcFrames.Dequeue();
                    }
                    Monitor.PulseAll(m_pcLock);
                }
                Action<SimFrame> fnReady = FrameReady;
                if (fnReady != null)
                {
                    fnReady(pcFrame);
                }
            }
        }

        // Auto white balance: the ratios that bring the mean colour of the scene in the ROI to grey,
        // kept within the SDK's range of ratios.
        public void BalanceToGrey(double dMin, double dMax)
        {
            double[] adSum = new double[3];
            double[] adRGB = new double[3];
            for (int y = OffsetY; y < OffsetY + Height; y += 4)
            {
                for (int x = OffsetX; x < OffsetX + Width; x += 4)
                {
                    SceneColor(x, y, 0, SensorWidth, SensorHeight, adRGB);
                    for (int c = 0; c < 3; c++)
                    {
                        adSum[c] += adRGB[c];
                    }
                }
            }
            for (int c = 0; c < 3; c++)
            {
                Balance[c] = Math.Max(dMin, Math.Min(dMax, adSum[1] / adSum[c]));
            }
        }

        // The scene's colour (R, G, B, before exposure, gain, balance and gamma) at a sensor position.
        private static void SceneColor(int nX, int nY, long nFrame, int nSensorWidth, int nSensorHeight, double[] adRGB)
        {
            int nMarkX = (int)(nFrame * 16 % nSensorWidth);
            if (nY >= nSensorHeight - 32 && nX >= nMarkX && nX < nMarkX + 32)
            {
                adRGB[0] = adRGB[1] = adRGB[2] = 255;
                return;
            }
            int nBand = nX * 3 / nSensorWidth;
            adRGB[0] = nBand == 0 ? 180 : 60;
            adRGB[1] = nBand == 1 ? 180 : 60;
            adRGB[2] = nBand == 2 ? 180 : 60;
        }

        public SimFrame Render(long nFrame)
        {
            int nW, nH, nOffX, nOffY;
            SimPixel ePixel;
            double[] adGain = new double[3];
            double dGamma;
            lock (m_pcLock)
            {
                nW = Width; nH = Height; nOffX = OffsetX; nOffY = OffsetY; ePixel = Pixel;
                double dScale = ExposureUs / 10000.0 * Math.Pow(10, GainDb / 20.0);
                for (int c = 0; c < 3; c++)
                {
                    adGain[c] = dScale * Balance[c];
                }
                dGamma = Gamma > 0 ? Gamma : 1;
            }
            int nBpp = BytesPerPixel(ePixel);
            SimFrame pcFrame = new SimFrame { Width = nW, Height = nH, Stride = nW * nBpp, Pixel = ePixel, Index = nFrame };
            pcFrame.Data = new byte[pcFrame.Stride * nH];
            // scene levels are whole numbers: one table a channel
            byte[,] auchLut = new byte[3, 256];
            for (int c = 0; c < 3; c++)
            {
                for (int i = 0; i < 256; i++)
                {
                    double v = Math.Min(255, i * adGain[c]);
                    auchLut[c, i] = (byte)Math.Round(Math.Min(255, 255 * Math.Pow(v / 255, 1 / dGamma)));
                }
            }
            double[] adRGB = new double[3];
            byte[] auchRGB = new byte[3];
            for (int y = 0; y < nH; y++)
            {
                for (int x = 0; x < nW; x++)
                {
                    SceneColor(x + nOffX, y + nOffY, nFrame, SensorWidth, SensorHeight, adRGB);
                    for (int c = 0; c < 3; c++)
                    {
                        auchRGB[c] = auchLut[c, (int)adRGB[c]];
                    }
                    Put(pcFrame, x, y, auchRGB);
                }
            }
            return pcFrame;
        }

        private static void Put(SimFrame f, int x, int y, byte[] rgb)
        {
            int n = y * f.Stride;
            switch (f.Pixel)
            {
                case SimPixel.Mono8:
                    f.Data[n + x] = Luma(rgb);
                    break;
                case SimPixel.RGB8:
                    f.Data[n + 3 * x] = rgb[0]; f.Data[n + 3 * x + 1] = rgb[1]; f.Data[n + 3 * x + 2] = rgb[2];
                    break;
                case SimPixel.BGR8:
                    f.Data[n + 3 * x] = rgb[2]; f.Data[n + 3 * x + 1] = rgb[1]; f.Data[n + 3 * x + 2] = rgb[0];
                    break;
                case SimPixel.YUYV:
                case SimPixel.UYVY:
                    // BT.601 full range; U from the even pixel, V from the odd pixel of each pair
                    double dY = 0.299 * rgb[0] + 0.587 * rgb[1] + 0.114 * rgb[2];
                    bool bEven = (x & 1) == 0;
                    double dC = bEven ? 128 - 0.168736 * rgb[0] - 0.331264 * rgb[1] + 0.5 * rgb[2]
                                      : 128 + 0.5 * rgb[0] - 0.418688 * rgb[1] - 0.081312 * rgb[2];
                    int nY = f.Pixel == SimPixel.YUYV ? 0 : 1;
                    f.Data[n + 2 * x + nY] = Clamp(dY);
                    f.Data[n + 2 * x + 1 - nY] = Clamp(dC);
                    break;
                default:
                    f.Data[n + x] = rgb[BayerChannel(f.Pixel, x, y)];
                    break;
            }
        }

        // 0 = R, 1 = G, 2 = B at (x, y) of a Bayer pattern named by its top-left 2x2 cell
        private static int BayerChannel(SimPixel ePixel, int x, int y)
        {
            string strCell = ePixel == SimPixel.BayerRG8 ? "RGGB" : ePixel == SimPixel.BayerGR8 ? "GRBG"
                           : ePixel == SimPixel.BayerGB8 ? "GBRG" : "BGGR";
            return "RGB".IndexOf(strCell[(y & 1) * 2 + (x & 1)]);
        }

        private static byte Luma(byte[] rgb)
        {
            return Clamp(0.299 * rgb[0] + 0.587 * rgb[1] + 0.114 * rgb[2]);
        }

        private static byte Clamp(double d)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(d)));
        }
    }
}
