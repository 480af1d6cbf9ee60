/*
 * Holds state as plain public fields that live across scene loads: the playback and device
 * settings, the current folder and file position, the chosen server, and the source type. Awake
 * resets the position fields, gives m_ServerInfo an empty Server, and marks the object to survive
 * scene changes.
 */
using UnityEngine;

namespace LocalPosterWall
{
    public class SceneMsg : MonoBehaviour
    {
        [HideInInspector]
        public string fileUrl;
        [HideInInspector]
        public string playMode;
        [HideInInspector]
        public string qualityType;
        [HideInInspector]
        public string deviceRes;
        [HideInInspector]
        public string netMode;
        [HideInInspector]
        public string deviceName;
        [HideInInspector]
        public string deviceVersion;
        [HideInInspector]
        public string clientName;
        [HideInInspector]
        public string deviceType;
        [HideInInspector]
        public string serverIp;
        [HideInInspector]
        public string subtitleCharset;
        [HideInInspector]
        public int quilityCode;
        [HideInInspector]
        public int tcpPort;
        [HideInInspector]
        public int vtxPort;
        [HideInInspector]
        public int decodeMode;
        [HideInInspector]
        public string m_ServerFolderPath = string.Empty;
        [HideInInspector]
        public int m_FilePage;
        [HideInInspector]
        public string m_FolderPath;
        [HideInInspector]
        public int m_FolderPage;
        [HideInInspector]
        public bool m_IsWentPlayScene;
        [HideInInspector]
        public Server m_ServerInfo;
        [HideInInspector]
        public bool m_IsInSmbFilePanel;

        /// <summary>
        /// Chooses between local files, SMB files, or both.
        /// </summary>
        public eSourceType m_SourceType;

        public enum eSourceType
        {
            LocalSource,
            SmbSource,
            All
        }


        void Awake()
        {
            fileUrl = m_FolderPath = string.Empty;
            // Both pages start at -1 and the paths start empty until code stores a position.
            m_FilePage = m_FolderPage = -1;
            m_IsWentPlayScene = false;
            m_ServerInfo = new Server();
            // Keeps this object's GameObject when scenes load, so the values stay available after
            // a scene change.
            DontDestroyOnLoad(this);
        }
    }

}
