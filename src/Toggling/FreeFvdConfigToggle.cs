namespace Toggling
{
    /// <summary>
    /// On in the free build of the downloader: its launch and download statistics go to their own categories.
    /// </summary>
    public sealed class FreeFvdConfigToggle
    {
    }
}
