// Stand-in for com.unity3d.player.UnityPlayer (Unity's Android player class: the current activity
// and UnitySendMessage), the activity it holds and the audio manager that the activity hands out.
using UnityEngine;
using UnityStandIn;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        // Delivered on the engine's thread before the next Update, as on the device.
        public static void UnitySendMessage(string obj, string method, string msg)
        {
            Engine.Post(() => Engine.SendMessage(obj, method, msg));
        }
    }

    public class UnityPlayerActivity
    {
        private readonly AudioManager m_AudioManager = new AudioManager();

        public object getApplicationContext()
        {
            return this;
        }

        public void runOnUiThread(AndroidJavaRunnable runnable)
        {
            Engine.Post(() => runnable());
        }

        public object getSystemService(string name)
        {
            return name == "audio" ? m_AudioManager : null;
        }
    }

    // android.media.AudioManager: one level for each stream, from 0 to 15.
    public class AudioManager
    {
        private readonly int[] m_Levels = { 8, 8, 8, 8, 8, 8, 8, 8, 8, 8 };

        public int getStreamMaxVolume(int stream)
        {
            return 15;
        }

        public int getStreamVolume(int stream)
        {
            return m_Levels[stream];
        }

        public void setStreamVolume(int stream, int level, int flags)
        {
            m_Levels[stream] = System.Math.Clamp(level, 0, 15);
        }
    }
}
