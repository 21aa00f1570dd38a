/*
 * Keeps, as one shared instance, the folder where the camera manager stores its settings. That
 * folder holds each manager's camera list, a GB2312 text file named after the manager ID, and one
 * subfolder per brand, which the setter hands to every camera caller. The path always ends in a
 * backslash so that file and folder names can be appended directly.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace CameraMgr
{
    //相机管理器的设置: 各管理器的相机列表, 以及各品牌相机参数的保存位置
    class StaticDefine
    {
        private static StaticDefine s_pcThis = new StaticDefine();
        public static StaticDefine Instance
        {
            get { return s_pcThis; }
        }

        /// <summary>
        /// This default is used until SettingBasePath is set, and the callers' brand paths are
        /// derived from it only when initCamSettingPath runs.
        /// </summary>
        private string m_strSettingBasePath = Application.StartupPath + "\\CameraMgr\\";

        public string SettingBasePath
        {
            set
            {
                m_strSettingBasePath = value;
                // Example: "Cfg" becomes "Cfg\", so manager "M1" reads "Cfg\M1-Cameras.txt" and
                // the local file camera gets "Cfg\LocalFiles\".
                if (!m_strSettingBasePath.EndsWith("\\"))
                {
                    m_strSettingBasePath += "\\";
                }
                if (!Directory.Exists(m_strSettingBasePath))
                {
                    // A failure to create the folder is ignored here, and setCameras tries again
                    // before writing.
                    try
                    {
                        Directory.CreateDirectory(m_strSettingBasePath);
                    }
                    catch (Exception)
                    {
                    }
                }
                initCamSettingPath();
            }
        }

        //各品牌相机的参数 保存在管理器目录下 以品牌命名的子目录中
        public void initCamSettingPath()
        {
            BaslerCameraCaller.CameraCaller.SettingBasePath = m_strSettingBasePath + BaslerCameraCaller.CameraCaller.Brand + "\\";
            DorneTor.CameraCaller.SettingBasePath = m_strSettingBasePath + DorneTor.CameraCaller.Brand + "\\";
            HikVisionCameraCaller.CameraCaller.SettingBasePath = m_strSettingBasePath + HikVisionCameraCaller.CameraCaller.Brand + "\\";
            PointGrayCaller.CameraCaller.SettingBasePath = m_strSettingBasePath + PointGrayCaller.CameraCaller.Brand + "\\";
            SpinnakerCaller.CameraCaller.SettingBasePath = m_strSettingBasePath + SpinnakerCaller.CameraCaller.Brand + "\\";
            LocalFileCameraCaller.CameraCaller.SettingBasePath = m_strSettingBasePath + LocalFileCameraCaller.CameraCaller.Brand + "\\";
            VirtualCamCaller.CameraCaller.SettingBasePath = m_strSettingBasePath + VirtualCamCaller.CameraCaller.Brand + "\\";
        }

        //读取管理器的相机列表: <Cam>[品牌]ID</Cam>...
        public string getCameras(string strMgrID)
        {
            // A missing file means an empty list, not an error; read errors are shown in a message
            // box and also give "".
            string strAccPath = m_strSettingBasePath + strMgrID + "-Cameras.txt";
            if (!File.Exists(strAccPath))
            {
                return "";
            }
            try
            {
                return File.ReadAllText(strAccPath, Encoding.GetEncoding("GB2312"));
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                return "";
            }
        }

        //保存管理器的相机列表
        public void setCameras(string strMgrID, string strCameras)
        {
            try
            {
                if (!Directory.Exists(m_strSettingBasePath))
                {
                    Directory.CreateDirectory(m_strSettingBasePath);
                }
                // Overwrites the whole list each time with the <Cam>...</Cam> string that
                // storeList builds.
                File.WriteAllText(m_strSettingBasePath + strMgrID + "-Cameras.txt", strCameras, Encoding.GetEncoding("GB2312"));
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
