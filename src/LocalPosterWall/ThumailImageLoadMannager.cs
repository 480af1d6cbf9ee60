/*
 * Gives shared access to a native Android image loader that is asked for video thumbnails.
 * GetInstance creates the single instance on first use, using a lock and a second null check so
 * that concurrent first calls still get one object. getThumbnail fetches the native manager once
 * through a static factory call, caches it in a static field, and forwards its arguments,
 * ImageCallback included, unchanged.
 */
using UnityEngine;


namespace LocalPosterWall{
    public class ThumailImageLoadMannager
    {
        private static ThumailImageLoadMannager instance;

        private ThumailImageLoadMannager()
        {

        }

        private static readonly object syncRoot = new object();

        static AndroidJavaObject LocalImageManagerObj = null;

        public static ThumailImageLoadMannager GetInstance()
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                        instance = new ThumailImageLoadMannager();
                    
                }
            }

            return instance;
        }

        public void getThumbnail(ImageCallback callback, AndroidJavaObject video, AndroidJavaObject context, string videotype, string path)
        {
            getLocalManagerObj().Call("getThumbnail", callback, video, context, videotype, path);
        }

        private AndroidJavaObject getLocalManagerObj() 
        {
            if (LocalImageManagerObj == null)
            {
                AndroidJavaClass cls_ImageLoadManager = new AndroidJavaClass("oblevan.me.vms.local.UnityImageLoadManager");
                LocalImageManagerObj = cls_ImageLoadManager.CallStatic<AndroidJavaObject>("getImageLoadmanger");
            }

            return LocalImageManagerObj;
        }
    }
 
}
