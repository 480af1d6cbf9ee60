// Stand-in for org.selvetia.player.OblevanPlayer, the phone app's player core: a playback clock
// over the media facts that Debian's ffprobe gives (smb:// files are first copied through
// SMBLibrary); the Accept* messages go to the object named by setObjectName.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.Json;
using AndroidStandIn;
using com.unity3d.player;
using Debug = UnityEngine.Debug;
using UnityStandIn;

namespace org.selvetia.player
{
    public class OblevanPlayer
    {
        class MediaInfo
        {
            public int Width, Height, Bitrate;
            public long Duration;
            public List<string> Audio = new List<string>(), Subtitles = new List<string>();
            public List<long> Chapters = new List<long>();
        }

        private MediaInfo m_Media = new MediaInfo();
        private string m_ObjectName;
        private string m_DataSource;
        private string m_PlayMode, m_FileUrl, m_QualityType, m_DeviceRes, m_NetMode, m_DeviceName, m_DeviceVersion, m_ClientName, m_DeviceType;
        private int m_QualityCode, m_TcpPort, m_VtxPort, m_DecodingMethod, m_ViewMode, m_OpenTime;
        private string m_ServerIp, m_AudioTrack, m_SubtitleTrack, m_SubtitleCharset;
        private object m_Config;
        private IntPtr m_Surface;
        private int m_AudioStream, m_Subtitle, m_SubtitleSize, m_SubtitleColor, m_SubtitleStyle, m_SubtitleAlign;
        private float m_SubtitleDelay, m_SubtitlePos, m_PlaySpeed = 1;
        private bool m_SubtitleVisible = true;
        private bool m_Playing;
        private double m_Position;
        private long m_ClockStart;

        public static void ntInitPlayerCoreEx(object context, string fontFileName, string fontFilePath, string logFilePath,
            string runtimePath, string libPath)
        {
            Debug.Log("ntInitPlayerCoreEx " + fontFilePath + "/" + fontFileName);
        }

        static string Text(JsonElement e, string name)
        {
            JsonElement value;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out value) ? value.GetString() : null;
        }

        static long Millis(string seconds)
        {
            return (long)(double.Parse(seconds ?? "0", CultureInfo.InvariantCulture) * 1000);
        }

        static string TrackName(JsonElement stream, int index)
        {
            JsonElement tags;
            stream.TryGetProperty("tags", out tags);
            string language = Text(tags, "language");
            return language != null && language != "und" ? language : Text(tags, "title") ?? "Track " + (index + 1);
        }

        // The media facts of a file or smb:// URL, or null when it cannot be probed.
        static MediaInfo Probe(string url)
        {
            try
            {
                string file = url.StartsWith("smb://") ? Smb.Fetch(url) : url;
                byte[] json = Media.Run("ffprobe", "-v", "error", "-print_format", "json", "-show_format", "-show_streams", "-show_chapters", file);
                if (json == null)
                {
                    return null;
                }
                JsonElement root = JsonDocument.Parse(json).RootElement;
                MediaInfo info = new MediaInfo();
                foreach (JsonElement stream in root.GetProperty("streams").EnumerateArray())
                {
                    string type = Text(stream, "codec_type");
                    if (type == "video" && info.Width == 0)
                    {
                        info.Width = stream.GetProperty("width").GetInt32();
                        info.Height = stream.GetProperty("height").GetInt32();
                    }
                    else if (type == "audio")
                    {
                        info.Audio.Add(TrackName(stream, info.Audio.Count));
                    }
                    else if (type == "subtitle")
                    {
                        info.Subtitles.Add(TrackName(stream, info.Subtitles.Count));
                    }
                }
                JsonElement format = root.GetProperty("format");
                info.Duration = Millis(Text(format, "duration"));
                info.Bitrate = (int)long.Parse(Text(format, "bit_rate") ?? "0");
                foreach (JsonElement chapter in root.GetProperty("chapters").EnumerateArray())
                {
                    info.Chapters.Add(Millis(Text(chapter, "start_time")));
                }
                return info;
            }
            catch (Exception e)
            {
                Debug.Log("probe " + url + ": " + e.Message);
                return null;
            }
        }

        void Send(string method, string msg)
        {
            UnityPlayer.UnitySendMessage(m_ObjectName, method, msg);
        }

        public string GetMeidaInfo(string url)
        {
            MediaInfo info = Probe(url) ?? new MediaInfo();
            return info.Width + "," + info.Height;
        }

        public void setObjectName(string name) { m_ObjectName = name; }

        public void setPlayConfig(string playMode, string fileUrl, string qualityType, string deviceRes, int qualityCode,
            string netMode, string deviceName, string deviceVersion, string clientName, string deviceType)
        {
            m_PlayMode = playMode;
            m_FileUrl = fileUrl;
            m_QualityType = qualityType;
            m_DeviceRes = deviceRes;
            m_QualityCode = qualityCode;
            m_NetMode = netMode;
            m_DeviceName = deviceName;
            m_DeviceVersion = deviceVersion;
            m_ClientName = clientName;
            m_DeviceType = deviceType;
        }

        public void setServerInfo(string serverIp, int tcpPort, int vtxPort)
        {
            m_ServerIp = serverIp;
            m_TcpPort = tcpPort;
            m_VtxPort = vtxPort;
        }

