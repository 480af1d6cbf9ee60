/*
 * Routes the headset's short press on the browsing screen by the panel stored in a static field:
 * from posters it returns to the folder wall, in the share wall it goes up one folder, and
 * otherwise the base menu handles it. MovieBroswerHandler sets that static through ShowingPanel,
 * whose setter also copies the share-panel state into SceneMsg.
 */
using UnityEngine;

namespace LocalPosterWall
{
    public class OVRPlatformMenuExPosterScene : VRStandardAssets.Utils.OVRPlatformMenuEx
    {
        public enum eShowingPanel
        {
            FOLDER_PANEL,
            POSTER_PANEL,
            SMB_FILE_PANEL
        }
        /// <summary>
        /// Static, so every instance shares it and it keeps its value across scene loads; it starts
        /// as FOLDER_PANEL.
        /// </summary>
        private static eShowingPanel g_eShowingPanel = eShowingPanel.FOLDER_PANEL;

        [SerializeField] private GameObject m_PanelFolderWall;
        [SerializeField] private GameObject m_PanelPosterWall;
        [SerializeField] private SmbFileWallController m_SmbFileWallController;
        [SerializeField] private GameObject m_ButtonBackToFolder;

        public static eShowingPanel ShowingPanel
        {
            get { return g_eShowingPanel; }

            // Needs the PosterWallSceneMsg object; SceneMsg.m_IsInSmbFilePanel becomes true only
            // for SMB_FILE_PANEL.
            set
            {
                GameObject sceneMsg  = GameObject.Find("PosterWallSceneMsg");
                SceneMsg msg = sceneMsg.GetComponent<SceneMsg>();
                msg.m_IsInSmbFilePanel = value == eShowingPanel.SMB_FILE_PANEL;

                g_eShowingPanel = value;
            }
        }


        protected override void HandShortPress()
        {
            if (g_eShowingPanel == eShowingPanel.POSTER_PANEL)
            {
                m_ButtonBackToFolder.SetActive(false);
                m_PanelPosterWall.SetActive(false);
                m_PanelFolderWall.SetActive(true);
                m_PanelFolderWall.GetComponent<FolderWallController>().UpdateTextPage();
                m_PanelFolderWall.GetComponent<FolderWallController>().UpdateSwipeBar();

                // Assigns the field directly, so the SceneMsg flag is untouched; it was already
                // set false when POSTER_PANEL was set through the setter.
                g_eShowingPanel = eShowingPanel.FOLDER_PANEL;
            }
            else if (g_eShowingPanel == eShowingPanel.SMB_FILE_PANEL)
            {
                // At the share root, the press falls through to the base menu, as on the folder
                // wall.
                if (!m_SmbFileWallController.IsRootLevel)
                {
                    m_SmbFileWallController.GoUpLevel();
                    if (m_SmbFileWallController.IsRootLevel)
                    {
                        m_ButtonBackToFolder.SetActive(false);
                    }
                }
                else
                {
                    base.HandShortPress();
                }
            }
            else
            {
                base.HandShortPress();
            }
        }
    }
}
