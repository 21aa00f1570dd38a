/*
 * Defines an abstract camera base. One instance per camera ID is cached in a static dictionary,
 * and each instance goes through init, start, stop and uninit, while the subclass does the device
 * work in the abstract *Ext and device methods. Settings pass as a tag string through a
 * CameraParams object, which init loads from the stored setting and setSetting replaces. Once
 * started, frames come either from the caller polling fetchImage or from a background thread that
 * loops on fetchImage and hands each frame to the ImageArrived callback, with optional in-place
 * rectification. LastError is one static string shared by every camera and thread.
 */
using System;
using System.Collections.Generic;
using FlyCapture2Managed;
using Definer;
using System.Drawing;
using System.Threading;



//实现一个顶级的相机抽象，用于兼容不同的相机功能.
//普通商用相机底层基本都是 基于给取图 回调函数的模式，即用户指定取图回调函数，底层在采集到图像后就调用回调，传给用户图像数据 
//所以接口的 "取图模式" 即采取回调的方式.
namespace PointGrayCaller
{
    //----------------------------------------------------------------------------------------
    /// <summary>
    /// 相机抽象。
    /// </summary>
    public abstract class CameraCaller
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
        /// Creating any camera clears the static LastError, which also wipes an error left by an
        /// earlier call on another camera.
        /// </summary>
        protected CameraCaller()
        {
            LastError = "";
        }
        //用来静态存储最近一次 处理后的错误信息
        public static string LastError { get; set; }

        protected string m_strID = ""; //相机ID

        public string ID //相机ID
        {
            get { return m_strID; }
        }

        /// <summary>
        /// Parameters for this camera only: init fills them from the stored setting for the ID,
        /// setSetting overwrites them from a caller string, and subclasses reach them through
        /// Params.
        /// </summary>
        private CameraParams m_pcCameraParams = new CameraParams();

        /// <summary>
        /// Write-only; the value goes to a static in StaticDefine, so it is shared by all cameras
        /// rather than kept per instance.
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
        /// Width and height are for subclasses to fill and use; nothing in this base class reads
        /// them.
        /// </summary>
        protected uint m_nWidth = 0;
        protected uint m_nHeight = 0;
        /// <summary>
        /// Set only when start succeeds; the fetch thread passes it to each fetchImage call as the
        /// wait limit.
        /// </summary>
        private uint m_nTimeOutMS = 0;
        public uint TimeOutMS { get { return m_nTimeOutMS; } } //取图超时

        /// <summary>
        /// Recomputed on every successful start from whether the rectifier for this ID has a
        /// rectify string; fetchImage checks it for each frame.
        /// </summary>
        protected bool m_bRectify = false; //使能校正

        //取图回调
        private ImageArrived m_fnImageArrived = null;
        //相机实例缓存
        private static Dictionary<string, CameraCaller> s_pcCamInstances = new Dictionary<string, CameraCaller>();    //相机的实体都共同使用1个静态变量， 否则 new 多个暂时不释放 会报错
        /// <summary>
        /// Guards s_pcCamInstances, which is only read or written inside this lock.
        /// </summary>
        private static object s_pcLockerForIns = new object();
        //实体化相机
        public static CameraCaller getInstanceByID(string strID)
        {
            // Returns the cached camera for an ID and creates it on first request, so two calls
            // with "123" get the same object and share its state. An empty ID returns null and
            // sets LastError, and a null ID throws at strID.Length. Nothing in this class removes
            // entries, so uninit leaves the instance in the cache.
            CameraCaller pcCamera = null;
            if (strID.Length > 0)
            {
                lock (s_pcLockerForIns)	//过滤保证线程安全
                {
                    if (!s_pcCamInstances.ContainsKey(strID))
                    {
                        // Creation happens inside the lock, so two threads asking for a new ID
                        // cannot both build it; if construction throws, nothing is added.
                        pcCamera = getInstanceByIDEx(strID);
                        s_pcCamInstances.Add(strID, pcCamera);
                    }
                    else
                    {
                        pcCamera = s_pcCamInstances[strID];
                    }
                }
            }
            else
            {
                LastError = "相机ID未指定或ID不存在";
            }
            return pcCamera;
        }

        internal CameraParams Params
        {
            get { return m_pcCameraParams; }
        }

        //获取相机设置字符串
        public string getSetting()
        {
            // Serialises the current parameters, including values not yet applied to the device.
            return m_pcCameraParams.toString();
        }

        //由字符串设置相机参数
        public void setSetting(string str)
        {
            // Parameters are updated before updateCameraSetting runs so the subclass applies the
            // new values. Tags missing from str, or failing to parse, leave the old values. This
            // runs whether or not the camera is initialised.
            m_pcCameraParams.formString(str);
            updateCameraSetting();
        }
        

        //重写接口

