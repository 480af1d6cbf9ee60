// Test helpers: media made with ffmpeg at test time, settings files, and the example's host driven
// in the test's process (Start/Run) or the example run as a child process (RunExample).
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Example;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class JobHost
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "oblevan-tests");

        // A test video: `seconds` long, 320x240; `extra` adds ffmpeg inputs and options (tracks).
        public static string Video(string path, int seconds, string extra = "")
        {
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                Exec("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=" + seconds + ":size=320x240:rate=10 -f lavfi -i sine=duration="
                     + seconds + " " + extra + " -c:v libx264 -preset ultrafast -c:a aac -shortest \"" + path + "\"", null);
            }
            return path;
        }

        // A video with two audio tracks and five subtitle tracks (more than the four stream buttons).
        public static string TracksVideo()
        {
            string srt = Path.Combine(Dir, "sub.srt");
            Directory.CreateDirectory(Dir);
            File.WriteAllText(srt, "1\n00:00:01,000 --> 00:00:05,000\nhello\n");
            string extra = "-f lavfi -i sine=frequency=880:duration=120";
            string map = " -map 0:v -map 1:a -map 2:a";
            string[] languages = { "eng", "fre", "ger", "spa", "ita" };
            for (int i = 0; i < languages.Length; i++)
            {
                extra += " -i \"" + srt + "\"";
                map += " -map " + (3 + i) + ":s -metadata:s:s:" + i + " language=" + languages[i];
            }
            return Video(Path.Combine(Dir, "tracks.mkv"), 120, extra + map + " -metadata:s:a:0 language=eng -metadata:s:a:1 title=Commentary -c:s srt");
        }

        // The example's settings file with the given tags changed.
        public static string Settings(params string[] tagsAndValues)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppContext.BaseDirectory, "OblevanVr.xml"));
            for (int i = 0; i < tagsAndValues.Length; i += 2)
            {
                doc.GetElementsByTagName(tagsAndValues[i]).Item(0).InnerText = tagsAndValues[i + 1];
            }
            Directory.CreateDirectory(Dir);
            string path = Path.Combine(Dir, "settings-" + Guid.NewGuid().ToString("N") + ".xml");
            doc.Save(path);
            return path;
        }

        // A fresh engine with the scene loaded, as the example starts it.
        public static void Start(string scene, string settings, string sdk = "Cardboard")
        {
            Engine.Reset();
            Host.ClearWiring();
            File.Delete(Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt"));
            Host.Setup(settings, sdk);
            Engine.LoadScene(scene);
        }

        public static string Run(params string[] commands)
        {
            string output = string.Empty;
            foreach (string command in commands)
            {
                output += Host.Execute(command) + "\n";
                Engine.RunFrame();
            }
            return output;
        }

        // The example as a child process with these command lines on its standard input; returns
        // what it printed. Fails the test when it runs past the timeout.
        public static string RunExample(string args, string input, int timeoutSeconds, out int exitCode)
        {
            string dll = Path.Combine(AppContext.BaseDirectory, "OblevanPlayerExample.dll");
            string output = Exec("dotnet", "\"" + dll + "\" " + args, input, timeoutSeconds, out exitCode);
            return output;
        }

        static string Exec(string file, string args, string input)
        {
            string output = Exec(file, args, input, 120, out int exitCode);
            Assert.True(exitCode == 0, file + " failed: " + output);
            return output;
        }

        static string Exec(string file, string args, string input, int timeoutSeconds, out int exitCode)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            using (Process process = Process.Start(info))
            {
                System.Threading.Tasks.Task<string> stdout = process.StandardOutput.ReadToEndAsync();
                System.Threading.Tasks.Task<string> stderr = process.StandardError.ReadToEndAsync();
                if (input != null)
                {
                    process.StandardInput.Write(input);
                }
                process.StandardInput.Close();
                bool exited = process.WaitForExit(timeoutSeconds * 1000);
                if (!exited)
                {
                    process.Kill(true);
                }
                Assert.True(exited, file + " " + args + " ran past " + timeoutSeconds + " s");
                exitCode = process.ExitCode;
                return stdout.Result + stderr.Result;
            }
        }
    }
}
