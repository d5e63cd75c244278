/*
 * Serves localized strings as read-only static properties, each of which passes its own fixed key
 * and the shared Culture value to one ResourceManager. The manager is built on the first read of
 * any property and then kept in a static field for the rest of the process. No string is cached
 * here, so every read repeats the lookup, and a change to Culture shows up on the next read of any
 * property. A key that is absent from every resource set the manager searches comes back as null
 * rather than as an exception.
 */
using System.Globalization;
using System.Resources;

namespace Monetization.Resources
{
    /// <summary>
    /// Strongly typed access to the strings of Monetization.resx, looked up in the current UI
    /// culture unless Culture is set.
    /// </summary>
    internal static class Monetization
    {
        /// <summary>
        /// Holds the one manager that every property shares. It stays null until the
        /// ResourceManager getter first runs and is never reset, so the base name and assembly
        /// chosen there hold for the whole process.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The base name must equal the manifest name of the embedded neutral resources. If the
        /// resx file is moved or renamed, or the project's default namespace changes, that manifest
        /// name no longer matches and reads throw MissingManifestResourceException instead of
        /// returning text. typeof(Monetization).Assembly makes the manager search this assembly and
        /// its satellite assemblies for culture-specific sets. The getter is internal, so other
        /// code in the assembly can fetch keys that have no property here through the same
        /// instance.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Monetization.Resources.Monetization", typeof(Monetization).Assembly));

        /// <summary>
        /// Null means the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property follows this shape: the string literal is the key, and the value is
        /// looked up on each read rather than stored. The literal is separate from the property
        /// name, so renaming the property keeps the old key working, while renaming the resx entry
        /// without editing this literal makes the property return null.
        /// </summary>
        internal static string AlreadyActivatedKeyMessage => ResourceManager.GetString("AlreadyActivatedKeyMessage", Culture);

        internal static string AlreadyInstalledOnCurrentPcKeyMessage => ResourceManager.GetString("AlreadyInstalledOnCurrentPcKeyMessage", Culture);

        /// <summary>
        /// Example: with Culture left null and a UI culture of fr-CA, the manager tries the fr-CA
        /// set, then fr, then the neutral set, and returns the first value it finds for this key. A
        /// translation missing only from fr-CA therefore yields the fr text.
        /// </summary>
        internal static string CarambaForGoldPack => ResourceManager.GetString("CarambaForGoldPack", Culture);

        internal static string CarambaForMegaPackEverywhere => ResourceManager.GetString("CarambaForMegaPackEverywhere", Culture);

        internal static string CarambaForMp3Pack => ResourceManager.GetString("CarambaForMp3Pack", Culture);

        internal static string CarambaForRemoveBrandingPack => ResourceManager.GetString("CarambaForRemoveBrandingPack", Culture);

        internal static string CarambaForSubtitlesPack => ResourceManager.GetString("CarambaForSubtitlesPack", Culture);

        internal static string CarambaForSuperSpeedPack => ResourceManager.GetString("CarambaForSuperSpeedPack", Culture);

        internal static string CarambaForWebPack => ResourceManager.GetString("CarambaForWebPack", Culture);

        /// <summary>
        /// FirstRow and SecondRow are two independent entries read in two lookups. Nothing here
        /// joins them, so the separator and layout between the rows belong to the caller.
        /// </summary>
        internal static string ChooseSubscriptionPlanTextFirstRow => ResourceManager.GetString("ChooseSubscriptionPlanTextFirstRow", Culture);

        internal static string ChooseSubscriptionPlanTextSecondRow => ResourceManager.GetString("ChooseSubscriptionPlanTextSecondRow", Culture);

        internal static string CommonActivationWindowTitle => ResourceManager.GetString("CommonActivationWindowTitle", Culture);

        internal static string DiscountForThisPack => ResourceManager.GetString("DiscountForThisPack", Culture);

        internal static string EmptyKeyMessage => ResourceManager.GetString("EmptyKeyMessage", Culture);

