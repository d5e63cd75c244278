/*
 * Immutable event with one wizard session Guid, set in its constructor and exposed through
 * IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardEvent : IEvent, IWizardSessionId
    {
        public SubtitlesPackShowWizardEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
