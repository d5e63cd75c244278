using System;

namespace Analytics
{
    /// <summary>
    /// An event sent once per type and wizard session.
    /// </summary>
    public interface IWizardSessionId
    {
        Guid WizardSessionId { get; }
    }
}
