/*
 * Stores the wizard session Guid and the offer type given at construction, both read-only, and
 * exposes the Guid through IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeWebPackPayPalClickEvent : IEvent, IWizardSessionId
    {
        public GiraffeWebPackPayPalClickEvent(Guid wizardSessionId, string offerType)
        {
            WizardSessionId = wizardSessionId;
            OfferType = offerType;
        }

        public Guid WizardSessionId { get; }

        public string OfferType { get; }
    }
}
