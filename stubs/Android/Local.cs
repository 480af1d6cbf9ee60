// Stand-in for the phone app's local video library, oblevan.me.vms.local: the scan of the external
// storage for video folders (LocalVideoScanSerivce, LocalVideoScan), its video objects, and the
// thumbnails (UnityImageLoadManager, a PNG frame from Debian's ffmpeg).
using System;
using System.IO;
using System.Linq;
using AndroidStandIn;
using com.unity3d.player;
using java.util;
using UnityEngine;
using UnityStandIn;

namespace oblevan.me.vms.local
{
    public class LocalVideo
    {
        private readonly java.io.File m_File;

        public LocalVideo(string path)
        {
            m_File = new java.io.File(path);
        }

        public java.io.File getFile()
        {
            return m_File;
        }

        public string getType()
        {
            return "local";
        }
    }

    public class LocalVideoScanSerivce
    {
        public static string FoldersFile
        {
            get { return Path.Combine(Application.persistentDataPath, "local_video_folders.txt"); }
        }

        // Walks EXTERNAL_STORAGE on a worker, keeps the folders that hold videos, then tells the
        // named object receiveFinishMessage.
        public static void startScanSerivce(object context, string objectName)
        {
            Media.Work(() =>
            {
                string root = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") ?? "/sdcard";
                string[] folders = Directory.Exists(root)
                    ? Directory.EnumerateFiles(root, "*", new EnumerationOptions { RecurseSubdirectories = true })
                        .Where(Media.IsVideo).Select(Path.GetDirectoryName).Distinct().OrderBy(d => d, StringComparer.Ordinal).ToArray()
                    : new string[0];
                Directory.CreateDirectory(Application.persistentDataPath);
                System.IO.File.WriteAllLines(FoldersFile, folders);
                Debug.Log("local scan of " + root + ": " + folders.Length + " folders");
                UnityPlayer.UnitySendMessage(objectName, "receiveFinishMessage", "finish");
            });
        }
    }

    public class LocalVideoScan
    {
        private static readonly LocalVideoScan s_Instance = new LocalVideoScan();

        public static LocalVideoScan getInstance()
        {
            return s_Instance;
        }

        // The folders found by the last scan.
        public ArrayList getDirectoryList()
        {
            ArrayList list = new ArrayList();
            if (System.IO.File.Exists(LocalVideoScanSerivce.FoldersFile))
            {
                list.AddRange(System.IO.File.ReadAllLines(LocalVideoScanSerivce.FoldersFile).Select(d => new java.io.File(d)));
            }
            return list;
        }

        public ArrayList getVideoListFromDirectory(string dir, bool recursive)
        {
            ArrayList list = new ArrayList();
            if (Directory.Exists(dir))
            {
                list.AddRange(Directory.EnumerateFiles(dir, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                    .Where(Media.IsVideo).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).Select(f => new LocalVideo(f)));
            }
            return list;
        }

        public int getVideoForDirectoryListSize(ArrayList list)
        {
            return list.size();
        }
    }

    public class UnityImageLoadManager
    {
        private static readonly UnityImageLoadManager s_Instance = new UnityImageLoadManager();

        public static UnityImageLoadManager getImageLoadmanger()
        {
            return s_Instance;
        }

        // A 200-pixel-wide PNG of the frame at 1 s (or the first one) to callback.imageLoaded(stream,
        // path), once for every request; the stream is empty when ffmpeg gives nothing.
        public void getThumbnail(AndroidJavaProxy callback, object video, object context, string type, string path)
        {
            Media.Work(() =>
            {
                java.io.ByteArrayOutputStream stream = new java.io.ByteArrayOutputStream();
                try
                {
                    foreach (string start in new[] { "1", "0" })
                    {
                        byte[] png = Media.Run("ffmpeg", "-v", "error", "-ss", start, "-i", path, "-frames:v", "1",
                            "-vf", "scale=200:-1", "-f", "image2", "-vcodec", "png", "-");
                        if (png != null && png.Length > 0)
                        {
                            stream.Write(png, 0, png.Length);
                            break;
                        }
                    }
                }
                finally
                {
                    Engine.Post(() => callback.Invoke("imageLoaded", new object[] { stream, path }));
                }
            });
        }
    }
}
