namespace Analytics
{
    /// <summary>
    /// Reports events to one analytics backend.
    /// </summary>
    public interface IAnalyticsSender
    {
        /// <returns>true when the sender handles this kind of event.</returns>
        bool Send(IEvent e);
    }
}