        internal static string EnterKeyOrEmailMessage => ResourceManager.GetString("EnterKeyOrEmailMessage", Culture);

        internal static string ExitOfferFooterHeader => ResourceManager.GetString("ExitOfferFooterHeader", Culture);

        internal static string ExitOfferHeader => ResourceManager.GetString("ExitOfferHeader", Culture);

        /// <summary>
        /// Features 1 to 5 are separate keys, and no list property exists. A sixth entry added to
        /// the resx has no effect until a matching property is added here and read by a caller.
        /// </summary>
        internal static string ExitOfferSubheaderFeature1 => ResourceManager.GetString("ExitOfferSubheaderFeature1", Culture);

        internal static string ExitOfferSubheaderFeature2 => ResourceManager.GetString("ExitOfferSubheaderFeature2", Culture);

        internal static string ExitOfferSubheaderFeature3 => ResourceManager.GetString("ExitOfferSubheaderFeature3", Culture);

        internal static string ExitOfferSubheaderFeature4 => ResourceManager.GetString("ExitOfferSubheaderFeature4", Culture);

        internal static string ExitOfferSubheaderFeature5 => ResourceManager.GetString("ExitOfferSubheaderFeature5", Culture);

        /// <summary>
        /// Parts 1 to 3 are fetched one at a time. If Culture changes between the reads that build
        /// one message, the parts can come from different cultures, so set Culture before reading
        /// the first part.
        /// </summary>
        internal static string ExitOfferSubheaderPart1 => ResourceManager.GetString("ExitOfferSubheaderPart1", Culture);

        internal static string ExitOfferSubheaderPart2 => ResourceManager.GetString("ExitOfferSubheaderPart2", Culture);

        internal static string ExitOfferSubheaderPart3 => ResourceManager.GetString("ExitOfferSubheaderPart3", Culture);

        /// <summary>
        /// The _1, _2_bold and _3 entries are three lookups that return three plain strings. This
        /// class applies no formatting or ordering to any of them; callers decide how the pieces
        /// are combined.
        /// </summary>
        internal static string FACInfinitePackAudioDurationConstraintBodyButton => ResourceManager.GetString("FACInfinitePackAudioDurationConstraintBodyButton", Culture);

        internal static string FACInfinitePackAudioDurationConstraintBodyText_1 => ResourceManager.GetString("FACInfinitePackAudioDurationConstraintBodyText_1", Culture);

        internal static string FACInfinitePackAudioDurationConstraintBodyText_2_bold => ResourceManager.GetString("FACInfinitePackAudioDurationConstraintBodyText_2_bold", Culture);

        internal static string FACInfinitePackAudioDurationConstraintBodyText_3 => ResourceManager.GetString("FACInfinitePackAudioDurationConstraintBodyText_3", Culture);

        internal static string FACInfinitePackAudioDurationConstraintHeader => ResourceManager.GetString("FACInfinitePackAudioDurationConstraintHeader", Culture);

        /// <summary>
        /// Text and Title for the same window are distinct keys looked up separately. A translation
        /// that supplies only one of them leaves the other falling back to a parent culture or the
        /// neutral set.
        /// </summary>
        internal static string FACInfinitePackInstalledWindowText => ResourceManager.GetString("FACInfinitePackInstalledWindowText", Culture);

        internal static string FACInfinitePackInstalledWindowTitle => ResourceManager.GetString("FACInfinitePackInstalledWindowTitle", Culture);

        internal static string FACInfinitePackPurchaseBodyTop => ResourceManager.GetString("FACInfinitePackPurchaseBodyTop", Culture);

        internal static string FACInfinitePackPurchaseHeader => ResourceManager.GetString("FACInfinitePackPurchaseHeader", Culture);

        /// <summary>
        /// GetString returns a value only when the entry is a string. A non-string entry stored
        /// under this key, such as an image, makes the call throw InvalidOperationException instead
        /// of returning null.
        /// </summary>
        internal static string FsAdvancedSubscriptionChoosePlanTextFirstRow => ResourceManager.GetString("FsAdvancedSubscriptionChoosePlanTextFirstRow", Culture);

