// Stand-in for the Standalone File Browser asset (SFB): there is no desktop, so each dialog
// prints its title and reads the chosen path from standard input. An empty line is a cancel.
using System;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        private static string Ask(string kind, string title)
        {
            Console.WriteLine("[" + kind + "] " + title + " (type a path, or an empty line to cancel)");
            string line = Console.In.ReadLine();
            return line == null ? string.Empty : line.Trim();
        }

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            string answer = Ask("Open file", title);
            return answer == string.Empty ? new string[0] : multiselect ? answer.Split(';') : new[] { answer };
        }

        public static string[] OpenFolderPanel(string title, string directory, bool multiselect)
        {
            string answer = Ask("Open folder", title);
            return answer == string.Empty ? new string[0] : multiselect ? answer.Split(';') : new[] { answer };
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
        {
            return Ask("Save file", title + " [" + defaultName + "]");
        }
    }
}
