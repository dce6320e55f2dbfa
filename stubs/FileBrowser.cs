// Stand-in for the AnotherFileBrowser package's Windows file dialog (AnotherFileBrowser.Windows):
// it shows the filter and takes the chosen path from the console's next line.
using System;

namespace AnotherFileBrowser.Windows
{
    public class BrowserProperties
    {
        public string filter;
        public int filterIndex;
    }

    public class FileBrowser
    {
        /// <summary>An empty line is a cancelled choice and calls nothing back.</summary>
        public void OpenFileBrowser(BrowserProperties browserProperties, Action<string> filepath)
        {
            Console.WriteLine("choose a file, " + browserProperties.filter + ":");
            string path = Console.ReadLine();
            if (!string.IsNullOrWhiteSpace(path)) filepath(path.Trim());
        }
    }
}
