/*
 * Immutable wizard-session event; the Guid given to the constructor is its only value, and
 * IWizardSessionId exposes it.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromCustomWatermarkEvent : IEvent, IWizardSessionId
    {
        public GoldPackShowWizardFromCustomWatermarkEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
