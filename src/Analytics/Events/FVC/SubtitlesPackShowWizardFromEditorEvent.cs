/*
 * Stores only a wizard session Guid, fixed at construction and exposed through IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromEditorEvent : IEvent, IWizardSessionId
    {
        public SubtitlesPackShowWizardFromEditorEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
