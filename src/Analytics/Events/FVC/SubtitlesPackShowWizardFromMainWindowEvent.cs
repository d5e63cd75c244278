/*
 * Immutable event carrying the wizard session Guid supplied by the caller, exposed through
 * IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromMainWindowEvent : IEvent, IWizardSessionId
    {
        public SubtitlesPackShowWizardFromMainWindowEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