        internal static string FVCGoldPackFeature1 => ResourceManager.GetString("FVCGoldPackFeature1", Culture);

        internal static string FVCGoldPackFeature2 => ResourceManager.GetString("FVCGoldPackFeature2", Culture);

        internal static string FVCGoldPackFeature3 => ResourceManager.GetString("FVCGoldPackFeature3", Culture);

        internal static string FVCGoldPackFeature4 => ResourceManager.GetString("FVCGoldPackFeature4", Culture);

        internal static string FVCGoldPackInstalled => ResourceManager.GetString("FVCGoldPackInstalled", Culture);

        internal static string FVCGoldPackSuperFeaturesTitle => ResourceManager.GetString("FVCGoldPackSuperFeaturesTitle", Culture);

        internal static string FVCGoldPackWasInstalledSuccessfully => ResourceManager.GetString("FVCGoldPackWasInstalledSuccessfully", Culture);

        internal static string FVCInstallDravotoVideoConverterGoldPack => ResourceManager.GetString("FVCInstallDravotoVideoConverterGoldPack", Culture);

        internal static string FVCInstallDravotoVideoConverterMp3Pack => ResourceManager.GetString("FVCInstallDravotoVideoConverterMp3Pack", Culture);

        internal static string FVCInstallDravotoVideoConverterRemoveBrandingPack => ResourceManager.GetString("FVCInstallDravotoVideoConverterRemoveBrandingPack", Culture);

        internal static string FVCInstallDravotoVideoConverterSubtitlesPack => ResourceManager.GetString("FVCInstallDravotoVideoConverterSubtitlesPack", Culture);

        internal static string FVCInstallDravotoVideoConverterSuperSalePack => ResourceManager.GetString("FVCInstallDravotoVideoConverterSuperSalePack", Culture);

        internal static string FVCInstallDravotoVideoConverterSuperSpeedPack => ResourceManager.GetString("FVCInstallDravotoVideoConverterSuperSpeedPack", Culture);

        internal static string FVCInstallDravotoVideoConverterWebPack => ResourceManager.GetString("FVCInstallDravotoVideoConverterWebPack", Culture);

        /// <summary>
        /// Eight numbered entries run from NewDesign1 to NewDesign8. A caller that shows all of
        /// them must read each of the eight properties, because nothing here enumerates keys by
        /// prefix.
        /// </summary>
        internal static string FVCMegaPackFeatureNewDesign1 => ResourceManager.GetString("FVCMegaPackFeatureNewDesign1", Culture);

        internal static string FVCMegaPackFeatureNewDesign2 => ResourceManager.GetString("FVCMegaPackFeatureNewDesign2", Culture);

        internal static string FVCMegaPackFeatureNewDesign3 => ResourceManager.GetString("FVCMegaPackFeatureNewDesign3", Culture);

        internal static string FVCMegaPackFeatureNewDesign4 => ResourceManager.GetString("FVCMegaPackFeatureNewDesign4", Culture);

        internal static string FVCMegaPackFeatureNewDesign5 => ResourceManager.GetString("FVCMegaPackFeatureNewDesign5", Culture);

        internal static string FVCMegaPackFeatureNewDesign6 => ResourceManager.GetString("FVCMegaPackFeatureNewDesign6", Culture);

        internal static string FVCMegaPackFeatureNewDesign7 => ResourceManager.GetString("FVCMegaPackFeatureNewDesign7", Culture);

        internal static string FVCMegaPackFeatureNewDesign8 => ResourceManager.GetString("FVCMegaPackFeatureNewDesign8", Culture);

        /// <summary>
        /// Culture is static and shared, so the culture applied here is the same one applied to
        /// every other property and on every thread. Setting it for one window changes the text
        /// that all later reads return.
        /// </summary>
        internal static string FVCMegaPackInstalledWindowText => ResourceManager.GetString("FVCMegaPackInstalledWindowText", Culture);

        internal static string FVCMegaPackInstalledWindowTitle => ResourceManager.GetString("FVCMegaPackInstalledWindowTitle", Culture);

