namespace Monetization.Wizards
{
    /// <summary>
    /// Purchase sources for Gold pack purchase form (the source may be changed)
    /// To add new sources simply add new enum values
    /// and pass it to PurchaseForm's constructor ("purchaseFormSource" param)
    /// </summary>
    public enum GoldPackPurchaseFormSource
    {
        /// <summary>
        /// Implicit values 0 to 5 in this order. Add new sources at the end to keep existing
        /// numbers.
        /// </summary>
        FromMenu,

        FromAds,

        FromDvd,

        FromConversion,

        FromCustomWatermark,

        FromHalfVideoAttentionPopup
    }
}
