/*
 * Shows the videos of one folder as a paged wall of poster buttons, one page of buttons at a time,
 * and loads each poster's thumbnail asynchronously. Start either restores the folder and page
 * saved in the SceneMsg object or hides the panel. LoadVideoList gets the video list and count,
 * then works out the page count and swipe-bar size. PrePage and NextPage change the page and rerun
 * the coroutine, which slides the panel out, fills the buttons, waits for every requested
 * thumbnail, and slides back in. ImageCallback queues each thumbnail through synchronizeInvoke,
 * whose queue Update drains every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using VRStandardAssets.Utils;


namespace LocalPosterWall
{

    public class PosterWallController : MonoBehaviour
    {
        /// <summary>
        /// Parallel arrays indexed together: slot i uses button i, image i and text i, so the image
        /// and text arrays must be at least as long as the button array.
        /// </summary>
        public Button[] m_ButtonArray;
        public Image[] m_ImageArray;
        public Text[] m_TextArray;

        string[,] urlArray;

        private int m_CurrentPageIndex = 0;
        private int m_PageCount = 0;
        public Text m_TextPage;
        public Text m_TextLoaing;
        public UnitySynchronizeInvoke synchronizeInvoke;

        private AndroidJavaObject m_Videolist;
        private int m_VideoCount = 0;

        private int m_ButtonItemsCount = 0;

        private bool m_NeedLoadOldPos = false;
        private SceneMsg m_SceneMsg;

        //Move
        private float m_OrigPanelY;
        /// <summary>
        /// Direction of the current page change; NONE means the coroutine redraws the page without
        /// the slide animation.
        /// </summary>
        private VRInput.SwipeDirection m_SwipeDir;
        /// <summary>
        /// Thumbnails requested for the current page but not yet applied; ImageCallback's queued
        /// work counts it down and the coroutine waits for zero.
        /// </summary>
        public uint m_needLoadImagesCount = 0;

#region swipeBar
        [SerializeField] private GameObject m_swipeBar;
        [SerializeField] private GameObject m_swipeBarHandle;

        /// <summary>
        /// Bar height divided by the page count, so the handle covers one page's share of the bar.
        /// </summary>
        private float m_swipeBarHandleHeight;

#endregion

        /// <summary>
        /// Blocks PrePage and NextPage while a page change is still running; the coroutine sets it
        /// back at its very end.
        /// </summary>
        private bool m_IsSwipeFinished = true;

     
        // Use this for initialization
        void Start()
        {
            m_SwipeDir = VRInput.SwipeDirection.NONE;
            m_OrigPanelY = transform.localPosition.y;

            m_Videolist = null;
            m_VideoCount = 0;

            m_ButtonItemsCount = m_ButtonArray.Length;

            // Scene state shared with other scenes: folder path, current page, and whether the
            // user came back from playback.
            GameObject obj = GameObject.Find("PosterWallSceneMsg");
            m_SceneMsg = obj.GetComponent<SceneMsg>();

            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
                m_ButtonArray [i].gameObject.SetActive (false);
            }

            // In editor test mode no invoke queue is created, and Update skips processing it.
            if(!Globals.m_TestInEditor)
            {
                synchronizeInvoke = new UnitySynchronizeInvoke();
            }

            for(int i = 0; i < m_ButtonItemsCount; i++)
            {
                m_ImageArray[i].type = Image.Type.Simple;
            }

            m_TextLoaing.text = string.Empty;

            // Coming back from the play scene, outside the SMB file panel, reopens the saved
            // folder. m_NeedLoadOldPos makes LoadVideoList restore the saved page instead of page
            // 0.
            if(m_SceneMsg.m_IsWentPlayScene && !m_SceneMsg.m_IsInSmbFilePanel)
            {
                m_NeedLoadOldPos = true;
                LoadVideoList(m_SceneMsg.m_FolderPath);
                OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.POSTER_PANEL;
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            if(!Globals.m_TestInEditor)
            {
                synchronizeInvoke.ProcessQueue();
            }
        }

        public void LoadVideoList(string folderPath)
        {
            m_swipeBar.SetActive (false);

            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
               m_ButtonArray [i].gameObject.SetActive (false);
            }

            m_SceneMsg.m_FolderPath = folderPath;
            Debug.Log("strFolderPath is " + folderPath);

            if(Globals.m_TestInEditor)
            {
                // Editor test mode uses fake videos, three more than one page holds, so that a
                // second page exists.
                m_VideoCount = m_ButtonItemsCount + 3;
            }
            else
            {
                m_Videolist = LocalVideoScan.GetInstance().getVideoListFromDirectory(folderPath, false);
                m_VideoCount = LocalVideoScan.GetInstance().getVideoForDirectoryListSize(m_Videolist);
            }

            Debug.Log("m_VideoCount is " + m_VideoCount);

            if(m_NeedLoadOldPos)
            {
                m_CurrentPageIndex = m_SceneMsg.m_FilePage;
                m_NeedLoadOldPos = false;
            }
            else
            {
                m_CurrentPageIndex = 0;
            }
            // Ceiling division. For example, 10 videos on 8 buttons gives 10/8 = 1, and the
            // remainder 2 adds a page, for 2 pages.
            m_PageCount = m_VideoCount / m_ButtonItemsCount;
            if(m_VideoCount % m_ButtonItemsCount > 0)
            {
                m_PageCount++;
            }

            if (m_PageCount > 1) 
            {
                if(Globals.SdkType != Globals.eSdkType.Oculus)
                {
                    var handlebarHeight = m_swipeBar.GetComponent<RectTransform> ().sizeDelta.y;
                    var handle = m_swipeBarHandle.GetComponent<RectTransform>();
                    // With a 400-unit bar and 2 pages, the handle becomes 200 units tall.
                    m_swipeBarHandleHeight = handlebarHeight /m_PageCount;
                    handle.sizeDelta = new Vector2 (handle.sizeDelta.x, m_swipeBarHandleHeight);

                    m_swipeBar.SetActive (true);
                }
             
            }
  
            UpdateImageWall();
        }

        void FadeButtons(float FadeStep)
        {
            for (int i = 0; i < m_ButtonItemsCount; i++)
            {                   
                // Adds FadeStep to the button image's current alpha and resets the colour to
                // white. The same colour is then applied to the shadow, the name text and the
                // focus edge, if that child exists.
                Color color = new Color(1f, 1f, 1f, m_ButtonArray[i].gameObject.GetComponent<Image>().color.a + FadeStep);
                m_ButtonArray[i].gameObject.GetComponent<Image>().color = color;
                m_ButtonArray[i].transform.FindChild("ImageTextShadow").GetComponent<Image>().color = color;               
                m_ButtonArray[i].transform.FindChild("TextName").GetComponent<Text>().color = color;
                var FocusEdge = m_ButtonArray[i].transform.FindChild("ImageFocusEdge");
                if(FocusEdge != null)
                {
                    FocusEdge.GetComponent<Image>().color = color;
                }
            
            }
        }

        void UpdateImageWall()
        {
            Timing.StartUpdateCoroutine(coUpdateImageWall()); 
        }

        IEnumerator<float> coUpdateImageWall()
        {
                

#region CODE_UPDATE_SWIPE_BAR
            if (m_PageCount > 1)
            {
                if(Globals.SdkType != Globals.eSdkType.Oculus)
                {
                    var vtPos = m_swipeBarHandle.transform.localPosition;
                    // Moves the handle down one handle height per page; page index 1 with a
                    // 200-unit handle puts it at y = -200.
                    m_swipeBarHandle.transform.localPosition = new Vector3 (vtPos.x, -m_swipeBarHandleHeight * m_CurrentPageIndex);
                }
            }
#endregion

            float MoveStep = 0;
            // NextPage sets DOWN, so the panel moves down, and PrePage sets UP, so it moves up.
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
                // Slide-out: each step fades the buttons and moves the panel by MoveStep, waiting
                // SwipeEffectMoveSleepTime between steps.
                for (int i = 0; i < Globals.SwipeEffectMaxMoveTimes; i++)
                {  
                    FadeButtons(-Globals.SwipeEffectFadeStep);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + MoveStep, transform.localPosition.z);
                    yield return Timing.WaitForSeconds(Globals.SwipeEffectMoveSleepTime);
                }
            }

            // Saves the page in SceneMsg so it can be restored on returning from playback.
            m_SceneMsg.m_FilePage = m_CurrentPageIndex;

            if(Globals.SdkType != Globals.eSdkType.Oculus)
            {
                m_TextPage.text = (m_CurrentPageIndex + 1).ToString() + "/" + m_PageCount.ToString();
            }

            string videoPath = string.Empty;
            string videoName = string.Empty;
            m_needLoadImagesCount = 0;
            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
                // Each slot is hidden first. In device mode it only reappears when its thumbnail
                // arrives; in editor mode it is shown straight away.
                m_ButtonArray[i].gameObject.SetActive(false);
                m_ButtonArray[i].gameObject.GetComponent<VRGazeHandler>().ResetScale();
                m_ButtonArray[i].gameObject.GetComponent<VRGazeHandler>().ResetEdgeEffect ();

                // Global index of the slot's video; on page 1 with 8 buttons, slot 3 shows video
                // 11.
                int videoIndex = m_ButtonItemsCount * m_CurrentPageIndex + i;

                if(videoIndex >= m_VideoCount)
                {
                    // Slots past the last video get an empty path, so no thumbnail callback
                    // matches them.
                    m_ButtonArray[i].gameObject.GetComponent<ButtonPosterAttribute>().m_VideoPath = string.Empty;
                    continue;
                }

                if(Globals.m_TestInEditor)
                {
                    videoName = "videoName" + videoIndex.ToString();
                    videoPath = "videoPath" + videoIndex.ToString();
                    m_ButtonArray[i].gameObject.SetActive(true);
                }
                else
                {
                    // Takes the video at this index from the Java list and reads its file name and
                    // path. The same path is stored on the button and passed to the thumbnail
                    // loader, whose callback matches buttons by it.
                    AndroidJavaObject video = m_Videolist.Call<AndroidJavaObject>("get", new object[] { videoIndex });
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
                    AndroidJavaObject file = video.Call<AndroidJavaObject> ("getFile");
                    videoName = file.Call<string> ("getName");
                    videoPath = file.Call<string> ("getPath");
                    m_needLoadImagesCount++;
                    ThumailImageLoadMannager.GetInstance ().getThumbnail (new ImageCallback (), video, context, video.Call<string> ("getType"), file.Call<string> ("getPath"));
                }
                m_TextArray[i].text = videoName;
                m_ButtonArray[i].gameObject.GetComponent<ButtonPosterAttribute>().m_VideoPath = videoPath;
            }

            // Yields one frame at a time until every thumbnail requested above has been applied.
            // In editor mode nothing is requested, so this does not wait.
            while(m_needLoadImagesCount != 0)
            {
                yield return 0f;
            }

            if (m_SwipeDir == VRInput.SwipeDirection.DOWN || m_SwipeDir == VRInput.SwipeDirection.UP)
            {
                m_SwipeDir = VRInput.SwipeDirection.NONE;
                
                // Jumps to the opposite side of the resting position. The loop below then moves
                // the panel back by the same steps, so it ends at m_OrigPanelY. For example, with
                // step 10 and 5 moves, DOWN slides out to rest -50, restarts at rest +50 and comes
                // back to rest.
                transform.localPosition = new Vector3(transform.localPosition.x, m_OrigPanelY + Globals.SwipeEffectMaxMoveTimes * -MoveStep, transform.localPosition.z);
                
                for (int i = 0; i < Globals.SwipeEffectMaxMoveTimes; i++)
                {  
                    // A positive fade step restores the alpha taken away during the slide-out.
                    FadeButtons(Globals.SwipeEffectFadeStep);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + MoveStep, transform.localPosition.z);
                    yield return Timing.WaitForSeconds(Globals.SwipeEffectMoveSleepTime);
                }
            }

            m_IsSwipeFinished = true;
        }

        public void PrePage()
        {
            // Ignored on the first page or while a page change is still in progress.
            if (m_CurrentPageIndex > 0 && m_IsSwipeFinished)
            {
                m_IsSwipeFinished = false;
                m_SwipeDir = VRInput.SwipeDirection.UP;
                m_CurrentPageIndex--;
                UpdateImageWall();
            }
        }

        public void NextPage()
        {
            if (m_CurrentPageIndex < (m_PageCount - 1) && m_IsSwipeFinished)
            {
                m_IsSwipeFinished = false;
                m_SwipeDir = VRInput.SwipeDirection.DOWN;
                m_CurrentPageIndex++;
                UpdateImageWall();
            }
        }

        /// <summary>
        /// Recomputes the "page/total" label on its own, outside the coroutine; the label is not
        /// used with the Oculus SDK.
        /// </summary>
        public void UpdateTextPage()
        {
            if(Globals.SdkType != Globals.eSdkType.Oculus)
            {
                m_TextPage.text = (m_CurrentPageIndex + 1).ToString() + "/" + m_PageCount.ToString();
            }
        }

        /// <summary>
        /// Repositions the handle for the current page and shows the bar only when there is more
        /// than one page.
        /// </summary>
        public void UpdateSwipeBar()
        {
            if(Globals.SdkType != Globals.eSdkType.Oculus)
            {
                if (m_PageCount > 1) 
                {
                    var vtPos = m_swipeBarHandle.transform.localPosition;
                    m_swipeBarHandle.transform.localPosition = new Vector3 (vtPos.x, -m_swipeBarHandleHeight * m_CurrentPageIndex);
                    m_swipeBar.SetActive (true);
                } 
                else 
                {
                    m_swipeBar.SetActive (false);
                }
            }
        }
    }

    /// <summary>
    /// Java proxy for the named callback interface; the thumbnail loader calls imageLoaded with the
    /// image bytes and the video path.
    /// </summary>
    public class ImageCallback : AndroidJavaProxy
    {
        public ImageCallback() : base ("oblevan.me.vms.lib.business.Unity3dImageCallback")
        {
        }

        public void imageLoaded(AndroidJavaObject bytestream, string path)
        {
            Debug.Log("imageLoaded: path is " + path);
            // Copies the Java byte stream into a managed array before queueing, so the delegate
            // uses only plain data and the path.
            byte[] data = bytestream.Call<byte[]>("toByteArray");
            int MaxNum = bytestream.Call<int>("size");
            Debug.Log("leng is " + data.Length + "////" + MaxNum + " sucess? ");
            // Finds the wall controller by its GameObject name to reach its buttons and its invoke
            // queue.
            GameObject obj = GameObject.Find("PanelPosterWall");
            PosterWallController postwall = obj.GetComponent<PosterWallController>();
            postwall.synchronizeInvoke.Invoke((Func<string>)delegate()
            {
                // The 200x200 size is only a starting size; LoadImage resizes the texture to the
                // decoded image.
                Texture2D texImage = new Texture2D(200, 200);
                texImage.LoadImage(data);
                for (int i = 0; i < postwall.m_ButtonArray.Length; i++)
                {
                    // Finds the slot whose stored path equals the callback path, shows it, gives
                    // it the sprite and counts down the pending thumbnails. A thumbnail whose path
                    // no longer belongs to any slot is not applied.
                    if (postwall.m_ButtonArray[i].gameObject.GetComponent<ButtonPosterAttribute>().m_VideoPath == path)
                    {
                        Debug.Log("path matched");
                        postwall.m_ButtonArray[i].gameObject.SetActive(true);

                        postwall.m_ImageArray[i].sprite = Sprite.Create(texImage, new Rect(0, 0, texImage.width, texImage.height), Vector2.zero);
                        postwall.m_needLoadImagesCount--;
                        break;
                    }
                }
                return "call back";
            }, null);
        }
    }
}
