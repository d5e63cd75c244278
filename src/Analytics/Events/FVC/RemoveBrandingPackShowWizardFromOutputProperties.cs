/*
 * Immutable event that carries only the wizard session Guid passed to its constructor, readable
 * through IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class RemoveBrandingPackShowWizardFromOutputProperties : IEvent, IWizardSessionId
    {
        public RemoveBrandingPackShowWizardFromOutputProperties(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
