/*
 * Maps a camera ID to a settings text file under a base directory and reads or writes that file as
 * GB2312 text. CameraCaller sets the directory and reads a camera's string during init.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace Definer
{
    class StaticDefine
    {
        public static string SettingBasePath
        {
            set
            {
                s_strSettingBasePath = value;
                // Appends a backslash so file names can be concatenated directly. Directory
                // creation errors are ignored, and a later read or write then fails.
                if (!s_strSettingBasePath.EndsWith("\\"))
                {
                    s_strSettingBasePath += "\\";
                }
                if (!Directory.Exists(s_strSettingBasePath))
                {
                    try
                    {
                        Directory.CreateDirectory(s_strSettingBasePath);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

        }

        //读取相机的参数(相机参数保存在一个类中，该类有专用的toString 信息，这里返回的就是该串)
        public static string getCameraSetting(string strID)
        {
            // Colons in the ID become dashes, so "a:b" maps to "a-b-CameraSetting.txt".
            string strFile = string.Format("{0}-CameraSetting.txt", strID);
            //替换掉不合法的 路径字符
            strFile = strFile.Replace(':', '-');

            string strAccPath = s_strSettingBasePath + strFile;
            // A missing file returns "", which leaves every CameraParams field unchanged.
            if (!File.Exists(strAccPath))
            {
                return "";
            }
            try
            {
                //采用文件打开方式，进行读写操作
                string strContents = "";
                using (StreamReader sr = new StreamReader(strAccPath, Encoding.GetEncoding("GB2312")))
                {
                    string strLine = "";
                    // Lines are rejoined with "\r\n", so a trailing line break in the file is
                    // dropped. Read errors are shown in a message box and "" is returned.
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        if (strContents.Length > 0)
                        {
                            strContents += "\r\n";
                        }
                        strContents += strLine;
                    }
                }
                return strContents;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                return "";
            }
        }

        //设定相机的参数
        public static void setCameraSetting(string strID, string strSettingTxt)
        {
            if (!Directory.Exists(s_strSettingBasePath))
            {
                try
                {
                    Directory.CreateDirectory(s_strSettingBasePath);
                }
                catch (Exception)
                {
                }
            }
            string strFile = string.Format("{0}-CameraSetting.txt", strID);
            //替换掉不合法的 路径字符
            strFile = strFile.Replace(':', '-');

            string strAccPath = s_strSettingBasePath + strFile;
            try
            {
                //采用文件打开方式，进行读写操作
                using (StreamWriter sw = new StreamWriter(strAccPath, false, Encoding.GetEncoding("GB2312")))
                {
                    sw.Write(strSettingTxt);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Default base directory used until SettingBasePath is assigned.
        /// </summary>
        static string s_strSettingBasePath = Application.StartupPath + "\\Basler\\";

    }
}
