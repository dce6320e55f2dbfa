// Stand-in for the AnotherFileBrowser package's Windows file dialog (AnotherFileBrowser.Windows).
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
        public void OpenFileBrowser(BrowserProperties browserProperties, Action<string> filepath)
        {
        }
    }
}
