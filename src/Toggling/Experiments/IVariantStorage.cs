namespace Toggling.Experiments
{
    /// <summary>
    /// Persistent per-user store of the split-test groups, kept by the host application.
    /// </summary>
    public interface IVariantStorage
    {
        bool ValueExists(string key);
        string Load(string key);
        void Save(string key, string value);
    }
}
