/*
 * Immutable event storing the product string passed at construction.
 */
namespace Analytics.Events.FVC
{
    public class StripeShoppingCartClickEvent : IEvent
    {
        public StripeShoppingCartClickEvent(string product)
        {
            Product = product;
        }

        public string Product { get; }
    }
}
