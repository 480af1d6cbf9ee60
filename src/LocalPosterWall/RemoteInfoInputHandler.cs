/*
 * Runs an on-screen keyboard that fills four text fields (address, domain, user name, password)
 * and sends the result to a Java-side server manager as an "smb" server. Key buttons pass their
 * label objects to KeySelected, which appends the label to whichever field EditorSelected last
 * chose; the caps and symbol toggles relabel the keys through UpdateKeyText. OkBtnSelected copies
 * the fields into a Server, and AddServer turns it into a Java object that it keeps in
 * m_Serverobj. The Java side answers on its own thread through a ServerControllerInfo proxy, which
 * queues work on synchronizeInvoke. Update drains that queue on Unity's thread, and that work
 * saves or updates the server, then closes this panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LocalPosterWall
{
    public class RemoteInfoInputHandler : MonoBehaviour
    {
        /// <summary>
        /// Each of the four editor objects must have an Image, which shows whether it is selected,
        /// and a child named "Text" that holds its typed value.
        /// </summary>
        [SerializeField()]
        private GameObject m_AddrOfEditor;

        [SerializeField()]
        private GameObject m_DomainOfEditor;

        [SerializeField()]
        private GameObject m_UsernameOfEditor;

        [SerializeField()]
        private GameObject m_PasswordOfEditor;

        /// <summary>
        /// Shown again whenever this panel closes, from Cancel or after the Java side answers an
        /// add.
        /// </summary>
        [SerializeField()]
        public GameObject m_MovieBrowserCanvas;
        [SerializeField()]
        public PanelRemoteListCtroller m_RemoteListCtroller;

        [SerializeField()]
        private GameObject m_OkBtn;

        [SerializeField()]
        private GameObject m_CancelBtn;

        /// <summary>
        /// Key label slots, set by UpdateKeyText: 1–10 are digits or symbols, 11–29 and 31–37 are
        /// letters, and 30 and 38–40 are punctuation. The key's button is each label's parent; its
        /// active state is toggled, and KeySelected appends the label's text.
        /// </summary>
        [SerializeField()]
        private Text m_Key1OfText;

        [SerializeField()]
        private Text m_Key2OfText;

        [SerializeField()]
        private Text m_Key3OfText;

        [SerializeField()]
        private Text m_Key4OfText;

        [SerializeField()]
        private Text m_Key5OfText;

        [SerializeField()]
        private Text m_Key6OfText;

        [SerializeField()]
        private Text m_Key7OfText;

        [SerializeField()]
        private Text m_Key8OfText;

        [SerializeField()]
        private Text m_Key9OfText;

        [SerializeField()]
        private Text m_Key10OfText;

        [SerializeField()]
        private Text m_Key11OfText;

        [SerializeField()]
        private Text m_Key12OfText;

        [SerializeField()]
        private Text m_Key13OfText;

        [SerializeField()]
        private Text m_Key14OfText;

        [SerializeField()]
        private Text m_Key15OfText;

        [SerializeField()]
        private Text m_Key16OfText;

        [SerializeField()]
        private Text m_Key17OfText;

        [SerializeField()]
        private Text m_Key18OfText;

        [SerializeField()]
        private Text m_Key19OfText;

        [SerializeField()]
        private Text m_Key20OfText;

        [SerializeField()]
        private Text m_Key21OfText;

        [SerializeField()]
        private Text m_Key22OfText;

        [SerializeField()]
        private Text m_Key23OfText;

        [SerializeField()]
        private Text m_Key24OfText;

        [SerializeField()]
        private Text m_Key25OfText;

        [SerializeField()]
        private Text m_Key26OfText;

        [SerializeField()]
        private Text m_Key27OfText;

        [SerializeField()]
        private Text m_Key28OfText;

        [SerializeField()]
        private Text m_Key29OfText;

        [SerializeField()]
        private Text m_Key30OfText;

        [SerializeField()]
        private Text m_Key31OfText;

        [SerializeField()]
        private Text m_Key32OfText;

        [SerializeField()]
        private Text m_Key33OfText;

        [SerializeField()]
        private Text m_Key34OfText;

        [SerializeField()]
        private Text m_Key35OfText;

        [SerializeField()]
        private Text m_Key36OfText;

        [SerializeField()]
        private Text m_Key37OfText;

        [SerializeField()]
        private Text m_Key38OfText;

        [SerializeField()]
        private Text m_Key39OfText;

        [SerializeField()]
        private Text m_Key40OfText;

        /// <summary>
        /// The parents' Image colours on these special keys are used as on/off indicators for caps
        /// and symbol mode.
        /// </summary>
        [SerializeField()]
        private Text m_KeyCapsOfText;

        [SerializeField()]
        private Text m_KeyDeleteOfText;

        [SerializeField()]
        private Text m_KeySymbolOfText;

        [SerializeField()]
        private Text m_KeySpaceOfText;

        /// <summary>
        /// While true, the letter and digit keys show symbols, and keys 33–40 are hidden.
        /// </summary>
        private bool m_IsSymbolState = false;

        /// <summary>
        /// Kept unchanged during symbol mode, so leaving symbol mode restores the letter case that
        /// was in use before.
        /// </summary>
        private bool m_IsCapsState = false;

        private readonly Color m_EditorSelectedColor = new Color(0, 0.68627451f, 0.90588236f, 1);

        private readonly Color m_SeletedColorBtn = new Color(0, 0.68627451f, 0.90588236f, 1);

        private readonly Color m_UnSeletedColorBtn = new Color(0, 0, 0, 0.49803922f);

        /// <summary>
        /// The field that receives typed keys, space and delete. Start points it at the address
        /// field.
        /// </summary>
        private Text m_SelectedEditorText;
        /// <summary>
        /// Filled from Java callback threads and drained in Update. It stays null when
        /// Globals.m_TestInEditor is set.
        /// </summary>
        public UnitySynchronizeInvoke synchronizeInvoke;

        public AndroidJavaObject mServerManager;

        public GameObject mRemoteList;

        public GameObject mShowMessage;

        /// <summary>
        /// The Java server object most recently built by AddServer. ServerControllerInfo looks it
        /// up in the remote list and saves or updates it, so it must still refer to the same add
        /// when the callback arrives.
        /// </summary>
        public AndroidJavaObject m_Serverobj;


        // Use this for initialization
        void Start()
        {
            // Without this queue, the Java callbacks would have no way to get their UI work onto
            // Unity's thread.
            if (!Globals.m_TestInEditor)
            {
                synchronizeInvoke = new UnitySynchronizeInvoke();
            }
            // Starts with the address field selected and highlighted, matching the colour
            // EditorSelected gives a chosen field.
            m_SelectedEditorText = m_AddrOfEditor.transform.Find("Text").gameObject.GetComponent<Text>();
            m_AddrOfEditor.GetComponent<Image>().color = m_EditorSelectedColor;



            // Gets the Android application context through Unity's player activity. The server
            // manager needs it, and this code runs only on an Android player.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject ctx = activity.Call<AndroidJavaObject>("getApplicationContext");
            mServerManager = new AndroidJavaObject("oblevan.me.vms.lib.business.ServerManagerUnity", ctx);

            // The manager reports through ServerControllerManager, which only logs. The save and
            // update calls made later from ServerControllerInfo go through this same manager.
            mServerManager.Call("setController", new ServerControllerManager());


        }

        // Update is called once per frame
        void Update()
        {

            // Runs the queued callback work once per frame on Unity's thread. While this object is
            // inactive, Update does not run, so queued work waits.
            if (!Globals.m_TestInEditor)
            {
                synchronizeInvoke.ProcessQueue();
            }
        }

        /// <summary>
        /// Rewrites every key label from the two mode flags. It is not called from Start, so until
        /// the first toggle the labels are the ones set in the scene.
        /// </summary>
        private void UpdateKeyText()
        {
            if (!m_IsSymbolState)
            {
                //definition key
                m_KeySymbolOfText.transform.parent.gameObject.GetComponent<Image>().color = m_UnSeletedColorBtn;
                // Brings back keys 33–40, which symbol mode hides.
                m_Key33OfText.transform.parent.gameObject.SetActive(true);
                m_Key34OfText.transform.parent.gameObject.SetActive(true);
                m_Key35OfText.transform.parent.gameObject.SetActive(true);
                m_Key36OfText.transform.parent.gameObject.SetActive(true);
                m_Key37OfText.transform.parent.gameObject.SetActive(true);
                m_Key38OfText.transform.parent.gameObject.SetActive(true);
                m_Key39OfText.transform.parent.gameObject.SetActive(true);
                m_Key40OfText.transform.parent.gameObject.SetActive(true);

                //num key
                m_Key1OfText.text = "1";
                m_Key2OfText.text = "2";
                m_Key3OfText.text = "3";
                m_Key4OfText.text = "4";
                m_Key5OfText.text = "5";
                m_Key6OfText.text = "6";
                m_Key7OfText.text = "7";
                m_Key8OfText.text = "8";
                m_Key9OfText.text = "9";
                m_Key10OfText.text = "0";

                // Keys 30 and 38–40 keep the same punctuation in both cases. For example, key 30
                // shows ":" here and "|" in symbol mode.
                m_Key30OfText.text = ":";
                m_Key38OfText.text = ".";
                m_Key39OfText.text = "/";
                m_Key40OfText.text = "@";

                // Only this branch updates the caps indicator colour, so in symbol mode it keeps
                // the colour it had last.
                if (m_IsCapsState)
                {
                    //caps
                    m_KeyCapsOfText.transform.parent.gameObject.GetComponent<Image>().color = m_SeletedColorBtn;
                    m_Key11OfText.text = "Q";
                    m_Key12OfText.text = "W";
                    m_Key13OfText.text = "E";
                    m_Key14OfText.text = "R";
                    m_Key15OfText.text = "T";
                    m_Key16OfText.text = "Y";
                    m_Key17OfText.text = "U";
                    m_Key18OfText.text = "I";
                    m_Key19OfText.text = "O";
                    m_Key20OfText.text = "P";
                    m_Key21OfText.text = "A";
                    m_Key22OfText.text = "S";
                    m_Key23OfText.text = "D";
                    m_Key24OfText.text = "F";
                    m_Key25OfText.text = "G";
                    m_Key26OfText.text = "H";
                    m_Key27OfText.text = "J";
                    m_Key28OfText.text = "K";
                    m_Key29OfText.text = "L";
                    m_Key31OfText.text = "Z";
                    m_Key32OfText.text = "X";
                    m_Key33OfText.text = "C";
                    m_Key34OfText.text = "V";
                    m_Key35OfText.text = "B";
                    m_Key36OfText.text = "N";
                    m_Key37OfText.text = "M";
                }
                else
                {
                    //unCaps
                    m_KeyCapsOfText.transform.parent.gameObject.GetComponent<Image>().color = m_UnSeletedColorBtn;
                    m_Key11OfText.text = "q";
                    m_Key12OfText.text = "w";
                    m_Key13OfText.text = "e";
                    m_Key14OfText.text = "r";
                    m_Key15OfText.text = "t";
                    m_Key16OfText.text = "y";
                    m_Key17OfText.text = "u";
                    m_Key18OfText.text = "i";
                    m_Key19OfText.text = "o";
                    m_Key20OfText.text = "p";
                    m_Key21OfText.text = "a";
                    m_Key22OfText.text = "s";
                    m_Key23OfText.text = "d";
                    m_Key24OfText.text = "f";
                    m_Key25OfText.text = "g";
                    m_Key26OfText.text = "h";
                    m_Key27OfText.text = "j";
                    m_Key28OfText.text = "k";
                    m_Key29OfText.text = "l";
                    m_Key31OfText.text = "z";
                    m_Key32OfText.text = "x";
                    m_Key33OfText.text = "c";
                    m_Key34OfText.text = "v";
                    m_Key35OfText.text = "b";
                    m_Key36OfText.text = "n";
                    m_Key37OfText.text = "m";
                }
            }
            else
            {
                //symbol
                m_KeySymbolOfText.transform.parent.gameObject.GetComponent<Image>().color = m_SeletedColorBtn;
                // Symbol mode fills keys 1–32 and ignores caps.
                m_Key1OfText.text = ")";
                m_Key2OfText.text = "!";
                m_Key3OfText.text = "@";
                m_Key4OfText.text = "#";
                m_Key5OfText.text = "$";
                m_Key6OfText.text = "%";
                m_Key7OfText.text = "^";
                m_Key8OfText.text = "&";
                m_Key9OfText.text = "*";
                m_Key10OfText.text = "(";
                m_Key11OfText.text = "[";
                m_Key12OfText.text = "]";
                m_Key13OfText.text = "{";
                m_Key14OfText.text = "}";
                m_Key15OfText.text = "-";
                m_Key16OfText.text = "_";
                m_Key17OfText.text = "=";
                m_Key18OfText.text = "+";
                m_Key19OfText.text = ";";
                m_Key20OfText.text = ":";
                m_Key21OfText.text = "\'";
                m_Key22OfText.text = "\"";
                m_Key23OfText.text = ",";
                m_Key24OfText.text = ".";
                m_Key25OfText.text = "<";
                m_Key26OfText.text = ">";
                m_Key27OfText.text = "/";
                m_Key28OfText.text = "?";
                m_Key29OfText.text = "\\";
                m_Key30OfText.text = "|";
                m_Key31OfText.text = "`";
                m_Key32OfText.text = "~";

                // The eight keys have no symbol to show, so they are hidden rather than left with
                // stale letters.
                m_Key33OfText.transform.parent.gameObject.SetActive(false);
                m_Key34OfText.transform.parent.gameObject.SetActive(false);
                m_Key35OfText.transform.parent.gameObject.SetActive(false);
                m_Key36OfText.transform.parent.gameObject.SetActive(false);
                m_Key37OfText.transform.parent.gameObject.SetActive(false);
                m_Key38OfText.transform.parent.gameObject.SetActive(false);
                m_Key39OfText.transform.parent.gameObject.SetActive(false);
                m_Key40OfText.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Wired to each field's button. It resets all four highlights to white, marks the chosen
        /// field, and sends later key input to that field's child "Text".
        /// </summary>
        public void EditorSelected(GameObject SeletedEditor)
        {
            m_AddrOfEditor.GetComponent<Image>().color = Color.white;
            m_DomainOfEditor.GetComponent<Image>().color = Color.white;
            m_UsernameOfEditor.GetComponent<Image>().color = Color.white;
            m_PasswordOfEditor.GetComponent<Image>().color = Color.white;
            SeletedEditor.GetComponent<Image>().color = m_EditorSelectedColor;
            m_SelectedEditorText = SeletedEditor.transform.Find("Text").gameObject.GetComponent<Text>();
        }

        /// <summary>
        /// Receives the key's label object, so whatever the label currently shows is what gets
        /// typed. For example, key 11 types "Q" with caps on, "q" with caps off, and "[" in symbol
        /// mode.
        /// </summary>
        public void KeySelected(GameObject KeyText)
        {
            m_SelectedEditorText.text += KeyText.GetComponent<Text>().text;
        }

        /// <summary>
        /// Does nothing in symbol mode, because the caps flag is not shown there.
        /// </summary>
        public void KeyCapsSelected()
        {
            if (!m_IsSymbolState)
            {
                if (m_IsCapsState)
                {
                    m_IsCapsState = false;
                }
                else
                {
                    m_IsCapsState = true;
                }
                UpdateKeyText();
            }
        }

        /// <summary>
        /// Flips symbol mode and redraws the keys. The caps flag is left as it was.
        /// </summary>
        public void KeySymbolSelected()
        {
            if (m_IsSymbolState)
            {
                m_IsSymbolState = false;
            }
            else
            {
                m_IsSymbolState = true;
            }
            UpdateKeyText();
        }

        public void KeySpaceSelected()
        {
            m_SelectedEditorText.text += " ";
        }

        /// <summary>
        /// Removes the last character: "abc" becomes "ab". An empty field is left as it is.
        /// </summary>
        public void KeyDeleteSelected()
        {
            string text = m_SelectedEditorText.text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            text = text.Substring(0, text.Length - 1);
            m_SelectedEditorText.text = text;
        }

        /// <summary>
        /// Closes the panel without reading the fields. The sender is not used.
        /// </summary>
        public void OkCancelBtnSelected(GameObject sender)
        {
            m_MovieBrowserCanvas.SetActive(true);
            this.gameObject.SetActive(false);
        }


        /// <summary>
        /// Reads each field with GetComponentInChildren, which returns the first Text found on the
        /// editor or its children.
        /// </summary>
        public void OkBtnSelected(GameObject sender)
        {

            Server serverInfo = new Server();
            Text ipText = this.m_AddrOfEditor.GetComponentInChildren<Text>();
            serverInfo.Ip = ipText.text;
            Text domainText = this.m_DomainOfEditor.GetComponentInChildren<Text>();
            serverInfo.Domain = domainText.text;
            Text usernameText = this.m_UsernameOfEditor.GetComponentInChildren<Text>();
            serverInfo.UserName = usernameText.text;
            Text passwordText = this.m_PasswordOfEditor.GetComponentInChildren<Text>();
            serverInfo.PassWord = passwordText.text;
            // Port, path and type are fixed here. Only the four typed values come from the user.
            serverInfo.Port = -1;
            serverInfo.Path = "/";
            serverInfo.Type = "smb";
            // The password is not part of this log line.
            Debug.Log("ip " + serverInfo.Ip + " domain " + serverInfo.Domain + " username " + serverInfo.UserName);
            AddServer(serverInfo);
        }



        /// <summary>
        /// Builds the Java server through its setters, then asks a new info manager to add it. The
        /// outcome arrives later through ServerControllerInfo, not through this call.
        /// </summary>
        public void AddServer(Server server)
        {
            Debug.Log("AddServer !!!!!!!");
            // Replaces any earlier object. The callback for this add works on whatever this field
            // holds when it runs.
            m_Serverobj = new AndroidJavaObject("oblevan.me.lib.domain.Server");
            m_Serverobj.Call("setIp", server.Ip);
            m_Serverobj.Call("setDomain", server.Domain);
            m_Serverobj.Call("setUserName", server.UserName);
            m_Serverobj.Call("setPassword", server.PassWord);
            m_Serverobj.Call("setType", server.Type);
            // Wraps the int as a java.lang.Integer object before passing it to setPort.
            AndroidJavaObject portInt = new AndroidJavaObject("java.lang.Integer", server.Port);
            m_Serverobj.Call("setPort", portInt);
            m_Serverobj.Call("setPath", server.Path);

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject ctx = activity.Call<AndroidJavaObject>("getApplicationContext");

            Debug.Log("start 11111111111111111122222222");
            // A new info manager and controller are created for each add. The controller finds
            // this panel at construction, while the panel is still active.
            AndroidJavaObject serverInfoManager = new AndroidJavaObject("oblevan.me.vms.lib.business.ServerInfoManagerUnity", ctx);
            Debug.Log("start 22222222");
            serverInfoManager.Call("setController", new ServerControllerInfo());
            Debug.Log("start 3333333333");
            // DataCallbackInfo only logs. The result of the add is reported through the
            // controller's runOnUIUnity or onError.
            serverInfoManager.Call("addNetworkServer", new DataCallbackInfo(), m_Serverobj);
            Debug.Log("start 44444444444");

        }

    }

    /// <summary>
    /// Receives the add result from Java. Each method that touches the UI posts its work to the
    /// handler's synchronizeInvoke, so the work runs during the handler's Update.
    /// </summary>
    class ServerControllerInfo : AndroidJavaProxy
    {
        // Found when AddServer makes the proxy, on Unity's thread: the callbacks come on a Java
        // thread, where the scene cannot be searched.
        private GameObject mobjServerInfoinput;
        private RemoteInfoInputHandler inputHandler;

        public ServerControllerInfo() : base("oblevan.me.vms.lib.business.IVmsNotifiableControllerUnity")
        {
            // GameObject.Find finds only active objects, so this must be built while the input
            // canvas is shown.
            mobjServerInfoinput = GameObject.Find("CanvasRemoteInfoInput");
            inputHandler = mobjServerInfoinput.GetComponent<RemoteInfoInputHandler>();
        }

        /// <summary>
        /// Shows the message panel with "Connect Wrong". Unlike the success path, it leaves the
        /// input panel open.
        /// </summary>
        public void onError(AndroidJavaObject e, string method)
        {
            Debug.Log("" + this + " smb something is error");

            Debug.Log("onError 02");
            Debug.Log("onError 03");
            inputHandler.synchronizeInvoke.Invoke(new System.Func<string>(() =>
                {
                    Debug.Log("onError 003" + inputHandler.mShowMessage);
                    inputHandler.mShowMessage.SetActive(true);
                    Debug.Log("onError 0003");
                    Text messageText = inputHandler.mShowMessage.transform.Find("Message").gameObject.GetComponent<Text>();
                    messageText.text = "Connect Wrong";
                    Debug.Log("onError 000003");
                    return "xxx";
                }), null);

        }

        /// <summary>
        /// Calls with these signatures are accepted and ignored.
        /// </summary>
        public void runOnUI(AndroidJavaObject action)
        {

        }

        public void runOnUIUnity(AndroidJavaObject value)
        {
            Debug.Log("run on ui Unity 01 ServerControllerInfo");

        }

        /// <summary>
        /// Runs when the add finishes. Whether value is true or false, the queued work closes this
        /// panel, shows the browser and refreshes the list.
        /// </summary>
        public void runOnUIUnity(bool value)
        {
            Debug.Log("run on ui Unity 02 ServerControllerInfo" + value);
            Debug.Log("run on ui Unity 02");
            Debug.Log("run on ui Unity 03");
            inputHandler.synchronizeInvoke.Invoke(new System.Func<string>(() =>
                {
                    Debug.Log("server file invoke");
                    if (value)
                    {
                        Debug.Log("server file invoke1111111");
                        // mSmbserverlist is a Java list, and indexOf is done on the Java side, so
                        // the match uses that object's equality.
                        AndroidJavaObject serverListInfo = inputHandler.mRemoteList.GetComponent<PanelRemoteListCtroller>().mSmbserverlist;
                        Debug.Log("server file invoke22222222 " + serverListInfo);
                        int index = serverListInfo.Call<int>("indexOf", new object[] { inputHandler.m_Serverobj });
                        Debug.Log("server file invoke33333332222222 ");
                        // For example, if the server matches the entry at index 2, it takes that
                        // entry's sid and is updated in place. If indexOf returns -1, it is saved
                        // as a new server.
                        if (index >= 0)
                        {
                            AndroidJavaObject indexLocal = serverListInfo.Call<AndroidJavaObject>("get", index);
                            inputHandler.m_Serverobj.Call("setSid", indexLocal.Call<AndroidJavaObject>("getSid"));
                            inputHandler.mServerManager.Call("updateVmsServer", new DataCallbackManager(), inputHandler.m_Serverobj);
                        }
                        else
                        {
                            inputHandler.mServerManager.Call("saveVmsServer", new DataCallbackManager(), inputHandler.m_Serverobj);
                        }
                    }
                    else
                    {
                        Debug.Log("" + this + "connect wrong");
                    }
                    // Deactivating this panel also stops the handler's Update, so the rest of its
                    // queue waits until the panel is shown again.
                    mobjServerInfoinput.SetActive(false);
                    inputHandler.m_MovieBrowserCanvas.SetActive(true);
                    Debug.Log("refresh");
                    inputHandler.mRemoteList.GetComponent<PanelRemoteListCtroller>().refrashSmbItem();
                    return "xxx";
                }), null);
        }

        /// <summary>
        /// Bitmap callbacks do nothing here.
        /// </summary>
        public void runBitmapUI(AndroidJavaObject callback,
                                AndroidJavaObject bitmap,
                                AndroidJavaObject path)
        {
        }
    }

    /// <summary>
    /// A java.lang.Runnable proxy whose run only logs.
    /// </summary>
    class DateResponse : AndroidJavaProxy
    {
        public DateResponse() : base("java.lang.Runnable") { }

        public void run()
        {
            Debug.Log("DateResepond");
        }
    }

    /// <summary>
    /// The data callback for addNetworkServer. It only logs, and ignores the value it receives.
    /// </summary>
    class DataCallbackInfo : AndroidJavaProxy
    {
        public DataCallbackInfo() : base("oblevan.me.vms.lib.business.DataCallbackUnity") { }

        public void netCallback(AndroidJavaObject value)
        {
            Debug.Log("call back!!!! ");
        }
    }


}
