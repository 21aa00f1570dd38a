/*
 * Acts as a camera that replays the image files of one folder in a loop, with the same calling
 * pattern as the vendor cameras. getInstanceByID gives one shared object per ID, and init lists
 * the folder named in that camera's setting. start may launch a thread that hands each frame to a
 * callback, and fetchImage, called by that thread or directly, loads the next file as a Bitmap.
 * The file position and frame number are shared by those callers under a lock. stop joins the
 * thread; uninit also clears the initialized flag, so the next start lists the folder again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Definer;



//本地图像文件夹相机: 按文件名顺序循环播放一个文件夹中的图像(bmp, jpg, png)，接口与厂商相机一致.
//相机的设置即为播放的文件夹路径.
namespace LocalFileCameraCaller
{
    //----------------------------------------------------------------------------------------
    /// <summary>
    /// 本地图像文件夹相机。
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
        /// Private, so instances come only from getInstanceByID; each new camera also clears
        /// LastError, which all cameras share.
        /// </summary>
        private CameraCaller(string strID)
        {
            LastError = "";
            m_strID = strID;
        }
        //用来静态存储最近一次 处理后的错误信息
        public static string LastError { get; set; }

        private string m_strID = ""; //相机ID

        /// <summary>
        /// Forwards the brand folder to StaticDefine, where this camera's folder setting is read
        /// and written by ID.
        /// </summary>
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
        /// <summary>
        /// The timeout that start hands to every fetch made by the fetch thread.
        /// </summary>
        private uint m_nTimeOutMS = 0;

        private string[] m_astrFiles = new string[0];   //文件夹中的图像文件(按文件名排序)
        /// <summary>
        /// Kept within 0 to length-1 by the modulo in fetchImage.
        /// </summary>
        private int m_nFilePos = 0;                     //下一帧的文件位置
        private uint m_nFrameIndex = 0;                 //帧号
        /// <summary>
        /// Makes reading the position and frame number and advancing them one step, so the fetch
        /// thread and direct callers never get the same file twice in a row by racing.
        /// </summary>
        private object m_pcLockerForFetch = new object();

        //取图回调
        private ImageArrived m_fnImageArrived = null;
        //相机实例缓存
        private static Dictionary<string, CameraCaller> s_pcCamInstances = new Dictionary<string, CameraCaller>();
        /// <summary>
        /// Guards s_pcCamInstances, which cameras of all IDs share.
        /// </summary>
        private static object s_pcLockerForIns = new object();
        //实体化相机
        public static CameraCaller getInstanceByID(string strID)
        {
            CameraCaller pcCamera = null;
            // An empty ID gives null with LastError set, and a null ID throws at Length. A
            // repeated ID returns the cached object, so its state and thread are shared by
            // everyone holding it.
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

        /// <summary>
        /// 初始化: 读取设置中的文件夹, 列出其中的图像文件
        /// </summary>
        /// <returns>true-成功, false-失败</returns>
        public bool init()
        {
            if (Inited)
            {
                return true;
            }
            // The setting is the folder path; a changed folder takes effect only after uninit,
            // since an initialized camera returns early above.
            string strFolder = StaticDefine.getCameraSetting(m_strID).Trim();
            if (strFolder.Length == 0 || !Directory.Exists(strFolder))
            {
                LastError = "图像文件夹不存在: " + strFolder + "[初始化失败]";
                return false;
            }
            List<string> lstFiles = new List<string>();
            // Only files directly in the folder are listed, and the extension test ignores case,
            // so ".JPG" counts too.
            foreach (string strFile in Directory.GetFiles(strFolder))
            {
                string strExt = Path.GetExtension(strFile).ToLower();
                if (strExt == ".bmp" || strExt == ".jpg" || strExt == ".png")
                {
                    lstFiles.Add(strFile);
                }
            }
            if (lstFiles.Count == 0)
            {
                LastError = "文件夹中没有图像: " + strFolder + "[初始化失败]";
                return false;
            }
            // Ordinal sorting compares character codes, so "B.png" plays before "a.bmp".
            lstFiles.Sort(StringComparer.Ordinal);
            m_astrFiles = lstFiles.ToArray();
            m_nFilePos = 0;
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
            // A failed init leaves the camera stopped, with init's LastError.
            if (!Inited && !init())  //未初始化 先初始化
            {
                return false;
            }
            m_nTimeOutMS = nFetchTimeOutMS;
            m_fnImageArrived = fnCallBack;
            // Frame numbers restart at 1 after each start.
            m_nFrameIndex = 0;
            m_bStarted = true;
            // Without a callback no thread runs, and frames come only from direct calls to
            // fetchImage.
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
                // Waits for the thread to finish its current fetch and callback before the camera
                // counts as stopped.
                m_pcFetcher.Join();
                m_pcFetcher = null;
            }
            m_bStarted = false;
            return true;
        }

        /// <summary>
        /// 触发1帧图像(每次取图都有图像, 直接成功)
        /// </summary>
        /// <returns>true-触发成功, false-失败</returns>
        public bool trigger()
        {
            // Every fetch already yields the next file, so a trigger has nothing to do.
            return true;
        }

        /// <summary>
        /// 取下一幅图像, 最后一幅之后回到第一幅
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
                string strFile = m_astrFiles[m_nFilePos];
                // Example: with 3 files and position 2, file 2 is read and the position wraps to
                // 0.
                m_nFilePos = (m_nFilePos + 1) % m_astrFiles.Length;   //读不出的文件下次跳过
                Bitmap pcFile;
                try
                {
                    //从内存流读取, 不锁定文件; Image.FromStream 在此即检查数据(Mono 的 new Bitmap(Stream) 推迟到首次使用)
                    pcFile = (Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(strFile)));
                }
                catch (Exception e)
                {
                    LastError = strFile + ": " + e.Message;
                    return false;
                }
                // Two formats pass through unchanged: 24-bit RGB, and 8-bit indexed whose palette
                // is all gray (R = G = B in every entry). Anything else, such as 32-bit or a
                // colored palette, is redrawn into a new 24-bit bitmap, and the loaded one is
                // disposed.
                if (pcFile.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb &&
                    (pcFile.PixelFormat != System.Drawing.Imaging.PixelFormat.Format8bppIndexed || Array.Exists(pcFile.Palette.Entries, c => c.R != c.G || c.G != c.B)))
                {
                    //其他格式(如 Mono 读出的 32 位灰度 PNG)同其他相机一样交出 24 位彩图
                    Bitmap pcRgb = new Bitmap(pcFile.Width, pcFile.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    using (Graphics g = Graphics.FromImage(pcRgb))
                    {
                        g.DrawImage(pcFile, new Rectangle(0, 0, pcFile.Width, pcFile.Height));
                    }
                    pcFile.Dispose();
                    pcFile = pcRgb;
                }
                // The bitmap passed in is disposed and replaced, so the caller gives it up; a
                // failed load leaves it untouched.
                if (pcBmp != null)
                {
                    pcBmp.Dispose();
                }
                pcBmp = pcFile;
                nFrameIndex = ++m_nFrameIndex;
            }
            return true;
        }

        //取图线程
        private void ImageFetcher()
        {
            Bitmap pcBmp = null;
            uint nFrameIndex = 0;
            // Runs until stop sets m_bStopFetcher; a failed fetch is simply tried again on the
            // next pass.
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
        /// 显示相机的配置窗口: 选择播放的文件夹并保存为相机设置
        /// </summary>
        public void showConfigWindow()
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // The dialog opens at the current folder, and only OK saves a new one.
                dlg.SelectedPath = StaticDefine.getCameraSetting(m_strID).Trim();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    StaticDefine.setCameraSetting(m_strID, dlg.SelectedPath);
                }
            }
        }

        public static String Brand
        {
            get { return "LocalFiles"; }
        }

    }
}
