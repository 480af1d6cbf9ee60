/*
 * Access to the native local video scan. LocalVideoScan gives the folders found by the last scan
 * and the videos of a folder, through the single native scanner it fetches once and caches, as
 * ThumailImageLoadMannager does. LocalVideoScanSerivce starts the native scan service, which sends
 * receiveFinishMessage to the named object when it is done.
 */
using UnityEngine;

namespace LocalPosterWall
{
    public class LocalVideoScan
    {
        private static LocalVideoScan instance;

        private static readonly object syncRoot = new object();

        static AndroidJavaObject LocalVideoScanObj = null;

        private LocalVideoScan()
        {
        }

        public static LocalVideoScan GetInstance()
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                        instance = new LocalVideoScan();
                }
            }

            return instance;
        }

        public AndroidJavaObject getDirectoryList()
        {
            return getLocalVideoScanObj().Call<AndroidJavaObject>("getDirectoryList");
        }

        public AndroidJavaObject getVideoListFromDirectory(string directory, bool recursive)
        {
            return getLocalVideoScanObj().Call<AndroidJavaObject>("getVideoListFromDirectory", directory, recursive);
        }

        public int getVideoForDirectoryListSize(AndroidJavaObject videoList)
        {
            return getLocalVideoScanObj().Call<int>("getVideoForDirectoryListSize", videoList);
        }

        private AndroidJavaObject getLocalVideoScanObj()
        {
            if (LocalVideoScanObj == null)
            {
                AndroidJavaClass cls_LocalVideoScan = new AndroidJavaClass("oblevan.me.vms.local.LocalVideoScan");
                LocalVideoScanObj = cls_LocalVideoScan.CallStatic<AndroidJavaObject>("getInstance");
            }

            return LocalVideoScanObj;
        }
    }

    public class LocalVideoScanSerivce
    {
        public static void StartScanSerivce(string objectName)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
            AndroidJavaClass scanSerivce = new AndroidJavaClass("oblevan.me.vms.local.LocalVideoScanSerivce");
            scanSerivce.CallStatic("startScanSerivce", context, objectName);
        }
    }
}