        internal static string FVCMegaPackNewDesignExtraFeaturesTitle => ResourceManager.GetString("FVCMegaPackNewDesignExtraFeaturesTitle", Culture);

        internal static string FVCMegaPackNewDesignPurchaseBodyTop => ResourceManager.GetString("FVCMegaPackNewDesignPurchaseBodyTop", Culture);

        internal static string FVCMegaPackPurchaseHeader => ResourceManager.GetString("FVCMegaPackPurchaseHeader", Culture);

        internal static string FVCMp3Pack => ResourceManager.GetString("FVCMp3Pack", Culture);

        internal static string FVCMp3PackExtraFeaturesTitle => ResourceManager.GetString("FVCMp3PackExtraFeaturesTitle", Culture);

        internal static string FVCRemoveBrandingPack => ResourceManager.GetString("FVCRemoveBrandingPack", Culture);

        internal static string FVCRemoveBrandingPackExtraFeaturesTitle => ResourceManager.GetString("FVCRemoveBrandingPackExtraFeaturesTitle", Culture);

        internal static string FVCRemoveBrandingPackFeature1 => ResourceManager.GetString("FVCRemoveBrandingPackFeature1", Culture);

        internal static string FVCRemoveBrandingPackFeature2 => ResourceManager.GetString("FVCRemoveBrandingPackFeature2", Culture);

        internal static string FVCRemoveBrandingPackFeature3 => ResourceManager.GetString("FVCRemoveBrandingPackFeature3", Culture);

        internal static string FVCRemoveBrandingPackFeature4 => ResourceManager.GetString("FVCRemoveBrandingPackFeature4", Culture);

        /// <summary>
        /// Installed and WasInstalledSuccessfully are different keys with separate values. Editing
        /// one entry in the resx leaves the other unchanged.
        /// </summary>
        internal static string FVCRemoveBrandingPackInstalled => ResourceManager.GetString("FVCRemoveBrandingPackInstalled", Culture);

        internal static string FVCRemoveBrandingPackWasInstalledSuccessfully => ResourceManager.GetString("FVCRemoveBrandingPackWasInstalledSuccessfully", Culture);

        internal static string FVCSubtitlesPack => ResourceManager.GetString("FVCSubtitlesPack", Culture);

        internal static string FVCSubtitlesPackFeature1 => ResourceManager.GetString("FVCSubtitlesPackFeature1", Culture);

        internal static string FVCSubtitlesPackFeature2 => ResourceManager.GetString("FVCSubtitlesPackFeature2", Culture);

        internal static string FVCSubtitlesPackFeature3 => ResourceManager.GetString("FVCSubtitlesPackFeature3", Culture);

        internal static string FVCSubtitlesPackFeature4 => ResourceManager.GetString("FVCSubtitlesPackFeature4", Culture);

        internal static string FVCSubtitlesPackInstalled => ResourceManager.GetString("FVCSubtitlesPackInstalled", Culture);

        internal static string FVCSubtitlesPackSuperFeaturesTitle => ResourceManager.GetString("FVCSubtitlesPackSuperFeaturesTitle", Culture);

        internal static string FVCSubtitlesPackWasInstalledSuccessfully => ResourceManager.GetString("FVCSubtitlesPackWasInstalledSuccessfully", Culture);

        internal static string FVCSuperSpeedPack => ResourceManager.GetString("FVCSuperSpeedPack", Culture);

        internal static string FVCSuperSpeedPackInstalled => ResourceManager.GetString("FVCSuperSpeedPackInstalled", Culture);

        internal static string FVCSuperSpeedPackWasInstalledSuccessfully => ResourceManager.GetString("FVCSuperSpeedPackWasInstalledSuccessfully", Culture);

        internal static string FVCUnlimitedConversionForInternetVideos => ResourceManager.GetString("FVCUnlimitedConversionForInternetVideos", Culture);

        internal static string FVCUpgradeToKingLevel => ResourceManager.GetString("FVCUpgradeToKingLevel", Culture);

