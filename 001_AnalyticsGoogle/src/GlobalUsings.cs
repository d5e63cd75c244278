// GoogleAnalyticsSender names these two event namespaces by their last segment
// (MegaPackEverywhere.ShowOfferEvent, RemoveLogoAndSpeedUpEvents.FirstStartEvent, ...).
global using MegaPackEverywhere = Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
global using RemoveLogoAndSpeedUpEvents = Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents;
