namespace Common.App
{
    /// <summary>
    /// The host application. Only its name is referred to in the library.
    /// </summary>
    public static class Application
    {
    }
}
