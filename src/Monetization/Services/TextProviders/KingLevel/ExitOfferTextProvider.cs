/*
 * Builds the exit offer texts once, in the constructor. It matches the thread's UI culture to the
 * application's dispatcher thread, picks a purchase header by split-test group and inserts the
 * currency sign into one subheader.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Monetization.Payments;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.TextProviders.KingLevel
{
    using Monetization.Resources;

    public class ExitOfferTextProvider : IExitOfferTextProvider
    {
        public ExitOfferTextProvider(Currency currency)
        {
            // With no WPF Application the thread keeps its own UI culture. Otherwise the
            // dispatcher thread's culture is copied and stays set on this thread afterwards.
            if (Application.Current != null)
            {
                Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
            }

            // The group is read only if the test was added. Not added and not Enabled both fall
            // back to the gold pack header.
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>() &&
                SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>() == MegaPackEverywhereSplitTest.Groups.Enabled)
            {
                PurchaseHeader = Monetization.FVCMegaPackPurchaseHeader;
            }
            else
            {
                PurchaseHeader = Monetization.FVCInstallDravotoVideoConverterGoldPack;
            }

            OfferHeader = Monetization.ExitOfferHeader;
            OfferSubheaderPart1 = Monetization.ExitOfferSubheaderPart1;
            // The string from ToCurrencySign fills the resource's format placeholder;
            // string.Format throws on a malformed one.
            OfferSubheaderPart2 = string.Format(Monetization.ExitOfferSubheaderPart2, currency.ToCurrencySign());
            OfferSubheaderPart3 = Monetization.ExitOfferSubheaderPart3;
            OfferFeatures = new List<string>
            {
                Monetization.ExitOfferSubheaderFeature1,
                Monetization.ExitOfferSubheaderFeature2,
                Monetization.ExitOfferSubheaderFeature3,
                Monetization.ExitOfferSubheaderFeature4,
                Monetization.ExitOfferSubheaderFeature5
            };
            OfferFooterHeader = Monetization.ExitOfferFooterHeader;
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }

        public string PurchaseHeader { get; private set; }
        public string OfferHeader { get; private set; }
        public string OfferSubheaderPart1 { get; private set; }
        public string OfferSubheaderPart2 { get; private set; }
        public string OfferSubheaderPart3 { get; private set; }
        /// <summary>
        /// Returns the same mutable list each time, so callers can change its items.
        /// </summary>
        public List<string> OfferFeatures { get; private set; }
        public string OfferFooterHeader { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }
    }
}
