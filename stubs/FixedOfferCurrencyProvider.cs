// Stand-in for the host's currency setting (IOfferCurrencyProvider): answers the currency it was
// created with.
using Monetization.Payments;

namespace Stubs
{
    public class FixedOfferCurrencyProvider : IOfferCurrencyProvider
    {
        private readonly Currency _currency;

        public FixedOfferCurrencyProvider(Currency currency)
        {
            _currency = currency;
        }

        public Currency GetCurrency()
        {
            return _currency;
        }
    }
}
