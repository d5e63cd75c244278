using System;

namespace Common.Tools.Web
{
    /// <summary>
    /// Opens an address in the default browser.
    /// </summary>
    public interface IUrlOpener
    {
        void OpenUrl(Uri url);
    }
}
