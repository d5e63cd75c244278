namespace Common.Tools.AutonomousRemoteSettings
{
    /// <summary>
    /// Settings text kept on a remote server, available even when the server cannot be reached.
    /// </summary>
    public interface IAutonomousRemoteSettings
    {
        string Settings { get; }
    }
}
