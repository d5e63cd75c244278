/*
 * Asynchronous contract that charges a customer for an offer and yields a PaymentResult.
 */
using System.Threading.Tasks;

namespace Monetization.Payments.Stripe
{
    public interface IStripePayments
    {
        Task<PaymentResult> Pay(IOffer offer, Customer customer);
    }
}
