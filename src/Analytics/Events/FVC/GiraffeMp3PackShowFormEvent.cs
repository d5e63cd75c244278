/*
 * Stores one wizard session Guid, read-only after construction and exposed through
 * IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeMp3PackShowFormEvent : IEvent, IWizardSessionId
    {
        public GiraffeMp3PackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
