/*
 * Simulates a camera that, on each fetch, waits for the configured delay or for a trigger. It then
 * draws the frame number and the current time on a 640x480 24-bit bitmap. Calls follow the vendor
 * camera pattern: getInstanceByID shares one object per ID, init reads the delay setting, start
 * may launch a thread that fetches and hands each frame to a callback, and stop joins that thread.
 * trigger and fetchImage share an auto-reset event, so one trigger cuts one wait short.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Definer;



//虚拟的延时相机: 每次取图等待设定的延时后生成一帧 640x480 的24位图像(画有帧号和时间)，接口与厂商相机一致.
//相机的设置即为延时(ms).
namespace VirtualCamCaller
{
    //----------------------------------------------------------------------------------------
    /// <summary>
    /// 虚拟的延时相机。
    /// </summary>
    public class CameraCaller
    {
        //----------------------------------------------------------------------------------------
        /// <summary>
        /// 控制相机采集图像后，即调用该回调函数
        /// </summary>
        /// <param name="pcBmp">采集的图像</param>
        /// <param name="nIndex">第几帧图像</param>
        /// <returns>true-图像已使用完毕, 相机可以回收图像堆栈, false- 图像未使用完毕 相机不可回收图像堆栈</returns>
        public delegate bool ImageArrived(System.Drawing.Bitmap pcBmp, uint nIndex);

        /// <summary>
        /// Private; getInstanceByID creates and caches the only object for each ID.
        /// </summary>
        private CameraCaller(string strID)
        {
            LastError = "";
            m_strID = strID;
        }
        //用来静态存储最近一次 处理后的错误信息
        public static string LastError { get; set; }

        private string m_strID = ""; //相机ID

        public static string SettingBasePath
        {
            set
            {
                StaticDefine.SettingBasePath = value;
            }
        }

        private bool m_bInited = false;
        public bool Inited { get { return m_bInited; } }    //相机是否已初始化
        private bool m_bStarted = false;
        public bool Started { get { return m_bStarted; } }  //相机是否已启动
        private uint m_nTimeOutMS = 0;

        /// <summary>
        /// Stays at 100 ms until init or the config window sets it.
        /// </summary>
        private uint m_nDelayMS = 100;                  //取图延时(ms)
        private uint m_nFrameIndex = 0;                 //帧号
        /// <summary>
        /// Auto-reset: one Set ends one wait, and a Set with no waiter stays pending, so the next
        /// wait returns at once.
        /// </summary>
        private AutoResetEvent m_pcTrigger = new AutoResetEvent(false);  //触发: 结束当前的延时等待
        /// <summary>
        /// One font shared by all virtual cameras for the frame text.
        /// </summary>
        private static Font s_pcFont = new Font(FontFamily.GenericSansSerif, 24);
        private object m_pcLockerForFetch = new object();

        //取图回调
        private ImageArrived m_fnImageArrived = null;
        //相机实例缓存
        private static Dictionary<string, CameraCaller> s_pcCamInstances = new Dictionary<string, CameraCaller>();
        private static object s_pcLockerForIns = new object();
        //实体化相机
        public static CameraCaller getInstanceByID(string strID)
        {
            CameraCaller pcCamera = null;
            if (strID.Length > 0)
            {
                lock (s_pcLockerForIns)	//过滤保证线程安全
                {
                    if (!s_pcCamInstances.TryGetValue(strID, out pcCamera))
                    {
                        pcCamera = new CameraCaller(strID);
                        s_pcCamInstances.Add(strID, pcCamera);
                    }
                }
            }
            else
            {
                LastError = "相机ID未指定或ID不存在";
            }
            return pcCamera;
        }

        //读取设置中的延时, 未设置时为 100ms
        private uint readDelaySetting()
        {
            uint nDelayMS;
            // Example: "250" gives 250 ms, while an empty, negative or non-numeric setting gives
            // 100.
            if (!uint.TryParse(StaticDefine.getCameraSetting(m_strID).Trim(), out nDelayMS))
            {
                nDelayMS = 100;
            }
            return nDelayMS;
        }

        /// <summary>
        /// 初始化: 读取设置中的延时
        /// </summary>
        /// <returns>true-成功, false-失败</returns>
        public bool init()
        {
            // Unlike the file camera, init re-reads the delay even when already initialized, and
            // it cannot fail.
            m_nDelayMS = readDelaySetting();
            m_bInited = true;
            return true;
        }
        /// <summary>
        /// 反初始化。用户可主动调用，确保释放资源
        /// </summary>
        public void uninit()
        {
            if (!Inited)
            {
                return;
            }
            stop();
            m_bInited = false;
        }

        /// <summary>
        /// 启动相机
        /// </summary>
        /// <param name="fnCallBack">图像到来回调</param>
        /// <param name="nFetchTimeOutMS">取图超时(ms)</param>
        /// <returns>true-成功, false-失败</returns>
        public bool start(ImageArrived fnCallBack = null, uint nFetchTimeOutMS = 1000)
        {
            if (Started)
            {
                return true;
            }
            if (!Inited && !init())  //未初始化 先初始化
            {
                return false;
            }
            m_nTimeOutMS = nFetchTimeOutMS;
            m_fnImageArrived = fnCallBack;
            m_nFrameIndex = 0;
            // Discards a trigger left over from before the start, so the first frame still waits
            // for its delay.
            m_pcTrigger.Reset();
            m_bStarted = true;
            if (m_fnImageArrived != null)   //需要启动取图线程
            {
                m_bStopFetcher = false;
                m_pcFetcher = new Thread(ImageFetcher);
                m_pcFetcher.Start();
            }
            return true;
        }

        private Thread m_pcFetcher = null;
        private volatile bool m_bStopFetcher = false;
        /// <summary>
        /// 停止相机
        /// </summary>
        /// <returns>true-成功, false-失败</returns>
        public bool stop()
        {
            if (!Started)
            {
                return true;
            }
            if (m_pcFetcher != null)
            {
                m_bStopFetcher = true;
                // Join returns once the thread's current wait ends, at most the smaller of delay
                // and timeout, and its callback has returned.
                m_pcFetcher.Join();
                m_pcFetcher = null;
            }
            m_bStarted = false;
            return true;
        }

        /// <summary>
        /// 触发1帧图像: 立即结束当前的延时等待, 下一帧马上到来
        /// </summary>
        /// <returns>true-触发成功, false-失败</returns>
        public bool trigger()
        {
            m_pcTrigger.Set();
            return true;
        }

        /// <summary>
        /// 等待延时后生成一帧图像; 延时超过取图超时则超时失败
        /// </summary>
        /// <param name="pcBmp">得到的图像</param>
        /// <param name="nFrameIndex">图像中的 帧号</param>
        /// <param name="nFetchTimeOutMS">取图超时(ms)</param>
        /// <returns>true-获取图像成功, false-没有获得图像.</returns>
        public bool fetchImage(ref Bitmap pcBmp, ref uint nFrameIndex, uint nFetchTimeOutMS = 1000)
        {
            if (!m_bStarted)
            {
                LastError = "相机尚未启动.";
                return false;
            }
            lock (m_pcLockerForFetch)
            {
                // Example: with delay 100 and timeout 1000, the fetch waits 100 ms and then draws
                // a frame. With delay 2000 and timeout 1000, it waits 1000 ms and fails. A trigger
                // during the wait draws a frame at once in both cases.
                bool bTriggered = m_pcTrigger.WaitOne((int)Math.Min(m_nDelayMS, nFetchTimeOutMS));
                if (!bTriggered && m_nDelayMS > nFetchTimeOutMS)
                {
                    LastError = "取图超时.";
                    return false;
                }
                // A bitmap of the right size and format is reused and drawn over in place; any
                // other is disposed and replaced, so the caller gives up a bitmap it passes in.
                if (pcBmp != null && (pcBmp.PixelFormat != PixelFormat.Format24bppRgb || pcBmp.Width != 640 || pcBmp.Height != 480))
                {
                    pcBmp.Dispose();
                    pcBmp = null;
                }
                if (pcBmp == null)
                {
                    pcBmp = new Bitmap(640, 480, PixelFormat.Format24bppRgb);
                }
                // Numbered from 1 after each start; a failed wait does not use up a number.
                nFrameIndex = ++m_nFrameIndex;
                using (Graphics g = Graphics.FromImage(pcBmp))
                {
                    g.Clear(Color.DimGray);
                    g.DrawString(string.Format("#{0}  {1:HH:mm:ss.fff}", nFrameIndex, DateTime.Now), s_pcFont, Brushes.White, 20, 20);
                }
            }
            return true;
        }

        //取图线程
        private void ImageFetcher()
        {
            Bitmap pcBmp = null;
            uint nFrameIndex = 0;
            while (!m_bStopFetcher)
            {
                //如果相机绑定的图像不为null，  在回调执行后 截除绑定，让外部直接使用该内存.
                if (fetchImage(ref pcBmp, ref nFrameIndex, m_nTimeOutMS) && m_fnImageArrived(pcBmp, nFrameIndex))
                {
                    pcBmp = null;
                }
            }
        }

        /// <summary>
        /// 显示相机的配置窗口: 设置延时(ms), 确定后保存为相机设置
        /// </summary>
        public void showConfigWindow()
        {
            using (frmConfig frm = new frmConfig(readDelaySetting()))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // The new delay applies at once to the next fetch and is also saved as this
                    // camera's setting.
                    m_nDelayMS = frm.DelayMS;
                    StaticDefine.setCameraSetting(m_strID, m_nDelayMS.ToString());
                }
            }
        }

        public static String Brand
        {
            get { return "VirtualCam"; }
        }

    }
}
