/*
 * Checks the selling state machines by feeding them trigger names and comparing the names of the
 * events they raise. Run attaches a recording handler to every public event of a machine. Walk
 * then turns each space-separated name into the machine's trigger enum, adds the payload PayloadOf
 * picks for it and fires it, returning the events raised during that walk in order. Create builds
 * each family's machine on its own SyncExecutor, and the shared Offer, Payment and Key objects let
 * tests check by reference that payloads reach event arguments. A separate test covers the
 * placement machine, which writes into a PaymentParametersBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Common.Experiments.Tools;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Packs.Gold;
using Monetization.Packs.Mega;
using Monetization.Packs.Mp3Pack;
using Monetization.Packs.RemoveBranding;
using Monetization.Packs.Subtitles;
using Monetization.Packs.SuperSale;
using Monetization.Packs.SuperSpeed;
using Monetization.Packs.Web;
using Monetization.Payments;
using Xunit;

namespace Tests
{
    public class StateMachinesTests
    {
        /// <summary>
        /// Passed to every EnterKey trigger except EnterKeyGetKey, and expected back in
        /// KeyChangedEventArgs.
        /// </summary>
        private const string Key = "ABCD-1234";
        /// <summary>
        /// Offer and Payment are single shared instances so tests can use Assert.Same on what
        /// events carry; Payment wraps Offer under a fresh Guid.
        /// </summary>
        private static readonly IOffer Offer = new Offer(19.95, Products.Unknown, PackType.Gold, OfferType.Unlimited);
        private static readonly IPaymentInfo Payment = new PaymentInfo(Guid.NewGuid(), Offer);

        /// <summary>
        /// Drives one machine by trigger names (the payload each trigger takes is added) and
        /// records every event it raises, by name, with its arguments.
        /// </summary>
        private sealed class Run
        {
            private readonly object _machine;
            private readonly Action<string, object[]> _fire;
            /// <summary>
            /// Events and Args grow together, one entry per raised event, so index i of both lists
            /// belongs to the same event.
            /// </summary>
            public readonly List<string> Events = new List<string>();
            public readonly List<object> Args = new List<object>();

            private Run(object machine, Action<string, object[]> fire)
            {
                _machine = machine;
                _fire = fire;
                // Type.GetEvents returns only public events, so only those are recorded.
                foreach (var e in machine.GetType().GetEvents())
                {
                    // One expression parameter is made per parameter of the handler delegate's
                    // Invoke, so the built lambda fits any handler type, from a bare Action to a
                    // sender-and-args handler.
                    var ps = e.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                    // A two-parameter handler passes its second parameter, boxed to object, as
                    // args, and any other shape records null; for example, an
                    // EventHandler<KeyChangedEventArgs> records its KeyChangedEventArgs, while a
                    // parameterless Completed records null.
                    Expression args = ps.Length == 2 ? (Expression)Expression.Convert(ps[1], typeof(object)) : Expression.Constant(null);
                    // Record is found with GetMethod by name, which searches only public methods,
                    // so Record must stay public.
                    var body = Expression.Call(Expression.Constant(this), typeof(Run).GetMethod(nameof(Record)), Expression.Constant(e.Name), args);
                    // Compiling to the event's own delegate type is what lets AddEventHandler
                    // accept the lambda.
                    e.AddEventHandler(machine, Expression.Lambda(e.EventHandlerType, body, ps).Compile());
                }
            }

            public static Run Of<T>(object machine, Action<T, object[]> fire)
            {
                // Enum.Parse maps the trigger name onto T and throws ArgumentException for a name
                // T does not declare, so a misspelled trigger fails before anything is fired.
                return new Run(machine, (name, p) => fire((T)Enum.Parse(typeof(T), name), p));
            }

            public void Record(string name, object args)
            {
                Events.Add(name);
                Args.Add(args);
            }

            /// <summary>
            /// _machine is held as object, so CurrentState is read by reflection and its value is
            /// returned by name.
            /// </summary>
            public string State => _machine.GetType().GetProperty("CurrentState").GetValue(_machine).ToString();

            public string Walk(string triggers)
            {
                // Cleared so each Walk returns only the events raised by its own triggers.
                Events.Clear();
                Args.Clear();
                // Triggers are fired in order; if one throws, the exception leaves Walk, the
                // earlier triggers stay applied, and Events keeps what they raised.
                foreach (var trigger in triggers.Split(' '))
                {
                    _fire(trigger, PayloadOf(trigger));
                }
                return string.Join(" ", Events);
            }

            /// <summary>
            /// Chooses the payload by name pattern only: offer button clicks get Offer, EnterKey
            /// triggers get Key, the three payment triggers get Payment, and every other trigger is
            /// fired with an empty array.
            /// </summary>
            private static object[] PayloadOf(string trigger)
            {
                if (trigger.StartsWith("Offer") && trigger.EndsWith("ButtonClicked"))
                    return new object[] { Offer };
                // EnterKeyGetKey is the only EnterKey trigger fired without a key.
                if (trigger.StartsWith("EnterKey") && trigger != "EnterKeyGetKey")
                    return new object[] { Key };
                if (trigger == "PayClicked" || trigger == "PaymentProcessSuccessful" || trigger == "PayPalTabOpened")
                    return new object[] { Payment };
                return new object[0];
            }
        }

        /// <summary>
        /// Lists every family Create builds; the failure test walks all of them.
        /// </summary>
        private static readonly string[] Families =
            { "Gold", "Subtitles", "RemoveBranding", "SuperSpeed", "Web", "Mp3", "Mega", "MegaEverywhere", "FvcSuperSale", "ExitOffer", "StripeExitOffer" };

        private static Run Create(string family)
        {
            // Each machine gets its own executor.
            var x = new SyncExecutor();
            switch (family)
            {
                case "Gold": { var m = new GoldPackStateMachine(x); return Run.Of<GoldPackStateMachineTrigger>(m, m.Fire); }
                case "Subtitles": { var m = new SubtitlesPackStateMachine(x); return Run.Of<SubtitlesPackStateMachineTrigger>(m, m.Fire); }
                case "RemoveBranding": { var m = new RemoveBrandingPackStateMachine(x); return Run.Of<RemoveBrandingPackStateMachineTrigger>(m, m.Fire); }
                case "SuperSpeed": { var m = new SuperSpeedPackStateMachine(x); return Run.Of<SuperSpeedPackStateMachineTrigger>(m, m.Fire); }
                case "Web": { var m = new WebPackStateMachine(x); return Run.Of<WebPackStateMachineTrigger>(m, m.Fire); }
                case "Mp3": { var m = new Mp3PackStateMachine(x); return Run.Of<Mp3PackStateMachineTrigger>(m, m.Fire); }
                case "Mega": { var m = new MegaPackStateMachine(x); return Run.Of<MegaPackStateMachineTrigger>(m, m.Fire); }
                case "MegaEverywhere": { var m = new MegaPackEverywhereStateMachine(x); return Run.Of<MegaPackEverywhereStateMachineTrigger>(m, m.Fire); }
                case "FvcSuperSale": { var m = new FvcSuperSalePackStateMachine(x); return Run.Of<FvcSuperSalePackStateMachineTrigger>(m, m.Fire); }
                case "ExitOffer": { var m = new ExitOfferSaleStateMachine(x); return Run.Of<ExitOfferStateMachineTrigger>(m, m.Fire); }
                // Any name not matched above, not only StripeExitOffer, builds the Stripe exit
                // offer machine.
                default: { var m = new StripeExitOfferSaleStateMachine(x); return Run.Of<StripeExitOfferStateMachineTrigger>(m, m.Fire); }
            }
        }

        [Fact]
        public void PlacementMachineKeepsLatestClickAsPaymentParameter()
        {
            var parameters = new PaymentParametersBuilder();
            // The placement machine starts at Initial and writes nothing into the builder until a
            // click arrives.
            var placement = new SpeedPackOfferPlacementStateMachine(parameters);
            Assert.Equal(SpeedPackOfferPlacementStateMachine.Placement.Initial, placement.CurrentPlacement);
            Assert.False(parameters.IsExistsAdditionalParameter("fvc_speedpack_oneclick_from"));

            placement.HandleHelpMenuButtonClicked();
            Assert.Equal(SpeedPackOfferPlacementStateMachine.Placement.MenuButtonClicked, placement.CurrentPlacement);
            Assert.Equal("menu", parameters.AdditionalParameters["fvc_speedpack_oneclick_from"]);
            // Each click overwrites the same parameter, so only the latest placement is kept:
            // "menu", then "conversion_window", then "tray_offer".
            placement.HandleButtonOnConversionWindowClicked();
            Assert.Equal("conversion_window", parameters.AdditionalParameters["fvc_speedpack_oneclick_from"]);
            placement.HandleButtonOnTrayOfferClicked();
            Assert.Equal(SpeedPackOfferPlacementStateMachine.Placement.ButtonOnTrayOfferClicked, placement.CurrentPlacement);
            Assert.Equal("tray_offer", parameters.AdditionalParameters["fvc_speedpack_oneclick_from"]);
        }

        /// <summary>
        /// The six pack families raise the same events and differ only in the cart-opened trigger
        /// their PayPal branch expects.
        /// </summary>
        [Theory]
        [InlineData("Gold", "ShoppingCartOpened")]
        [InlineData("Subtitles", "ShoppingCartOpened")]
        [InlineData("RemoveBranding", "PayPalShoppingCartOpened")]
        [InlineData("SuperSpeed", "PayPalShoppingCartOpened")]
        [InlineData("Web", "ShoppingCartOpened")]
        [InlineData("Mp3", "ShoppingCartOpened")]
        public void PackMachineWalksPayPalPurchaseAndDiscountCardBranch(string family, string cartOpened)
        {
            var run = Create(family);
            // Opening the PayPal cart raises CloseStripeShoppingCart before EnterKeyShow, and
            // closing the success dialog completes and returns the machine to Initial.
            Assert.Equal("OfferShow PayPalShoppingCartOpening CloseStripeShoppingCart EnterKeyShow EnterKeyTyping EnterKeyAccept SuccessDialog Completed",
                run.Walk($"OfferShow OfferPayPalButtonClicked {cartOpened} EnterKeyTyping EnterKeyAccept SuccessDialogShow CloseClicked"));
            Assert.Equal("Initial", run.State);

            // Closing the card cart while a discount payment runs leads to the discount key entry,
            // whose Close completes.
            Assert.Equal("OfferShow DiscountOfferShow StripeShoppingCartOpening StripeShoppingCartPayButtonClicked StripeShoppingCartPaymentProcessSuccessful StripeShoppingCartPayButtonClicked EnterKeyShow Completed",
                run.Walk("OfferShow CloseClicked OfferStripeButtonClicked PayClicked PaymentProcessSuccessful PayClicked CloseClicked CloseClicked"));
            Assert.Equal("Initial", run.State);
        }

        [Fact]
        public void MegaMachineWalksPurchaseAndClosesWithoutDiscount()
        {
            var run = Create("Mega");
            Assert.Equal("OfferShow PayPalShoppingCartOpening CloseStripeShoppingCart EnterKeyShow EnterKeyTyping EnterKeyAccept SuccessDialog Completed",
                run.Walk("OfferShow OfferPayPalButtonClicked ShoppingCartOpened EnterKeyTyping EnterKeyAccept SuccessDialogShow CloseClicked"));
            // Paying by card and then closing twice completes; closing the offer completes at
            // once, with no DiscountOfferShow as in the other pack families.
            Assert.Equal("OfferShow StripeShoppingCartOpening StripeShoppingCartPayButtonClicked EnterKeyShow Completed",
                run.Walk("OfferShow OfferStripeButtonClicked PayClicked CloseClicked CloseClicked"));
            Assert.Equal("OfferShow Completed", run.Walk("OfferShow CloseClicked"));
            Assert.Equal("Initial", run.State);
        }

        [Fact]
        public void MegaEverywhereMachineWalksUrlPurchaseAndDiscountBranch()
        {
            var run = Create("MegaEverywhere");
            // The PayPal branch opens a URL rather than a cart, so no CloseStripeShoppingCart
            // event appears.
            Assert.Equal("OfferShow UrlPayPalOpening EnterKeyShow EnterKeyTyping EnterKeyAccept SuccessDialog Completed",
                run.Walk("OfferShow OfferPayPalButtonClicked UrlOpened EnterKeyTyping EnterKeyAccept SuccessDialogShow CloseClicked"));
            // In the discount branch, EnterKeyGetKey goes back to DiscountOfferShow, and a Close
            // there completes.
            Assert.Equal("OfferShow DiscountOfferShow UrlFastspringOpening EnterKeyShow DiscountOfferShow Completed",
                run.Walk("OfferShow CloseClicked OfferFastSpringButtonClicked UrlOpened EnterKeyGetKey CloseClicked"));
            Assert.Equal("Initial", run.State);
        }

        [Fact]
        public void FvcSuperSaleMachineOpensCardCartFromInitialAndWalksPayPalAndReferral()
        {
            var run = Create("FvcSuperSale");
            // This machine takes the card button straight from Initial, with no OfferShow;
            // EnterKeyGetFreeKey raises ReferalUrlOpening, and OpenedReferalUrl returns to
            // EnterKeyTyping.
            Assert.Equal("StripeShoppingCartOpening PayPalTabOpened PayPalShoppingCartOpening CloseStripeShoppingCart EnterKeyShow EnterKeyTyping ReferalUrlOpening EnterKeyTyping EnterKeyAccept SuccessDialog Completed",
                run.Walk("OfferStripeButtonClicked PayPalTabOpened OfferPayPalButtonClicked ShoppingCartOpened EnterKeyTyping EnterKeyGetFreeKey OpenedReferalUrl EnterKeyTyping EnterKeyAccept SuccessDialogShow CloseClicked"));
            Assert.Equal("Initial", run.State);
            // The PayPal button is not permitted from Initial and throws.
            Assert.Throws<InvalidOperationException>(() => run.Walk("OfferPayPalButtonClicked"));
        }

        [Fact]
        public void ExitOfferMachinesWalkPurchaseAndDeclineOnEveryReturnToInitial()
        {
            var run = Create("ExitOffer");
            // Both exit offer machines raise OfferDeclined right after Completed, both after a
            // purchase that went through and after a plain Close of the offer.
            Assert.Equal("OfferShow UrlPayPalOpening EnterKeyShow EnterKeyTyping EnterKeyAccept SuccessDialog Completed OfferDeclined",
                run.Walk("OfferShow OfferPayPalButtonClicked UrlOpened EnterKeyTyping EnterKeyAccept SuccessDialogShow CloseClicked"));
            Assert.Equal("OfferShow OfferDeclined", run.Walk("OfferShow CloseClicked"));

            run = Create("StripeExitOffer");
            // The Stripe variant opens the card cart first, and the PayPal tab then leads to the
            // PayPal URL.
            Assert.Equal("OfferShow StripeShoppingCartOpening PayPalTabOpened UrlPayPalOpening CloseStripeShoppingCart EnterKeyShow EnterKeyTyping EnterKeyAccept SuccessDialog Completed OfferDeclined",
                run.Walk("OfferShow OfferStripeButtonClicked PayPalTabOpened OfferPayPalButtonClicked UrlOpened EnterKeyTyping EnterKeyAccept SuccessDialogShow CloseClicked"));
            Assert.Equal("Initial", run.State);
        }

        [Fact]
        public void UnpermittedTriggerThrowsWithTriggersSinceLastFailureNewestFirst()
        {
            foreach (var family in Families)
            {
                // EnterKeyAccept is not permitted from Initial in any family.
                var ex = Assert.Throws<InvalidOperationException>(() => Create(family).Walk("EnterKeyAccept"));
                // The message ends with "Triggers stack:" followed by one trigger per line, each
                // line ending in a newline.
                Assert.EndsWith("Triggers stack:" + Environment.NewLine + "EnterKeyAccept" + Environment.NewLine, ex.Message);
            }

            var run = Create("Gold");
            // PayClicked is not permitted right after OfferShow.
            Assert.Throws<InvalidOperationException>(() => run.Walk("OfferShow PayClicked"));
            var second = Assert.Throws<InvalidOperationException>(() => run.Walk("OfferAlreadyHaveKeyClicked SuccessDialogShow"));
            // The stack lists only triggers fired since the previous failure, newest first, so
            // OfferShow and PayClicked are gone and the failing trigger is the top line.
            Assert.EndsWith("Triggers stack:" + Environment.NewLine + "SuccessDialogShow" + Environment.NewLine + "OfferAlreadyHaveKeyClicked" + Environment.NewLine, second.Message);
            Assert.NotNull(second.InnerException);
            // OfferAlreadyHaveKeyClicked took the machine to EnterKey, and the failed
            // SuccessDialogShow left it there.
            Assert.Equal("EnterKey", run.State);

            // A payload-taking trigger fired without its payload fails in the entry action.
            var mega = new MegaPackStateMachine(new SyncExecutor());
            mega.Fire(MegaPackStateMachineTrigger.OfferShow);
            Assert.Throws<IndexOutOfRangeException>(() => mega.Fire(MegaPackStateMachineTrigger.OfferStripeButtonClicked));
        }

        [Fact]
        public void PayloadsReachTheEvents()
        {
            var run = Create("Gold");
            // Each payload-taking trigger kind is fired once, apart from the two EnterKey
            // triggers, which both carry Key.
            run.Walk("OfferShow OfferStripeButtonClicked PayClicked PaymentProcessSuccessful PayPalTabOpened CloseClicked EnterKeyTyping EnterKeyGetFreeKey");
            // Single checks that each args type was raised exactly once, and Same checks that the
            // very object passed as payload came through.
            Assert.Same(Offer, run.Args.OfType<OfferAcceptedEventArgs>().Single().Offer);
            Assert.Same(Payment, run.Args.OfType<PayButtonClickedEventArgs>().Single().PaymentInfo);
            Assert.Same(Payment, run.Args.OfType<SuccessfulPaymentEventArgs>().Single().PaymentInfo);
            Assert.Same(Payment, run.Args.OfType<PayPalOpenedEventArgs>().Single().PaymentInfo);
            Assert.Equal(new[] { Key, Key }, run.Args.OfType<KeyChangedEventArgs>().Select(a => a.Key));
            // The event raised by EnterKeyGetFreeKey, ReferalUrlOpening, is the last one.
            Assert.Equal("ReferalUrlOpening", run.Events.Last());

            run = Create("MegaEverywhere");
            // EnterKeyInstalledShow is permitted straight from Initial and raises exactly one
            // event, carrying the key.
            run.Walk("EnterKeyInstalledShow");
            Assert.Equal(Key, ((KeyChangedEventArgs)run.Args.Single()).Key);
        }

        [Fact]
        public void CompletedReturnsToInitialAfterHandlersAndInstalledCloseSkipsIt()
        {
            var gold = new GoldPackStateMachine(new SyncExecutor());
            var statesAtCompleted = new List<GoldPackSellingState>();
            // The handler records the state the machine is in while Completed is being raised.
            gold.Completed += () => statesAtCompleted.Add(gold.CurrentState);
            // As the wizards do: the cart-opened trigger is fired from the opening handler and runs
            // once the current transition is over.
            gold.PayPalShoppingCartOpening += (s, e) => gold.Fire(GoldPackStateMachineTrigger.ShoppingCartOpened);

            gold.Fire(GoldPackStateMachineTrigger.OfferShow);
            gold.Fire(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, Offer);
            // By the time Fire returns, the ShoppingCartOpened queued by the handler has run and
            // moved the machine on to EnterKey.
            Assert.Equal(GoldPackSellingState.EnterKey, gold.CurrentState);
            gold.Fire(GoldPackStateMachineTrigger.CloseClicked);
            gold.Fire(GoldPackStateMachineTrigger.CloseClicked);
            // Completed handlers see the Completed state, and the move to Initial happens only
            // after they return.
            Assert.Equal(GoldPackSellingState.Completed, Assert.Single(statesAtCompleted));
            Assert.Equal(GoldPackSellingState.Initial, gold.CurrentState);

            // Starting from an installed key and closing returns to Initial without raising
            // Completed, so the list still holds one entry.
            gold.Fire(GoldPackStateMachineTrigger.EnterKeyInstalledShow, Key);
            gold.Fire(GoldPackStateMachineTrigger.CloseClicked);
            Assert.Equal(GoldPackSellingState.Initial, gold.CurrentState);
            Assert.Single(statesAtCompleted);
        }
    }
}
