/*
 * Immutable event storing the wizard session Guid, set once at construction and readable through
 * IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardEvent : IEvent, IWizardSessionId
    {
        public GoldPackShowWizardEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
