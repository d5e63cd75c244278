/*
 * String-only set of link parameters. Price arrives preformatted, either as a decimal amount like
 * "10" or as whole cents like "1999", depending on which payment built it.
 */
namespace Monetization.Payments
{
    public class PaymentQueryParametersModel
    {
        public string ProductName { get; set; }

        public string Price { get; set; }

        public string Referrer { get; set; }

        public string Country { get; set; }
    }
}
