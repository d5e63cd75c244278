/*
 * Pairs a wizard session Guid with an offer type string, both fixed at construction; unlike the
 * data-free Giraffe pack click events, it implements IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeWebPackFastspringClickEvent : IEvent, IWizardSessionId
    {
        public GiraffeWebPackFastspringClickEvent(Guid wizardSessionId, string offerType)
        {
            WizardSessionId = wizardSessionId;
            OfferType = offerType;
        }

        public Guid WizardSessionId { get; }

        public string OfferType { get; }
    }
}
