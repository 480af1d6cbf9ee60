/*
 * The data that the wall tiles carry: a saved SMB server, an SMB file or folder, a local folder,
 * a local video.
 */
using UnityEngine;

namespace LocalPosterWall
{
    public class ButtonSmbAttribute : MonoBehaviour
    {
        public Server server = new Server();
    }

    public class ButtonSmbFileAttribute : MonoBehaviour
    {
        public new string name;
        public string path;
        public bool isDirectory;
        public Server serverinfo = new Server();
    }

    public class ButtonFolderAttribute : MonoBehaviour
    {
        public string dir_path;
    }

    public class ButtonPosterAttribute : MonoBehaviour
    {
        public string m_VideoPath;
    }
}
