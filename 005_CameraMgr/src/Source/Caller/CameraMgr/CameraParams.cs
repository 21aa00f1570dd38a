namespace CameraMgr
{
    //与各品牌相机参数互相拷贝的通用参数
    public class CameraParams
    {
        public string m_strPixFmt = "";  //相机的 图像格式
        public float[] m_afGamma = new float[3] { 1, 1, 1 };  //Gamma 指
        public string m_strWhiteBalanceAuto = "";   //是否自动白平衡
        public float[] m_afWhiteBalance = new float[3] { 1, 1, 1 };   //白平衡
        public string m_strTriggerSource = "";  //触发模式
        public int m_nExposureUs = 0;  //曝光 (单位 微秒)
        public System.Drawing.Rectangle m_pcROI = new System.Drawing.Rectangle(0, 0, 0, 0); //ROI 设置
        public float m_fGain = 0;   //Gain
        public bool m_bTrigger = false;   //触发模式
        public int m_nTriggerDelayUs = 0;   //触发延迟 (单位 微秒)
        public bool m_bFlipH = false;  //水平翻转
        public bool m_bFlipV = false;  //垂直翻转
    }
}