        internal static string FVCWebPackInstalled => ResourceManager.GetString("FVCWebPackInstalled", Culture);

        internal static string FVCWebPackWasInstalledSuccessfully => ResourceManager.GetString("FVCWebPackWasInstalledSuccessfully", Culture);

        /// <summary>
        /// Setting Culture to CultureInfo.InvariantCulture skips the satellite assemblies and reads
        /// the neutral set directly, which returns the resx's own text for every property.
        /// </summary>
        internal static string FVDConvertToMp3AndAvi => ResourceManager.GetString("FVDConvertToMp3AndAvi", Culture);

        internal static string FVDInstallDravotoVideoDownloaderPremiumPack => ResourceManager.GetString("FVDInstallDravotoVideoDownloaderPremiumPack", Culture);

        internal static string FVDInstallDravotoVideoDownloaderPremiumPackFull => ResourceManager.GetString("FVDInstallDravotoVideoDownloaderPremiumPackFull", Culture);

        /// <summary>
        /// Lookups are case-sensitive because this code never sets IgnoreCase on the manager. The
        /// literal's casing must therefore match the resx name letter for letter; for example, Fvd
        /// and FVD prefixes name different keys.
        /// </summary>
        internal static string FvdKingPackFeature1 => ResourceManager.GetString("FvdKingPackFeature1", Culture);

        internal static string FvdKingPackFeature2 => ResourceManager.GetString("FvdKingPackFeature2", Culture);

        internal static string FvdKingPackFeature3 => ResourceManager.GetString("FvdKingPackFeature3", Culture);

        internal static string FvdKingPackFeature4 => ResourceManager.GetString("FvdKingPackFeature4", Culture);

        internal static string FvdKingPackSubheaderPart1 => ResourceManager.GetString("FvdKingPackSubheaderPart1", Culture);

        internal static string FvdKingPackSubheaderPart2 => ResourceManager.GetString("FvdKingPackSubheaderPart2", Culture);

        internal static string FvdKingPackSubheaderPart3 => ResourceManager.GetString("FvdKingPackSubheaderPart3", Culture);

        internal static string FVDPremiumPackFeature1 => ResourceManager.GetString("FVDPremiumPackFeature1", Culture);

        internal static string FVDPremiumPackFeature2 => ResourceManager.GetString("FVDPremiumPackFeature2", Culture);

        internal static string FVDPremiumPackFeature3 => ResourceManager.GetString("FVDPremiumPackFeature3", Culture);

        internal static string FVDPremiumPackFeature4 => ResourceManager.GetString("FVDPremiumPackFeature4", Culture);

        internal static string FVDPremiumPackInstalled => ResourceManager.GetString("FVDPremiumPackInstalled", Culture);

        internal static string FVDPremiumPackSuperFeaturesTitleShort => ResourceManager.GetString("FVDPremiumPackSuperFeaturesTitleShort", Culture);

        /// <summary>
        /// Each read repeats the culture fallback search. After the first lookup in a given
        /// culture, the manager serves that search from the resource sets it has already loaded and
        /// cached.
        /// </summary>
        internal static string FVDPremiumPackVideoDurationConstraintBodyButton => ResourceManager.GetString("FVDPremiumPackVideoDurationConstraintBodyButton", Culture);

        internal static string FVDPremiumPackVideoDurationConstraintBodyText_1 => ResourceManager.GetString("FVDPremiumPackVideoDurationConstraintBodyText_1", Culture);

        internal static string FVDPremiumPackVideoDurationConstraintBodyText_2_bold => ResourceManager.GetString("FVDPremiumPackVideoDurationConstraintBodyText_2_bold", Culture);

        internal static string FVDPremiumPackVideoDurationConstraintBodyText_3 => ResourceManager.GetString("FVDPremiumPackVideoDurationConstraintBodyText_3", Culture);

        internal static string FVDPremiumPackVideoDurationConstraintHeader => ResourceManager.GetString("FVDPremiumPackVideoDurationConstraintHeader", Culture);

