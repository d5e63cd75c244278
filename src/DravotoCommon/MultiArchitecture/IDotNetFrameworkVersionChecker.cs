namespace DravotoCommon.MultiArchitecture
{
    /// <summary>
    /// Tells which .NET Framework is installed on this computer.
    /// </summary>
    public interface IDotNetFrameworkVersionChecker
    {
        bool IsVersion45OrHigherInstalled { get; }
    }
}
