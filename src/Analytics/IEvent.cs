namespace Analytics
{
    /// <summary>
    /// Something that happened and is reported to the analytics senders.
    /// </summary>
    public interface IEvent
    {
    }
}
