namespace Analytics
{
    /// <summary>
    /// Where every part of the library hands its events.
    /// </summary>
    public interface IAnalytics
    {
        void HandleEvent(IEvent e);
    }
}
