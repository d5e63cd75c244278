namespace Toggling
{
    /// <summary>
    /// On in the free downloader build for the web downloader service: pasted links are reported.
    /// </summary>
    public sealed class FreeFvdForWebDownloaderConfigToggle
    {
    }
}
