namespace Monetization.Packs
{
    /// <summary>
    /// States of InfinitePackStateMachine: the exit-offer states plus Barrier. Initial is zero, so
    /// a default-initialised value reads Initial.
    /// </summary>
    public enum InfinitePackSellingState
    {
        Initial,
        Barrier,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKey,
        EnterKeyTyping,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed
    }
}
