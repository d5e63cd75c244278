/*
 * Cart stages; Enter is 0, so a state left at its default value reads as Enter.
 */
namespace Monetization.ViewModels
{
    public enum StripeShoppingCartState
    {
        Enter,
        Loading,
        Success,
        Fail
    }
}