        //探测设备IP信息
        public abstract bool GigeForceIP(string strAddress, string strSubNet, string strDefaultGateWay);
        public abstract bool GigeNetInfo(out string strAddress, out string strSubNet, out string strDefaultGateWay); //获取 IPInfo

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns>true-成功, false-失败</returns>
        public bool init()
        {
            // After one success, further calls do nothing and return true.
            if (Inited)
            {
                return true;
            }
            // The stored setting for this ID is loaded before initExt so the subclass opens the
            // device with it; these values stay in Params even if initExt fails.
            Params.formString(StaticDefine.getCameraSetting(m_strID));
            if (initExt())
            {
                m_bInited = true;
                return true;
            }
            // Appended, not assigned, so any error text set by initExt stays in front of this tag.
            LastError += "[初始化失败]";
            return false;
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
            // Stopping first ends the fetch thread and acquisition before uninitExt releases the
            // device. The result of stop is ignored, and the camera is marked uninitialised
            // anyway.
            stop();
            uninitExt();
            m_bInited = false;
        }
        //扩展的实现函数
        protected abstract bool initExt();
        protected abstract void uninitExt();

        /// <summary>
        /// 启动相机
        /// </summary>
        /// <param name="fnCallBack">图像到来回调</param>
        /// <param name="nFetchTimeOutMS">取图超时(ms)</param>
        /// <returns>true-成功, false-失败</returns>
        public bool start(ImageArrived fnCallBack = null, uint nFetchTimeOutMS = 1000)
        {
            // A second start while running returns true and keeps the earlier callback and
            // timeout.
            if (Started)
            {
                return true;
            }
            // Short-circuit: init runs only when not yet initialised, and if it fails, start
            // returns with init's LastError.
            if (!Inited && !init())  //未初始化 先初始化
            {
                return false;
            }
            if (startEx())
            {
                //save a copy
                m_nTimeOutMS = nFetchTimeOutMS;
                m_fnImageArrived = fnCallBack;

                // Must be set before the fetch thread starts, because fetchImage returns false
                // with an error while m_bStarted is false.
                m_bStarted = true;

                // The rectifier is looked up by string2int(ID), not by the ID string.
                if (Rectifty.Rectify.getInstance(string2int(ID)).HaveRectifyString)
                {
                    m_bRectify = true;
                }
                else
                {
                    m_bRectify = false;
                }
                // Without a callback no thread is made, and the caller must poll fetchImage.
                if (m_fnImageArrived != null)   //需要启动取图线程
                {
                    m_pcFetcher = new Thread(ImageFetcher);
                    // Cleared before Start so that the flag left true by an earlier stop does not
                    // end the new loop at once.
                    m_bStopFetcher = false;
                    m_pcFetcher.Start();
                }
                return true;
            }
            LastError += "[启动失败]";
            return false;
        }

        private Thread m_pcFetcher = null;
        /// <summary>
        /// Both flags are volatile because one thread writes them while another polls them: stop
        /// sets m_bStopFetcher, and the fetch loop sets m_bFetcherStopped on exit.
        /// </summary>
        private volatile bool m_bStopFetcher = false;
        private volatile bool m_bFetcherStopped = false;
        /// <summary>
        /// 停止相机
        /// </summary>
        /// <returns>true-成功, false-失败</returns>
        public bool stop()
        {
            // Stopping an idle camera succeeds without calling stopEx.
            if (!Started)
            {
                return true;
            }

            if (m_pcFetcher != null)
            {
                // Reset before the stop request so that only this request's exit is awaited. The
                // wait polls every 500 ms, so it can last one fetch timeout plus the callback plus
                // up to 500 ms. Calling stop from inside the callback would make the fetch thread
                // wait for itself.
                m_bFetcherStopped = false;
                m_bStopFetcher = true;
                while (!m_bFetcherStopped)
                {
                    Thread.Sleep(500);
                }
                m_pcFetcher = null;
            }

            // stopEx runs only after the fetch thread has left its loop, so no fetch is in flight
            // when acquisition stops.
            if (stopEx())
            {
                m_bStarted = false;
                return true;
            }
            LastError += "[停止失败]";
            return false;
        }
        protected abstract bool startEx();
        protected abstract bool stopEx();
        //把字符串用 ASC 值的和存储
        protected int string2int(string str)
        {
            // Builds a number from each character's code modulo 10, placed at decimal place i, and
            // adds every character from index 8 on into the 10^8 place. For "12345" the codes
            // 49..53 give digits 9,0,1,2,3, so the result is 9 + 0*10 + 1*100 + 2*1000 + 3*10000 =
            // 32109. Different IDs can give the same number.
            int nSum = 0;
            for (int i = 0; i < str.Length; i++)
            {
                int nAcc = i;
                if (nAcc > 8)
                {
                    nAcc = 8;
                }
                int a = str[i] % 10;
                nSum += (int)(a * Math.Pow(10, nAcc));

            }
            return nSum;
        }

