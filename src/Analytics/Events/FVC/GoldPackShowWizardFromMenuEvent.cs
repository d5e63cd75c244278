/*
 * Immutable event whose single property is the wizard session Guid that IWizardSessionId requires.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromMenuEvent : IEvent, IWizardSessionId
    {
        public GoldPackShowWizardFromMenuEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
