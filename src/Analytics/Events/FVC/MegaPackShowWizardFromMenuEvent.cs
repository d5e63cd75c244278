/*
 * Immutable event with one Guid property, the wizard session, which IWizardSessionId requires.
 */
using System;

namespace Analytics.Events.FVC
{
    public class MegaPackShowWizardFromMenuEvent : IEvent, IWizardSessionId
    {
        public MegaPackShowWizardFromMenuEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
