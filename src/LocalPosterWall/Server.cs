/*
 * A plain data holder for one remote server's address, login, type, port, path and sid.
 */
namespace LocalPosterWall
{
    public class Server
    {

        public string Ip;

        public string Domain;

        public string UserName;

        public string PassWord;

        public string Type;

        public int Port;

        public string Path;

        public int Sid;

    } // Server
}
