namespace Monetization.Wizards
{
    /// <summary>
    /// Purchase sources for Popular formats purchase form (the source may be changed)
    /// To add new sources simply add new enum values
    /// and pass it to PurchaseForm's constructor ("purchaseFormSource" param)
    /// </summary>
    public enum PopularFormatsPurchaseFormSource
    {
        /// <summary>
        /// FromAvi is 0 and is the default. Append new sources to keep existing numbers.
        /// </summary>
        FromAvi,

        FromMp4,

        FromDvd
    }
}
