/*
 * Dialog for the virtual camera's delay in milliseconds; the starting value is capped at the
 * numeric box's maximum before being shown.
 */
using System;
using System.Windows.Forms;

namespace VirtualCamCaller
{
    //虚拟相机的配置窗口: 设置取图延时(ms)
    internal partial class frmConfig : Form
    {
        public frmConfig(uint nDelayMS)
        {
            InitializeComponent();
            nudDelay.Value = Math.Min(nDelayMS, (uint)nudDelay.Maximum);
        }

        //设置的延时(ms)
        public uint DelayMS
        {
            get { return (uint)nudDelay.Value; }
        }
    }
}