        internal static string FVDPremiumPackWasInstalledSuccessfully => ResourceManager.GetString("FVDPremiumPackWasInstalledSuccessfully", Culture);

        internal static string FVDRemoveBranding => ResourceManager.GetString("FVDRemoveBranding", Culture);

        /// <summary>
        /// Body, Button and Header are three separate entries. A caller that needs all three makes
        /// three lookups, each against the current Culture at the moment of that read.
        /// </summary>
        internal static string FVDUnlimitedDownloadsGiftBodyText => ResourceManager.GetString("FVDUnlimitedDownloadsGiftBodyText", Culture);

        internal static string FVDUnlimitedDownloadsGiftButtonText => ResourceManager.GetString("FVDUnlimitedDownloadsGiftButtonText", Culture);

        internal static string FVDUnlimitedDownloadsGiftHeaderText => ResourceManager.GetString("FVDUnlimitedDownloadsGiftHeaderText", Culture);

        internal static string FVDUpgradeToKingLevel => ResourceManager.GetString("FVDUpgradeToKingLevel", Culture);

        internal static string IllegalKeyMessage => ResourceManager.GetString("IllegalKeyMessage", Culture);

        /// <summary>
        /// If a culture's satellite assembly is missing, the manager falls back to parent cultures
        /// without error. A read throws only when the neutral set itself cannot be found.
        /// </summary>
        internal static string KeyHasExpiredText => ResourceManager.GetString("KeyHasExpiredText", Culture);

        internal static string KingPackHeader => ResourceManager.GetString("KingPackHeader", Culture);

        /// <summary>
        /// A null return from any property means the key is missing. A resx entry with an empty
        /// value returns the empty string instead, so callers can tell the two cases apart.
        /// </summary>
        internal static string MegaPackStripeShoppingCartFeatures => ResourceManager.GetString("MegaPackStripeShoppingCartFeatures", Culture);

        internal static string MegaPackStripeShoppingCartMonthTitle => ResourceManager.GetString("MegaPackStripeShoppingCartMonthTitle", Culture);

        internal static string MegaPackStripeShoppingCartSixMonthsTitle => ResourceManager.GetString("MegaPackStripeShoppingCartSixMonthsTitle", Culture);

        internal static string MegaPackStripeShoppingCartUnlimitedTitle => ResourceManager.GetString("MegaPackStripeShoppingCartUnlimitedTitle", Culture);

        internal static string MsgSuperSalePackActivatedText => ResourceManager.GetString("MsgSuperSalePackActivatedText", Culture);

        internal static string MsgSuperSalePackActivatedTitle => ResourceManager.GetString("MsgSuperSalePackActivatedTitle", Culture);

        /// <summary>
        /// Short entries like this one get no special handling. They go through the same lookup and
        /// fallback as every other key, and the result can be null if the key is absent.
        /// </summary>
        internal static string OnlyToday => ResourceManager.GetString("OnlyToday", Culture);

        internal static string PackInstalledWindowText => ResourceManager.GetString("PackInstalledWindowText", Culture);

        internal static string PackInstalledWindowTitle => ResourceManager.GetString("PackInstalledWindowTitle", Culture);

        internal static string PayPalButtonText => ResourceManager.GetString("PayPalButtonText", Culture);

        internal static string PayWithCardButtonText => ResourceManager.GetString("PayWithCardButtonText", Culture);

        internal static string RbLimitedTimerDescription => ResourceManager.GetString("RbLimitedTimerDescription", Culture);

        internal static string RbLimitedTitle => ResourceManager.GetString("RbLimitedTitle", Culture);

        internal static string RemoveBrandingStripeShoppingCartExitOfferTitle => ResourceManager.GetString("RemoveBrandingStripeShoppingCartExitOfferTitle", Culture);

        internal static string RemoveBrandingStripeShoppingCartFeatures => ResourceManager.GetString("RemoveBrandingStripeShoppingCartFeatures", Culture);

        internal static string RemoveBrandingStripeShoppingCartMonthTitle => ResourceManager.GetString("RemoveBrandingStripeShoppingCartMonthTitle", Culture);

