namespace Monetization.Wizards
{
    /// <summary>
    /// Purchase sources for Remove Branding pack purchase form (the source may be changed)
    /// To add new sources simply add new enum values
    /// and pass it to PurchaseForm's constructor ("purchaseFormSource" param)
    /// </summary>
    public enum RemoveBrandingPackPurchaseFormSource
    {
        /// <summary>
        /// Implicit values 0 to 5, with FromMenu as the default.
        /// RemoveBrandingPackSellingWizardCompleted passes one of these back.
        /// </summary>
        FromMenu,

        FromOutputProperties,

        FromPopupNotification,

        FromAfterConversionPopup,

        FromPlayerAfterConversion,

        FromConversion
    }
}
