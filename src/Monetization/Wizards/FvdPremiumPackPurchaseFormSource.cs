namespace Monetization.Wizards
{
    /// <summary>
    /// Purchase sources for Premium pack purchase form (the source may be changed)
    /// To add new sources simply add new enum values
    /// and pass it to PurchaseForm's constructor ("purchaseFormSource" param)
    /// </summary>
    public enum FvdPremiumPackPurchaseFormSource
    {
        /// <summary>
        /// FromPopupNotification is 0, so an unset value reads as FromPopupNotification, not as
        /// Unknown.
        /// </summary>
        FromPopupNotification,

        Unknown,
    }
}
