/*
 * Shows the entries of one folder on a network file share as pages of tiles, where each page fills
 * the fixed set of buttons. LoadSmbFiles resets the wall and asks native Android code for the
 * folder's list. The native side calls back into ServerController, which queues the parsing on the
 * controller's synchronizeInvoke, fills m_SmbFileList and m_SmbFileCount, then calls
 * NotifyLoadFinished. That works out the page count and the scroll bar size, then starts the
 * coroutine that fills the tiles for m_CurrentPageIndex, with a slide-and-fade effect when PrePage
 * or NextPage changed the page. The current page is saved on the scene message object so the wall
 * can reopen on the same folder and page after playback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using VRStandardAssets.Utils;
using System.IO;
using System;
using System.Linq;


namespace LocalPosterWall
{
    /// <summary>
    /// Holds the paging state, the stack of opened paths and the current server; button i and text
    /// i are always used together as one tile.
    /// </summary>
    public class SmbFileWallController : MonoBehaviour
    {
        /// <summary>
        /// Tile buttons; the paging code reads an Image, a VRGazeHandler, a ButtonSmbFileAttribute
        /// and a child named TextName from each.
        /// </summary>
        public Button[] m_ButtonArray;

        public Image[] m_ImageArray;

        /// <summary>
        /// Tile labels, written with the same index as m_ButtonArray, so it needs at least as many
        /// entries.
        /// </summary>
        public Text[] m_TextArray;

        [HideInInspector]
        public UnitySynchronizeInvoke synchronizeInvoke;

        [HideInInspector]
        public List<ButtonSmbFileAttribute> m_SmbFileList = new List<ButtonSmbFileAttribute>();

        [HideInInspector]
        public int m_ButtonItemsCount = 8;

        [HideInInspector]
        public int m_SmbFileCount = 0;

        /// <summary>
        /// Blocks PrePage and NextPage while a page-change coroutine runs; set true again at the
        /// end of coUpdateSmbFileWall.
        /// </summary>
        private bool m_IsSwipeFinished = true;

        /// <summary>
        /// Paths opened so far, most recent on top; GoUpLevel pops the top to find the parent.
        /// </summary>
        public Stack<string> m_PathStack = new Stack<string>();


        // android server
        private Server m_ServerCur;

        /// <summary>
        /// Pages needed for m_SmbFileCount, with a partial last page counted as a whole one.
        /// </summary>
        private int m_PageCount;


        //swipe var
        private VRInput.SwipeDirection m_SwipeDir;
        /// <summary>
        /// Panel height at start; the slide-in after a page change ends here.
        /// </summary>
        private float m_OrigPanelY;

         //handle
        [SerializeField]
        GameObject m_swipeBar;

        [SerializeField]
        GameObject m_swipeBarHandle;
        /// <summary>
        /// Handle height: the bar's height split evenly across the pages.
        /// </summary>
        float m_swipeBarHandleHeight;

        /// <summary>
        /// Zero-based page shown; the page text shows it plus one.
        /// </summary>
        private int m_CurrentPageIndex;

        // text page
        public Text m_TextPage;

        private bool m_IsRootLevel = true;

        public static string RootPath = "/";

        private SceneMsg m_SceneMsg;

        /// <summary>
        /// Set in Start when reopening a folder, so the first finished load restores the saved page
        /// instead of page 0.
        /// </summary>
        private bool m_NeedLoadOldPos =false;

        public bool IsRootLevel
        {
            get { return m_IsRootLevel; }
        }

        // Use this for initialization
        void Start()
        {
            m_SwipeDir = VRInput.SwipeDirection.NONE;
            m_OrigPanelY = transform.localPosition.y;

            // From here on, paging uses the real button count.
            m_ButtonItemsCount = m_ButtonArray.Length;

            GameObject sceneMsgObject = GameObject.Find("PosterWallSceneMsg");
            // Needs an active object named PosterWallSceneMsg that carries a SceneMsg.
            m_SceneMsg = sceneMsgObject.GetComponent<SceneMsg>(); 

            // no items at present
            for (int i = 0; i < m_ButtonItemsCount; i ++)
            {
                // Tiles stay hidden until a file list arrives.
                m_ButtonArray[i].gameObject.SetActive(false);
            }

            //android
            if (!Globals.m_TestInEditor)
            {
                // The native callbacks need this queue; in editor test mode it stays null and
                // Update skips it.
                synchronizeInvoke = new UnitySynchronizeInvoke();
            }



            // Returning from the play scene with the file panel open reopens the saved server and
            // folder; in every other case the panel starts hidden.
            if (m_SceneMsg.m_IsWentPlayScene)
            {
                if(m_SceneMsg.m_IsInSmbFilePanel)
                {
                    m_NeedLoadOldPos = true;

                    Debug.Log("server " + m_SceneMsg.m_ServerInfo + " path " + m_SceneMsg.m_ServerFolderPath);
                    Debug.Log("server IP is " + m_SceneMsg.m_ServerInfo.Ip);
                    //android
                    LoadSmbFiles(m_SceneMsg.m_ServerInfo, m_SceneMsg.m_ServerFolderPath);

                    OVRPlatformMenuExPosterScene.ShowingPanel = OVRPlatformMenuExPosterScene.eShowingPanel.SMB_FILE_PANEL;



                    //load 完自动切换

                    gameObject.SetActive(true);
                }

                else
                {
                    gameObject.SetActive(false);

                }
            }

            else
            {
                gameObject.SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!Globals.m_TestInEditor)
            {
                // Runs work queued by ServerController on the Unity frame loop, including
                // NotifyLoadFinished.
                synchronizeInvoke.ProcessQueue();
            }
        }

        public void LoadSmbFiles(Server server,string path)
        {
            // A null server keeps the one from the last call, as GoUpLevel relies on; tiles are
            // filled later by NotifyLoadFinished.
            if (server != null)
            {
                m_ServerCur = server;
                m_PathStack.Clear();
            }
            // A path already anywhere in the stack is not pushed again.
            if (!m_PathStack.Contains(path))
            {
                m_PathStack.Push(path);
            }

            // Only a path exactly equal to RootPath counts as root level.
            if (path == RootPath)
            {
                m_IsRootLevel = true;
            }
            else
            {
                m_IsRootLevel = false;
            }

            //reset items

            m_swipeBar.SetActive(false);
            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
                m_ButtonArray[i].gameObject.SetActive(false);
            }

            //android

            m_SmbFileList.Clear();
            // Editor test mode fakes one full page plus three entries, so 8 buttons give 11
            // entries and two pages, and finishes at once.
            if (Globals.m_TestInEditor)
            {
                //editor test
                m_SmbFileCount = m_ButtonItemsCount + 3;
                NotifyLoadFinished();
            }
            else
            {
                //android
                Debug.Log("LoadServerFileList !!!! "
                        + m_ServerCur.Ip + " "
                        + m_ServerCur.Domain + " "
                        + m_ServerCur.UserName + " "
                        + m_ServerCur.Path + " "
                        + path);

                // Copies the current server's fields into a native server object for the request.
                AndroidJavaObject serverObj = new AndroidJavaObject("oblevan.me.lib.domain.Server");
                serverObj.Call("setIp", m_ServerCur.Ip);
                serverObj.Call("setDomain", m_ServerCur.Domain);
                serverObj.Call("setUserName", m_ServerCur.UserName);
                serverObj.Call("setPassword", m_ServerCur.PassWord);
                serverObj.Call("setType", m_ServerCur.Type);
                // The port is passed as a boxed Java Integer object rather than a primitive int.
                AndroidJavaObject intObj = new AndroidJavaObject("java.lang.Integer", m_ServerCur.Port);
                serverObj.Call("setPort", intObj);
                serverObj.Call("setPath", m_ServerCur.Path);
                Debug.Log("LoadServerFileList 1111111111111111111");
                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");

                Debug.Log("start openSmbFolder 222222222222");
                AndroidJavaObject sfmObj = new AndroidJavaObject("oblevan.me.vms.lib.business.ServerFileManagerUnity", context);
                Debug.Log("start openSmbFolder 33333333333333");
                // The file list comes back through the ServerController proxy set here, in
                // runOnUIUnity, which fills m_SmbFileList and calls NotifyLoadFinished.
                sfmObj.Call("setController", new ServerController());
                Debug.Log("start openSmbFolder 444444444444");
                sfmObj.Call("getServerFiles", new DataCallback(), serverObj, path, 0, 0);
                Debug.Log("start openSmbFolder 55555555555555555");
            }

        }

        /// <summary>
        /// Works out paging for the loaded entries and draws the chosen page; it must run after
        /// m_SmbFileCount is set.
        /// </summary>
        public void NotifyLoadFinished()
        {
            Debug.Log("NotifyLoadFinished in");

            // Restores the saved page once, then clears the flag so later loads start at page 0.
            if (m_NeedLoadOldPos)
            {
                m_CurrentPageIndex = m_SceneMsg.m_FilePage;

                m_NeedLoadOldPos = false;
            }

            else
            {
                m_CurrentPageIndex = 0;
            }
            
            // complete video page count 
            m_PageCount = m_SmbFileCount / m_ButtonItemsCount;

            // last uncomplte page count
            if (m_SmbFileCount % m_ButtonItemsCount > 0)
            {
                m_PageCount++;
            }

            // The bar shows only for more than one page and never under the Oculus SDK type; with
            // no entries m_PageCount is 0, so this division is skipped.
            if (m_PageCount > 1 && Globals.SdkType != Globals.eSdkType.Oculus)
            {
                //计算handle长度
                float swipeBarHeight = m_swipeBar.GetComponent<RectTransform>().sizeDelta.y;
                RectTransform rectTransform = m_swipeBarHandle.GetComponent<RectTransform>();
                // For example, a 300-high bar over 3 pages gives a 100-high handle.
                m_swipeBarHandleHeight = swipeBarHeight / m_PageCount;
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, m_swipeBarHandleHeight);

                m_swipeBar.SetActive(true);
            }

            UpdateSmbFileWall();

            Debug.Log("NotifyLoadFinished out");
        }

        //背景变灰
        void FadeButtons(float FadeStep)
        {
            // Adds FadeStep to each tile image's current alpha and applies white with that alpha
            // to the image, the TextName label and, if present, ImageFocusEdge; repeated calls
            // fade in or out step by step.
            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
                Color tmpColor = new Color(1f, 1f, 1f, m_ButtonArray[i].gameObject.GetComponent<Image>().color.a + FadeStep);

                m_ButtonArray[i].gameObject.GetComponent<Image>().color = tmpColor;
                m_ButtonArray[i].transform.FindChild("TextName").GetComponent<Text>().color = tmpColor;

                var focusEdge = m_ButtonArray[i].transform.FindChild("ImageFocusEdge");
                if (focusEdge != null)
                {
                    focusEdge.GetComponent<Image>().color = tmpColor;
                }
            }
        }

        private void UpdateSmbFileWall()
        {
            // Runs the redraw as a coroutine so the swipe effect can wait between steps.
            Timing.StartUpdateCoroutine(coUpdateSmbFileWall());
        }

        // swipe effect
        IEnumerator<float> coUpdateSmbFileWall()
        {
            Debug.Log("coUpdateSmbFileWall in");

            //滚动条表示页数
            if (m_PageCount > 1 && Globals.SdkType != Globals.eSdkType.Oculus)
            {
                Vector3 vtPos = m_swipeBarHandle.transform.localPosition;
                // The handle moves down one handle height per page, so page index 2 with a
                // 100-high handle sits at y = -200.
                m_swipeBarHandle.transform.localPosition = new Vector3(vtPos.x, -m_swipeBarHandleHeight * m_CurrentPageIndex);
            }

            float MoveStep = 0f;

            // DOWN (from NextPage) moves the panel down and any other direction moves it up; the
            // same sign is reused for the slide-in.
            if (m_SwipeDir == VRInput.SwipeDirection.DOWN)
            {
                MoveStep = -Globals.SwipeEffectMoveStep;
            }
            else
            {
                MoveStep = Globals.SwipeEffectMoveStep;
            }

            // swipe effect
            if (m_SwipeDir == VRInput.SwipeDirection.DOWN
                || m_SwipeDir == VRInput.SwipeDirection.UP)
            {
                // Slide-out: each step fades the tiles and shifts the panel, then waits before the
                // next step.
                for (int i = 0; i < Globals.SwipeEffectMaxMoveTimes; i++)
                {
                    FadeButtons(-Globals.SwipeEffectFadeStep);

                    transform.localPosition = new Vector3(transform.localPosition.x,
                                                          transform.localPosition.y + MoveStep,
                                                          transform.localPosition.z);

                    yield return Timing.WaitForSeconds(Globals.SwipeEffectMoveSleepTime);
                }
            }

            // Saved so reopening the folder after playback returns to this page.
            m_SceneMsg.m_FilePage = m_CurrentPageIndex;
            
                      

            
            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                // Index 1 of 3 pages shows 2/3.
                m_TextPage.text = (m_CurrentPageIndex + 1) + "/" + m_PageCount;
            }
                

            string filePath = string.Empty;
            string fileName = string.Empty; 
            // Stays true in editor test mode, so placeholder tiles all get the folder icon.
            bool isDir = true;
            Debug.Log(this + ": m_ButtonItemsCount " + m_ButtonItemsCount);
            for (int i = 0; i < m_ButtonItemsCount; i++)
            {
                // Every tile is hidden and its gaze effects are reset first; only tiles with an
                // entry are shown again, so the last page may show fewer tiles.
                m_ButtonArray[i].gameObject.SetActive(false);

                m_ButtonArray[i].gameObject.GetComponent<VRGazeHandler>().ResetScale();
                m_ButtonArray[i].gameObject.GetComponent<VRGazeHandler>().ResetEdgeEffect();

                // Entry for this tile: with 8 buttons, page index 1, tile 3 shows entry 8 * 1 + 3
                // = 11.
                int fileIndex = m_ButtonItemsCount * m_CurrentPageIndex + i;
                Debug.Log(this + ": fileIndex " + fileIndex + " m_SmbFileCount " + m_SmbFileCount + "i " + i);
                if (fileIndex < m_SmbFileCount)
                {
                    if (Globals.m_TestInEditor)
                    {
                        //editor
                        fileName = "fileName" + fileIndex;
                        filePath = "filePath" + fileIndex;

                        m_ButtonArray[i].gameObject.SetActive(true);
                    }
                   
                    else
                    {
                        //android
                        fileName = m_SmbFileList[fileIndex].name;
                        filePath = m_SmbFileList[fileIndex].path;
                        isDir = m_SmbFileList[fileIndex].isDirectory;

                        // The tile carries the server the entry came from, along with its name,
                        // path and directory flag below.
                        m_ButtonArray[i].GetComponent<ButtonSmbFileAttribute>().serverinfo = m_SmbFileList[fileIndex].serverinfo;
                    }

                    m_ButtonArray[i].gameObject.SetActive(true);

                    m_TextArray[i].text = fileName;

                    ButtonSmbFileAttribute attr = m_ButtonArray[i].GetComponent<ButtonSmbFileAttribute>();

                    attr.name = fileName;
                    attr.path = filePath;
                    attr.isDirectory = isDir;

                   
                    // Files get the movie sprite and folders get UI_12, both loaded from
                    // Resources.
                    if (!isDir)
                    {
                        Image icon = m_ButtonArray[i].GetComponent<Image>();
                        icon.sprite = Resources.Load<Sprite>("movie");
                    }
                    else 
                    {
                        Image icon = m_ButtonArray[i].GetComponent<Image>();
                        icon.sprite = Resources.Load<Sprite>("UI_12");
                    }


               
   
                }
            }

            //滑动结束，复原背景
            if (m_SwipeDir == VRInput.SwipeDirection.DOWN
                || m_SwipeDir == VRInput.SwipeDirection.UP)
            {
                // Cleared before the slide-in so a later redraw without a page change skips both
                // effects.
                m_SwipeDir = VRInput.SwipeDirection.NONE;

                //更新了翻页，纠正前面翻页小小的值
                transform.localPosition = new Vector3(transform.localPosition.x,
                                                      m_OrigPanelY + Globals.SwipeEffectMaxMoveTimes * -MoveStep,
                                                      transform.localPosition.z);

                // Slide-in: the panel jumps to the far side of its start and steps back while the
                // tiles fade in. With DOWN, a step of 0.1 and 5 steps, the slide-out ends at start
                // - 0.5, the jump goes to start + 0.5, and the steps return it to start.
                for (int i = 0; i < Globals.SwipeEffectMaxMoveTimes; i++)
                {
                    FadeButtons(Globals.SwipeEffectFadeStep);

                    transform.localPosition = new Vector3(transform.localPosition.x,
                                                          transform.localPosition.y + MoveStep,
                                                          transform.localPosition.z);

                    yield return Timing.WaitForSeconds(Globals.SwipeEffectMoveSleepTime);
                }
            }

            // The next page change is allowed only after the redraw and any effect are done.
            m_IsSwipeFinished = true;

            Debug.Log("coUpdateSmbFileWall out");
        }


        public void GoUpLevel()
        {
            // Pops the current folder and cuts off its last segment: /a/b/ becomes /a/, and /a/
            // becomes /. The path must end in '/' and have a segment before it.
            string curpath = m_PathStack.Pop();

            string uppath = curpath.Substring(0, curpath.LastIndexOf('/', curpath.Length - 2)) + "/";
            Debug.Log("goxxxxxxxxxxxxxxxxxxxxxxxxx up uppath " + uppath);
            // Null keeps the current server; LoadSmbFiles pushes the parent only if it is not
            // already in the stack.
            LoadSmbFiles(null, uppath);
        }


        public void UpdateTextPage()
        {
            // Refreshes the page text from the current index; under the Oculus SDK type the text
            // is left unchanged.
            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                m_TextPage.text = (m_CurrentPageIndex + 1) + "/" + m_PageCount;
            }
            
        }

        public void UpdateSwipeBar()
        {
            if (Globals.SdkType != Globals.eSdkType.Oculus)
            {
                // Places the handle for the current page, or hides the bar when there is at most
                // one page.
                if (m_PageCount > 1)
                {
                    //滚动条表示页数
                    Vector3 vtPos = m_swipeBarHandle.transform.localPosition;
                    m_swipeBarHandle.transform.localPosition = new Vector3(vtPos.x, -m_swipeBarHandleHeight * m_CurrentPageIndex);

                    m_swipeBar.SetActive(true);
                }

                else
                {
                    m_swipeBar.SetActive(false);
                }
            }
            
           
        }

        public void PrePage()
        {
            // Ignored on the first page or while a page change is still running; UP makes the
            // panel slide up.
            if (m_CurrentPageIndex > 0 && m_IsSwipeFinished)
            {
                m_IsSwipeFinished = false;
                m_SwipeDir = VRInput.SwipeDirection.UP;
                m_CurrentPageIndex-- ;
                UpdateSmbFileWall();
            }
        }

        public void NextPage()
        {
            // Ignored on the last page, with no pages, or mid-change; DOWN makes the panel slide
            // down.
            if (m_CurrentPageIndex < m_PageCount - 1 && m_IsSwipeFinished)
            {
                m_IsSwipeFinished = false;
                m_SwipeDir = VRInput.SwipeDirection.DOWN;
                m_CurrentPageIndex ++;
                UpdateSmbFileWall();
            }
        }
        

    }

    /// <summary>
    /// Proxy for a native controller interface; only runOnUIUnity with a list argument does real
    /// work, and the other calls log or do nothing.
    /// </summary>
    class ServerController : AndroidJavaProxy
    {
        public ServerController() : base("oblevan.me.vms.lib.business.IVmsNotifiableControllerUnity") { }

        public void onError(AndroidJavaObject e, string method)
        {
            Debug.Log(this + " smb something is error");
        }

        public void runOnUI(AndroidJavaObject action)
        {
        }

        public void runOnUIUnity(AndroidJavaObject value)
        {
            Debug.Log("run on ui Unity 01");

            if (value == null)
            {
                Debug.Log("value is null");
            }
            Debug.Log("size1 is " + value);

            // Needs the active object named PanelSmbFileWall to carry the controller.
            GameObject panelObject = GameObject.Find("PanelSmbFileWall");

            Debug.Log("run on ui Unity 02");


            SmbFileWallController smbFileWallController = panelObject.GetComponent<SmbFileWallController>(); 


            Debug.Log("run on ui Unity 03");

          // The list is read inside the queued delegate, so parsing, filling m_SmbFileList and
          // NotifyLoadFinished all run when Update calls ProcessQueue.
          smbFileWallController.synchronizeInvoke.Invoke(new Func<string>(() =>
             {
                 Debug.Log("server file invoke");
                 // value is a native list read through size and get; entries are appended, relying
                 // on LoadSmbFiles having cleared the list.
                 int size = value.Call<int>("size");

                 Debug.Log("server file size " + size);
                 smbFileWallController.m_SmbFileCount = size;

                 for (int i = 0; i < size; i++)
                 {
                     AndroidJavaObject file = value.Call<AndroidJavaObject>("get", i);

                     ButtonSmbFileAttribute attr = new ButtonSmbFileAttribute();
                     attr.name = file.Call<string>("getName");
                     attr.path = file.Call<string>("getPath");
                     attr.isDirectory = file.Call<bool>("isDirectory");


                     AndroidJavaObject server = file.Call<AndroidJavaObject>("getServer");

                     attr.serverinfo.Ip = server.Call<string>("getIp");
                     attr.serverinfo.Domain = server.Call<string>("getDomain");
                     attr.serverinfo.UserName = server.Call<string>("getUserName");
                     attr.serverinfo.PassWord = server.Call<string>("getPassword");
                     attr.serverinfo.Path = server.Call<string>("getPath");

                     // The port comes back as a boxed Integer and is unwrapped with intValue.
                     AndroidJavaObject port = server.Call<AndroidJavaObject>("getPort");
                     attr.serverinfo.Port = port.Call<int>("intValue");
                     attr.serverinfo.Type = server.Call<string>("getType");

                     smbFileWallController.m_SmbFileList.Add(attr);

                     port.Dispose();
                     server.Dispose();
                     file.Dispose();

                 }

                 smbFileWallController.NotifyLoadFinished();
                 // The shown code does not use this return value.
                 return "xxx";
             }), null);
        }

        public void runOnUIUnity(bool value)
        {
            Debug.Log("run on ui Unity 02"+ value);
        }


        public void runBitmapUI(AndroidJavaObject callback, AndroidJavaObject bitmap, AndroidJavaObject path)
        {
        }
    }

    /// <summary>
    /// Proxy for the native data callback passed to getServerFiles; netCallback only logs the flag.
    /// </summary>
    class DataCallback : AndroidJavaProxy
    {
        public DataCallback() : base("oblevan.me.vms.lib.business.DataCallbackUnity") { }

        public void netCallback(bool value)
        {
            Debug.Log("call back!!!! " + value);
        }
    }
}
