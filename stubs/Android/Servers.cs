// Stand-in for the phone app's SMB server library: oblevan.me.lib.domain.Server and the entries of a
// server's folder, and oblevan.me.vms.lib.business.ServerManagerUnity (the saved servers),
// ServerInfoManagerUnity (the login check) and ServerFileManagerUnity (shares, folders, videos).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using AndroidStandIn;
using java.lang;
using java.util;
using oblevan.me.lib.domain;
using UnityEngine;
using UnityStandIn;

namespace oblevan.me.lib.domain
{
    public class Server
    {
        public string Ip { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Type { get; set; }
        public string Path { get; set; }
        public int? Port { get; set; }
        public int? Sid { get; set; }

        public void setIp(string ip) { Ip = ip; }
        public void setDomain(string domain) { Domain = domain; }
        public void setUserName(string userName) { UserName = userName; }
        public void setPassword(string password) { Password = password; }
        public void setType(string type) { Type = type; }
        public void setPath(string path) { Path = path; }
        public void setPort(Integer port) { Port = port?.intValue(); }
        public void setSid(Integer sid) { Sid = sid?.intValue(); }
        public string getIp() { return Ip; }
        public string getDomain() { return Domain; }
        public string getUserName() { return UserName; }
        public string getPassword() { return Password; }
        public string getType() { return Type; }
        public string getPath() { return Path; }
        public Integer getPort() { return Port == null ? null : new Integer(Port.Value); }
        public Integer getSid() { return Sid == null ? null : new Integer(Sid.Value); }

        public override bool Equals(object o)
        {
            return o is Server s && s.Ip == Ip;
        }

        public override int GetHashCode()
        {
            return (Ip ?? "").GetHashCode();
        }
    }

    // An entry of a server's folder: a share or folder (a server-relative path ending in '/'),
    // or a video file (its smb:// URL).
    public class ServerFile
    {
        private readonly string m_Name;
        private readonly string m_Path;
        private readonly bool m_IsDirectory;
        private readonly Server m_Server;

        public ServerFile(string name, string path, bool isDirectory, Server server)
        {
            m_Name = name;
            m_Path = path;
            m_IsDirectory = isDirectory;
            m_Server = server;
        }

        public string getName() { return m_Name; }
        public string getPath() { return m_Path; }
        public bool isDirectory() { return m_IsDirectory; }
        public Server getServer() { return m_Server; }
    }
}

namespace oblevan.me.vms.lib.business
{
    // Answers through the controller (IVmsNotifiableControllerUnity) and the callbacks
    // (DataCallbackUnity), posted to the UI thread as the app does.
    public class ServerManagerUnity
    {
        private AndroidJavaProxy m_Controller;

        public ServerManagerUnity(object context)
        {
        }

        public void setController(AndroidJavaProxy controller)
        {
            m_Controller = controller;
        }

        static string FileName
        {
            get { return System.IO.Path.Combine(Application.persistentDataPath, "vms_servers.json"); }
        }

        static List<Server> Load()
        {
            return System.IO.File.Exists(FileName)
                ? JsonSerializer.Deserialize<List<Server>>(System.IO.File.ReadAllText(FileName))
                : new List<Server>();
        }

        static void Save(List<Server> servers)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(FileName, JsonSerializer.Serialize(servers));
        }

        static void Answer(AndroidJavaProxy callback, object value)
        {
            Engine.Post(() => callback.Invoke("netCallback", new object[] { value }));
        }

        public void getNetShareServers(AndroidJavaProxy callback)
        {
            ArrayList list = new ArrayList();
            list.AddRange(Load());
            Engine.Post(() => m_Controller.Invoke("runOnUIUnity", new object[] { list }));
        }

        public void saveVmsServer(AndroidJavaProxy callback, Server server)
        {
            List<Server> servers = Load();
            server.Sid = servers.Select(s => s.Sid ?? 0).DefaultIfEmpty(0).Max() + 1;
            servers.Add(server);
            Save(servers);
            Answer(callback, server);
        }

        public void updateVmsServer(AndroidJavaProxy callback, Server server)
        {
            List<Server> servers = Load();
            int index = servers.FindIndex(s => s.Sid == server.Sid);
            if (index >= 0)
            {
                servers[index] = server;
                Save(servers);
            }
            Answer(callback, server);
        }

        public void deleteServer(AndroidJavaProxy callback, Server server)
        {
            List<Server> servers = Load();
            servers.RemoveAll(s => s.Sid == server.Sid);
            Save(servers);
            Answer(callback, server);
        }
    }

    public class ServerInfoManagerUnity
    {
        private AndroidJavaProxy m_Controller;

        public ServerInfoManagerUnity(object context)
        {
        }

        public void setController(AndroidJavaProxy controller)
        {
            m_Controller = controller;
        }

        // Logs in to the server: runOnUIUnity(true) when it works, else onError.
        public void addNetworkServer(AndroidJavaProxy callback, Server server)
        {
            AndroidJavaProxy controller = m_Controller;
            Media.Work(() =>
            {
                try
                {
                    Smb.Close(Smb.Login(server.getIp(), server.getDomain(), server.getUserName(), server.getPassword()));
                    Engine.Post(() => controller.Invoke("runOnUIUnity", new object[] { true }));
                }
                catch (System.Exception e)
                {
                    Debug.Log("addNetworkServer: " + e.Message);
                    Engine.Post(() => controller.Invoke("onError", new object[] { e, "addNetworkServer" }));
                }
            });
        }
    }

    public class ServerFileManagerUnity
    {
        private AndroidJavaProxy m_Controller;

        public ServerFileManagerUnity(object context)
        {
        }

        public void setController(AndroidJavaProxy controller)
        {
            m_Controller = controller;
        }

        // The entries of the server-relative folder path ("/" = the shares) to runOnUIUnity(list),
        // then netCallback(true); onError when the server cannot be read.
        public void getServerFiles(AndroidJavaProxy callback, Server server, string path, int start, int count)
        {
            AndroidJavaProxy controller = m_Controller;
            Media.Work(() =>
            {
                try
                {
                    ArrayList list = Smb.List(server, path);
                    Engine.Post(() =>
                    {
                        controller.Invoke("runOnUIUnity", new object[] { list });
                        callback.Invoke("netCallback", new object[] { true });
                    });
                }
                catch (System.Exception e)
                {
                    Debug.Log("getServerFiles: " + e.Message);
                    Engine.Post(() => controller.Invoke("onError", new object[] { e, "getServerFiles" }));
                }
            });
        }
    }
}
