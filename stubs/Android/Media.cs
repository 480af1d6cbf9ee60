// Helpers of the Java-side stand-ins (no Java class of their own): worker threads, Debian's
// ffprobe/ffmpeg for media facts and thumbnails, and SMB servers through SMBLibrary for the player
// core and the server managers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using oblevan.me.lib.domain;
using SMBLibrary;
using SMBLibrary.Client;
using UnityEngine;
using FileAttributes = SMBLibrary.FileAttributes;
using Debug = UnityEngine.Debug;

namespace AndroidStandIn
{
    static class Media
    {
        public static readonly string[] VideoExtensions =
            { ".mp4", ".mkv", ".avi", ".mov", ".m4v", ".ts", ".webm", ".wmv", ".flv", ".mpg", ".mpeg", ".3gp" };

        public static bool IsVideo(string name)
        {
            return VideoExtensions.Contains(Path.GetExtension(name).ToLowerInvariant());
        }

        // Slow work off the engine's thread; what it throws is logged.
        public static void Work(Action action)
        {
            new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }) { IsBackground = true }.Start();
        }

        // Standard output of the program, or null when it fails.
        public static byte[] Run(string program, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                MemoryStream output = new MemoryStream();
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    Debug.Log(program + " failed: " + error.Result.Trim());
                    return null;
                }
                return output.ToArray();
            }
        }
    }

    static class Smb
    {
        public static SMB2Client Login(string host, string domain, string user, string password)
        {
            SMB2Client client = new SMB2Client();
            if (string.IsNullOrEmpty(host) || !client.Connect(host, SMBTransportType.DirectTCPTransport))
            {
                throw new IOException("cannot connect to " + host);
            }
            NTStatus status = client.Login(domain ?? "", user ?? "", password ?? "");
            if (status != NTStatus.STATUS_SUCCESS)
            {
                client.Disconnect();
                throw new IOException("login to " + host + " failed: " + status);
            }
            return client;
        }

        public static void Close(SMB2Client client)
        {
            client.Logoff();
            client.Disconnect();
        }

        static void Check(NTStatus status, string what)
        {
            if (status != NTStatus.STATUS_SUCCESS)
            {
                throw new IOException(what + ": " + status);
            }
        }

        static object Open(ISMBFileStore store, string path, bool directory)
        {
            object handle;
            FileStatus fileStatus;
            NTStatus status = directory
                ? store.CreateFile(out handle, out fileStatus, path, AccessMask.GENERIC_READ, FileAttributes.Directory,
                    ShareAccess.Read | ShareAccess.Write, CreateDisposition.FILE_OPEN, CreateOptions.FILE_DIRECTORY_FILE, null)
                : store.CreateFile(out handle, out fileStatus, path, AccessMask.GENERIC_READ | AccessMask.SYNCHRONIZE,
                    FileAttributes.Normal, ShareAccess.Read, CreateDisposition.FILE_OPEN,
                    CreateOptions.FILE_NON_DIRECTORY_FILE | CreateOptions.FILE_SYNCHRONOUS_IO_ALERT, null);
            Check(status, "open " + path);
            return handle;
        }

        // "/" lists the shares as "/share/"; "/share/dir/" lists its folders ("/share/dir/sub/") and
        // its video files (smb://user:password@host/share/dir/file.mp4).
        public static java.util.ArrayList List(Server server, string path)
        {
            java.util.ArrayList list = new java.util.ArrayList();
            SMB2Client client = Login(server.getIp(), server.getDomain(), server.getUserName(), server.getPassword());
            try
            {
                NTStatus status;
                if (path.Trim('/') == "")
                {
                    List<string> shares = client.ListShares(out status);
                    Check(status, "list shares");
                    foreach (string share in shares.Where(s => !s.EndsWith("$")).OrderBy(s => s))
                    {
                        list.add(new ServerFile(share, "/" + share + "/", true, server));
                    }
                    return list;
                }
                string[] parts = path.Trim('/').Split('/', 2);
                ISMBFileStore store = client.TreeConnect(parts[0], out status);
                Check(status, "connect " + parts[0]);
                object handle = Open(store, parts.Length > 1 ? parts[1].Replace('/', '\\') : "", true);
                List<QueryDirectoryFileInformation> entries;
                store.QueryDirectory(out entries, handle, "*", FileInformationClass.FileDirectoryInformation);
                store.CloseFile(handle);
                store.Disconnect();
                string url = "smb://" + Uri.EscapeDataString(server.getUserName() ?? "") + ":"
                    + Uri.EscapeDataString(server.getPassword() ?? "") + "@" + server.getIp();
                foreach (FileDirectoryInformation f in entries.Cast<FileDirectoryInformation>()
                    .Where(f => !f.FileName.StartsWith("."))
                    .OrderBy(f => (f.FileAttributes & FileAttributes.Directory) == 0).ThenBy(f => f.FileName))
                {
                    if ((f.FileAttributes & FileAttributes.Directory) != 0)
                    {
                        list.add(new ServerFile(f.FileName, "/" + path.Trim('/') + "/" + f.FileName + "/", true, server));
                    }
                    else if (Media.IsVideo(f.FileName))
                    {
                        string file = string.Join("/", (path.Trim('/') + "/" + f.FileName).Split('/').Select(Uri.EscapeDataString));
                        list.add(new ServerFile(f.FileName, url + "/" + file, false, server));
                    }
                }
                return list;
            }
            finally
            {
                Close(client);
            }
        }

        // Copies an smb:// file into the app's files folder once and gives the local path.
        public static string Fetch(string url)
        {
            Uri uri = new Uri(url);
            string[] user = (uri.UserInfo + ":").Split(':');
            string[] parts = Uri.UnescapeDataString(uri.AbsolutePath).Trim('/').Split('/', 2);
            string local = Path.Combine(Application.persistentDataPath, "smbcache", uri.Host, parts[0], parts[1]);
            if (System.IO.File.Exists(local))
            {
                return local;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            SMB2Client client = Login(uri.Host, "", Uri.UnescapeDataString(user[0]), Uri.UnescapeDataString(user[1]));
            try
            {
                NTStatus status;
                ISMBFileStore store = client.TreeConnect(parts[0], out status);
                Check(status, "connect " + parts[0]);
                object handle = Open(store, parts[1].Replace('/', '\\'), false);
                using (FileStream output = System.IO.File.Create(local + ".part"))
                {
                    while (true)
                    {
                        byte[] data;
                        status = store.ReadFile(out data, handle, output.Length, (int)client.MaxReadSize);
                        if (status == NTStatus.STATUS_END_OF_FILE || (status == NTStatus.STATUS_SUCCESS && data.Length == 0))
                        {
                            break;
                        }
                        Check(status, "read " + url);
                        output.Write(data, 0, data.Length);
                    }
                }
                store.CloseFile(handle);
                store.Disconnect();
                System.IO.File.Move(local + ".part", local, true);
                return local;
            }
            finally
            {
                Close(client);
            }
        }
    }
}
