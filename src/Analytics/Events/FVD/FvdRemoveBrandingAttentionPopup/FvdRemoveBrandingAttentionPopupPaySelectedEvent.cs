/*
 * Immutable event for the pay choice in the remove-branding popup. It keeps the payment
 * information and payment system strings as given, without checks.
 */
namespace Analytics.Events.FVD.FvdRemoveBrandingAttentionPopup
{
    public class FvdRemoveBrandingAttentionPopupPaySelectedEvent : IEvent
    {
        public FvdRemoveBrandingAttentionPopupPaySelectedEvent(string paymentInformation, string paymentSystem)
        {
            PaymentInformation = paymentInformation;
            PaymentSystem = paymentSystem;
        }

        public string PaymentInformation { get; }

        public string PaymentSystem { get; }
    }
}
