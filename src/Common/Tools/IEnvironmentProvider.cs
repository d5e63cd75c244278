namespace Common.Tools
{
    /// <summary>
    /// Tells which environment the application runs in, which decides the servers it talks to.
    /// </summary>
    public interface IEnvironmentProvider
    {
        ApplicationEnvironment GetEnvironment();
    }
}
