/*
 * Plain settable data: the first period's price, length and time unit, and the price after that
 * first payment.
 */
namespace Monetization.Payments
{
    public class PayPalAdvancedSubscriptionModel
    {
        public double FirstPaymentPrice { get; set; }
        public int FirstPeriodLength { get; set; }
        public string FirstPeriodTimeUnit { get; set; }
        public double AfterPaymentPrice { get; set; }
    }
}
