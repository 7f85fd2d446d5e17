// Stand-in for Silverlight: the page bridge (System.Windows.Browser). The page's script is written
// to the host's error output, as the page would run it.
using System;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static readonly HtmlWindow s_window = new HtmlWindow();

        public static HtmlWindow Window
        {
            get { return s_window; }
        }
    }

    public class HtmlWindow
    {
        public object Eval(string a_code)
        {
            Console.Error.WriteLine(a_code);
            return null;
        }
    }
}

// The generated code of four views names these namespaces; the stand-in uses nothing from them.
namespace System.Windows.Ink
{
    internal static class InkNamespace
    {
    }
}

namespace System.Windows.Resources
{
    internal static class ResourcesNamespace
    {
    }
}
