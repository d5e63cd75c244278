/*
 * Carries one wizard session Guid, assigned in the constructor and exposed through
 * IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromDvdEvent : IEvent, IWizardSessionId
    {
        public GoldPackShowWizardFromDvdEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
