// Stand-in for the host's default browser (IUrlOpener): prints the address it would open and
// remembers the last one.
using System;
using Common.Tools.Web;

namespace Stubs
{
    public class UrlOpenerConsole : IUrlOpener
    {
        public Uri LastUrl { get; private set; }

        public void OpenUrl(Uri url)
        {
            LastUrl = url;
            Console.WriteLine("browser opens: " + url.AbsoluteUri);
        }
    }
}
