/*
 * Lists the eleven states of the FVD super sale. Its only checkout states are OpenPayPalUrl and
 * OpenFastSpringUrl, with no Stripe cart or payment processing state.
 */
namespace Monetization.Packs.SuperSale
{
    public enum FvdSuperSalePackSellingState
    {
        Initial,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        OpenReferalUrl,
        EnterKey,
        EnterKeyTyping,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed,
    }
}
