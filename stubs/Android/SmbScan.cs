// Stand-in for org.vidonme.lib.smb.SmbScanHelper, the phone app's scan for SMB servers: it tries
// port 445 on each host named in SMB_SCAN_HOSTS (comma-separated, default 127.0.0.1).
using System;
using System.Net.Sockets;
using AndroidStandIn;
using java.util;
using UnityEngine;
using UnityStandIn;

namespace org.vidonme.lib.smb
{
    public class SmbScanHelper
    {
        // A server found: its host and its workgroup (not known here, so empty).
        public class SmbServer
        {
            public string name;
            public string domain = "";
        }

        private static readonly SmbScanHelper s_Instance = new SmbScanHelper();
        private ArrayList m_Result;
        private AndroidJavaProxy m_Listener;

        public static SmbScanHelper getInstance()
        {
            return s_Instance;
        }

        public void scanNetWorkSmbServer(string url)
        {
            lock (this)
            {
                m_Result = null;
            }
            Media.Work(() =>
            {
                ArrayList result = new ArrayList();
                string hosts = Environment.GetEnvironmentVariable("SMB_SCAN_HOSTS");
                foreach (string host in (string.IsNullOrEmpty(hosts) ? "127.0.0.1" : hosts).Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
                {
                    using (TcpClient client = new TcpClient())
                    {
                        try
                        {
                            if (client.ConnectAsync(host, 445).Wait(3000))
                            {
                                result.add(new SmbServer { name = host });
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.Log("scan " + host + ": " + e.Message);
                        }
                    }
                }
                lock (this)
                {
                    m_Result = result;
                }
                Deliver();
            });
        }

        // The listener may come after the scan has started: the result goes out once both are here.
        public void setScanListener(AndroidJavaProxy listener)
        {
            lock (this)
            {
                m_Listener = listener;
            }
            Deliver();
        }

        void Deliver()
        {
            lock (this)
            {
                if (m_Result == null || m_Listener == null)
                {
                    return;
                }
                ArrayList result = m_Result;
                AndroidJavaProxy listener = m_Listener;
                m_Result = null;
                m_Listener = null;
                Engine.Post(() => listener.Invoke("result", new object[] { result }));
            }
        }
    }
}
