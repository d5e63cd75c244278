/*
 * Whether one or two payment buttons are used; OneButton is zero.
 */
namespace Monetization.Model
{
    public enum PaymentButtonCountsVariants
    {
        OneButton,
        TwoButtons
    }
}
