/*
 * Holds only a wizard session Guid, fixed at construction and exposed through IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromAdsEvent : IEvent, IWizardSessionId
    {
        public GoldPackShowWizardFromAdsEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
