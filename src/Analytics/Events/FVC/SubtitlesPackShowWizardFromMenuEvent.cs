/*
 * The wizard session Guid is its only property, assigned once and exposed through
 * IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromMenuEvent : IEvent, IWizardSessionId
    {
        public SubtitlesPackShowWizardFromMenuEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
