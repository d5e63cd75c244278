/*
 * Labels for the PayPal button and the pay-with-card button.
 */
namespace Monetization.Services.TextProviders
{
    public interface IPaymentsButtonTextProvider
    {
        string PayPalButtonText { get; }

        string PayWithCardButtonText { get; }
    }
}
