namespace Common.App
{
    /// <summary>
    /// Told by the host when the application shuts down.
    /// </summary>
    public interface IApplicationShutdownHandler
    {
        void HandleApplicationShutdown();
    }
}