        internal static string RemoveBrandingStripeShoppingCartUnlimitedTitle => ResourceManager.GetString("RemoveBrandingStripeShoppingCartUnlimitedTitle", Culture);

        internal static string RemoveBrandingStripeShoppingCartWeekTitle => ResourceManager.GetString("RemoveBrandingStripeShoppingCartWeekTitle", Culture);

        /// <summary>
        /// Every getter is expression-bodied and has no side effect apart from the first-read
        /// creation of the manager. Properties can therefore be read in any order and any number of
        /// times.
        /// </summary>
        internal static string StripeCheckoutFailMessageBox => ResourceManager.GetString("StripeCheckoutFailMessageBox", Culture);

        internal static string StripeCheckoutGoldPackExitOfferFeatures => ResourceManager.GetString("StripeCheckoutGoldPackExitOfferFeatures", Culture);

        internal static string StripeCheckoutGoldPackExitOfferTitle => ResourceManager.GetString("StripeCheckoutGoldPackExitOfferTitle", Culture);

        internal static string StripeCheckoutGoldPackFeatures => ResourceManager.GetString("StripeCheckoutGoldPackFeatures", Culture);

        internal static string StripeCheckoutGoldPackOneMonthTitle => ResourceManager.GetString("StripeCheckoutGoldPackOneMonthTitle", Culture);

        internal static string StripeCheckoutGoldPackOneWeekTitle => ResourceManager.GetString("StripeCheckoutGoldPackOneWeekTitle", Culture);

        internal static string StripeCheckoutGoldPackSaleTitle => ResourceManager.GetString("StripeCheckoutGoldPackSaleTitle", Culture);

        internal static string StripeCheckoutGoldPackUnlimitedTitle => ResourceManager.GetString("StripeCheckoutGoldPackUnlimitedTitle", Culture);

        internal static string StripeCheckoutLoadingMessageBox => ResourceManager.GetString("StripeCheckoutLoadingMessageBox", Culture);

        internal static string StripeCheckoutMp3PackFeatures => ResourceManager.GetString("StripeCheckoutMp3PackFeatures", Culture);

        internal static string StripeCheckoutMp3PackOneMonthTitle => ResourceManager.GetString("StripeCheckoutMp3PackOneMonthTitle", Culture);

        internal static string StripeCheckoutMp3PackOneWeekTitle => ResourceManager.GetString("StripeCheckoutMp3PackOneWeekTitle", Culture);

        internal static string StripeCheckoutMp3PackSaleTitle => ResourceManager.GetString("StripeCheckoutMp3PackSaleTitle", Culture);

        internal static string StripeCheckoutMp3PackUnlimitedTitle => ResourceManager.GetString("StripeCheckoutMp3PackUnlimitedTitle", Culture);

        /// <summary>
        /// Renew labels for one week, one month and six months are separate keys. A subscription
        /// length with no matching property here has no label in this class.
        /// </summary>
        internal static string StripeCheckoutOneMonthSubscriptionRenewLabel => ResourceManager.GetString("StripeCheckoutOneMonthSubscriptionRenewLabel", Culture);

        internal static string StripeCheckoutOneWeekSubscriptionRenewLabel => ResourceManager.GetString("StripeCheckoutOneWeekSubscriptionRenewLabel", Culture);

        internal static string StripeCheckoutSixMonthSubscriptionRenewLabel => ResourceManager.GetString("StripeCheckoutSixMonthSubscriptionRenewLabel", Culture);

        internal static string StripeCheckoutSubscriptionTermsLabel => ResourceManager.GetString("StripeCheckoutSubscriptionTermsLabel", Culture);

        internal static string StripeCheckoutSubtitlesPackFeatures => ResourceManager.GetString("StripeCheckoutSubtitlesPackFeatures", Culture);

        internal static string StripeCheckoutSubtitlesPackOneMonthTitle => ResourceManager.GetString("StripeCheckoutSubtitlesPackOneMonthTitle", Culture);

