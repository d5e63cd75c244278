using System;
using System.IO;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;

namespace Example
{
    /// <summary>
    /// Does the host application's part: creates the library's classes with the stand-ins and
    /// reports what they do.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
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
            splitTesting.Initialize();
            SplitTests.InitWith(splitTesting);
        }
    }
}
