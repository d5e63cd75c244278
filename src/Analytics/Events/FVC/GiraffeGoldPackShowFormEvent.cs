/*
 * Immutable event holding just a wizard session Guid, set at construction and exposed through the
 * IWizardSessionId interface.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeGoldPackShowFormEvent : IEvent, IWizardSessionId
    {
        public GiraffeGoldPackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
