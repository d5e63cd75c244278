namespace Common.Tools.License
{
    /// <summary>
    /// Reports an activated key to the key-activation statistics.
    /// </summary>
    public interface IKeyActivationStatisticsSender
    {
        void SendKeyActivation(string key);
    }
}
