/*
 * Exposes the wizard's exit-offer UI service through its read-only spy view.
 */
using Monetization.Services.KingLevel;

namespace Monetization.Wizards.ExitOffer
{
    public interface IPackThroughExitOfferSellingWizardSpy
    {
        IExitOfferSaleUiServiceSpy PackSaleUiService { get; }
    }
}
