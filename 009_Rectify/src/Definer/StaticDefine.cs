/*
 * Keeps text settings in files in the application's startup folder: one rectify string per numeric
 * ID, in a file whose name carries that ID, and a single calibration string. Readers rebuild the
 * text line by line with CRLF separators; writers overwrite the whole file. Both directions use
 * the GB2312 encoding, so text written here reads back with the same code page. Errors are shown
 * in a message box instead of being thrown, and a missing file or a failed read both give an empty
 * string.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Definer
{
    public class StaticDefine
    {
        public static string getRectifyString(int nID)
        {
            // For nID 3 this is the startup folder plus "\RectifyString-3.txt"; each ID has its
            // own file.
            string strPath = Application.StartupPath + string.Format(@"\RectifyString-{0}.txt", nID);
            if (!File.Exists(strPath))
                return "";
            try
            {
                string strResult = "";
                using (StreamReader Reader = new StreamReader(strPath, Encoding.GetEncoding("GB2312")))
                {
                    string strLine = "";
                    // ReadLine strips line endings and the loop puts CRLF back before every line
                    // except the first one that adds text. Lines "a" and "b" give "a\r\nb", while
                    // leading empty lines leave the result empty and so are dropped.
                    while ((strLine = Reader.ReadLine()) != null)
                    {
                        if (strResult.Length > 0)
                            strResult += "\r\n";
                        strResult += strLine;
                    }
                }
                return strResult;
            }
            catch (Exception ex)
            {
                // The failure is reported to the user and turned into an empty string, the same
                // value a missing file gives.
                MessageBox.Show(ex.Message);
                return "";
            }
        }

        public static void setRectifyString(string strXML,int nID)
        {
            string strPath = Application.StartupPath + string.Format(@"\RectifyString-{0}.txt", nID);
            try
            {
                // Passing false for append replaces any earlier content and creates the file if it
                // does not exist.
                using (StreamWriter Writer = new StreamWriter(strPath,false,Encoding.GetEncoding("GB2312")))
                {
                    Writer.Write(strXML);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Unlike the rectify strings this value has no ID, and the getter reads the disk again on
        /// every access.
        /// </summary>
        public static string CalibrationString
        {
            get
            {
                string strPath = Application.StartupPath + @"\CalibrationString.txt";
                if (!File.Exists(strPath))
                    return "";
                try
                {
                    string strResult = "";
                    using (StreamReader Reader = new StreamReader(strPath, Encoding.GetEncoding("GB2312")))
                    {
                        string strLine = "";
                        while ((strLine = Reader.ReadLine()) != null)
                        {
                            // Same rebuilding rule as the rectify-string reader: CRLF goes only
                            // between lines, after text has been collected.
                            if (strResult.Length > 0)
                                strResult += "\r\n";
                            strResult += strLine;
                        }
                    }
                    return strResult;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return "";
                }
            }
            set
            {
                string strPath = Application.StartupPath + @"\CalibrationString.txt";
                try
                {
                    using (StreamWriter Writer = new StreamWriter(strPath, false, Encoding.GetEncoding("GB2312")))
                    {
                        Writer.Write(value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
