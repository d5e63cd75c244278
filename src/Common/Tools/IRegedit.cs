namespace Common.Tools
{
    /// <summary>
    /// The application's key in the registry, read and written through sessions.
    /// </summary>
    public interface IRegedit
    {
        IRegeditSession OpenReadonlySession();
        IRegeditSession OpenSession();
    }
}
