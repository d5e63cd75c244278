/*
 * Contract for turning a payment's details into a link string.
 */
namespace Monetization.Payments
{
    public interface ILinkGenerator
    {
        string GenerateLinkFor(IPaymentInfo paymentInfo);
    }
}
