/*
 * Read-only event whose single value, the wizard session Guid, satisfies IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromConversionEvent : IEvent, IWizardSessionId
    {
        public SubtitlesPackShowWizardFromConversionEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
