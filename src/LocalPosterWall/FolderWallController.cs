/*
 * The wall of local video folders found by the last scan, as pages of tiles like the poster wall:
 * each tile shows a folder's name and carries its path in ButtonFolderAttribute. Paging has the
 * same swipe effect, page text and swipe bar as PosterWallController; the page is kept in
 * SceneMsg.m_FolderPage.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace LocalPosterWall
{
    /// <summary>
    /// Wall of folder tiles; m_ButtonArray, m_ImageArray and m_TextArray are read by the same
    /// index, and m_TextArray[i] is the label of tile m_ButtonArray[i].
    /// </summary>
    public class FolderWallController : MonoBehaviour
    {
        public Button[] m_ButtonArray;
        public Image[] m_ImageArray;
        public Text[] m_TextArray;

        private int m_CurrentPageIndex = 0;
        /// <summary>
        /// Ceiling of folders over tiles per page, set in LoadFolderWall; zero when no folders were
        /// found.
        /// </summary>
        private int m_PageCount = 0;
        public Text m_TextPage;

        /// <summary>
        /// Java list read through size and get; it is only fetched outside editor test mode.
        /// </summary>
        private AndroidJavaObject m_Folderlist;
        private int m_FolderCount = 0;

        private int m_ButtonItemsCount = 0;

        /// <summary>
        /// Read once by LoadFolderWall and then cleared, so later reloads start at the first page.
        /// </summary>
        private bool m_NeedLoadOldPos = false;
        private SceneMsg m_SceneMsg;

        //Move
        private float m_OrigPanelY;
        /// <summary>
        /// Set by PrePage or NextPage, read by the coroutine to pick the slide direction, and put
        /// back to NONE once the new page has slid in.
        /// </summary>
        private VRInput.SwipeDirection m_SwipeDir;

        [SerializeField] private GameObject m_swipeBar;
        [SerializeField] private GameObject m_swipeBarHandle;

        private float m_swipeBarHandleHeight;

        /// <summary>
        /// Lets only one page turn run at a time; PrePage and NextPage clear it, and only the end
        /// of the coroutine sets it again.
        /// </summary>
        private bool m_IsSwipeFinished = true;

        /// <summary>
        /// Needs the PosterWallSceneMsg object; if it is missing, Find returns null and the
        /// GetComponent call throws.
        /// </summary>
        void Start()
        {
            m_SwipeDir = VRInput.SwipeDirection.NONE;
            m_OrigPanelY = transform.localPosition.y;

            // Tiles per page; it divides the folder count, so the array must not be empty.
            m_ButtonItemsCount = m_ButtonArray.Length;

            GameObject obj = GameObject.Find("PosterWallSceneMsg");
            m_SceneMsg = obj.GetComponent<SceneMsg>();

            // Back from the player the poster or SMB wall shows; the folders keep their page.
            m_NeedLoadOldPos = m_SceneMsg.m_IsWentPlayScene;
            LoadFolderWall();
            // The wall is filled first so it is ready later, then it is hidden if the player scene
            // was visited.
            this.gameObject.SetActive(!m_SceneMsg.m_IsWentPlayScene);
        }

        public void LoadFolderWall()
        {
            m_swipeBar.SetActive(false);

            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
                m_ButtonArray[i].gameObject.SetActive(false);
            }

            if (Globals.m_TestInEditor)
            {
                // Editor test mode uses three more folders than tiles, so two pages exist and
                // paging can be tried.
                m_FolderCount = m_ButtonItemsCount + 3;
            }
            else
            {
                m_Folderlist = LocalVideoScan.GetInstance().getDirectoryList();
                m_FolderCount = m_Folderlist.Call<int>("size");
            }

            Debug.Log("m_FolderCount is " + m_FolderCount);

            if (m_NeedLoadOldPos)
            {
                m_CurrentPageIndex = m_SceneMsg.m_FolderPage;
                m_NeedLoadOldPos = false;
            }
            else
            {
                m_CurrentPageIndex = 0;
            }
            // Example: 11 folders and 8 tiles give 1, and the remainder 3 adds a page, so there
            // are 2 pages.
            m_PageCount = m_FolderCount / m_ButtonItemsCount;
            if (m_FolderCount % m_ButtonItemsCount > 0)
            {
                m_PageCount++;
            }

            // Example: a 300-high bar with 3 pages gives handles 100 high.
            if (m_PageCount > 1 && Globals.SdkType != Globals.eSdkType.Oculus)
            {
                var handlebarHeight = m_swipeBar.GetComponent<RectTransform>().sizeDelta.y;
                var handle = m_swipeBarHandle.GetComponent<RectTransform>();
                m_swipeBarHandleHeight = handlebarHeight / m_PageCount;
                handle.sizeDelta = new Vector2(handle.sizeDelta.x, m_swipeBarHandleHeight);

                m_swipeBar.SetActive(true);
            }

            UpdateFolderWall();
        }

        void FadeButtons(float FadeStep)
        {
            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
                // Adds the step to the tile image's current alpha, then gives that same white
                // colour to the shadow, name and focus edge, so they all fade together.
                Color color = new Color(1f, 1f, 1f, m_ButtonArray[i].gameObject.GetComponent<Image>().color.a + FadeStep);
                m_ButtonArray[i].gameObject.GetComponent<Image>().color = color;
                m_ButtonArray[i].transform.FindChild("ImageTextShadow").GetComponent<Image>().color = color;
                m_ButtonArray[i].transform.FindChild("TextName").GetComponent<Text>().color = color;
                var FocusEdge = m_ButtonArray[i].transform.FindChild("ImageFocusEdge");
                if (FocusEdge != null)
                {
                    FocusEdge.GetComponent<Image>().color = color;
                }
            }
        }

        void UpdateFolderWall()
        {
            Timing.StartUpdateCoroutine(coUpdateFolderWall());
        }

        IEnumerator<float> coUpdateFolderWall()
        {
            // The bar handle moves to the new page before the slide starts.
            UpdateSwipeBar();

            float MoveStep = 0;
            // A next page (DOWN) moves the panel by -0.1 each tick and PrePage by +0.1, so 5 ticks
            // move it 0.5 in all.
            if (m_SwipeDir == VRInput.SwipeDirection.DOWN)
            {
                MoveStep = -Globals.SwipeEffectMoveStep;
            }
            else
            {
                MoveStep = Globals.SwipeEffectMoveStep;
            }

            if (m_SwipeDir == VRInput.SwipeDirection.DOWN || m_SwipeDir == VRInput.SwipeDirection.UP)
            {
                for (int i = 0; i < Globals.SwipeEffectMaxMoveTimes; i++)
                {
                    FadeButtons(-Globals.SwipeEffectFadeStep);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + MoveStep, transform.localPosition.z);
                    yield return Timing.WaitForSeconds(Globals.SwipeEffectMoveSleepTime);
                }
            }

            // Saved so that coming back from the player reopens this page.
            m_SceneMsg.m_FolderPage = m_CurrentPageIndex;
            UpdateTextPage();

            string folderPath = string.Empty;
            string folderName = string.Empty;
            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
                m_ButtonArray[i].gameObject.SetActive(false);
                // Resets the gaze grow and edge on a tile that may still be gazed while it is
                // hidden.
                m_ButtonArray[i].gameObject.GetComponent<VRGazeHandler>().ResetScale();
                m_ButtonArray[i].gameObject.GetComponent<VRGazeHandler>().ResetEdgeEffect();

                // Example: page 1 with 8 tiles, slot 2 gives folder 10.
                int folderIndex = m_ButtonItemsCount * m_CurrentPageIndex + i;

                // Slots past the last folder stay hidden on the final page.
                if (folderIndex >= m_FolderCount)
                {
                    continue;
                }

                if (Globals.m_TestInEditor)
                {
                    folderName = "folderName" + folderIndex.ToString();
                    folderPath = "folderPath" + folderIndex.ToString();
                }
                else
                {
                    AndroidJavaObject folder = m_Folderlist.Call<AndroidJavaObject>("get", folderIndex);
                    folderName = folder.Call<string>("getName");
                    folderPath = folder.Call<string>("getPath");
                }
                m_TextArray[i].text = folderName;
                m_ButtonArray[i].gameObject.GetComponent<ButtonFolderAttribute>().dir_path = folderPath;
                m_ButtonArray[i].gameObject.SetActive(true);
            }

            if (m_SwipeDir == VRInput.SwipeDirection.DOWN || m_SwipeDir == VRInput.SwipeDirection.UP)
            {
                m_SwipeDir = VRInput.SwipeDirection.NONE;

                // Jumps to the far side, then the five moves bring the panel back. Example: for
                // DOWN with MoveStep -0.1 it starts at orig + 0.5 and ends at m_OrigPanelY.
                transform.localPosition = new Vector3(transform.localPosition.x, m_OrigPanelY + Globals.SwipeEffectMaxMoveTimes * -MoveStep, transform.localPosition.z);

                for (int i = 0; i < Globals.SwipeEffectMaxMoveTimes; i++)
                {
                    FadeButtons(Globals.SwipeEffectFadeStep);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + MoveStep, transform.localPosition.z);
                    yield return Timing.WaitForSeconds(Globals.SwipeEffectMoveSleepTime);
                }
            }

            // With NONE no slide runs, and the flag is already true, since only the page methods
            // clear it.
            m_IsSwipeFinished = true;
        }

        public void PrePage()
        {
            // Does nothing on the first page or while a slide is running.
            if (m_CurrentPageIndex > 0 && m_IsSwipeFinished)
            {
                m_IsSwipeFinished = false;
                m_SwipeDir = VRInput.SwipeDirection.UP;
                m_CurrentPageIndex--;
                UpdateFolderWall();
            }
        }

        public void NextPage()
        {
            // Does nothing on the last page; with 0 pages the bound is -1, so it never passes.
            if (m_CurrentPageIndex < (m_PageCount - 1) && m_IsSwipeFinished)
            {
                m_IsSwipeFinished = false;
                m_SwipeDir = VRInput.SwipeDirection.DOWN;
                m_CurrentPageIndex++;
                UpdateFolderWall();
            }
        }

        public void UpdateTextPage()
        {
            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                // One-based for display, e.g. index 1 of 3 pages shows "2/3".
                m_TextPage.text = (m_CurrentPageIndex + 1).ToString() + "/" + m_PageCount.ToString();
            }
        }

        public void UpdateSwipeBar()
        {
            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                if (m_PageCount > 1)
                {
                    var vtPos = m_swipeBarHandle.transform.localPosition;
                    // The handle steps down one handle height for each page. Example: height 100
                    // and index 2 give y = -200; z becomes 0.
                    m_swipeBarHandle.transform.localPosition = new Vector3(vtPos.x, -m_swipeBarHandleHeight * m_CurrentPageIndex);
                    m_swipeBar.SetActive(true);
                }
                else
                {
                    m_swipeBar.SetActive(false);
                }
            }
        }
    }
}
