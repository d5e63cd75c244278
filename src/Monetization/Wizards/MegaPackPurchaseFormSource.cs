namespace Monetization.Wizards
{
    /// <summary>
    /// Purchase sources for Mega pack purchase form (the source may be changed)
    /// To add new sources simply add new enum values
    /// and pass it to PurchaseForm's constructor ("purchaseFormSource" param)
    /// </summary>
    public enum MegaPackPurchaseFormSource
    {
        /// <summary>
        /// Implicit values 0 to 3, with FromMenu as the default. Append new sources to keep
        /// existing numbers.
        /// </summary>
        FromMenu,

        FromAds,

        FromMainWindowButton,

        FromWizard
    }
}
