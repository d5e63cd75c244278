/*
 * Immutable event carrying only the wizard session Guid, which it exposes through
 * IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeSubtitlesPackShowFormEvent : IEvent, IWizardSessionId
    {
        public GiraffeSubtitlesPackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
