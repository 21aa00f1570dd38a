/*
 * Edits one manager's camera list, stored as a string of <Cam>[brand]ID</Cam> entries. The form
 * reads the list through StaticDefine and shows each entry in the list box. After every add or
 * remove it writes the whole box back and asks the manager's Environment to refresh. Configuring
 * passes the selected entry text to that same Environment.
 */
using System;
using System.Windows.Forms;

namespace CameraMgr
{
    //相机管理器的配置窗口: 增加/删除/配置 管理器中的相机
    internal partial class frmCamMgrConfig : Form
    {
        private string m_strMgrID = "";

        public frmCamMgrConfig(string strMgrID)
        {
            InitializeComponent();
            m_strMgrID = strMgrID;
            // This order fixes the indexes that cbBrand_SelectedIndexChanged switches on: 0 to 4
            // are brands whose connected IDs can be listed, while 5 and 6 take a typed ID.
            cbBrand.Items.AddRange(new object[] { BaslerCameraCaller.CameraCaller.Brand, DorneTor.CameraCaller.Brand,
                HikVisionCameraCaller.CameraCaller.Brand, PointGrayCaller.CameraCaller.Brand, SpinnakerCaller.CameraCaller.Brand,
                LocalFileCameraCaller.CameraCaller.Brand, VirtualCamCaller.CameraCaller.Brand });
            cbBrand.SelectedIndex = 0;
            updateList();
        }

        //列出管理器中的相机 [品牌]ID
        private void updateList()
        {
            lstCameras.Items.Clear();
            string strCameras = StaticDefine.Instance.getCameras(m_strMgrID);
            int nHead = 0;
            // Example: "<Cam>[VirtualCam]1</Cam><Cam>[LocalFiles]A</Cam>" yields "[VirtualCam]1"
            // and then "[LocalFiles]A"; 5 is the length of "<Cam>". Scanning resumes at the
            // closing tag, and an entry without one ends the scan and is not listed.
            while ((nHead = strCameras.IndexOf("<Cam>", nHead)) >= 0)
            {
                int nTail = strCameras.IndexOf("</Cam>", nHead);
                if (nTail < 0)
                {
                    break;
                }
                lstCameras.Items.Add(strCameras.Substring(nHead + 5, nTail - nHead - 5));
                nHead = nTail;
            }
        }

        //保存列表, 并刷新管理器
        private void storeList()
        {
            string strCameras = "";
            // The stored text is rebuilt from the box in display order, so adding or removing
            // never edits the old string.
            foreach (object pcItem in lstCameras.Items)
            {
                strCameras += "<Cam>" + pcItem + "</Cam>";
            }
            StaticDefine.Instance.setCameras(m_strMgrID, strCameras);
            Environment.getInstance(m_strMgrID).refresh();
        }

        //厂商相机列出 已连接的相机ID, 本地文件与虚拟相机由用户输入ID
        private void cbBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            string[] astrID = new string[0];
            switch (cbBrand.SelectedIndex)
            {
                case 0: astrID = BaslerCameraCaller.CameraCaller.getCameraIDs(); break;
                case 1: astrID = DorneTor.CameraCaller.getCameraIDs(); break;
                case 2: astrID = HikVisionCameraCaller.CameraCaller.getCameraIDs(); break;
                case 3: astrID = PointGrayCaller.CameraCaller.getCameraIDs(); break;
                case 4: astrID = SpinnakerCaller.CameraCaller.getCameraIDs(); break;
            }
            cbID.Items.Clear();
            cbID.Items.AddRange(astrID);
            // With no listed IDs the box is left empty for the user to type one.
            cbID.Text = astrID.Length > 0 ? astrID[0] : "";
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string strEntry = "[" + cbBrand.Text + "]" + cbID.Text.Trim();
            // A blank ID, or an entry already listed with the same brand and ID, is ignored, so
            // the list holds no duplicates.
            if (cbID.Text.Trim().Length == 0 || lstCameras.Items.Contains(strEntry))
            {
                return;
            }
            lstCameras.Items.Add(strEntry);
            storeList();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstCameras.SelectedIndex >= 0)
            {
                lstCameras.Items.RemoveAt(lstCameras.SelectedIndex);
                storeList();
            }
        }

        private void btnConfig_Click(object sender, EventArgs e)
        {
            if (lstCameras.SelectedIndex >= 0)
            {
                Environment.getInstance(m_strMgrID).configCamera(lstCameras.SelectedItem.ToString());
            }
        }
    }
}