        /// <summary>
        /// 触发1帧图像， 触发模式下有效
        /// </summary>
        /// <returns>true-触发成功, false-失败</returns>
        public abstract bool trigger();
        /// <summary>
        /// 设置GPIO输出
        /// </summary>
        /// <param name="nPos">GPIO的引脚位置</param>
        /// <param name="bTrue">1-设置为高 0-设置为低</param>
        /// <returns>true-设置成功, false-失败</returns>
        public abstract bool setGPIOOutput(int nPos, bool bTrue);
        /// <summary>
        /// 获取GPIO输入
        /// </summary>
        /// <param name="nPos">GPIO的引脚位置</param>
        /// <param name="bTrue">获得的值1-高 0-低</param>
        /// <returns>true-获取成功, false-失败</returns>
        public abstract bool getGPIOInput(int nPos, ref bool bTrue);
        /// <summary>
        /// 获取GPIO输出
        /// </summary>
        /// <param name="nPos">GPIO的引脚位置</param>
        /// <param name="bTrue">获得的值1-高 0-低</param>
        /// <returns>true-获取成功, false-失败</returns>
        public abstract bool getGPIOOutput(int nPos, ref bool bTrue);

        /// <summary>
        /// 判断图像到来(不启动取图线程，由用户调用刷新数据来接收)
        /// </summary>
        /// <param name="pcBmp">得到的图像</param>
        /// <param name="nFrameIndex">图像中的 帧号</param>
        /// <param name="nFetchTimeOutMS">取图超时(ms)</param>
        /// <returns>true-获取图像成功, false-没有获得图像.</returns>
        public bool fetchImage(ref Bitmap pcBmp, ref uint nFrameIndex, uint nFetchTimeOutMS = 1000)
        {
            // Assigns LastError rather than appending to it, and skips the subclass entirely when
            // the camera is not started.
            if (!m_bStarted)
            {
                LastError = "相机尚未启动.";
                return false;
            }
            bool bRes = fetchImageExt(ref pcBmp, ref nFrameIndex, nFetchTimeOutMS);
            // Rectification changes the bitmap in place and depends on pcBmp being non-null after
            // the fetch.
            if (pcBmp != null && m_bRectify)
            {
                Rectifty.Rectify.getInstance(string2int(ID)).doRectify(pcBmp, false);   //校正图片,不保留 边缘
            }
            return bRes;
        }
        /// <summary>
        /// pcBmp arrives as null or, in the fetch thread, as the previous bitmap when the callback
        /// returned false. Should return true only when a frame was obtained.
        /// </summary>
        protected abstract bool fetchImageExt(ref Bitmap pcBmp, ref uint nFrameIndex, uint nFetchTimeOutMS);

        //取图线程
        private void ImageFetcher()
        {
            // Runs on the thread made by start, so the callback runs on this thread and not on the
            // caller's.
            Bitmap pcBmp = null;
            uint nFrameIndex = 0;
            // Each pass waits up to TimeOutMS inside fetchImage. A failed fetch just loops again,
            // and the callback runs only after a successful one.
            while (!m_bStopFetcher)
            {
                //如果相机绑定的图像不为null，  在回调执行后 截除绑定，让外部直接使用该内存.
                if (fetchImage(ref pcBmp, ref nFrameIndex, TimeOutMS) && m_fnImageArrived(pcBmp, nFrameIndex))
                {
                    // A true from the callback hands the bitmap over: dropping the local reference
                    // makes the next fetch start from null. On false, the same bitmap is passed
                    // back into the next fetch.
                    pcBmp = null;
                }
            }
            // This is the flag stop polls for; it is set only after the loop has exited.
            m_bFetcherStopped = true;
        }

        /// <summary>
        /// 显示相机的配置窗口
        /// </summary>
        public abstract void showConfigWindow();
        /// <summary>
        /// 保存相机设置到文件(可以借助配置文件)
        /// </summary>
        public abstract void saveSetting();

        //获取当前相机支持的格式
        public abstract string[] getFormatSupported();    
        //获得当前相机支持的触发方式
        public abstract string[] getTriggerSourceSupported(); 

        public abstract string[] getWhiteBalanceModeSupported();

        //根据设置  来更新相机中图像格式等属性
        public abstract void updateCameraSetting();


        //创建相机实例
        private static CameraCaller getInstanceByIDEx(string strID)
        {
            // The only place the concrete camera type is chosen; it is called only inside the lock
            // in getInstanceByID.
            return new PointGrayCam(strID);
        }


        public static string[] getCameraIDs()
        {
            string[] astrID = new string[0];
            // Cleared first, so an empty LastError afterwards means enumeration threw no
            // exception.
            LastError = "";
            try
            {
                // Each ID is the serial number, in decimal, of the camera at bus index 0..count-1,
                // and it can be passed to getInstanceByID. If an exception is thrown after the
                // array is sized, the partly filled array is returned with nulls in the unread
                // slots.
                ManagedBusManager busMgr = new ManagedBusManager();
                uint nCount = busMgr.GetNumOfCameras();
                astrID = new string[nCount];
                for (uint i = 0; i < nCount; i++)
                {
                    astrID[i] = busMgr.GetCameraSerialNumberFromIndex(i).ToString();
                }
            }
            catch (System.Exception e)
            {
                LastError = e.Message;
            }
            return astrID;

        }

        public static String Brand
        {
            get { return "PtGrey"; }
        }

    }
}
