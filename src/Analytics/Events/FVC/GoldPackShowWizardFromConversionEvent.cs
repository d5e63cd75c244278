/*
 * Read-only event carrying the wizard session Guid passed to it, exposed through the
 * IWizardSessionId interface.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromConversionEvent : IEvent, IWizardSessionId
    {
        public GoldPackShowWizardFromConversionEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
