/*
 * Immutable event for a PayPal click in a wizard session, carrying the session id and the offer
 * type given.
 */
using System;

namespace Analytics.Events.FVC
{
    public class WebPackPayPalClickEvent : IEvent, IWizardSessionId
    {
        public WebPackPayPalClickEvent(Guid wizardSessionId, string offerType)
        {
            WizardSessionId = wizardSessionId;
            OfferType = offerType;
        }

        public Guid WizardSessionId { get; }

        public string OfferType { get; }
    }
}
