/*
 * Read-only exit offer texts: purchase and offer headers, a subheader split into three parts, a
 * feature list, a footer header, and the PayPal and card button labels.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.KingLevel
{
    public interface IExitOfferTextProvider
    {
        string PurchaseHeader { get; }

        string OfferHeader { get; }

        string OfferSubheaderPart1 { get; }

        string OfferSubheaderPart2 { get; }

        string OfferSubheaderPart3 { get; }

        List<string> OfferFeatures { get; }

        string OfferFooterHeader { get; }

        string PayPalButtonText { get; }

        string PayWithCardButtonText { get; }
    }
}
