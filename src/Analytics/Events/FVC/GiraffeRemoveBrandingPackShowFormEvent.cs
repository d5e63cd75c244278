/*
 * Read-only event whose only value is the wizard session Guid supplied to its constructor, exposed
 * through IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeRemoveBrandingPackShowFormEvent : IEvent, IWizardSessionId
    {
        public GiraffeRemoveBrandingPackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
