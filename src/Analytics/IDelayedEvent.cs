namespace Analytics
{
    /// <summary>
    /// An event held until the application shuts down; it is sent only if it still needs to be.
    /// </summary>
    public interface IDelayedEvent : IEvent
    {
        bool NeedToSend { get; }
    }
}
