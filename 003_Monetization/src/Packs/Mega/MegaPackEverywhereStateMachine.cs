using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.AnalyticsSenders.Events;
using Common.DravotoDialogs;
using Stateless;

namespace Monetization.Packs.Mega
{
    /// <summary>
    /// These triggers cover payment through opened URLs: PayPal and FastSpring buttons plus
    /// UrlOpened. There are no cart or card-payment triggers.
    /// </summary>
    public enum MegaPackEverywhereStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
        OfferShow,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyTyping,
        EnterKeyGetKey,
        EnterKeyAccept,
        EnterKeyInstalledShow,
        SuccessDialogOkClicked,
        SuccessDialogShow,
        CompletedEventFired
    };

    /// <summary>
    /// Each FromDiscount member repeats the stem of a plain member, which keeps states reached
    /// through the discount offer apart from the plain path.
    /// </summary>
    public enum MegaPackEverywhereSellingState
    {
        Initial,
        Offer,
        EnterKey,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKeyTyping,
        DiscountOffer,
        OpenPayPalUrlFromDiscount,
        OpenFastSpringUrlFromDiscount,
        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,
        SuccessDialog,
        EnterKeyAccept,
        EnterKeyInstalled,
        Completed
    };
}
