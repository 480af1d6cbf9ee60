/*
 * Keeps a fixed pool of pre-made buttons listing network share servers and talks to a Java server
 * manager through Unity's Android bridge. Start builds the manager with the application context
 * and a controller proxy. The proxies' Java callbacks hand closures to synchronizeInvoke, and
 * Update drains that queue, so the button changes happen in Unity's frame loop. Saved servers fill
 * the buttons by list index, while a network scan and Add fill the first inactive buttons. Delete
 * sends the server to the manager and hides its button at once; the button and text arrays match
 * by index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LocalPosterWall
{
    public class PanelRemoteListCtroller : MonoBehaviour
    {

        public Button[] m_ButtonArray;
        public Image[] m_ImageArray;
        public Text[] m_TextArray;

        /// <summary>
        /// Set in Start from the button array length, so every loop over the slots depends on Start
        /// having run.
        /// </summary>
        [HideInInspector] public int m_nBtnCount;
        
        AndroidJavaObject mServerManager = null;
        /// <summary>
        /// Holds the last saved-server list delivered to the controller proxy.
        /// </summary>
        public AndroidJavaObject mSmbserverlist = null;
        /// <summary>
        /// Stays null in editor test mode; Update checks the same flag before draining it.
        /// </summary>
        public UnitySynchronizeInvoke synchronizeInvoke = null;

        void Start()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            mServerManager = new AndroidJavaObject("oblevan.me.vms.lib.business.ServerManagerUnity", context);
            mServerManager.Call("setController", new ServerControllerManagerRemoteList());

            if (!Globals.m_TestInEditor)
            {
                synchronizeInvoke = new UnitySynchronizeInvoke();
            }

            // Counted after the Java setup, so an exception in those calls leaves the count at 0.
            m_nBtnCount = m_ButtonArray.Length;
        }

        // Update is called once per frame
        void  Update()
        {
            if (!Globals.m_TestInEditor)
            {
                // Runs the closures queued by the Java callbacks, which is where the buttons
                // actually change.
                synchronizeInvoke.ProcessQueue();
            }

        }

        /// <summary>
        /// Shows the server on the first inactive button; when every button is active, it returns
        /// without showing it.
        /// </summary>
        public void Add(Server serverInfo)
        {
            for (var i = 0; i < m_nBtnCount; i ++)
            {
                if(!m_ButtonArray[i].gameObject.activeSelf)
                {
                    m_TextArray[i].text = serverInfo.Ip;
                    m_ButtonArray[i].GetComponent<ButtonSmbAttribute>().server = serverInfo;
                    m_ButtonArray[i].gameObject.SetActive(true);
                    return;
                }
            }
        }
        
        /// <summary>
        /// Copies the button's server into a Java Server object, asks the manager to delete it, and
        /// hides the button without waiting for the callback, which only logs.
        /// </summary>
        public void OnDelete(GameObject ownerSmb)
        {
            Debug.Log("delsmb item");
            var serverInfo = ownerSmb.GetComponent<ButtonSmbAttribute>().server;
            Debug.Log("del server: " + serverInfo.Ip + "|" + serverInfo.Domain + "|" + serverInfo.UserName + "|"
                + serverInfo.Type + "|" + serverInfo.Path + "|" + serverInfo.Sid);

            AndroidJavaObject javaServer= new AndroidJavaObject("oblevan.me.lib.domain.Server");
            javaServer.Call("setIp", serverInfo.Ip);
            javaServer.Call("setDomain", serverInfo.Domain);
            javaServer.Call("setUserName", serverInfo.UserName);
            javaServer.Call("setPassword", serverInfo.PassWord);
            javaServer.Call("setType", serverInfo.Type);
            // Port and sid are wrapped as Java Integer objects rather than passed as int.
            AndroidJavaObject port = new AndroidJavaObject("java.lang.Integer", serverInfo.Port);
            javaServer.Call("setPort", port);
            javaServer.Call("setPath", serverInfo.Path);
            AndroidJavaObject sid = new AndroidJavaObject("java.lang.Integer", serverInfo.Sid);
            javaServer.Call("setSid", sid);
            mServerManager.Call("deleteServer", new DataCallbackManagerRemoteList(), javaServer);
            Debug.Log("delsmb item 2");
            ownerSmb.SetActive(false);
        }


        /// <summary>
        /// Asks the Java manager for the saved servers, with a data callback proxy that only logs.
        /// </summary>
        public void refrashSmbItem()
        {
            //list all smblist
            mServerManager.Call("getNetShareServers", new DataCallbackManagerRemoteList());
        }

        /// <summary>
        /// Starts a scan, then registers the listener whose result method adds the servers it finds
        /// to free buttons.
        /// </summary>
        public void ScanSmbItem()
        {
            Debug.Log("ScanSmbItem begin");
            AndroidJavaClass globalClass = new AndroidJavaClass("org.vidonme.lib.smb.SmbScanHelper");
            AndroidJavaObject globalObject = globalClass.CallStatic<AndroidJavaObject>("getInstance");
            globalObject.Call("scanNetWorkSmbServer", "smb://");
            globalObject.Call("setScanListener", new OnScanNetWorkSmbListerner());
            Debug.Log("ScanSmbItem end");
        }
    }

    /// <summary>
    /// Java interface proxy; its method names and signatures must match the interface named in the
    /// base call for the Java side to reach them.
    /// </summary>
    class ServerControllerManagerRemoteList : AndroidJavaProxy
    {
        // Found when the panel's Start makes the proxy, on Unity's thread: the callbacks come on a
        // Java thread, where the scene cannot be searched.
        private PanelRemoteListCtroller remotelist;

        public ServerControllerManagerRemoteList() : base("oblevan.me.vms.lib.business.IVmsNotifiableControllerUnity")
        {
            remotelist = GameObject.Find("PanelRemoteList").GetComponent<PanelRemoteListCtroller>();
        }
        /// <summary>
        /// Errors are only logged; the list is left as it was.
        /// </summary>
        public void onError(AndroidJavaObject e, string method)
        {
            Debug.Log(this + " smb something is error");
        }

        public void runOnUI(AndroidJavaObject action)
        {
        }

        /// <summary>
        /// Queues the list update for Update; the list's slots fill buttons of the same index.
        /// </summary>
        public void runOnUIUnity(AndroidJavaObject value)
        {
            Debug.Log("run on ui Unity 01 ServerControllerManagerRemoteList " + value);
            remotelist.synchronizeInvoke.Invoke(new Func<string>(() =>
            {
                if (value != null)
                {
                    remotelist.mSmbserverlist = value;
                    var size = value.Call<int>("size");
                    Debug.Log("size is " + size);
                    // Example: 3 servers and 8 buttons fill buttons 0 to 2 and hide 3 to 7; with
                    // 10 servers, buttons 0 to 7 fill, the rest are dropped, and the hiding loop
                    // does not run.
                    for (int i = 0; i < size && i < remotelist.m_nBtnCount; ++i)
                    {
                        var server = value.Call<AndroidJavaObject>("get", i);
                        string ip = server.Call<string>("getIp");
                        Debug.Log("ip is " + ip + " i " + i);
                        remotelist.m_ButtonArray[i].gameObject.SetActive(true);
                        Debug.Log("555555555555555555");
                        remotelist.m_TextArray[i].text = ip;

                        Debug.Log("111111111111111");
                        // Writes into the server object already held by the button's
                        // ButtonSmbAttribute instead of assigning a new one.
                        remotelist.m_ButtonArray[i].GetComponent<ButtonSmbAttribute>().server.Ip = server.Call<string>("getIp");
                        remotelist.m_ButtonArray[i].GetComponent<ButtonSmbAttribute>().server.UserName = server.Call<string>("getUserName");
                        
                        Debug.Log("2222222222222222222222222");
                        remotelist.m_ButtonArray[i].GetComponent<ButtonSmbAttribute>().server.PassWord = server.Call<string>("getPassword");

                        Debug.Log("333333333333333333333333333");
                        remotelist.m_ButtonArray[i].GetComponent<ButtonSmbAttribute>().server.Domain= server.Call<string>("getDomain");
                        Debug.Log("4444444444444");
                        // getSid returns a Java Integer object, unwrapped to int by intValue.
                        var tempIntSid = server.Call<AndroidJavaObject>("getSid");
                        remotelist.m_ButtonArray[i].GetComponent<ButtonSmbAttribute>().server.Sid = tempIntSid.Call<int>("intValue");
                    }
                    for (int i = size; i < remotelist.m_nBtnCount; ++i)
                    {
                        remotelist.m_ButtonArray[i].gameObject.SetActive(false);
                    }
                }
                return "call back";
            }), null);
        }

        /// <summary>
        /// A true result triggers a fresh list request, queued like the list update.
        /// </summary>
        public void runOnUIUnity(bool value)
        {
            Debug.Log("run on ui Unity 02 ServerControllerManagerRemoteList" + value);
            remotelist.synchronizeInvoke.Invoke(new Func<string>(() =>
            {
                if (value)
                {
                    remotelist.refrashSmbItem();
                }
                return "call back";
            }), null);
        }

        public void runBitmapUI(AndroidJavaObject callback, AndroidJavaObject bitmap, AndroidJavaObject path)
        {
        }
    }


    /// <summary>
    /// Data callback passed to the manager calls; it only logs.
    /// </summary>
    class DataCallbackManagerRemoteList : AndroidJavaProxy
    {
        public DataCallbackManagerRemoteList() : base("oblevan.me.vms.lib.business.DataCallbackUnity")
        {
        }
        public void netCallback(AndroidJavaObject value)
        {
            Debug.Log("call back!!!! ");
        }
    }

    /// <summary>
    /// Receives scan results from the Java scan helper registered in ScanSmbItem.
    /// </summary>
    public class OnScanNetWorkSmbListerner : AndroidJavaProxy
    {
        public OnScanNetWorkSmbListerner() : base("org.vidonme.lib.smb.SmbScanHelper$OnScanNetWorkSmbListerner")
        {
        }

        /// <summary>
        /// Finds the panel by name when the result arrives, then queues the button updates for
        /// Update.
        /// </summary>
        public void result(AndroidJavaObject ListSmb)
        {
            Debug.Log("list result");
            var smbList = GameObject.Find("PanelRemoteList");
            PanelRemoteListCtroller remotelist = smbList.GetComponent<PanelRemoteListCtroller>();
            remotelist.synchronizeInvoke.Invoke(new Func<string>(() =>
            {
                if (ListSmb != null)
                {
                    var size = ListSmb.Call<int>("size");
                    Debug.Log(this + " size is " + size);
                    for (int i = 0; i < size; ++i)
                    {
                        var SmbFile = ListSmb.Call<AndroidJavaObject>("get", i);
                        // Reads Java fields with Get, not getter calls; name goes into the button
                        // text and into Ip.
                        string ip = SmbFile.Get<string>("name");
                        string domain = SmbFile.Get<string>("domain");

                        // Each scanned server takes the first inactive button; when none is left,
                        // that server is skipped.
                        for (int j = 0; j < remotelist.m_nBtnCount; ++j)
                        {
                            if (!remotelist.m_ButtonArray[j].IsActive())
                            {
                                Debug.Log(this+"ip is "  + ip + " domain " + domain);
                                remotelist.m_ButtonArray[j].gameObject.SetActive(true);
                                Debug.Log(this + "555555555555555555");
                                remotelist.m_TextArray[j].text = ip;

                                remotelist.m_ButtonArray[j].GetComponent<ButtonSmbAttribute>().server.Ip = ip;
                                remotelist.m_ButtonArray[j].GetComponent<ButtonSmbAttribute>().server.Domain = domain;
                                break;
                            }
                        }
                    }
                }
                return "xxx";
            }), null);
        }
    }
}
