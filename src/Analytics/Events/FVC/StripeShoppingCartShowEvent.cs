/*
 * Records one product string, fixed once the object is built.
 */
namespace Analytics.Events.FVC
{
    public class StripeShoppingCartShowEvent : IEvent
    {
        public StripeShoppingCartShowEvent(string product)
        {
            Product = product;
        }

        public string Product { get; }
    }
}
