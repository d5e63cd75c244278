namespace Common.App
{
    /// <summary>
    /// The desktop applications that use the library.
    /// </summary>
    public enum App
    {
        Fvc,
        Fac,
        Fvd
    }
}