        public void setPlayCoreTrackInfo(string audio, string subtitle, string charset)
        {
            m_AudioTrack = audio;
            m_SubtitleTrack = subtitle;
            m_SubtitleCharset = charset;
        }

        public void setConfig(object activity) { m_Config = activity; }
        public void setSurface(IntPtr surface) { m_Surface = surface; }
        public void ntUnSetVideoSurface() { m_Surface = IntPtr.Zero; }
        public void init() { }
        public void setDecodingMethod(int method) { m_DecodingMethod = method; }
        public void setDataSource(string url) { m_DataSource = url; }
        public void SetViewMode(int mode) { m_ViewMode = mode; }

        // Probes on a worker, then AcceptVideoPrepared and start (AcceptVideoStart), or AcceptError.
        public void prepareAsync()
        {
            string url = m_DataSource;
            Media.Work(() =>
            {
                Stopwatch watch = Stopwatch.StartNew();
                MediaInfo info = Probe(url);
                if (info == null)
                {
                    Send("AcceptError", "cannot open " + url);
                    return;
                }
                m_Media = info;
                m_OpenTime = (int)watch.ElapsedMilliseconds;
                Send("AcceptVideoPrepared", url);
                Engine.Post(start);
            });
        }

        // The clock: m_Position at m_ClockStart, moving at the play speed while playing.
        public long getCurrentPosition()
        {
            double position = m_Position + (m_Playing ? Stopwatch.GetElapsedTime(m_ClockStart).TotalMilliseconds * m_PlaySpeed : 0);
            return (long)Math.Min(position, m_Media.Duration);
        }

        void SetClock(double position, bool playing)
        {
            m_Position = position;
            m_ClockStart = Stopwatch.GetTimestamp();
            m_Playing = playing;
        }

        public void start()
        {
            SetClock(getCurrentPosition(), true);
            Send("AcceptVideoStart", "");
        }

        public void pause()
        {
            SetClock(getCurrentPosition(), false);
            Send("AcceptVideoPause", "");
        }

        public void resume()
        {
            SetClock(getCurrentPosition(), true);
            Send("AcceptVideoResume", "");
        }

        public void stop()
        {
            SetClock(getCurrentPosition(), false);
            Send("AcceptVideoStop", "");
        }

        public void release() { SetClock(0, false); }
        public void seekTo(int position) { SetClock(Math.Clamp(position, 0, m_Media.Duration), m_Playing); }
        public long getDuration() { return m_Media.Duration; }
        public bool isPlaying() { return m_Playing; }

        public void setPlaySpeed(float speed)
        {
            SetClock(getCurrentPosition(), m_Playing);
            m_PlaySpeed = speed;
        }

        public float getPlaySpeed() { return m_PlaySpeed; }
        public int getAudioStreamCount() { return m_Media.Audio.Count; }
        public int getAudioStream() { return m_AudioStream; }
        public void setAudioStream(int index) { m_AudioStream = index; }
        public string getAudioInfo(int index) { return m_Media.Audio[index]; }
        public int getSubtitleCount(bool update) { return m_Media.Subtitles.Count; }
        public int getSubtitle() { return m_Subtitle; }
        public void setSubtitle(int index) { m_Subtitle = index; }
        public string getSubtitleInfo(int index) { return m_Media.Subtitles[index]; }
        public float getSubTitleDelay() { return m_SubtitleDelay; }
        public void setSubTitleDelay(float delay) { m_SubtitleDelay = delay; }
        public bool getSubtitleVisible() { return m_SubtitleVisible; }
        public void setSubtitleVisible(bool visible) { m_SubtitleVisible = visible; }
        public void setSubtitleSize(int size) { m_SubtitleSize = size; }
        public void setSubtitleColor(int color) { m_SubtitleColor = color; }
        public int getSubtitleColor() { return m_SubtitleColor; }
        public void setSubtitleStyle(int style) { m_SubtitleStyle = style; }
        public int getSubtitleStyle() { return m_SubtitleStyle; }
        public float GetSubtitlePos() { return m_SubtitlePos; }

        public void setSubtitleBottom(int align, float pos)
        {
            m_SubtitleAlign = align;
            m_SubtitlePos = pos;
        }

        public void setDefaultSubtitleProperty(int color, int size, float pos, int style, float delay)
        {
            m_SubtitleColor = color;
            m_SubtitleSize = size;
            m_SubtitlePos = pos;
            m_SubtitleStyle = style;
            m_SubtitleDelay = delay;
        }

        // The whole file is at hand: fully cached, played as it is.
        public int getCacheLevel() { return 100; }
        public bool isCaching() { return false; }
        public string getOutType() { return "direct"; }
        public int getOutQuality() { return m_QualityCode; }
        public int getChapterCount() { return m_Media.Chapters.Count; }
        public int getCurrentChapter() { return m_Media.Chapters.FindLastIndex(c => c <= getCurrentPosition()); }
        public string getResolution() { return m_Media.Width + "x" + m_Media.Height; }
        public int getBitrate() { return m_Media.Bitrate; }
        public int getOpenTime() { return m_OpenTime; }
    }
}
