/*
 * Holds the wizard session Guid given at construction, readable through the IWizardSessionId
 * interface.
 */
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromAdsEvent : IEvent, IWizardSessionId
    {
        public SubtitlesPackShowWizardFromAdsEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
