/*
 * Immutable event with a single wizard session Guid, set once and available through the
 * IWizardSessionId interface.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeWebPackShowFormEvent : IEvent, IWizardSessionId
    {
        public GiraffeWebPackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
