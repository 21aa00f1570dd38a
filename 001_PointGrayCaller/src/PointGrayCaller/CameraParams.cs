/*
 * Holds one camera's settings as public fields and converts them to and from a string of tag pairs
 * such as <Gain>2.5</Gain>. formString cuts each known tag's body out of the input with
 * getAndRemoveBody and then converts the non-empty bodies into fields. toString writes every tag
 * in a fixed order, so its output parses back to the same values, except that empty strings never
 * overwrite. Parse failures are swallowed: a bad value stops conversion of the fields after it and
 * reports nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PointGrayCaller
{
    public class CameraParams
    {
        //相机的各种固有设置
        public string m_strPixFmt = "";  //相机的 图像格式
        /// <summary>
        /// Three gamma values, 1 each by default; formString replaces them only when exactly three
        /// comma-separated numbers are given.
        /// </summary>
        public float[] m_afGamma = new float[3] { 1, 1, 1 };  //Gamma 指
        public string m_strWhiteBalanceAuto = "";   //是否自动白平衡
        public float[] m_afWhiteBalance = new float[3] { 1, 1, 1 };   //白平衡
        public string m_strTriggerSource = "";  //触发模式
        public int m_nExposureUs = 0;  //曝光 (单位 微秒)
        /// <summary>
        /// Rectangle is a struct held in a field, so formString can set X, Y, Width and Height on
        /// it directly.
        /// </summary>
        public System.Drawing.Rectangle m_pcROI = new System.Drawing.Rectangle(0, 0, 0, 0); //ROI 设置
        public float m_fGain = 0;   //Gain
        /// <summary>
        /// Written as 1 or 0; when read back, only 1 counts as true.
        /// </summary>
        public bool m_bTrigger = false;   //触发模式
        public int m_nTriggerDelayUs = 0;   //触发延迟 (单位 微秒)
        public bool m_bFlipH = false;  //水平翻转
        public bool m_bFlipV = false;  //垂直翻转
        /// <summary>
        /// Fields whose tag is missing or empty keep their current values, so a partial string
        /// updates only the fields it names. str is this method's own copy of the reference, so the
        /// ref calls below leave the caller's string unchanged.
        /// </summary>
        public void formString(string str)
        {
            try
            {
                //提取出相应字段
                string strPixFmt = getAndRemoveBody(ref str, "<PixFmt>", "</PixFmt>");
                // An empty body cannot clear the pixel format; it can only be replaced.
                if (strPixFmt.Length > 0)
                {
                    m_strPixFmt = strPixFmt;
                }

                string strWBAuto = getAndRemoveBody(ref str, "<WBAuto>", "</WBAuto>");
                if (strWBAuto.Length > 0)
                {
                    m_strWhiteBalanceAuto = strWBAuto;
                }

                string strTriggerSource = getAndRemoveBody(ref str, "<TriggerSource>", "</TriggerSource>");
                if (strTriggerSource.Length > 0)
                {
                    m_strTriggerSource = strTriggerSource;
                }

                // All bodies are extracted before any conversion, so a throw in a conversion skips
                // every later one, in the order Gamma, WB, ROI, Exposure, Gain, Trigger,
                // TriggerDelay, Flip.
                string strGamma = getAndRemoveBody(ref str, "<Gamma>", "</Gamma>");
                string strWB = getAndRemoveBody(ref str, "<WB>", "</WB>");
                string strROI = getAndRemoveBody(ref str, "<ROI>", "</ROI>");
                string strExp = getAndRemoveBody(ref str, "<Exposure>", "</Exposure>");
                string strGain = getAndRemoveBody(ref str, "<Gain>", "</Gain>");
                string strTrigger = getAndRemoveBody(ref str, "<Trigger>", "</Trigger>");
                string strTriggerDelay = getAndRemoveBody(ref str, "<TriggerDelay>", "</TriggerDelay>");
                string strFlip = getAndRemoveBody(ref str, "<Flip>", "</Flip>");

                if (strGamma.Length > 0)
                {
                    string[] astrSplit = strGamma.Split(',');
                    // A wrong count such as "1,1" is ignored, and the old gamma stays.
                    if (astrSplit.Length == 3)
                    {
                        // Invariant culture means a dot decimal separator, which matches how
                        // toString writes gamma and white balance.
                        m_afGamma[0] = Convert.ToSingle(astrSplit[0], CultureInfo.InvariantCulture);
                        m_afGamma[1] = Convert.ToSingle(astrSplit[1], CultureInfo.InvariantCulture);
                        m_afGamma[2] = Convert.ToSingle(astrSplit[2], CultureInfo.InvariantCulture);
                    }
                }

                if (strWB.Length > 0)
                {
                    string[] astrSplit = strWB.Split(',');
                    if (astrSplit.Length == 3)
                    {
                        m_afWhiteBalance[0] = Convert.ToSingle(astrSplit[0], CultureInfo.InvariantCulture);
                        m_afWhiteBalance[1] = Convert.ToSingle(astrSplit[1], CultureInfo.InvariantCulture);
                        m_afWhiteBalance[2] = Convert.ToSingle(astrSplit[2], CultureInfo.InvariantCulture);
                    }
                }

                if (strROI.Length > 0)
                {
                    string[] astrSplit = strROI.Split(',');
                    if (astrSplit.Length == 4)
                    {
                        m_pcROI.X = Convert.ToInt32(astrSplit[0]);
                        m_pcROI.Y = Convert.ToInt32(astrSplit[1]);
                        m_pcROI.Width = Convert.ToInt32(astrSplit[2]);
                        m_pcROI.Height = Convert.ToInt32(astrSplit[3]);
                    }
                }

                if (strExp.Length > 0)
                {
                    m_nExposureUs = Convert.ToInt32(strExp);
                }

                if (strGain.Length > 0)
                {
                    // Gain is read with the current culture, as toString writes it, so under a
                    // comma-decimal locale "2,5" is the expected form.
                    m_fGain = Convert.ToSingle(strGain);
                }

                if (strTrigger.Length > 0)
                {
                    // "1" sets true; any other integer, "2" included, sets false.
                    m_bTrigger = Convert.ToInt32(strTrigger) == 1 ? true : false;
                }

                if (strTriggerDelay.Length > 0)
                {
                    m_nTriggerDelayUs = Convert.ToInt32(strTriggerDelay);
                }

                if (strFlip.Length > 0)
                {
                    string[] astrSplit = strFlip.Split(',');
                    if (astrSplit.Length == 2)
                    {
                        // Unlike Trigger, any nonzero value means true here, so "2,0" sets only
                        // the horizontal flip.
                        m_bFlipH = Convert.ToInt32(astrSplit[0]) == 0 ? false : true;
                        m_bFlipV = Convert.ToInt32(astrSplit[1]) == 0 ? false : true;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        public string toString()
        {
            // With default fields the result is
            // <PixFmt></PixFmt><WBAuto></WBAuto><TriggerSource></TriggerSource><Gamma>1,1,1</Gamma><WB>1,1,1</WB><ROI>0,0,0,0</ROI><Exposure>0</Exposure><Gain>0</Gain><Trigger>0</Trigger><TriggerDelay>0</TriggerDelay><Flip>0,0</Flip>.
            return "" +
                 "<PixFmt>" + m_strPixFmt + "</PixFmt>" +
                 "<WBAuto>" + m_strWhiteBalanceAuto + "</WBAuto>" +
                 "<TriggerSource>" + m_strTriggerSource + "</TriggerSource>" +
                 string.Format(CultureInfo.InvariantCulture, "<Gamma>{0},{1},{2}</Gamma>", m_afGamma[0], m_afGamma[1], m_afGamma[2]) +
                 string.Format(CultureInfo.InvariantCulture, "<WB>{0},{1},{2}</WB>", m_afWhiteBalance[0], m_afWhiteBalance[1], m_afWhiteBalance[2]) +
                 string.Format("<ROI>{0},{1},{2},{3}</ROI>", m_pcROI.X, m_pcROI.Y, m_pcROI.Width, m_pcROI.Height) +
                 string.Format("<Exposure>{0}</Exposure>", m_nExposureUs) +
                 string.Format("<Gain>{0}</Gain>", m_fGain) +
                 string.Format("<Trigger>{0}</Trigger>", m_bTrigger ? 1 : 0) +
                 string.Format("<TriggerDelay>{0}</TriggerDelay>", m_nTriggerDelayUs) +
                 string.Format("<Flip>{0},{1}</Flip>", m_bFlipH ? 1 : 0, m_bFlipV ? 1 : 0);
        }

        /// <summary>
        /// Takes the text between the first head tag and the first tail tag and removes that whole
        /// span from str. For "&lt;Gain&gt;2.5&lt;/Gain&gt;", nHead is 0 and nTail is 9, so the
        /// body is Substring(6, 3) = "2.5" and Remove(0, 16) leaves str empty. Returns "" when
        /// either tag is missing or the tail comes first, and a repeated pair is read only at its
        /// first occurrence.
        /// </summary>
        private string getAndRemoveBody(ref string str, string strHeadTag, string strTailTag)
        {
            string strBody = "";
            int nHead = str.IndexOf(strHeadTag);
            int nTail = str.IndexOf(strTailTag);
            if (nHead < nTail && nHead >= 0 && nTail < str.Length)
            {
                strBody = str.Substring(nHead + strHeadTag.Length, nTail - nHead - strHeadTag.Length);
                str = str.Remove(nHead, nTail - nHead + strTailTag.Length);
            }
            return strBody;
        }

        
    }
}
