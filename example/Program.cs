// The host's part (what the engine's player does on the device): starts the first scene, runs the
// frame loop and, between frames, the user's commands read from standard input, one a line.
// dotnet run --project example -- [--settings FILE] [--sdk Cardboard|Oculus] [SceneName]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityStandIn;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string settings = Path.Combine(AppContext.BaseDirectory, "OblevanVr.xml");
            string sdk = "Cardboard";
            string scene = "SlashScreenScene";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--settings")
                {
                    settings = args[++i];
                }
                else if (args[i] == "--sdk")
                {
                    sdk = args[++i];
                }
                else
                {
                    scene = args[i];
                }
            }
            Host.Setup(settings, sdk);
            Engine.LoadScene(scene);

            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            while (!Engine.QuitRequested && !lines.IsCompleted)
            {
                if (lines.TryTake(out string command))
                {
                    string output = Host.Execute(command);
                    if (output.Length > 0)
                    {
                        Console.WriteLine(output);
                    }
                }
                else
                {
                    Engine.Run(1.0 / 60);
                }
            }
            return 0;
        }
    }
}
