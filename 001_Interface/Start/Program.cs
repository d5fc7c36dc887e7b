// The start: builds the scene named by the first argument (launcher or updater), runs the frame
// loop until Application.Quit(), and runs the typed user actions read from standard input
// between frames.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : string.Empty;
            if (scene == "launcher")
                Scenes.BuildLauncher(Environment.CurrentDirectory);
            else if (scene == "updater" && args.Length > 2)
            {
                // UpdateManager postpones the next check by writing its date in updater.lock.
                DateTime next;
                if (File.Exists("updater.lock") && DateTime.TryParseExact(File.ReadAllText("updater.lock").Trim(), "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out next) && next > DateTime.Today)
                {
                    Console.WriteLine("The next update check is postponed to " + next.ToString("d/M/yyyy", CultureInfo.InvariantCulture) + " (updater.lock).");
                    return 0;
                }
                Scenes.BuildUpdater(Environment.CurrentDirectory, args[1], args[2]);
            }
            else
            {
                Console.Error.WriteLine("Usage: Start launcher | Start updater <URL> <downloadingPath>");
                return 2;
            }

            // One reader takes the lines; the actions and the file dialogs both read from it.
            BlockingCollection<string> lines = new BlockingCollection<string>();
            TextReader input = Console.In;
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            Console.SetIn(new LineQueueReader(lines));

            while (!Application.isQuitting)
            {
                Engine.Frame();
                string line;
                while (!Application.isQuitting && lines.TryTake(out line))
                    Commands.Execute(line);
                if (lines.IsCompleted && !Application.isQuitting)
                    Commands.Execute("quit");
                Thread.Sleep(15);
            }
            Engine.Frame();
            return 0;
        }

        private class LineQueueReader : TextReader
        {
            private readonly BlockingCollection<string> _lines;

            public LineQueueReader(BlockingCollection<string> lines)
            {
                _lines = lines;
            }

            public override string ReadLine()
            {
                string line;
                return _lines.TryTake(out line, Timeout.Infinite) ? line : null;
            }
        }
    }
}
