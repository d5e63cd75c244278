namespace Analytics
{
    /// <summary>
    /// Creates the exit offer (king level) events of one application.
    /// </summary>
    public interface IExitOfferEventsFactory
    {
        IEvent CreateKingLevelOpenedEvent();

        IEvent CreateKingLevelClosedEvent();

        IEvent CreateKingLevelPayPalUnlimitedClickEvent();

        IEvent CreateKingLevelFastSpringUnlimitedClickEvent();
    }
}
