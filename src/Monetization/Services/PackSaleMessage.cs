/*
 * Names six pack sale messages: offer close, the PayPal, FastSpring and already-have-key clicks,
 * and the already-have-key get-pack and OK actions.
 */
namespace Monetization.Services
{
    public enum PackSaleMessage
    {
        OfferClosed,
        OfferPayPalClicked,
        OfferFastSpringClicked,
        OfferAlreadyHaveKeyClicked,
        AlreadyHaveKeyGetPack,
        AlreadyHaveKeyOk
    }
}
