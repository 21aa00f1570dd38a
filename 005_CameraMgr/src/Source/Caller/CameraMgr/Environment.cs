/*
 * Keeps one manager per string ID. Each manager holds an ordered list of cameras read from that
 * ID's camera setting string, and forwards position-based calls to the matching brand-specific
 * caller class. getInstance creates a manager on first request. Its constructor prepares the
 * settings path and calls refresh, which splits the string into "<Cam>[brand]id</Cam>" entries
 * using getAndRemoveBody and keeps each entry whose caller lookup succeeds. Most public operations
 * turn a position into a CameraInfo, switch on its brand, look up the caller object by ID again on
 * every call, and invoke the matching method. On failure they copy that caller class's static
 * LastError into this manager's LastError. Positions index the refreshed list, so a refresh can
 * change which camera a given position refers to.
 */
#region 
using System;
using System.Collections.Generic;
#endregion

namespace CameraMgr
{
    /// <summary>
    /// A position-indexed facade over the brand callers. Instances are shared per ID through
    /// getInstance, because the constructor is private. Callers work with integer positions instead
    /// of camera objects; each position is resolved against m_lstCameras when the call is made.
    /// </summary>
    public class Environment
    {
        /// <summary>
        /// Describes one resolved list entry: which brand caller handles it, and the ID passed to
        /// that caller's getInstanceByID. refresh creates entries only after that lookup has
        /// returned a non-null caller at least once.
        /// </summary>
        public class CameraInfo
        {
            /// <summary>
            /// refresh always overwrites this default with a concrete brand, so list entries never
            /// carry Unknown. The switches below have no Unknown case, so such an entry would fall
            /// through them unchanged.
            /// </summary>
            public CameraBrand brand = CameraBrand.Unknown;
            /// <summary>
            /// The text left in a "&lt;Cam&gt;" body after the "[brand]" tag is removed. It is used
            /// both as the lookup key for the caller and as the value getCameraSN returns.
            /// </summary>
            public string ID = "";
        };
        /// <summary>
        /// The brand selects which caller class a switch branch uses. MelnoNex entries are served
        /// by the DorneTor caller classes. The other members map to the caller whose name matches
        /// their comment.
        /// </summary>
        public enum CameraBrand
        {
            Unknown, // 厂商未知
            MelnoNex, // 相机来自大华
            HikVision, // 相机来自海康
            Basler, // 相机来自Basler
            PtGrey, // 相机来自PtGrey
            Spinnaker, // 相机来自PtGrey Spinnaker
            LocalFiles, // 相机为本地图像文件夹循环
            VirtualCam, // 虚拟的延时相机
        };
        /// <summary>
        /// Maps each manager ID to its single Environment. A concurrent dictionary is used because
        /// getInstance reads it without holding s_pcLocker; only the insert path is serialized.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, Environment> s_mapCamMgr = new System.Collections.Concurrent.ConcurrentDictionary<string, Environment>();   //锁外也会读取
        /// <summary>
        /// Serializes creation in getInstance, so that two threads asking for a new ID at the same
        /// moment cannot both construct an Environment. Construction is costly because it parses
        /// settings and resolves every camera.
        /// </summary>
        private static object s_pcLocker = new object();
        /// <summary>
        /// Returns the manager for strID and creates it on first use. A null strID makes the
        /// dictionary lookup throw an ArgumentNullException. Two different IDs give independent
        /// managers, each with its own camera list and its own LastError.
        /// </summary>
        public static Environment getInstance(string strID)
        {
            // This fast check runs without the lock. In the usual case, where the ID already
            // exists, the lookup never blocks.
            if (!s_mapCamMgr.ContainsKey(strID))
            {
                lock (s_pcLocker)
                {
                    // The second check inside the lock covers the race in which another thread
                    // inserted the ID after the unlocked check. Without it, a second Environment
                    // would be constructed and refreshed before TryAdd discarded it. Note that the
                    // constructor, and so refresh, runs while the lock is held, so other
                    // first-time lookups wait for it.
                    if(!s_mapCamMgr.ContainsKey(strID))
                        s_mapCamMgr.TryAdd(strID, new Environment(strID));
                }
            }
            // This read happens outside the lock. It succeeds because the entry was added above,
            // either by this thread or by another one, and nothing shown removes entries from
            // s_mapCamMgr.
            return s_mapCamMgr[strID];
        }
        /// <summary>
        /// The key under which StaticDefine stores this manager's camera string. It is passed to
        /// getCameras and setCameras, and to the config dialog.
        /// </summary>
        private string m_strID = "";
        /// <summary>
        /// Camera entries in the order they appear in the setting string, skipping entries whose
        /// brand tag is unknown or whose caller lookup failed. Every nPos argument indexes this
        /// list, so position 0 is the first camera that resolved, not necessarily the first entry
        /// in the string.
        /// </summary>
        List<CameraInfo> m_lstCameras = new List<CameraInfo>();
        /// <summary>
        /// The constructor is private, so instances come from getInstance. It records the ID, makes
        /// sure the settings path is set up, then fills the camera list. An instance is therefore
        /// usable as soon as getInstance returns it.
        /// </summary>
        Environment(string strID) 
        {
            m_strID = strID;
            // Runs before refresh, so that getCameras inside refresh reads from a settings path
            // that has been prepared.
            StaticDefine.Instance.initCamSettingPath();
            refresh();
        }
        /// <summary>
        /// Write-only. Changing the base path changes where StaticDefine reads camera strings for
        /// every manager, because the property lives on the shared StaticDefine.Instance.
        /// </summary>
        public string SettingBasePath
        {
            set
            {
                StaticDefine.Instance.SettingBasePath = value;
                // Rebuilds only this instance's list. Other managers already created keep the
                // cameras they parsed under the old path until their own refresh runs.
                refresh();
            }
        }
        /// <summary>
        /// Opens the configuration dialog for this manager's ID modally. The camera string is
        /// snapshotted first, so that a cancelled dialog leaves the stored configuration exactly as
        /// it was.
        /// </summary>
        public void showConfigWnd()
        {
            // Snapshot of the stored camera string, taken before the dialog can change it.
            string strCamera = StaticDefine.Instance.getCameras(m_strID);
            frmCamMgrConfig dlg = new frmCamMgrConfig(m_strID);
            // Only the Cancel result restores the snapshot and rebuilds the list. On any other
            // result this method neither writes the camera string nor calls refresh.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                StaticDefine.Instance.setCameras(m_strID, strCamera);
                refresh();
            }
        }
        /// <summary>
        /// Extracts the text between the first strHeadTag and the first strTailTag, and cuts that
        /// whole tagged span, both tags included, out of str through the ref parameter. It returns
        /// "" and leaves str unchanged when either tag is missing, or when the first tail comes
        /// before the first head. Because a match is consumed from str, repeated calls walk through
        /// a sequence of tagged entries.
        /// </summary>
        string getAndRemoveBody(ref string str, string strHeadTag, string strTailTag)
        {
            string strRet = "";
            int nHeadPos = str.IndexOf(strHeadTag);
            // The tail is searched from the start of the string, not from after the head. For
            // "</Cam><Cam>a</Cam>" the tail index 0 is not greater than the head index 6, so
            // nothing is extracted.
            int nTailPos = str.IndexOf(strTailTag);
            // IndexOf returns -1 for a missing tag. That fails nHeadPos >= 0, or nHeadPos <
            // nTailPos when only the tail is missing. A found tail index is always less than
            // str.Length, so the last test passes whenever the tail exists.
            if(nHeadPos < nTailPos && nHeadPos >= 0 && nTailPos < str.Length)
            {
                // Worked example: str "<Cam>[X]7</Cam>" gives nHeadPos 0 and nTailPos 9. The call
                // is Substring(0 + 5, 9 - 0 - 5 = 4), which returns "[X]7".
                strRet = str.Substring(nHeadPos + strHeadTag.Length, nTailPos - nHeadPos - strHeadTag.Length);
                // Continuing the example: Remove(0, 9 + 6 = 15) deletes all 15 characters, so str
                // becomes "" and the next call finds no head and returns "". Any text before the
                // head, or between entries, stays in str.
                str = str.Remove(nHeadPos, (nTailPos - nHeadPos) + strTailTag.Length);
            }
            return strRet;
        }
        /// <summary>
        /// Holds the most recent failure message of this manager. Successful calls do not clear it,
        /// so read it only right after a call that returned false. Some failure paths, such as an
        /// out-of-range position in fetchImage or triggerCamera, return false without setting it.
        /// </summary>
        public string LastError
        { get; set; }
        /// <summary>
        /// Rebuilds m_lstCameras from the stored camera string. It takes one
        /// "&lt;Cam&gt;…&lt;/Cam&gt;" entry at a time, splits off the "[brand]" tag, and matches
        /// the tag against each caller class's static Brand. An entry is added only when that
        /// caller's getInstanceByID returns an object. Entries with an unmatched tag or a failed
        /// lookup are skipped, which shifts the positions of all later cameras down by one.
        /// </summary>
        internal void refresh()
        {
            // Clearing first means a refresh replaces the list instead of appending to it. Every
            // nPos a caller held before the refresh must be treated as possibly pointing at a
            // different camera afterwards.
            m_lstCameras.Clear();
            // A local copy of the string, consumed entry by entry through the ref parameter of
            // getAndRemoveBody. The stored setting is not changed.
            string strCamera = StaticDefine.Instance.getCameras(m_strID);
            // Each pass removes one "<Cam>" entry from strCamera, so the loop ends when no
            // complete entry remains.
            while (true)
            {
                string body = getAndRemoveBody(ref strCamera, "<Cam>", "</Cam>");
                // An empty body also ends the loop. An entry written as "<Cam></Cam>" therefore
                // stops parsing, and entries after it are not read.
                if (body.Length == 0)
                    break;
                // For body "[X]7" this returns "X" and leaves body as "7", the ID used for lookup
                // and stored in CameraInfo.ID. If no brackets are present, brand becomes "" and
                // body is kept whole.
                string brand = getAndRemoveBody(ref body, "[", "]");
                // CompareTo returning 0 means the tag equals that caller's Brand string. The tags
                // are tested in a fixed order: Basler, DorneTor, LocalFile, VirtualCam, HikVision,
                // PointGray, Spinnaker. The first equal tag decides the branch, and a tag equal to
                // none adds nothing.
                if (brand.CompareTo(BaslerCameraCaller.CameraCaller.Brand) == 0)
                {
                    // The lookup happens here and again in every later operation. A camera that
                    // resolves now may still give null later, and each operation handles that
                    // separately.
                    BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(body);
                    // A null lookup means the entry is dropped from the list, so no position ever
                    // refers to it.
                    if (cam != null)
                    {
                        CameraInfo info = new CameraInfo();
                        info.brand = CameraBrand.Basler;
                        info.ID = body;
                        m_lstCameras.Add(info);
                    }
                }
                else if(brand.CompareTo(DorneTor.CameraCaller.Brand) == 0)
                {
                    // A "[DorneTor Brand]" entry is stored as CameraBrand.MelnoNex. The switches
                    // below send that enum value back to the DorneTor caller classes.
                    DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(body);
                    if (cam != null)
                    {
                        CameraInfo info = new CameraInfo();
                        info.brand = CameraBrand.MelnoNex;
                        info.ID = body;
                        m_lstCameras.Add(info);
                    }
                }
                else if (brand.CompareTo(LocalFileCameraCaller.CameraCaller.Brand) == 0)
                {
                    LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(body);
                    if (cam != null)
                    {
                        CameraInfo info = new CameraInfo();
                        info.brand = CameraBrand.LocalFiles;
                        info.ID = body;
                        m_lstCameras.Add(info);
                    }
                }
                else if (brand.CompareTo(VirtualCamCaller.CameraCaller.Brand) == 0)
                {
                    VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(body);
                    if (cam != null)
                    {
                        CameraInfo info = new CameraInfo();
                        info.brand = CameraBrand.VirtualCam;
                        info.ID = body;
                        m_lstCameras.Add(info);
                    }
                }
                else if (brand.CompareTo(HikVisionCameraCaller.CameraCaller.Brand) == 0)
                {
                    HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(body);
                    if (cam != null)
                    {
                        CameraInfo info = new CameraInfo();
                        info.brand = CameraBrand.HikVision;
                        info.ID = body;
                        m_lstCameras.Add(info);
                    }
                }
                else if (brand.CompareTo(PointGrayCaller.CameraCaller.Brand) == 0)
                {
                    PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(body);
                    if (cam != null)
                    {
                        CameraInfo info = new CameraInfo();
                        info.brand = CameraBrand.PtGrey;
                        info.ID = body;
                        m_lstCameras.Add(info);
                    }
                }
                else if (brand.CompareTo(SpinnakerCaller.CameraCaller.Brand) == 0)
                {
                    SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(body);
                    if (cam != null)
                    {
                        CameraInfo info = new CameraInfo();
                        info.brand = CameraBrand.Spinnaker;
                        info.ID = body;
                        m_lstCameras.Add(info);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the ID stored for the camera at nPos, or "" when nPos is negative or not less
        /// than the list count. For a list of 2 cameras, nPos 2 gives "".
        /// </summary>
        public string getCameraSN(int nPos)
        {
            string strID = "";
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                strID = m_lstCameras[nPos].ID;
            }
            return strID;
        }
        /// <summary>
        /// Initializes the camera at nPos through its brand caller's init and returns that result.
        /// All seven list brands have a case. False comes from an out-of-range position (with the
        /// fixed message below), from a failed caller lookup, or from init returning false. In the
        /// last two cases LastError takes the caller class's static LastError.
        /// </summary>
        public bool initCamera(int nPos)
        {
            CameraInfo dataCam = null;
            // This range test, repeated in every position-based method, turns a bad index into a
            // null dataCam instead of an ArgumentOutOfRangeException from the list indexer.
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            // Starts as true and is overwritten by each brand branch. A position that resolves to
            // a brand with no case here would return this true unchanged.
            bool bRet = true;
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            // The caller object is fetched by ID on every call rather than cached
                            // in CameraInfo. Any state such as Inited or Started lives in the
                            // caller, not in this manager.
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.init();
                                if (!bRet)
                                    LastError = DorneTor.CameraCaller.LastError;
                            }
                            else
                            {
                                // Reaching here means the ID resolved during refresh but no longer
                                // resolves. This is reported as a failure with the caller's own
                                // error text.
                                bRet = false;
                                LastError = DorneTor.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.init();
                                if (!bRet)
                                    LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.init();
                                if (!bRet)
                                    LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.init();
                                if (!bRet)
                                    LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.init();
                                if (!bRet)
                                    LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.LocalFiles:
                        {
                            LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.init();
                                if (!bRet)
                                    LastError = LocalFileCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = LocalFileCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.VirtualCam:
                        {
                            VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.init();
                                if (!bRet)
                                    LastError = VirtualCamCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = VirtualCamCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                }
            } else
            {
                bRet = false;
                // The message reads "No camera exists at the specified index." It is used whenever
                // nPos is outside the current list, in the methods that report errors this way.
                LastError = "指定序号不存在相机.";
            }
            
            return bRet;
        }
        /// <summary>
        /// Uninitializes the camera at nPos when its caller resolves. Nothing is returned and
        /// LastError is not touched. An out-of-range position or a failed lookup does nothing, so
        /// calling this on a camera that was never initialized is left to the caller class to
        /// handle.
        /// </summary>
        public void uninitCamera(int nPos)
        {
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            // All seven brands are handled here, matching initCamera, so any camera that can be
            // initialized through this manager can also be uninitialized through it.
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.uninit();
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.uninit();
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.uninit();
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.uninit();
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.uninit();
                            }
                        }
                        break;
                    case CameraBrand.LocalFiles:
                        {
                            LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.uninit();
                            }
                        }
                        break;
                    case CameraBrand.VirtualCam:
                        {
                            VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.uninit();
                            }
                        }
                        break;
                }
            }
            
        }

        /// <summary>
        /// Starts acquisition on the camera at nPos and returns the caller's result. Failure
        /// handling follows initCamera: out of range gives the fixed message, while a failed lookup
        /// or a false result from start copies the brand's static LastError.
        /// </summary>
        public bool startCamera(int nPos)
        {
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            bool bRet = true;
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                // Every brand receives the same arguments, null and 1000. This
                                // method does not expose them, so callers of startCamera cannot
                                // choose different ones.
                                bRet = cam.start(null, 1000);
                                if (!bRet)
                                    LastError = DorneTor.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = DorneTor.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.start(null, 1000);
                                if (!bRet)
                                    LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.start(null, 1000);
                                if (!bRet)
                                    LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.start(null, 1000);
                                if (!bRet)
                                    LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.start(null, 1000);
                                if (!bRet)
                                    LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.LocalFiles:
                        {
                            LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.start(null, 1000);
                                if (!bRet)
                                    LastError = LocalFileCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = LocalFileCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.VirtualCam:
                        {
                            VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.start(null, 1000);
                                if (!bRet)
                                    LastError = VirtualCamCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = VirtualCamCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                }
            } else
            {
                bRet = false;
                LastError = "指定序号不存在相机.";
            }
            return bRet;
        }

        /// <summary>
        /// Stops acquisition on the camera at nPos and reports failures the same way startCamera
        /// does. All seven brands are handled.
        /// </summary>
        public bool stopCamera(int nPos)
        {
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            bool bRet = true;
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                // The caller's stop result is returned directly, so a camera that
                                // was never started reports whatever that caller's stop returns in
                                // that state.
                                bRet = cam.stop();
                                if (!bRet)
                                    LastError = DorneTor.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = DorneTor.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.stop();
                                if (!bRet)
                                    LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.stop();
                                if (!bRet)
                                    LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.stop();
                                if (!bRet)
                                    LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.stop();
                                if (!bRet)
                                    LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.LocalFiles:
                        {
                            LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.stop();
                                if (!bRet)
                                    LastError = LocalFileCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = LocalFileCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.VirtualCam:
                        {
                            VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.stop();
                                if (!bRet)
                                    LastError = VirtualCamCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = VirtualCamCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                }
            } else
            {
                bRet = false;
                LastError = "指定序号不存在相机.";
            }
            return bRet;
        }

        /// <summary>
        /// Reads the current settings of the camera at nPos into the caller-supplied pcParam. It
        /// asks the brand caller for its settings string, parses it into that brand's own
        /// CameraParams type, and copies field by field. Only the five cases MelnoNex, Basler,
        /// HikVision, PtGrey and Spinnaker are present. For a LocalFiles or VirtualCam entry the
        /// switch matches nothing, and the method returns true with pcParam unchanged.
        /// </summary>
        public bool getParam(int nPos, ref CameraParams pcParam)
        {
            // Starts as true and becomes false only for an out-of-range position or a failed
            // caller lookup. Parsing of the settings string does not influence the return value.
            bool bRet = true;
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                // Each brand has its own CameraParams type with the same field
                                // names as the CameraMgr CameraParams. A brand-specific instance
                                // is filled first and then copied across, instead of parsing
                                // directly into pcParam.
                                DorneTor.CameraParams temp = new DorneTor.CameraParams();
                                // formString parses the caller's serialized settings into temp.
                                // Fields it does not set keep the defaults given by temp's
                                // constructor, and those defaults are then copied into pcParam.
                                temp.formString(cam.getSetting());
                                // Copies only the overlapping part of the two arrays, and the
                                // destination's length is not changed. For example, if pcParam
                                // holds 3 gamma values and temp holds 2, indices 0 and 1 are
                                // copied and index 2 keeps its old value. If temp holds 4, only
                                // the first 3 are copied.
                                for (int i = 0; i < pcParam.m_afGamma.Length; ++i)
                                {
                                    if (i >= temp.m_afGamma.Length)
                                        break;
                                    pcParam.m_afGamma[i] = temp.m_afGamma[i];
                                }
                                // The same overlap rule applies to the white-balance array.
                                // pcParam's array must already be allocated at the size the caller
                                // wants filled.
                                for (int i = 0; i < pcParam.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= temp.m_afWhiteBalance.Length)
                                        break;
                                    pcParam.m_afWhiteBalance[i] = temp.m_afWhiteBalance[i];
                                }
                                // The scalar and string settings are assigned one by one. A field
                                // added to CameraParams is not transferred unless a line is added
                                // here and in each other brand branch, in both getParam and
                                // setParam.
                                pcParam.m_bFlipH = temp.m_bFlipH;
                                pcParam.m_bFlipV = temp.m_bFlipV;
                                pcParam.m_bTrigger = temp.m_bTrigger;
                                pcParam.m_fGain = temp.m_fGain;
                                pcParam.m_nExposureUs = temp.m_nExposureUs;
                                pcParam.m_nTriggerDelayUs = temp.m_nTriggerDelayUs;
                                // The ROI is assigned as it is. Whether pcParam and temp then
                                // share one object depends on the ROI's type, which is defined
                                // elsewhere.
                                pcParam.m_pcROI = temp.m_pcROI;
                                pcParam.m_strPixFmt = temp.m_strPixFmt;
                                pcParam.m_strTriggerSource = temp.m_strTriggerSource;
                                pcParam.m_strWhiteBalanceAuto = temp.m_strWhiteBalanceAuto;
                            } else
                            {
                                bRet = false;
                                LastError = DorneTor.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                // The Basler branch, like every branch in this method, repeats the
                                // MelnoNex steps with its own caller and params type. A change to
                                // the copying logic has to be made in all five branches.
                                BaslerCameraCaller.CameraParams temp = new BaslerCameraCaller.CameraParams();
                                temp.formString(cam.getSetting());
                                for (int i = 0; i < pcParam.m_afGamma.Length; ++i)
                                {
                                    if (i >= temp.m_afGamma.Length)
                                        break;
                                    pcParam.m_afGamma[i] = temp.m_afGamma[i];
                                }
                                for (int i = 0; i < pcParam.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= temp.m_afWhiteBalance.Length)
                                        break;
                                    pcParam.m_afWhiteBalance[i] = temp.m_afWhiteBalance[i];
                                }
                                pcParam.m_bFlipH = temp.m_bFlipH;
                                pcParam.m_bFlipV = temp.m_bFlipV;
                                pcParam.m_bTrigger = temp.m_bTrigger;
                                pcParam.m_fGain = temp.m_fGain;
                                pcParam.m_nExposureUs = temp.m_nExposureUs;
                                pcParam.m_nTriggerDelayUs = temp.m_nTriggerDelayUs;
                                pcParam.m_pcROI = temp.m_pcROI;
                                pcParam.m_strPixFmt = temp.m_strPixFmt;
                                pcParam.m_strTriggerSource = temp.m_strTriggerSource;
                                pcParam.m_strWhiteBalanceAuto = temp.m_strWhiteBalanceAuto;
                            }
                            else
                            {
                                bRet = false;
                                LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                HikVisionCameraCaller.CameraParams temp = new HikVisionCameraCaller.CameraParams();
                                temp.formString(cam.getSetting());
                                for (int i = 0; i < pcParam.m_afGamma.Length; ++i)
                                {
                                    if (i >= temp.m_afGamma.Length)
                                        break;
                                    pcParam.m_afGamma[i] = temp.m_afGamma[i];
                                }
                                for (int i = 0; i < pcParam.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= temp.m_afWhiteBalance.Length)
                                        break;
                                    pcParam.m_afWhiteBalance[i] = temp.m_afWhiteBalance[i];
                                }
                                pcParam.m_bFlipH = temp.m_bFlipH;
                                pcParam.m_bFlipV = temp.m_bFlipV;
                                pcParam.m_bTrigger = temp.m_bTrigger;
                                pcParam.m_fGain = temp.m_fGain;
                                pcParam.m_nExposureUs = temp.m_nExposureUs;
                                pcParam.m_nTriggerDelayUs = temp.m_nTriggerDelayUs;
                                pcParam.m_pcROI = temp.m_pcROI;
                                pcParam.m_strPixFmt = temp.m_strPixFmt;
                                pcParam.m_strTriggerSource = temp.m_strTriggerSource;
                                pcParam.m_strWhiteBalanceAuto = temp.m_strWhiteBalanceAuto;
                            }
                            else
                            {
                                bRet = false;
                                LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                PointGrayCaller.CameraParams temp = new PointGrayCaller.CameraParams();
                                temp.formString(cam.getSetting());
                                for (int i = 0; i < pcParam.m_afGamma.Length; ++i)
                                {
                                    if (i >= temp.m_afGamma.Length)
                                        break;
                                    pcParam.m_afGamma[i] = temp.m_afGamma[i];
                                }
                                for (int i = 0; i < pcParam.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= temp.m_afWhiteBalance.Length)
                                        break;
                                    pcParam.m_afWhiteBalance[i] = temp.m_afWhiteBalance[i];
                                }
                                pcParam.m_bFlipH = temp.m_bFlipH;
                                pcParam.m_bFlipV = temp.m_bFlipV;
                                pcParam.m_bTrigger = temp.m_bTrigger;
                                pcParam.m_fGain = temp.m_fGain;
                                pcParam.m_nExposureUs = temp.m_nExposureUs;
                                pcParam.m_nTriggerDelayUs = temp.m_nTriggerDelayUs;
                                pcParam.m_pcROI = temp.m_pcROI;
                                pcParam.m_strPixFmt = temp.m_strPixFmt;
                                pcParam.m_strTriggerSource = temp.m_strTriggerSource;
                                pcParam.m_strWhiteBalanceAuto = temp.m_strWhiteBalanceAuto;
                            }
                            else
                            {
                                bRet = false;
                                LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                SpinnakerCaller.CameraParams temp = new SpinnakerCaller.CameraParams();
                                temp.formString(cam.getSetting());
                                for (int i = 0; i < pcParam.m_afGamma.Length; ++i)
                                {
                                    if (i >= temp.m_afGamma.Length)
                                        break;
                                    pcParam.m_afGamma[i] = temp.m_afGamma[i];
                                }
                                for (int i = 0; i < pcParam.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= temp.m_afWhiteBalance.Length)
                                        break;
                                    pcParam.m_afWhiteBalance[i] = temp.m_afWhiteBalance[i];
                                }
                                pcParam.m_bFlipH = temp.m_bFlipH;
                                pcParam.m_bFlipV = temp.m_bFlipV;
                                pcParam.m_bTrigger = temp.m_bTrigger;
                                pcParam.m_fGain = temp.m_fGain;
                                pcParam.m_nExposureUs = temp.m_nExposureUs;
                                pcParam.m_nTriggerDelayUs = temp.m_nTriggerDelayUs;
                                pcParam.m_pcROI = temp.m_pcROI;
                                pcParam.m_strPixFmt = temp.m_strPixFmt;
                                pcParam.m_strTriggerSource = temp.m_strTriggerSource;
                                pcParam.m_strWhiteBalanceAuto = temp.m_strWhiteBalanceAuto;
                            }
                            else
                            {
                                bRet = false;
                                LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                }
            } else
            {
                bRet = false;
                LastError = "指定序号不存在相机.";
            }
            return bRet;
        }

        /// <summary>
        /// Applies pcParam to the camera at nPos. It copies the fields into a new brand-specific
        /// CameraParams, serializes that with toString, and passes the string to the caller's
        /// setSetting. As in getParam, only the five hardware brands have cases. The return value
        /// reflects whether the position and caller lookup succeeded, not whether the camera
        /// accepted the settings.
        /// </summary>
        public bool setParam(int nPos, CameraParams pcParam)
        {
            bool bRet = true;
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                // temp starts from the brand type's constructor defaults, so any
                                // array element beyond pcParam's array length keeps that default,
                                // not the camera's current value.
                                DorneTor.CameraParams temp = new DorneTor.CameraParams();
                                // The loop runs over temp's length and stops at pcParam's length.
                                // With temp length 3 and pcParam length 1, only index 0 is
                                // overwritten and indices 1 and 2 stay at their defaults.
                                for (int i = 0; i < temp.m_afGamma.Length; ++i)
                                {
                                    if (i >= pcParam.m_afGamma.Length)
                                        break;
                                    temp.m_afGamma[i] = pcParam.m_afGamma[i];
                                }
                                for (int i = 0; i < temp.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= pcParam.m_afWhiteBalance.Length)
                                        break;
                                    temp.m_afWhiteBalance[i] = pcParam.m_afWhiteBalance[i];
                                }
                                // Every scalar and string field is taken from pcParam, so the
                                // caller must supply a complete set of values. No field is merged
                                // with the camera's existing setting.
                                temp.m_bFlipH = pcParam.m_bFlipH;
                                temp.m_bFlipV = pcParam.m_bFlipV;
                                temp.m_bTrigger = pcParam.m_bTrigger;
                                temp.m_fGain = pcParam.m_fGain;
                                temp.m_nExposureUs = pcParam.m_nExposureUs;
                                temp.m_nTriggerDelayUs = pcParam.m_nTriggerDelayUs;
                                temp.m_pcROI = pcParam.m_pcROI;
                                temp.m_strPixFmt = pcParam.m_strPixFmt;
                                temp.m_strTriggerSource = pcParam.m_strTriggerSource;
                                temp.m_strWhiteBalanceAuto = pcParam.m_strWhiteBalanceAuto;

                                // The whole setting is sent as one serialized string. setSetting's
                                // outcome is not examined, so bRet stays true on this path.
                                cam.setSetting(temp.toString());
                            } else
                            {
                                bRet = false;
                                LastError = DorneTor.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                BaslerCameraCaller.CameraParams temp = new BaslerCameraCaller.CameraParams();
                                for (int i = 0; i < temp.m_afGamma.Length; ++i)
                                {
                                    if (i >= pcParam.m_afGamma.Length)
                                        break;
                                    temp.m_afGamma[i] = pcParam.m_afGamma[i];
                                }
                                for (int i = 0; i < temp.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= pcParam.m_afWhiteBalance.Length)
                                        break;
                                    temp.m_afWhiteBalance[i] = pcParam.m_afWhiteBalance[i];
                                }
                                temp.m_bFlipH = pcParam.m_bFlipH;
                                temp.m_bFlipV = pcParam.m_bFlipV;
                                temp.m_bTrigger = pcParam.m_bTrigger;
                                temp.m_fGain = pcParam.m_fGain;
                                temp.m_nExposureUs = pcParam.m_nExposureUs;
                                temp.m_nTriggerDelayUs = pcParam.m_nTriggerDelayUs;
                                temp.m_pcROI = pcParam.m_pcROI;
                                temp.m_strPixFmt = pcParam.m_strPixFmt;
                                temp.m_strTriggerSource = pcParam.m_strTriggerSource;
                                temp.m_strWhiteBalanceAuto = pcParam.m_strWhiteBalanceAuto;

                                cam.setSetting(temp.toString());
                            }
                            else
                            {
                                bRet = false;
                                LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                HikVisionCameraCaller.CameraParams temp = new HikVisionCameraCaller.CameraParams();
                                for (int i = 0; i < temp.m_afGamma.Length; ++i)
                                {
                                    if (i >= pcParam.m_afGamma.Length)
                                        break;
                                    temp.m_afGamma[i] = pcParam.m_afGamma[i];
                                }
                                for (int i = 0; i < temp.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= pcParam.m_afWhiteBalance.Length)
                                        break;
                                    temp.m_afWhiteBalance[i] = pcParam.m_afWhiteBalance[i];
                                }
                                temp.m_bFlipH = pcParam.m_bFlipH;
                                temp.m_bFlipV = pcParam.m_bFlipV;
                                temp.m_bTrigger = pcParam.m_bTrigger;
                                temp.m_fGain = pcParam.m_fGain;
                                temp.m_nExposureUs = pcParam.m_nExposureUs;
                                temp.m_nTriggerDelayUs = pcParam.m_nTriggerDelayUs;
                                temp.m_pcROI = pcParam.m_pcROI;
                                temp.m_strPixFmt = pcParam.m_strPixFmt;
                                temp.m_strTriggerSource = pcParam.m_strTriggerSource;
                                temp.m_strWhiteBalanceAuto = pcParam.m_strWhiteBalanceAuto;
                                
                                cam.setSetting(temp.toString());
                            }
                            else
                            {
                                bRet = false;
                                LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                PointGrayCaller.CameraParams temp = new PointGrayCaller.CameraParams();
                                for (int i = 0; i < temp.m_afGamma.Length; ++i)
                                {
                                    if (i >= pcParam.m_afGamma.Length)
                                        break;
                                    temp.m_afGamma[i] = pcParam.m_afGamma[i];
                                }
                                for (int i = 0; i < temp.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= pcParam.m_afWhiteBalance.Length)
                                        break;
                                    temp.m_afWhiteBalance[i] = pcParam.m_afWhiteBalance[i];
                                }
                                temp.m_bFlipH = pcParam.m_bFlipH;
                                temp.m_bFlipV = pcParam.m_bFlipV;
                                temp.m_bTrigger = pcParam.m_bTrigger;
                                temp.m_fGain = pcParam.m_fGain;
                                temp.m_nExposureUs = pcParam.m_nExposureUs;
                                temp.m_nTriggerDelayUs = pcParam.m_nTriggerDelayUs;
                                temp.m_pcROI = pcParam.m_pcROI;
                                temp.m_strPixFmt = pcParam.m_strPixFmt;
                                temp.m_strTriggerSource = pcParam.m_strTriggerSource;
                                temp.m_strWhiteBalanceAuto = pcParam.m_strWhiteBalanceAuto;

                                cam.setSetting(temp.toString());
                            }
                            else
                            {
                                bRet = false;
                                LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                SpinnakerCaller.CameraParams temp = new SpinnakerCaller.CameraParams();
                                for (int i = 0; i < temp.m_afGamma.Length; ++i)
                                {
                                    if (i >= pcParam.m_afGamma.Length)
                                        break;
                                    temp.m_afGamma[i] = pcParam.m_afGamma[i];
                                }
                                for (int i = 0; i < temp.m_afWhiteBalance.Length; ++i)
                                {
                                    if (i >= pcParam.m_afWhiteBalance.Length)
                                        break;
                                    temp.m_afWhiteBalance[i] = pcParam.m_afWhiteBalance[i];
                                }
                                temp.m_bFlipH = pcParam.m_bFlipH;
                                temp.m_bFlipV = pcParam.m_bFlipV;
                                temp.m_bTrigger = pcParam.m_bTrigger;
                                temp.m_fGain = pcParam.m_fGain;
                                temp.m_nExposureUs = pcParam.m_nExposureUs;
                                temp.m_nTriggerDelayUs = pcParam.m_nTriggerDelayUs;
                                temp.m_pcROI = pcParam.m_pcROI;
                                temp.m_strPixFmt = pcParam.m_strPixFmt;
                                temp.m_strTriggerSource = pcParam.m_strTriggerSource;
                                temp.m_strWhiteBalanceAuto = pcParam.m_strWhiteBalanceAuto;

                                cam.setSetting(temp.toString());
                            }
                            else
                            {
                                bRet = false;
                                LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                }
            } else
            {
                bRet = false;
                LastError = "指定序号不存在相机.";
            }
            return bRet;
        }

        /// <summary>
        /// Asks the brand caller at nPos to persist its current settings through saveSetting. The
        /// five hardware brands have cases. The result is false only when the position is out of
        /// range or the caller lookup fails. Otherwise it stays true, whatever saveSetting did.
        /// </summary>
        public bool saveParam(int nPos)
        {
            bool bRet = true;
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                // bRet is still true at this point, so the error copy on the next
                                // line is skipped whenever the caller was found.
                                cam.saveSetting();
                                if (!bRet)
                                    LastError = DorneTor.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = DorneTor.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.saveSetting();
                                if (!bRet)
                                    LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.saveSetting();
                                if (!bRet)
                                    LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.saveSetting();
                                if (!bRet)
                                    LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                cam.saveSetting();
                                if (!bRet)
                                    LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                            else
                            {
                                bRet = false;
                                LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                }
            } else
            {
                bRet = false;
                LastError = "指定序号不存在相机.";
            }
            return bRet;
        }

        /// <summary>
        /// Fetches one image from the camera at nPos. It forwards pcBmp and nFrameIdx by reference,
        /// so the caller receives whatever bitmap and frame index the brand caller writes back, and
        /// it passes nTimeOutMS through unchanged. It returns false without setting LastError for
        /// an out-of-range position or a failed lookup. LastError is set only when the caller's
        /// fetchImage itself returns false.
        /// </summary>
        public bool fetchImage(int nPos, ref System.Drawing.Bitmap pcBmp, ref uint nFrameIdx, uint nTimeOutMS)
        {
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            // Starts as false, unlike initCamera and startCamera. Any path that does not reach a
            // caller's fetchImage reports failure.
            bool bRet = false;
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                // The values of pcBmp and nFrameIdx on a false result depend on
                                // the brand caller. This method does not reset them.
                                bRet = cam.fetchImage(ref pcBmp, ref nFrameIdx, nTimeOutMS);
                                if (!bRet)
                                    LastError = DorneTor.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.fetchImage(ref pcBmp, ref nFrameIdx, nTimeOutMS);
                                if (!bRet)
                                    LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.fetchImage(ref pcBmp, ref nFrameIdx, nTimeOutMS);
                                if (!bRet)
                                    LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.fetchImage(ref pcBmp, ref nFrameIdx, nTimeOutMS);
                                if (!bRet)
                                    LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.fetchImage(ref pcBmp, ref nFrameIdx, nTimeOutMS);
                                if (!bRet)
                                    LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.LocalFiles:
                        {
                            LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.fetchImage(ref pcBmp, ref nFrameIdx, nTimeOutMS);
                                if (!bRet)
                                    LastError = LocalFileCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.VirtualCam:
                        {
                            VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.fetchImage(ref pcBmp, ref nFrameIdx, nTimeOutMS);
                                if (!bRet)
                                    LastError = VirtualCamCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Fires a trigger on the camera at nPos through its caller and returns the caller's
        /// result. All seven brands are handled. An out-of-range position or a failed lookup
        /// returns false with LastError left as it was.
        /// </summary>
        public bool triggerCamera(int nPos)
        {
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            bool bRet = false;
            if (dataCam != null)
            {
                switch(dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if(cam != null)
                            {
                                bRet = cam.trigger();
                                if(!bRet)
                                    LastError = DorneTor.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.trigger();
                                if (!bRet)
                                    LastError = BaslerCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.trigger();
                                if (!bRet)
                                    LastError = HikVisionCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.trigger();
                                if (!bRet)
                                    LastError = PointGrayCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.trigger();
                                if (!bRet)
                                    LastError = SpinnakerCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.LocalFiles:
                        {
                            LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.trigger();
                                if (!bRet)
                                    LastError = LocalFileCameraCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                    case CameraBrand.VirtualCam:
                        {
                            VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.trigger();
                                if (!bRet)
                                    LastError = VirtualCamCaller.CameraCaller.LastError;
                            }
                        }
                        break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Reports the caller's Started flag for the camera at nPos. False is returned both for a
        /// stopped camera and for a position or lookup that fails, so a false result does not tell
        /// these cases apart.
        /// </summary>
        public bool IsStarted(int nPos)
        {
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            bool bRet = false;
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Started;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Started;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Started;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Started;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Started;
                            }
                        }
                        break;
                    case CameraBrand.LocalFiles:
                        {
                            LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Started;
                            }
                        }
                        break;
                    case CameraBrand.VirtualCam:
                        {
                            VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Started;
                            }
                        }
                        break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Reports the caller's Inited flag for the camera at nPos. As with IsStarted, an invalid
        /// position or unresolved caller also gives false, and LastError is not touched.
        /// </summary>
        public bool IsInited(int nPos)
        {
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            bool bRet = false;
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Inited;
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Inited;
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Inited;
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Inited;
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Inited;
                            }
                        }
                        break;
                    case CameraBrand.LocalFiles:
                        {
                            LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Inited;
                            }
                        }
                        break;
                    case CameraBrand.VirtualCam:
                        {
                            VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                bRet = cam.Inited;
                            }
                        }
                        break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the pixel formats the brand caller lists for the camera at nPos. Only the five
        /// hardware brands have cases.
        /// </summary>
        public string[] getFormatSupported(int nPos)
        {
            // An empty array is the result for an out-of-range position, a failed lookup, or a
            // LocalFiles or VirtualCam entry. Callers can iterate the result without a separate
            // success flag.
            string[] pstrExport = new string[0];
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getFormatSupported();
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getFormatSupported();
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getFormatSupported();
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getFormatSupported();
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getFormatSupported();
                            }
                        }
                        break;
                }
            }
            return pstrExport;
        }

        /// <summary>
        /// Returns the trigger sources the caller lists for the camera at nPos. The fallback and
        /// brand coverage are the same as in getFormatSupported: an empty array, and five brands.
        /// </summary>
        public string[] getTriggerSourceSupported(int nPos)
        {
            string[] pstrExport = new string[0];
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getTriggerSourceSupported();
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getTriggerSourceSupported();
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getTriggerSourceSupported();
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getTriggerSourceSupported();
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getTriggerSourceSupported();
                            }
                        }
                        break;
                }
            }
            return pstrExport;
        }

        /// <summary>
        /// Returns the white-balance modes the caller lists for the camera at nPos. It falls back
        /// to an empty array, like the other two getters that return supported lists.
        /// </summary>
        public string[] getWhiteBalanceModeSupported(int nPos)
        {
            string[] pstrExport = new string[0];
            CameraInfo dataCam = null;
            if (nPos >= 0 && nPos < m_lstCameras.Count)
            {
                dataCam = m_lstCameras[nPos];
            }
            if (dataCam != null)
            {
                switch (dataCam.brand)
                {
                    case CameraBrand.MelnoNex:
                        {
                            DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getWhiteBalanceModeSupported();
                            }
                        }
                        break;
                    case CameraBrand.Basler:
                        {
                            BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getWhiteBalanceModeSupported();
                            }
                        }
                        break;
                    case CameraBrand.HikVision:
                        {
                            HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getWhiteBalanceModeSupported();
                            }
                        }
                        break;
                    case CameraBrand.PtGrey:
                        {
                            PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getWhiteBalanceModeSupported();
                            }
                        }
                        break;
                    case CameraBrand.Spinnaker:
                        {
                            SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(dataCam.ID);
                            if (cam != null)
                            {
                                pstrExport = cam.getWhiteBalanceModeSupported();
                            }
                        }
                        break;
                }
            }
            return pstrExport;
        }
        /// <summary>
        /// Opens the brand caller's own configuration window for the camera whose ID matches strID.
        /// strID may carry a leading "[brand]" tag, as it does in the stored "&lt;Cam&gt;" bodies.
        /// Matching uses only the ID part and ignores the brand, so the first list entry with that
        /// ID is used.
        /// </summary>
        internal void configCamera(string strID)
        {
            // strID is a local copy, so removing the tag does not affect the caller's string. For
            // "[X]7" the ID becomes "7". A string without brackets is left unchanged.
            getAndRemoveBody(ref strID, "[", "]");
            foreach (CameraInfo info in m_lstCameras)
            {
                // The comparison runs against the current list, so an ID whose entry was skipped
                // during refresh finds no match and the method does nothing.
                if(info.ID.CompareTo(strID) == 0)
                {
                    switch(info.brand)
                    {
                        case CameraBrand.MelnoNex:
                            {
                                DorneTor.CameraCaller cam = DorneTor.CameraCaller.getInstanceByID(info.ID);
                                if(cam != null)
                                {
                                    cam.showConfigWindow();
                                }
                            }
                            break;
                        case CameraBrand.Basler:
                            {
                                BaslerCameraCaller.CameraCaller cam = BaslerCameraCaller.CameraCaller.getInstanceByID(info.ID);
                                if (cam != null)
                                {
                                    cam.showConfigWindow();
                                }
                            }
                            break;
                        case CameraBrand.HikVision:
                            {
                                HikVisionCameraCaller.CameraCaller cam = HikVisionCameraCaller.CameraCaller.getInstanceByID(info.ID);
                                if (cam != null)
                                {
                                    cam.showConfigWindow();
                                }
                            }
                            break;
                        case CameraBrand.PtGrey:
                            {
                                PointGrayCaller.CameraCaller cam = PointGrayCaller.CameraCaller.getInstanceByID(info.ID);
                                if (cam != null)
                                {
                                    cam.showConfigWindow();
                                }
                            }
                            break;
                        case CameraBrand.Spinnaker:
                            {
                                SpinnakerCaller.CameraCaller cam = SpinnakerCaller.CameraCaller.getInstanceByID(info.ID);
                                if (cam != null)
                                {
                                    cam.showConfigWindow();
                                }
                            }
                            break;
                        case CameraBrand.LocalFiles:
                            {
                                LocalFileCameraCaller.CameraCaller cam = LocalFileCameraCaller.CameraCaller.getInstanceByID(info.ID);
                                if (cam != null)
                                {
                                    cam.showConfigWindow();
                                }
                            }
                            break;
                        case CameraBrand.VirtualCam:
                            {
                                VirtualCamCaller.CameraCaller cam = VirtualCamCaller.CameraCaller.getInstanceByID(info.ID);
                                if (cam != null)
                                {
                                    cam.showConfigWindow();
                                }
                            }
                            break;
                    }
                    // Ends the foreach after the first matching entry. If the same ID appears
                    // twice, only the earlier one opens a window.
                    break;
                }
            }
        }
    }
}