        internal static string StripeCheckoutSubtitlesPackOneWeekTitle => ResourceManager.GetString("StripeCheckoutSubtitlesPackOneWeekTitle", Culture);

        internal static string StripeCheckoutSubtitlesPackSaleTitle => ResourceManager.GetString("StripeCheckoutSubtitlesPackSaleTitle", Culture);

        internal static string StripeCheckoutSubtitlesPackUnlimitedTitle => ResourceManager.GetString("StripeCheckoutSubtitlesPackUnlimitedTitle", Culture);

        internal static string StripeCheckoutSuccessMessageBox => ResourceManager.GetString("StripeCheckoutSuccessMessageBox", Culture);

        internal static string StripeCheckoutSuperSalePackFeatures => ResourceManager.GetString("StripeCheckoutSuperSalePackFeatures", Culture);

        internal static string StripeCheckoutSuperSalePackUnlimitedTitle => ResourceManager.GetString("StripeCheckoutSuperSalePackUnlimitedTitle", Culture);

        internal static string StripeCheckoutSuperSpeedFeatures => ResourceManager.GetString("StripeCheckoutSuperSpeedFeatures", Culture);

        internal static string StripeCheckoutSuperSpeedOneMonthTitle => ResourceManager.GetString("StripeCheckoutSuperSpeedOneMonthTitle", Culture);

        internal static string StripeCheckoutSuperSpeedOneWeekTitle => ResourceManager.GetString("StripeCheckoutSuperSpeedOneWeekTitle", Culture);

        /// <summary>
        /// Sale, OneWeek, OneMonth and Unlimited titles for the same group are independent lookups.
        /// Adding or removing one in the resx does not affect the others.
        /// </summary>
        internal static string StripeCheckoutSuperSpeedSaleTitle => ResourceManager.GetString("StripeCheckoutSuperSpeedSaleTitle", Culture);

        internal static string StripeCheckoutSuperSpeedUnlimitedTitle => ResourceManager.GetString("StripeCheckoutSuperSpeedUnlimitedTitle", Culture);

        internal static string StripeCheckoutTermsLabel => ResourceManager.GetString("StripeCheckoutTermsLabel", Culture);

        internal static string StripeCheckoutWebPackFeatures => ResourceManager.GetString("StripeCheckoutWebPackFeatures", Culture);

        internal static string StripeCheckoutWebPackOneMonthTitle => ResourceManager.GetString("StripeCheckoutWebPackOneMonthTitle", Culture);

        internal static string StripeCheckoutWebPackOneWeekTitle => ResourceManager.GetString("StripeCheckoutWebPackOneWeekTitle", Culture);

        internal static string StripeCheckoutWebPackSaleTitle => ResourceManager.GetString("StripeCheckoutWebPackSaleTitle", Culture);

        internal static string StripeCheckoutWebPackUnlimitedTitle => ResourceManager.GetString("StripeCheckoutWebPackUnlimitedTitle", Culture);

        /// <summary>
        /// Returned text goes through no string.Format here. If an entry holds format placeholders,
        /// the caller fills them, and every translation must keep placeholder indices within the
        /// caller's argument count, or the caller's Format call throws FormatException.
        /// </summary>
        internal static string ThisOfferWillExpire => ResourceManager.GetString("ThisOfferWillExpire", Culture);

        internal static string TrialExitOfferButton => ResourceManager.GetString("TrialExitOfferButton", Culture);

        internal static string TrialExitOfferDescription => ResourceManager.GetString("TrialExitOfferDescription", Culture);

        internal static string TrialExitOfferHeader => ResourceManager.GetString("TrialExitOfferHeader", Culture);

        /// <summary>
        /// New entries follow this same pattern: a new resx key needs a matching getter with the
        /// same literal. Keys without a getter can be read only by calling
        /// ResourceManager.GetString directly with that key.
        /// </summary>
        internal static string UnsuccessfulCaseHandlingInstructionsMessage => ResourceManager.GetString("UnsuccessfulCaseHandlingInstructionsMessage", Culture);
    }
}
