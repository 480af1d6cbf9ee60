/*
 * Drives the browsing screen shown before playback: it picks which of three walls is visible
 * (local folders, local posters or network share files), links the page, back, scan and source
 * buttons to them, and starts playback. Start reads SceneMsg, a component found by name that
 * carries the source type and whether playback was visited, so the screen reopens on the same
 * source. Button handlers switch walls by toggling their GameObjects and set the static
 * OVRPlatformMenuExPosterScene.ShowingPanel, which the headset's short press reads. Choosing a
 * poster or share file fills SceneMsg, fades the camera, waits two seconds on a Timing coroutine
 * and loads the player scene. A scan hides the local walls and sweeps a loading flare in Update
 * until receiveFinishMessage shows the folder wall again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using UnityEngine.SceneManagement;

namespace LocalPosterWall
{
    public class MovieBroswerHandler : MonoBehaviour
    {
        /// <summary>
        /// The page buttons and swipes drive whichever of the three walls is active, checked in the
        /// order poster, folder, share files.
        /// </summary>
        [SerializeField] private PosterWallController m_PosterWallController;      
        [SerializeField] private FolderWallController m_FolderWallController;
        /// <summary>
        /// Hidden at a top level (folder wall, share root), and after most handlers whenever the
        /// SDK is Oculus, where the headset's short press goes back instead.
        /// </summary>
        [SerializeField]
        private GameObject m_BtnBackToFolder;
        /// <summary>
        /// Loading bar shown during a scan; the flare image slides across it in Update.
        /// </summary>
        [SerializeField]
        private GameObject m_ImageLoadingBase;
        [SerializeField]
        private GameObject m_ImageLoadingFlare;

        [SerializeField]
        private GameObject m_BtnPrePage;
        [SerializeField]
        private GameObject m_BtnNextPage;
        [SerializeField]
        private GameObject m_BtnScan;

        [SerializeField]
        private GameObject m_BtnLocal;
        [SerializeField]
        private GameObject m_BtnSmb;

        [SerializeField]
        private Text m_TextPage;

        [SerializeField]
        private GameObject m_RemoteListPanel;
        [SerializeField]
        private GameObject m_RemoteInputCanvas;
        [SerializeField]
        private GameObject m_swipeBarMovie;

        /// <summary>
        /// The source button (local or share) that UpdateColorOfSourceTypeBtn paints in the
        /// selected colour; set in Start and SourceTypeBtnSelected.
        /// </summary>
        private GameObject m_SeletedSourceTypeBtn;

        /// <summary>
        /// Cross-scene state found by name in Start; read for the source type and written just
        /// before the player scene loads.
        /// </summary>
        private SceneMsg m_sceneMsg;

        /// <summary>
        /// Flare sweep limits in local x, computed in Start inside the local-source branch.
        /// </summary>
        private float m_FlareStartX;

        private float m_FlareEndX;

        /// <summary>
        /// True from ScanBtnSelected until receiveFinishMessage; gates the flare animation in
        /// Update.
        /// </summary>
        private bool m_Scanning;

        /// <summary>
        /// Selected buttons are opaque, while unselected ones are black at alpha 0x7f/255, about
        /// 0.5.
        /// </summary>
        private readonly Color m_SeletedColorBtn = new Color(0x00 / 255.0f, 0xaf / 255.0f, 0xE7 / 255.0f, 1);

        private readonly Color m_UnSeletedColorBtn = new Color(0x00 / 255.0f, 0x00 / 255.0f, 0x00 / 255.0f, 0x7f / 255.0f);

        private VRInput m_VRInput;
        /// <summary>
        /// Set once a folder has been opened, after which the local source button returns to the
        /// poster wall rather than the folder wall.
        /// </summary>
        private bool m_IsLocalFilePanelShowned;

        [SerializeField] private SmbFileWallController m_SmbFileWallController;

        // Start is called before the first frame update
        void Start()
        {
            Debug.Log("MovieBroswerHandler start");

            // Find returns null when no object has this name, so the SceneMsg object must be in
            // the scene before Start runs.
            var sceneMsg = GameObject.Find("PosterWallSceneMsg");
            m_sceneMsg = sceneMsg.GetComponent<SceneMsg>();

            // For any other source type neither branch runs, and the walls and buttons keep their
            // scene setup.
            if (m_sceneMsg.m_SourceType == SceneMsg.eSourceType.LocalSource)
            {
                Debug.Log("MovieBroswerHandler start 11111");
                m_RemoteListPanel.SetActive(false);
                //Local
                m_SeletedSourceTypeBtn = m_BtnLocal;
                m_BtnLocal.GetComponent<Image>().color = m_SeletedColorBtn;

                // Example: base at local x 0 with width 400 gives a sweep from 40 to 360, a tenth
                // of the width in from each end.
                var sizeX = m_ImageLoadingBase.GetComponent<RectTransform>().sizeDelta.x;
                var posX = m_ImageLoadingBase.transform.localPosition.x;
                m_FlareStartX = posX + sizeX / 10.0f;
                m_FlareEndX = posX + sizeX * 0.9f;

                // The back button stays only when SceneMsg records that playback was visited
                // before.
                if (!m_sceneMsg.m_IsWentPlayScene)
                {
                    m_BtnBackToFolder.SetActive(false);
                }

                // Under the Oculus SDK the paging and back buttons are hidden; swipes page, and
                // the headset's short press goes back.
                if (Globals.SdkType == Globals.eSdkType.Oculus)
                {
                    m_BtnNextPage.SetActive(false);
                    m_BtnPrePage.SetActive(false);
                    m_BtnBackToFolder.SetActive(false);
                }
            }
            else if (m_sceneMsg.m_SourceType == SceneMsg.eSourceType.SmbSource)
            {
                Debug.Log("MovieBroswerHandler start 22222");
                //remote source
                m_RemoteListPanel.SetActive(true);
                m_SeletedSourceTypeBtn = m_BtnSmb;
                m_BtnSmb.GetComponent<Image>().color = m_SeletedColorBtn;


                // Asks the list panel to refresh the saved servers before the share wall is shown.
                var remotelist = m_RemoteListPanel.GetComponent<PanelRemoteListCtroller>();
                remotelist.refrashSmbItem();

                m_PosterWallController.gameObject.SetActive(false);
                m_FolderWallController.gameObject.SetActive(false);

                // Back is offered only below the share's root folder.
                if (m_SmbFileWallController.IsRootLevel)
                {
                    m_BtnBackToFolder.SetActive(false);
                }
                else
                {
                    m_BtnBackToFolder.SetActive(true);
                }

                m_SmbFileWallController.UpdateTextPage();
                m_SmbFileWallController.UpdateSwipeBar();
                m_SmbFileWallController.gameObject.SetActive(true);


                // Applied last, so it overrides the back button state chosen above.
                if (Globals.SdkType == Globals.eSdkType.Oculus)
                {
                    m_BtnNextPage.SetActive(false);
                    m_BtnPrePage.SetActive(false);
                    m_BtnBackToFolder.SetActive(false);
                }
            }

        }

        /// <summary>
        /// Subscribes each time the object is enabled; OnDisable unsubscribes, so deactivating this
        /// object, as AddSmbBtnSelected does, stops paging by swipe.
        /// </summary>
        private void OnEnable()
        {
            // Looked up on every enable, so a MainCamera object with a VRInput component must
            // exist at that point.
            var camera = GameObject.Find("MainCamera");
            m_VRInput = camera.GetComponent<VRInput>();

            m_VRInput.OnSwipe += HandleSwipe;
        }

        private void OnDisable()
        {
            m_VRInput.OnSwipe -= HandleSwipe;
        }

        /// <summary>
        /// Swipe up goes back a page and swipe down goes forward a page; other directions are
        /// ignored.
        /// </summary>
        private void HandleSwipe(VRInput.SwipeDirection direction)
        {
            if (direction == VRInput.SwipeDirection.UP)
            {
                PrePageBtnSelected();
            }
            else if (direction == VRInput.SwipeDirection.DOWN)
            {
                NextPageBtnSelected();

            }
        }




        // Update is called once per frame
        void Update()
        {
            // Moves the flare 2 units right per frame and wraps it to the start once past the end;
            // from 40 to 360 one sweep takes 160 frames, so its speed follows the frame rate.
            if (m_Scanning)
            {
                var posX = m_ImageLoadingFlare.transform.localPosition.x + 2;
                if (posX > m_FlareEndX)
                {
                    posX = m_FlareStartX;
                }

                m_ImageLoadingFlare.transform.localPosition = new Vector3(
                    posX,
                    m_ImageLoadingFlare.transform.localPosition.y,
                    m_ImageLoadingFlare.transform.localPosition.z);
            }

            // Escape or Home quits the application from this screen.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Pages only the first active wall; when none is active, nothing happens.
        /// </summary>
        public void NextPageBtnSelected()
        {
            if (m_PosterWallController.gameObject.activeSelf)
            {
                m_PosterWallController.NextPage();
            }
            else if (m_FolderWallController.gameObject.activeSelf)
            {
                m_FolderWallController.NextPage();
            }
            else if (m_SmbFileWallController.gameObject.activeSelf)
            {
                m_SmbFileWallController.NextPage();
            }
        }

        public void PrePageBtnSelected()
        {
            if (m_PosterWallController.gameObject.activeSelf)
            {
                m_PosterWallController.PrePage();
            }
            else if (m_FolderWallController.gameObject.activeSelf)
            {
                m_FolderWallController.PrePage();
            }
            else if (m_SmbFileWallController.gameObject.activeSelf)
            {
                m_SmbFileWallController.PrePage();
            }
        }

        /// <summary>
        /// Resets both source buttons, then paints the stored selection, so m_SeletedSourceTypeBtn
        /// must be set before this runs.
        /// </summary>
        void UpdateColorOfSourceTypeBtn()
        {
            m_BtnLocal.GetComponent<Image>().color = m_UnSeletedColorBtn;
            m_BtnSmb.GetComponent<Image>().color = m_UnSeletedColorBtn;

            m_SeletedSourceTypeBtn.GetComponent<Image>().color = m_SeletedColorBtn;
        }

        public void SourceTypeBtnSelected(GameObject sender)
        {
            Debug.Log("SourceTypeBtnSelected");

            // Local source: hides the share list and share wall, then shows the poster or folder
            // wall depending on whether a folder has been opened.
            if (sender == m_BtnLocal)
            {
                Debug.Log("SourceTypeBtnSelected1");

                m_SeletedSourceTypeBtn = m_BtnLocal;

                m_RemoteListPanel.SetActive(false);
                m_SmbFileWallController.gameObject.SetActive(false);

                if (m_IsLocalFilePanelShowned)
                {
                    // Page text and swipe bar are refreshed before activation, so the wall appears
                    // with current values.
                    m_PosterWallController.UpdateTextPage();
                    m_PosterWallController.UpdateSwipeBar();
                    m_PosterWallController.gameObject.SetActive(true);

                    // The ShowingPanel setter also writes SceneMsg's share-panel flag, which turns
                    // false for any panel but SMB_FILE_PANEL.
                    OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.POSTER_PANEL;
                    m_BtnBackToFolder.SetActive(Globals.SdkType != Globals.eSdkType.Oculus);
                }
                else
                {
                    m_FolderWallController.UpdateTextPage();
                    m_FolderWallController.UpdateSwipeBar();
                    m_FolderWallController.gameObject.SetActive(true);

                    OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.FOLDER_PANEL;
                    m_BtnBackToFolder.SetActive(false);

                }

            }
            else if (sender == m_BtnSmb)
            {
                // Set first, so SceneMsg's share-panel flag is already true when the list
                // refreshes.
                OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.SMB_FILE_PANEL;
                Debug.Log("SourceTypeBtnSelected 2");

                m_SeletedSourceTypeBtn = m_BtnSmb;
                Debug.Log("SourceTypeBtnSelected 21");

                m_RemoteListPanel.SetActive(true);
                Debug.Log("SourceTypeBtnSelected 22");

                var remotelist = m_RemoteListPanel.GetComponent<PanelRemoteListCtroller>();
                remotelist.refrashSmbItem();

                m_PosterWallController.gameObject.SetActive(false);
                m_FolderWallController.gameObject.SetActive(false);

                if (m_SmbFileWallController.IsRootLevel)
                {
                    m_BtnBackToFolder.SetActive(false);
                }
                else
                {
                    m_BtnBackToFolder.SetActive(Globals.SdkType != Globals.eSdkType.Oculus);
                }

                m_SmbFileWallController.UpdateTextPage();
                m_SmbFileWallController.UpdateSwipeBar();
                m_SmbFileWallController.gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("SourceTypeBtnSelected invalid sender");
            }

            // Also runs for an unknown sender, repainting with the previous selection.
            UpdateColorOfSourceTypeBtn();
        }

        /// <summary>
        /// Deactivating this object also removes the swipe handler through OnDisable until the
        /// object is enabled again.
        /// </summary>
        public void AddSmbBtnSelected()
        {
            gameObject.SetActive(false);
            m_RemoteInputCanvas.SetActive(true);
        }

        /// <summary>
        /// In the share wall, goes up one folder and hides back at the root; otherwise returns from
        /// posters to the folder wall.
        /// </summary>
        public void BackToFolderBtnSelected()
        {
            if (OVRPlatformMenuExPosterScene.ShowingPanel == OVRPlatformMenuExPosterScene.eShowingPanel.SMB_FILE_PANEL)
            {
                m_SmbFileWallController.GoUpLevel();

                if (m_SmbFileWallController.IsRootLevel)
                {
                    m_BtnBackToFolder.SetActive(false);
                }
            }
            else
            {
                m_BtnBackToFolder.SetActive(false);
                m_PosterWallController.gameObject.SetActive(false);
                m_FolderWallController.gameObject.SetActive(true);
                m_FolderWallController.UpdateTextPage();
                m_FolderWallController.UpdateSwipeBar();
                OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.FOLDER_PANEL;
            }

            // Under Oculus, paging and back are hidden after either branch.
            if (Globals.SdkType == Globals.eSdkType.Oculus)
            {
                m_BtnNextPage.SetActive(false);
                m_BtnPrePage.SetActive(false);
                m_BtnBackToFolder.SetActive(false);
            }
        }

        /// <summary>
        /// Opens a saved server at path "/" and marks its button as the selected one in the list.
        /// </summary>
        public void SmbBtnSelected(GameObject sender)
        {
            Debug.Log("SmbBtnSelected");

            m_FolderWallController.gameObject.SetActive(false);
            m_PosterWallController.gameObject.SetActive(false);
            m_SmbFileWallController.gameObject.SetActive(true);

            Debug.Log("SmbBtnSelected 11111");
            m_SmbFileWallController.LoadSmbFiles(sender.GetComponent<ButtonSmbAttribute>().server, "/");
            m_BtnBackToFolder.SetActive(false);


            var remotelist = m_RemoteListPanel.GetComponent<PanelRemoteListCtroller>();
            // Only active buttons are repainted; inactive slots keep whatever colour they had.
            for (int i = 0; i < remotelist.m_nBtnCount; i++)
            {
                if (remotelist.m_ButtonArray[i].IsActive())
                {
                    remotelist.m_ButtonArray[i].GetComponent<Image>().color = m_UnSeletedColorBtn;
                }
            }

            sender.GetComponent<Image>().color = m_SeletedColorBtn;

            if (Globals.SdkType == Globals.eSdkType.Oculus)
            {
                m_BtnNextPage.SetActive(false);
                m_BtnPrePage.SetActive(false);
                m_BtnBackToFolder.SetActive(false);
            }
        }

        /// <summary>
        /// A folder is browsed inside the share wall; a file starts playback.
        /// </summary>
        public void SmbFileBtnSelected(GameObject sender)
        {
            Debug.Log("SmbFileBtnSelected called");
            var AttributeComponent = sender.GetComponent<ButtonSmbFileAttribute>();
            if (AttributeComponent.isDirectory)
            {
                // Only the path is passed here; the server argument is null.
                m_SmbFileWallController.LoadSmbFiles(null, AttributeComponent.path);

                if (Globals.SdkType != Globals.eSdkType.Oculus)
                {
                    m_BtnBackToFolder.SetActive(true);
                }
            }
            else
            {
                var strVideoPath = sender.GetComponent<ButtonSmbFileAttribute>().path;
                m_sceneMsg.m_ServerInfo = sender.GetComponent<ButtonSmbFileAttribute>().serverinfo;

                // The top entry of the share wall's path stack becomes the folder stored in
                // SceneMsg, next to the server details, for the player scene.
                m_sceneMsg.m_ServerFolderPath = m_SmbFileWallController.m_PathStack.Pop();
                Debug.Log("ip is " + sender.GetComponent<ButtonSmbFileAttribute>().serverinfo.Ip +
                    "path is " + m_sceneMsg.m_ServerFolderPath);
                Timing.StartUpdateCoroutine(coSmbFileSelected(strVideoPath));
            }
        }

        /// <summary>
        /// Same sequence as coPosterBtnSelected, but it records the share source.
        /// </summary>
        IEnumerator<float> coSmbFileSelected(string strVideoPath)
        {
            Debug.Log("m_VideoPath is " + strVideoPath);
            m_sceneMsg.fileUrl = strVideoPath;

            // The two-second wait lets the camera fade finish before the scene changes.
            var camera = GameObject.Find("MainCamera");
            camera.GetComponent<VRCameraFade>().FadeOut(false);
            yield return Timing.WaitForSeconds(2f);

            // Setting FOLDER_PANEL also clears SceneMsg's share-panel flag through the setter
            // before the scene loads.
            OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.FOLDER_PANEL;

            // On return, Start reads these values to pick the source to show and, for the local
            // source, whether back stays visible.
            m_sceneMsg.m_IsWentPlayScene = true;
            m_sceneMsg.m_SourceType = SceneMsg.eSourceType.SmbSource;
            SceneManager.LoadScene("OblevanPlayerScene");
        }

        /// <summary>
        /// Switches from the folder wall to the posters of the chosen folder; from then on the
        /// local source button returns to posters.
        /// </summary>
        public void FolderBtnSelected(GameObject sender)
        {
            m_FolderWallController.gameObject.SetActive(false);

            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                m_BtnBackToFolder.SetActive(true);
            }

            m_PosterWallController.LoadVideoList(sender.GetComponent<ButtonFolderAttribute>().dir_path);
            m_PosterWallController.gameObject.SetActive(true);
            m_IsLocalFilePanelShowned = true;
            OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.POSTER_PANEL;
        }

        public void PosterBtnSelected(GameObject sender)
        {
            var strVideoPath = sender.GetComponent<ButtonPosterAttribute>().m_VideoPath;
            Timing.StartUpdateCoroutine(coPosterBtnSelected(strVideoPath));
        }

        /// <summary>
        /// Stores the local file path in SceneMsg, fades out, waits two seconds, then loads the
        /// player scene as the local source.
        /// </summary>
        IEnumerator<float> coPosterBtnSelected(string strVideoPath)
        {
            Debug.Log("m_VideoPath is " + strVideoPath);
            m_sceneMsg.fileUrl = strVideoPath;

            var camera = GameObject.Find("MainCamera");
            camera.GetComponent<VRCameraFade>().FadeOut(false);
            yield return Timing.WaitForSeconds(2f);

            OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.FOLDER_PANEL;

            m_sceneMsg.m_IsWentPlayScene = true;
            m_sceneMsg.m_SourceType = SceneMsg.eSourceType.LocalSource;
            SceneManager.LoadScene("OblevanPlayerScene");
        }

        /// <summary>
        /// Passes this object's name to the scan service; in editor test mode no scan starts, and
        /// the flare keeps sweeping until receiveFinishMessage runs.
        /// </summary>
        public void ScanBtnSelected()
        {
            if (!Globals.m_TestInEditor)
            {
                LocalVideoScanSerivce.StartScanSerivce(name);
            }

            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                m_BtnBackToFolder.SetActive(false);
                m_BtnPrePage.SetActive(false);
                m_BtnNextPage.SetActive(false);
            }
            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                m_swipeBarMovie.SetActive(false);

            }

            // Hides the local walls and the source and scan buttons; setting m_Scanning starts the
            // flare moving in Update.
            m_PosterWallController.gameObject.SetActive(false);
            m_FolderWallController.gameObject.SetActive(false);
            m_BtnScan.SetActive(false);
            m_BtnLocal.SetActive(false);
            m_BtnSmb.SetActive(false);
            m_ImageLoadingBase.SetActive(true);
            m_ImageLoadingFlare.SetActive(true);
            m_Scanning = true;
            m_TextPage.text = string.Empty;
        }

        /// <summary>
        /// Ends the scan view: stops the flare, restores the navigation and source buttons, and
        /// reloads the folder wall.
        /// </summary>
        void receiveFinishMessage(string str)
        {
            Debug.Log("ButtonScanHander: receive message " + str);
            m_Scanning = false;
            m_ImageLoadingBase.SetActive(false);
            m_ImageLoadingFlare.SetActive(false);

            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                m_BtnBackToFolder.SetActive(false);
                m_BtnPrePage.SetActive(true);
                m_BtnNextPage.SetActive(true);
            }

            m_PosterWallController.gameObject.SetActive(false);
            m_FolderWallController.gameObject.SetActive(true);
            m_BtnScan.SetActive(true);
            m_BtnLocal.SetActive(true);
            m_BtnSmb.SetActive(true);
            // The page text is refreshed before LoadFolderWall runs, not after it.
            m_FolderWallController.UpdateTextPage();

            m_FolderWallController.LoadFolderWall();
        }
    }
}
