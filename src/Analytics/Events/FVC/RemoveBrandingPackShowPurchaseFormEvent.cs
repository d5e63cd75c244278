/*
 * Immutable event whose only data is the wizard session Guid, exposed through IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class RemoveBrandingPackShowPurchaseFormEvent : IEvent, IWizardSessionId
    {
        public RemoveBrandingPackShowPurchaseFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
