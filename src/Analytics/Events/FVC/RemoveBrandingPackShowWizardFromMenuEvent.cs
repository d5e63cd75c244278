/*
 * Stores the wizard session Guid given at construction and exposes it through the IWizardSessionId
 * interface.
 */
using System;

namespace Analytics.Events.FVC
{
    public class RemoveBrandingPackShowWizardFromMenuEvent : IEvent, IWizardSessionId
    {
        public RemoveBrandingPackShowWizardFromMenuEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
