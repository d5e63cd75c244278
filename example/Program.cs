/*
 * Runs an interactive console session over the wizards. Main first registers the split tests,
 * initialises them and hands the service to SplitTests. It then builds a Composition from
 * prices.json and the manager, and subscribes to the manager's completion events. It reads lines
 * until "quit" or the end of input, passing each line to Run, which tries it first as an
 * ISellingWizardsManager method found by reflection, then as a built-in command, then as a command
 * of the current screen. At the end it triggers analytics shutdown and prints the collected Google
 * Analytics hits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Wizards;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;

namespace Example
{
    /// <summary>
    /// Does the host application's part: creates the library's classes with the stand-ins, then
    /// reads commands from standard input (type help).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed by the help command.
        /// </summary>
        private const string Help = @"commands:
  Start... [source]     start a wizard through the manager, e.g. StartGoldPackSellingWizard FromMenu
  StartFvcSuperSalePackSellingWizard, StartPremiumPackSellingWizard [WithBarrier],
  StartInfinitePackSellingWizard [WithoutBarrier]   wizards the manager does not hold
  show                  the current screen's texts;  commands: its commands
  <Command>             run a command of the current screen, e.g. PayPalCommand
  set <Property> <value> e.g. set Key ABC-123
  offers                every pack's offers with their PayPal and FastSpring links
  quit                  shut down and print the Google Analytics hits";

        /// <summary>
        /// Names of ISellingWizardsManager properties whose Completed events Run hooks itself after
        /// each start command. Each name must match a property of that interface, and the wizard it
        /// holds must have an event named Completed.
        /// </summary>
        private static readonly string[] WizardsWithoutCompletedEvent =
        {
            "SubtitlesPackSellingWizard", "WebPackSellingWizard", "Mp3PackSellingWizard", "FvdSuperSalePackSellingWizard",
            "FvcSuperSalePackSellingWizard", "SuperSalePackOneClickToCheckoutSellingWizard"
        };

        /// <summary>
        /// Add returns false for a wizard already in the set. Run walks the list after every start
        /// command, so this keeps each wizard from getting a second handler.
        /// </summary>
        private static readonly HashSet<object> Hooked = new HashSet<object>();

        /// <summary>
        /// Static so Completed can close windows; Main sets it before any command can start a
        /// wizard.
        /// </summary>
        private static ConsoleNavigator _navigator;

        public static void Main(string[] args)
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // variants.json and experiments.json are read from the program's base directory before
            // the loop starts, so a missing file ends the program instead of being reported by the
            // loop's catch.
            var splitTesting = new SplitTestingService(
                new SettingsVariantStorage(Path.Combine(baseDirectory, "variants.json")),
                new RemoteExperimentsServer(File.ReadAllText(Path.Combine(baseDirectory, "experiments.json"))),
                new Common.Tools.Random(),
                new Common.Tools.Regedit(@"Software\Example"));
            splitTesting.SplitTestInitialized += test => Console.WriteLine($"split test {test.Identifier}: {test.CurrentGroup.GroupName}");
            splitTesting.AddSplitTest<AdvancedCrossSaleSplitTest>();
            splitTesting.AddSplitTest<AssociationPlayerSplitTest>();
            splitTesting.AddSplitTest<CloseRBOfferWithoutConversionTest>();
            splitTesting.AddSplitTest<DynamicPriceSplitTest>();
            splitTesting.AddSplitTest<MegaPackEverywhereSplitTest>();
            splitTesting.AddSplitTest<RBlimitedOfferSplitTest>();
            splitTesting.AddSplitTest<RemoveAssociationsSplitTest>();
            splitTesting.AddSplitTest<RemoveLogoAndSpeedUpSplitTest>();
            splitTesting.AddSplitTest<SlowDown60SplitTest>();
            splitTesting.AddSplitTest<SubscriptionWithoutPayPalSplitTest>();
            splitTesting.AddSplitTest<SurveyDuringConversionSplitTest>();
            splitTesting.AddSplitTest<TrialAfterExitOfferSplitTest>();
            splitTesting.AddSplitTest<YouTubeParsingLibraryUsageSplitTest>();
            // Every test is added before Initialize. InitWith comes next so the static SplitTests
            // accessor holds the initialised service before Composition builds any factory.
            splitTesting.Initialize();
            SplitTests.InitWith(splitTesting);

            var host = new Composition(File.ReadAllText(Path.Combine(baseDirectory, "prices.json")));
            var manager = host.Manager();
            // The same navigator that Run reads screens from.
            _navigator = host.Navigator;
            manager.GoldPackSellingWizardCompleted += () => Completed("GoldPackSellingWizard");
            manager.RemoveBrandingPackSellingWizardCompleted += source => Completed("RemoveBrandingPackSellingWizard " + source);
            manager.SuperSpeedPackSellingWizardCompleted += () => Completed("SuperSpeedPackSellingWizard");
            manager.MegaPackSellingWizardCompleted += () => Completed("MegaPackSellingWizard");
            manager.MegaPackEverywhereSellingWizardCompleted += () => Completed("MegaPackEverywhereSellingWizard");
            manager.GoldPackThroughExitOfferSellingWizardCompleted += () => Completed("GoldPackThroughExitOfferSellingWizard");
            manager.TrialExitOfferSellingWizardCompleted += () => Completed("TrialExitOfferSellingWizard");
            // A declined trial exit offer reports through its own event, so it is subscribed
            // separately with the outcome "declined".
            manager.TrialExitOfferSellingWizard_OfferDeclined += () => Completed("TrialExitOfferSellingWizard", "declined");

            Console.WriteLine("type help for the commands");
            string line;
            // Input ends at end of stream or at "quit" after trimming; either way execution falls
            // through to the shutdown and the hit printout.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Splits into at most three parts so a value keeps its spaces: "set Key ABC 123"
                // gives "set", "Key" and "ABC 123".
                var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }

                try
                {
                    // Any exception thrown by a command is printed and the loop continues.
                    Run(host, manager, parts);
                }
                catch (Exception e)
                {
                    // Methods called through MethodInfo.Invoke wrap their exceptions in
                    // TargetInvocationException, so the inner exception is shown instead.
                    var error = e is TargetInvocationException ? e.InnerException : e;
                    Console.WriteLine($"error: {error.GetType().Name}: {error.Message}");
                }
            }

            // Shutdown runs before Hits is read, so any hits the senders send during shutdown
            // appear in the printout.
            host.Analytics.HandleApplicationShutdown();
            foreach (var hit in host.Collect.Hits)
            {
                // The label is optional and printed empty when absent; tid, ec and ea are read
                // directly.
                Console.WriteLine($"GA hit: tid={hit["tid"]} ec={hit["ec"]} ea={hit["ea"]} el={(hit.TryGetValue("el", out var label) ? label : "")}");
            }
        }

        private static void Run(Composition host, SellingWizardsManager manager, string[] parts)
        {
            var argument = parts.Length > 1 ? parts[1] : null;
            // Captured before the command runs; the final printout reads Current again to show the
            // screen the command led to.
            var screen = host.Navigator.Current;
            // Looks up the name exactly as typed on the interface. A name found there wins over
            // every built-in command below.
            var start = typeof(ISellingWizardsManager).GetMethod(parts[0]);
            if (start != null)
            {
                var parameters = start.GetParameters();
                // Each parameter is parsed as an enum. If no argument was typed, the enum's first
                // name is used, and with several parameters all of them get the same argument. For
                // example, "StartGoldPackSellingWizard FromMenu" passes Enum.Parse(type,
                // "FromMenu"). An unknown name throws and is reported by Main.
                start.Invoke(manager, parameters.Select(p => Enum.Parse(p.ParameterType, argument ?? Enum.GetNames(p.ParameterType)[0])).ToArray());
                // The manager passes on the completion of the other wizards itself.
                foreach (var name in WizardsWithoutCompletedEvent)
                {
                    // Null for a wizard the manager has not created yet, and for the FVD super
                    // sale slot when it holds null.
                    var wizard = typeof(ISellingWizardsManager).GetProperty(name).GetValue(manager);
                    if (wizard != null && Hooked.Add(wizard))
                    {
                        // The event's delegate type must accept an Action, otherwise
                        // AddEventHandler throws.
                        wizard.GetType().GetEvent("Completed").AddEventHandler(wizard, (Action)(() => Completed(name)));
                    }
                }
                // A declined exit offer ends with OfferDeclined, not Completed.
                var exitOffer = manager.GoldPackThroughExitOfferSellingWizard;
                if (exitOffer != null && Hooked.Add(exitOffer))
                {
                    exitOffer.OfferDeclined += () => Completed("GoldPackThroughExitOfferSellingWizard", "declined");
                }
                // Start commands return here, so the screen is not printed after them.
                return;
            }

            switch (parts[0])
            {
                case "help":
                    Console.WriteLine(Help);
                    return;
                case "StartFvcSuperSalePackSellingWizard":
                    // These wizards come from factories outside the manager, and each command
                    // builds a new factory and a new instance. The handler is attached before
                    // Start so that a completion during Start is still reported.
                    var superSale = host.FvcSuperSale().CreateInstance();
                    superSale.Completed += () => Completed("FvcSuperSalePackSellingWizard");
                    superSale.Start();
                    return;
                case "StartPremiumPackSellingWizard":
                    var premium = host.Premium().CreateInstance(FvdPremiumPackPurchaseFormSource.FromPopupNotification);
                    premium.Completed += () => Completed("PremiumPackSellingWizard");
                    // The argument is compared case-sensitively; any other value, or none, calls
                    // Start.
                    if (argument == "WithBarrier") premium.StartWithBarrier(); else premium.Start();
                    return;
                case "StartInfinitePackSellingWizard":
                    var infinite = host.Infinite().CreateInstance();
                    infinite.Completed += () => Completed("InfinitePackSellingWizard");
                    if (argument == "WithoutBarrier") infinite.StartWithoutBarrier(); else infinite.Start();
                    return;
                case "offers":
                    PrintOffers(host);
                    return;
            }

            // The commands from here on act on an open screen.
            if (screen == null)
            {
                Console.WriteLine("no window is open; type help");
                return;
            }

            switch (parts[0])
            {
                case "show":
                    Console.Write(ConsoleNavigator.Describe(screen));
                    return;
                case "commands":
                    Console.WriteLine(string.Join(", ", ConsoleNavigator.CommandNames(screen)));
                    return;
                case "set":
                    // Needs all three parts; the value is the third part, which may contain
                    // spaces.
                    Console.WriteLine(parts.Length == 3 && ConsoleNavigator.SetProperty(screen, parts[1], parts[2]) ? "ok" : "no such property");
                    // break rather than return, so the resulting screen is printed below.
                    break;
                default:
                    var command = ConsoleNavigator.FindCommand(screen, parts[0]);
                    if (command == null)
                    {
                        Console.WriteLine("no such command; type commands");
                        return;
                    }
                    // Commands are checked and run with a null parameter.
                    if (!command.CanExecute(null))
                    {
                        Console.WriteLine("disabled");
                        return;
                    }
                    command.Execute(null);
                    break;
            }

            // Nothing is printed when the command closed the last window.
            if (host.Navigator.Current != null)
            {
                Console.WriteLine("screen: " + host.Navigator.Current.GetType().Name);
                Console.Write(ConsoleNavigator.Describe(host.Navigator.Current));
            }
        }

        private static void PrintOffers(Composition host)
        {
            var offers = host.Offers;
            // The method groups are bound to the one offers factory read above. Each pack name is
            // also the key passed to host.Prices.
            var packs = new (string Name, Func<ISubscriptionPricesProvider, IEnumerable<IOffer>> Offers)[]
            {
                ("Web", offers.GetWebPackOffers), ("Gold", offers.GetGoldPackOffers), ("Mp3", offers.GetMp3PackOffers),
                ("Subtitles", offers.GetSubtitlesPackOffers), ("SuperSpeed", offers.GetSuperSpeedPackOffers),
                ("RemoveBranding", offers.GetRemoveBrandingPackOffers), ("Mega", offers.GetMegaPackOffers),
                ("MegaEverywhere", offers.GetMegaPackEverywhereOffers)
            };
            foreach (var pack in packs)
            {
                var prices = host.Prices(pack.Name);
                Console.WriteLine($"{pack.Name} pack:");
                foreach (var offer in pack.Offers(prices))
                {
                    Console.WriteLine($"  {offer.Type} {offer.Product} {offer.Currency.ToCurrencySign()}{offer.Price} (was {offer.PreviousPrice})");
                    // Each offer gets a new payment id, and that one PaymentInfo is passed to both
                    // PayPal and FastSpring.
                    var paymentInfo = new PaymentInfo(Guid.NewGuid(), offer);
                    // The PayPal system is built with this pack's prices, while FastSpring uses
                    // the default FVC link generator.
                    host.PayPal(prices).Pay(paymentInfo);
                    host.FastSpring().Pay(paymentInfo);
                }
            }
        }

        /// <summary>
        /// The host closes the windows a finished or declined wizard leaves open.
        /// </summary>
        private static void Completed(string wizard, string outcome = "completed")
        {
            Console.WriteLine(outcome + ": " + wizard);
            // Iterates over a snapshot, because closing windows can change OpenViewModels while
            // the loop is running.
            foreach (var window in _navigator.OpenViewModels.ToList())
            {
                _navigator.CloseByInstance(window);
            }
        }
    }
}
