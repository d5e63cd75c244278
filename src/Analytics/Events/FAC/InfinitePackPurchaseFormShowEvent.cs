/*
 * Immutable event carrying a wizard session Guid, set in its constructor and exposed through
 * IWizardSessionId for code written against that interface.
 */
using System;

namespace Analytics.Events.FAC
{
    public class InfinitePackPurchaseFormShowEvent : IEvent, IWizardSessionId
    {
        public InfinitePackPurchaseFormShowEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
