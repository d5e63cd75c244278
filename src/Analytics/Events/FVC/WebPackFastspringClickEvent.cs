/*
 * Immutable event pairing a wizard session Guid with an offer type string, the same shape as
 * GiraffeWebPackFastspringClickEvent.
 */
using System;

namespace Analytics.Events.FVC
{
    public class WebPackFastspringClickEvent : IEvent, IWizardSessionId
    {
        public WebPackFastspringClickEvent(Guid wizardSessionId, string offerType)
        {
            WizardSessionId = wizardSessionId;
            OfferType = offerType;
        }

        public Guid WizardSessionId { get; }

        public string OfferType { get; }
    }
}
