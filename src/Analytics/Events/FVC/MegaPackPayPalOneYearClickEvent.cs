/*
 * Wizard-session event: a single Guid, set at construction and readable through IWizardSessionId.
 */
using System;

namespace Analytics.Events.FVC
{
    public class MegaPackPayPalOneYearClickEvent : IEvent, IWizardSessionId
    {
        public MegaPackPayPalOneYearClickEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
