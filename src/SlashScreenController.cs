/*
 * Prepares the playback session while showing a splash screen. A coroutine recentres the headset
 * and starts loading the player scene in the background, but holds back its activation. Outside
 * editor test mode, it copies settings from an XML file into the shared SceneMsg object, then has
 * the Android UI thread initialise the native player core. After a fixed wait and a camera fade,
 * it lets the preloaded scene activate, so the new scene finds SceneMsg already filled.
 */
using UnityEngine;
using UnityEngine.VR;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using LocalPosterWall;
using VRStandardAssets.Utils;
using System;

using System.Xml;
using System.Security.Cryptography;


public class SlashScreenController : MonoBehaviour {
    
    void Awake () {
    }
    void Start () {
        // The coroutine runs on Timing's update loop, so its yields are Timing waits rather than
        // Unity yield instructions.
        Timing.StartUpdateCoroutine (coStart ());
    }
    IEnumerator<float> coStart () {
        InputTracking.Recenter ();
        GameObject posterWallSceneMsg = GameObject.Find("PosterWallSceneMsg");
        SceneMsg sceneMsg = posterWallSceneMsg.GetComponent <SceneMsg> ();
        // The scene loads during the splash delay, but with activation off it will not replace
        // this scene until allowSceneActivation is set true at the end.
        AsyncOperation loadOperation = SceneManager.LoadSceneAsync ("OblevanPlayerScene");
        loadOperation.allowSceneActivation = false;

        

        // In editor test mode the file and the Android calls are skipped, so SceneMsg keeps
        // whatever values it already had.
        if(!Globals.m_TestInEditor)
        {
            // A missing file, tag or number is logged and the player scene still opens; the player
            // reads its own copy of the settings.
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the document loads without fetching external resources such as
                // DTDs.
                doc.XmlResolver = null;
                doc.Load("/data/data/oblevan.me.phone/files/OblevanVr.xml");
            
           
                // Each setting is the text of the first element with that tag; if the tag is missing,
                // Item(0) returns null and reading InnerText throws.
                sceneMsg.fileUrl = doc.GetElementsByTagName("fileUrl").Item(0).InnerText;
                sceneMsg.playMode = doc.GetElementsByTagName("playMode").Item(0).InnerText;
                sceneMsg.subtitleCharset = doc.GetElementsByTagName("subTitleCharset").Item(0).InnerText;
                sceneMsg.serverIp = doc.GetElementsByTagName("serverIp").Item(0).InnerText;
                // Convert.ToInt32 throws a FormatException if the text is not an integer.
                sceneMsg.tcpPort = Convert.ToInt32(doc.GetElementsByTagName("tcpPort").Item(0).InnerText);



                sceneMsg.vtxPort = Convert.ToInt32(doc.GetElementsByTagName("vtxPort").Item(0).InnerText);
                sceneMsg.qualityType = doc.GetElementsByTagName("qualityType").Item(0).InnerText;
                sceneMsg.quilityCode = Convert.ToInt32(doc.GetElementsByTagName("qualityCode").Item(0).InnerText);
                sceneMsg.deviceRes = doc.GetElementsByTagName("deviceRes").Item(0).InnerText;
                sceneMsg.netMode = doc.GetElementsByTagName("netMode").Item(0).InnerText;
                sceneMsg.deviceName = doc.GetElementsByTagName("deviceName").Item(0).InnerText;
                sceneMsg.deviceVersion = doc.GetElementsByTagName("deviceVersion").Item(0).InnerText;
                sceneMsg.clientName = doc.GetElementsByTagName("clientName").Item(0).InnerText;
                sceneMsg.deviceType = doc.GetElementsByTagName("deviceType").Item(0).InnerText;
                sceneMsg.decodeMode = Convert.ToInt32(doc.GetElementsByTagName("decodeMode").Item(0).InnerText);
            }
            catch (Exception e)
            {
                Debug.LogError("settings not read: " + e.Message);
            }


            
            
            AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");  
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            
            Debug.Log(sceneMsg.fileUrl);
            Debug.Log(sceneMsg.playMode);
            Debug.Log(sceneMsg.qualityType);
            Debug.Log(sceneMsg.deviceRes);
            Debug.Log(sceneMsg.netMode);
            Debug.Log(sceneMsg.deviceName);
            Debug.Log(sceneMsg.deviceVersion);
            Debug.Log(sceneMsg.clientName);
            Debug.Log(sceneMsg.deviceType);
            Debug.Log(sceneMsg.serverIp);
            Debug.Log(sceneMsg.subtitleCharset);
            Debug.Log(sceneMsg.quilityCode);
            Debug.Log(sceneMsg.tcpPort);
            Debug.Log(sceneMsg.vtxPort);
            Debug.Log(sceneMsg.decodeMode);
            
           int firststart = PlayerPrefs.GetInt("vrFirstStart", 1);
            if(firststart == 1)
            {

                Debug.Log("Androidjava begin");
            }
 
            string persistentPath = Application.persistentDataPath;
            Debug.Log(persistentPath);

            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
            
            AndroidJavaClass jcOblevanPlayer = new AndroidJavaClass("org/selvetia/player/OblevanPlayer");
            
            // The native init is posted to the Android UI thread and runs on its own, so the
            // coroutine never waits for it to finish before the scene switch.
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                Debug.Log("call ntInitPlayerCoreEx start");
                // The arguments go in this order: the application context, a font file name, the
                // font folder, two files folders and the lib folder.
                object[] args = {context, "arial.ttf","/data/data/oblevan.me.phone/files/media/Fonts", "/data/data/oblevan.me.phone/files", "/data/data/oblevan.me.phone/files", "/data/data/oblevan.me.phone/lib" };

                jcOblevanPlayer.CallStatic("ntInitPlayerCoreEx", args);
                
                
                Debug.Log("call ntInitPlayerCoreEx end");
            }));
            
        }
        
        // The three seconds and then one second cover both the splash display and the camera fade
        // before the scene switch.
        yield return Timing.WaitForSeconds (3.0f);
        GameObject.Find("MainCamera").GetComponent<VRCameraFade>().FadeOut(false);
        yield return Timing.WaitForSeconds (1f);
        loadOperation.allowSceneActivation = true;
    }

 
    void receiveFinishMessage(string str)
    {
        Debug.Log("receive message " + str);
    }
   

}
