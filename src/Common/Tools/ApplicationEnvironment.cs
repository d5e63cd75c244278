namespace Common.Tools
{
    /// <summary>
    /// Production (also called Release) uses the live servers; Staging uses the staging servers.
    /// </summary>
    public enum ApplicationEnvironment
    {
        Production,
        Release = Production,
        Staging
    }
}
