/*
 * Turns the application's analytics events into Google Analytics event hits and posts each one as
 * a form-encoded request. Send matches the event's runtime type, picks a tracking id, category,
 * action and optional label, and routes them through SendGoogleAnalyticsEvent or the
 * once-per-wizard-session SendGoogleAnalyticsEventOnce into SendEvent. SendEvent posts the hit
 * under the main client id and builds a copy under a fixed second tracking id; that copy is queued
 * until SeamlessClientId is set and then drained one request at a time. Posts are not awaited.
 * Each task stays in a locked list until done, so HandleApplicationShutdown can wait for them and
 * then send the events that Send held back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Analytics.Events;
using Analytics.Events.FAC;
using Analytics.Events.FVC;
using Analytics.Events.FVC.SplitTests;
using Analytics.Events.FVD;
using Analytics.Events.FVD.AdvancedCrossSaleSplitTest;
using Analytics.Events.FVD.FvdRemoveBrandingAttentionPopup;
using Analytics.Events.FVD.PremiumPack;
using Analytics.Events.KingLevel;
using Analytics.Events.ProductUpdater;
using Analytics.Google.DSL;
using Common.App;
using Toggling;
using MegaPackEverywhere = Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using RemoveLogoAndSpeedUpEvents = Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents;

namespace Analytics.Google
{
	/// <summary>
	/// The instance that posts hits is also the shutdown handler, because held events and in-flight
	/// requests belong to this instance and are only flushed by its HandleApplicationShutdown.
	/// </summary>
	public class GoogleAnalyticsSender : IAnalyticsSender, IApplicationShutdownHandler
	{
		/// <summary>
		/// Every hit, main or seamless, is posted to this one collection endpoint. Only the form
		/// body differs between hits.
		/// </summary>
		private const string GoogleAnalyticsApiUrl = "https://www.google-analytics.com/collect";

		/// <summary>
		/// These tracking ids choose which property a hit is filed under, and Send picks one per
		/// event type. The seamless copy ignores them and always uses its own fixed id, set in
		/// SendSeamlessEvent.
		/// </summary>
		private const string GoldPackSalesPipelineTrackingId = "UA-00000000-10";
		private const string SubtitlesPackTrackingId = "UA-00000000-50";
		private const string FvcExperimentsTrackingId = "UA-00000000-54";
		private const string FvcPackBannedKeysTrackingId = "UA-00000000-8";
		private const string FvdPremiumPackTrackingId = "UA-00000000-48";
		private const string FvdExperimentsTrackingId = "UA-00000000-53";
		private const string FvdStatTrackingId = "UA-00000000-2";
		private const string ProductUpdaterTrackingId = "UA-00000001-5";
		private const string FacExperimentsTrackingId = "UA-00000000-51";
		private const string TestBucketTrackingId = "UA-00000000-15";

		/// <summary>
		/// Category names are sent verbatim as the hit's category, so changing a value moves future
		/// hits into a different report category. ToMp3 and ToMp3Giraffe differ only in letter case
		/// and are two distinct categories.
		/// </summary>
		private const string Donate = "Donate";
		private const string NPS = "NPS";
		private const string CommonActivationWindow = "Common Activation Window";
		private const string MegaPack = "Mega Pack";
		private const string SpeedPack = "Speed Pack";
		private const string WebPack = "Web Pack";
		private const string SubtitlesPack = "Subtitles Pack";
		private const string LicenseServerStatusInaccessibility = "License Server Status Inaccessibility";
		private const string SalesPipeline = "Sales Pipeline";
		private const string CustomWatermark = "Custom Watermark";
		private const string ReactivateKey = "ReactivationKey";
		private const string ParsingErrors = "ParsingErrors";
		private const string Download = "Download";
		private const string PremiumConversion = "Premium Conversion";
		private const string RemoveBranding = "Remove Branding";
		private const string RemoveBrandingPopup = "Popup Remove Branding";
		private const string ToMp3 = "to MP3";
		private const string SuperSale = "Super Sale";
		private const string ToMp3Giraffe = "To MP3";
		private const string PushOffer = "Push offer";
		private const string DDL = "DDL";
		private const string PacksBans = "FVC PacksBans";
		private const string Launch = "Launch";
		private const string InfinitePack = "Infinite Pack";
		private const string InAppAllPacksEnhanced = "InApp All Packs Enhanced";
		private const string LaunchFreeVersion = "Launch_free";
		private const string DownloadFreeVersion = "Download_free";
		private const string FvdOnlineServiceAndSoft = "FVD online service and soft";
		private const string FvdAdvancedCrossSell = "AdvancedCrossSell";
		private const string FvcPayabilityRate = "Payability Rate";
		private const string ExperimentService = "Experiment Service";
		private const string FvdSubscription = "FVD_subscription";
		private const string FvdRemoveBrandingPopup = "FVD Remove Branding Popup";
		private const string TopRightCornerLogo = "Top Right Corner Logo";
		private const string HideScrollbarOnFirstLaunch = "Hide Scroll Bar On First Launch";
		private const string EmailCollectingSoftWithCloseButton = "EmailCollectingSoftWithCloseButton";
		private const string MegaPackEverywhere = "MegaPackEverywhere";
		private const string Wizard123 = "Wizard123";
		private const string RemoveLogoAndSpeedUp = "RemoveLogoAndSpeedUp";
		private const string MegapackForWeek = "MegapackForWeek";
		private const string OpenFilesInPlayer = "OpenFilesInPlayer";
		private const string ExternalYouTubeParsing = "ExternalYouTubeParsingV2";

		/// <summary>
		/// Supplied by the caller and used for every post. Nothing in this class disposes it.
		/// </summary>
		private readonly HttpClient _httpClient;
		/// <summary>
		/// Holds posts that have started but not completed, guarded by _locker. AddRunningRequest
		/// puts each task in, a continuation takes it out, and HandleApplicationShutdown waits on
		/// snapshots of the list.
		/// </summary>
		private readonly List<Task> _runningRequests = new List<Task>();
		/// <summary>
		/// Client id sent with every main hit. Seamless copies use SeamlessClientId instead.
		/// </summary>
		private readonly string _clientId;
		/// <summary>
		/// Keys already sent by SendGoogleAnalyticsEventOnce. Entries are only ever added, so a key
		/// blocks repeats for the lifetime of this instance.
		/// </summary>
		private readonly HashSet<string> _sentEventKeys = new HashSet<string>();

		/// <summary>
		/// One lock guards both the running-request list and the whole shutdown sequence. Monitor
		/// locks are re-entrant, so AddRunningRequest can take it again on the same thread while
		/// HandleApplicationShutdown holds it.
		/// </summary>
		private readonly object _locker = new object();
		/// <summary>
		/// Events that Send holds back instead of posting. SendDelayedEvents reads them at
		/// shutdown, and nothing here ever removes them.
		/// </summary>
		private readonly IList<IDelayedEvent> _delayedEvents = new List<IDelayedEvent>();
		/// <summary>
		/// Seamless copies built while SeamlessClientId is still null or empty. It is a concurrent
		/// queue because Send can enqueue while the drain chain, running in request continuations,
		/// dequeues.
		/// </summary>
		private readonly ConcurrentQueue<GoogleAnalyticsEventInfo> _seamlessEventsQueue = new ConcurrentQueue<GoogleAnalyticsEventInfo>();

		/// <summary>
		/// Null until a non-empty value is assigned. After that the setter never returns it to null
		/// or empty.
		/// </summary>
		private string _seamlessClientId;

		/// <summary>
		/// Leaves the seamless client id unset, so every seamless copy is queued until
		/// SeamlessClientId is assigned.
		/// </summary>
		public GoogleAnalyticsSender(HttpClient httpClient, string clientId)
		{
			_httpClient = httpClient;
			_clientId = clientId;
		}

		/// <summary>
		/// Chains to the two-argument constructor so that all fields exist before the property
		/// setter runs. The queue is still empty at this point, so the setter's drain sends
		/// nothing. Its effect is that later seamless copies go straight out instead of being
		/// queued.
		/// </summary>
		public GoogleAnalyticsSender(HttpClient httpClient, string clientId, string seamlessClientId) : this(httpClient, clientId)
		{
			SeamlessClientId = seamlessClientId;
		}

		/// <summary>
		/// Assigning a non-empty id both switches seamless copies to direct sending and starts
		/// draining the copies queued so far.
		/// </summary>
		public string SeamlessClientId
		{
			get => _seamlessClientId;
			set
			{
				// Null or empty is ignored, so the previous id, if any, stays in force and no
				// drain starts.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				_seamlessClientId = value;
				// Only the first queued event is sent here. Each later one is dequeued by the
				// continuation of the previous request, so the queue drains one request at a time
				// in queue order. If the id is assigned again during a drain, a second chain
				// starts, and TryDequeue still hands each item to exactly one chain.
				SendSeamlessEventsQueue();
			}
		}

		/// <summary>
		/// Held events are only ever posted from here, so a caller that never invokes this loses
		/// them. Runs on the calling thread and blocks it for the waits. Any exception escaping the
		/// lock block is swallowed so shutdown carries on.
		/// </summary>
		public void HandleApplicationShutdown()
		{
			try
			{
				// While this lock is held, continuations that finish block in RemoveRunningRequest
				// until the block exits, so the list cannot shrink in the middle of the sequence.
				lock (_locker)
				{
					// Wait first for requests already in flight, then send the held events, then
					// wait again so the requests they just started also get a chance to finish.
					// Each wait is capped at 10 seconds, so shutdown can block for up to about 20
					// seconds. ToArray takes a snapshot because continuations remove tasks from
					// the list.
					// A request that faulted must not keep the held events from being sent.
					try
					{
						Task.WaitAll(_runningRequests.ToArray(), TimeSpan.FromSeconds(10));
					}
					catch (AggregateException)
					{
					}
					SendDelayedEvents();
					// A fault raised by this second wait is not caught by the inner handler. It
					// reaches the outer catch, which ends the method quietly.
					Task.WaitAll(_runningRequests.ToArray(), TimeSpan.FromSeconds(10));
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Posts a hit for each held event whose NeedToSend is true at the moment of shutdown, so
		/// the flag may change after the event was held. Only MegaPackAdvertisingShow maps to a hit
		/// here; other held types that need sending produce nothing. Two held instances that both
		/// need sending give two identical hits, each with its own seamless copy.
		/// </summary>
		private void SendDelayedEvents()
		{
			foreach (var delayedEvent in _delayedEvents.Where(e => e.NeedToSend))
			{
				if (delayedEvent is MegaPackAdvertisingShow)
				{
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, MegaPack, "show_banner");
				}
			}
		}

		/// <summary>
		/// Only appends. Duplicates are kept, and nothing is posted until shutdown.
		/// </summary>
		private void RegisterForSend(IDelayedEvent @event)
		{
			_delayedEvents.Add(@event);
		}

		/// <summary>
		/// Returns true whenever the event's type matched a case, even if that case sent nothing,
		/// as with PasteUrlEvent while its toggle is off. Returns false only for unknown types.
		/// Cases are tried top to bottom and the first type match wins, so an event implementing
		/// IDelayedEvent is held even if it would also match a later case.
		/// </summary>
		public bool Send(IEvent @event)
		{
			switch (@event)
			{
				case IDelayedEvent delayedEvent:
					RegisterForSend(delayedEvent);
					break;

				// The rate is turned into text with ToString and sent as the label.
				case FeedbackSentEvent feedbackSentEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, NPS, "send_feedback", feedbackSentEvent.Rate.ToString());
					break;

				case FeedbackBannerClosedEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, NPS, "close_banner");
					break;

				case FeedbackBannerShownEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, NPS, "show_banner");
					break;

				case ShareWithFriendsBannerShownEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, NPS, "show_share_banner");
					break;

				case ShareWithFriendsSocialButtonClickEvent shareWithFriendsSocialButtonClickEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, NPS, "click_share", shareWithFriendsSocialButtonClickEvent.SocialNetwork);
					break;

				case LicenseKeyActivatedInCommonActivationWindowEvent licenseKeyActivatedInCommonActivationWindowEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, CommonActivationWindow, "activation", licenseKeyActivatedInCommonActivationWindowEvent.ApplicationShortName);
					break;

				case CommonActivationWindowClosedEvent commonActivationWindowClosedEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, CommonActivationWindow, "close_window", commonActivationWindowClosedEvent.ApplicationShortName);
					break;

				case ToolbarActivateKeyButtonClickedEvent toolbarActivateKeyButtonClickedEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, CommonActivationWindow, "show_window", toolbarActivateKeyButtonClickedEvent.ApplicationShortName);
					break;

				// Form-show cases use the once-only path, keyed by event type plus wizard session,
				// so reopening the same form in one wizard session gives one hit. The payment
				// clicks that follow are sent every time.
				case GiraffeGoldPackShowFormEvent giraffeGoldPackShowFormEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(giraffeGoldPackShowFormEvent), GoldPackSalesPipelineTrackingId, SalesPipeline, "sale_gold", "show_gold_purchase_form_85%");
					break;

				case GiraffeGoldPackPayPalClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, SalesPipeline, "sale_gold", "paypal_85%");
					break;

				case GiraffeGoldPackFastSpringClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, SalesPipeline, "sale_gold", "card_85%");
					break;

				case GiraffeRemoveBrandingPackShowFormEvent giraffeRemoveBrandingPackShowFormEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(giraffeRemoveBrandingPackShowFormEvent), GoldPackSalesPipelineTrackingId, RemoveBranding, "sale_remove_branding", "show_remove_purchase_form_85%");
					break;

				case GiraffeSubtitlesPackShowFormEvent giraffeSubtitlesPackShowFormEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(giraffeSubtitlesPackShowFormEvent), SubtitlesPackTrackingId, SubtitlesPack, "sale_sub", "show_sub_purchase_form_85%");
					break;

				case GiraffeSubtitlesPackPayPalClickEvent _:
					SendGoogleAnalyticsEvent(SubtitlesPackTrackingId, SubtitlesPack, "sale_sub", "paypal_85%");
					break;

				case GiraffeSubtitlesPackFastSpringClickEvent _:
					SendGoogleAnalyticsEvent(SubtitlesPackTrackingId, SubtitlesPack, "sale_sub", "card_85%");
					break;

				// Unlike the other Giraffe form-show cases, this one is sent on every occurrence,
				// not once per wizard session.
				case GiraffeSpeedPackShowFormEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, SpeedPack, "sale_speed_pack", "show_speed_pack_purchase_form_45%");
					break;

				// The label is the payment-system code carried on the event, not a fixed string as
				// in the form-show case above.
				case GiraffeSpeedPackSaleEvent giraffeSpeedPackSaleEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, SpeedPack, "sale_speed_pack", giraffeSpeedPackSaleEvent.CodePaymentSystem);
					break;

				// The web pack offer and its payment clicks all use once-only keys, so a repeated
				// click within one wizard session is not recorded again.
				case WebPackShowOfferEvent webPackShowOfferEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(webPackShowOfferEvent), GoldPackSalesPipelineTrackingId, WebPack, "show_purchase_form");
					break;

				case GiraffeWebPackShowFormEvent giraffeWebPackShowFormEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(giraffeWebPackShowFormEvent), GoldPackSalesPipelineTrackingId, WebPack, "sale_web_pack", "show_web_pack_purchase_form");
					break;

				case WebPackPayPalClickEvent webPackPayPalClickEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(webPackPayPalClickEvent), GoldPackSalesPipelineTrackingId, WebPack, "pay_selected", "paypal");
					break;

				case WebPackFastspringClickEvent webPackFastspringClickEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(webPackFastspringClickEvent), GoldPackSalesPipelineTrackingId, WebPack, "pay_selected", "card");
					break;

				case SuperSalePackShowOfferEvent superSalePackShowOfferEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(superSalePackShowOfferEvent), GoldPackSalesPipelineTrackingId, SuperSale, "show_purchase_form");
					break;

				case SuperSalePaymentButtonClickEvent superSalePaymentButtonClickEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, SuperSale, "pay_selected", superSalePaymentButtonClickEvent.PaymentSystem);
					break;

				case GiraffeWebPackPayPalClickEvent giraffeWebPackPayPalClickEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(giraffeWebPackPayPalClickEvent), GoldPackSalesPipelineTrackingId, WebPack, "sale_web_pack", "paypal");
					break;

				case GiraffeWebPackFastspringClickEvent giraffeWebPackFastspringClickEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(giraffeWebPackFastspringClickEvent), GoldPackSalesPipelineTrackingId, WebPack, "sale_web_pack", "card");
					break;

				case LicenseServerStatusInaccessibilityEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, LicenseServerStatusInaccessibility, "host_server_changed_v2");
					break;

				// C# rejects a case already covered by an earlier one. If any of these
				// source-specific wizard types derive from GoldPackShowWizardEvent, they must stay
				// above its case.
				case GoldPackShowWizardFromMenuEvent goldPackShowWizardFromMenuEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(goldPackShowWizardFromMenuEvent), GoldPackSalesPipelineTrackingId, SalesPipeline, "show_gold_purchase_form", "2_prices_help");
					break;

				case GoldPackShowWizardFromAdsEvent goldPackShowWizardFromAdsEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(goldPackShowWizardFromAdsEvent), GoldPackSalesPipelineTrackingId, SalesPipeline, "show_gold_purchase_form", "2_prices_main_banner_install");
					break;

				case GoldPackShowWizardFromDvdEvent goldPackShowWizardFromDvdEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(goldPackShowWizardFromDvdEvent), GoldPackSalesPipelineTrackingId, SalesPipeline, "show_gold_purchase_form", "2_prices_DVD");
					break;

				case GoldPackShowWizardFromConversionEvent goldPackShowWizardFromConversionEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(goldPackShowWizardFromConversionEvent), GoldPackSalesPipelineTrackingId, SalesPipeline, "show_gold_purchase_form", "2_prices_conversion");
					break;

				// The plain wizard case sends no label; the source-specific variants above each
				// add one.
				case GoldPackShowWizardEvent goldPackShowWizardEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(goldPackShowWizardEvent), GoldPackSalesPipelineTrackingId, SalesPipeline, "show_gold_purchase_form");
					break;

				case GoldPackShowWizardFromCustomWatermarkEvent goldPackShowWizardFromCustomWatermarkEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(goldPackShowWizardFromCustomWatermarkEvent), GoldPackSalesPipelineTrackingId, CustomWatermark, "show_purchase_form");
					break;

				case CustomWatermarkShowBannerEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, CustomWatermark, "show_banner");
					break;

				// The category comes from the event's IsCustomWatermark flag, so the same click is
				// counted under either Custom Watermark or Sales Pipeline. The action and the
				// payment label stay fixed.
				case GoldPackFastSpringOneYearClickEvent goldPackFastSpringOneYearClickEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, GetCategoryForCustomWatermarkTaggedEvent(goldPackFastSpringOneYearClickEvent), "gold_9_price_selected", "card");
					break;

				case GoldPackFastSpringUnlimitedClickEvent goldPackFastSpringUnlimitedClickEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, GetCategoryForCustomWatermarkTaggedEvent(goldPackFastSpringUnlimitedClickEvent), "gold_19_price_selected", "card");
					break;

				case GoldPackPayPalOneYearClickEvent goldPackPayPalOneYearClickEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, GetCategoryForCustomWatermarkTaggedEvent(goldPackPayPalOneYearClickEvent), "gold_9_price_selected", "paypal");
					break;

				case GoldPackPayPalUnlimitedClickEvent goldPackPayPalUnlimitedClickEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, GetCategoryForCustomWatermarkTaggedEvent(goldPackPayPalUnlimitedClickEvent), "gold_19_price_selected", "paypal");
					break;

				case SubtitlesPackShowWizardFromMenuEvent subtitlesPackShowWizardFromMenuEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(subtitlesPackShowWizardFromMenuEvent), SubtitlesPackTrackingId, SubtitlesPack, "show_purchase_form", "2_prices_help");
					break;

				case SubtitlesPackShowWizardFromAdsEvent subtitlesPackShowWizardFromAdsEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(subtitlesPackShowWizardFromAdsEvent), SubtitlesPackTrackingId, SubtitlesPack, "show_purchase_form", "2_prices_install");
					break;

				case SubtitlesPackShowWizardFromEditorEvent subtitlesPackShowWizardFromEditorEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(subtitlesPackShowWizardFromEditorEvent), SubtitlesPackTrackingId, SubtitlesPack, "show_purchase_form", "2_prices_editor");
					break;

				case SubtitlesPackShowWizardFromConversionEvent subtitlesPackShowWizardFromConversionEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(subtitlesPackShowWizardFromConversionEvent), SubtitlesPackTrackingId, SubtitlesPack, "show_purchase_form", "2_prices_conversion");
					break;

				case SubtitlesPackShowWizardFromMainWindowEvent subtitlesPackShowWizardFromMainWindowEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(subtitlesPackShowWizardFromMainWindowEvent), SubtitlesPackTrackingId, SubtitlesPack, "show_purchase_form", "2_prices_main_window");
					break;

				case SubtitlesPackShowWizardEvent subtitlesPackShowWizardEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(subtitlesPackShowWizardEvent), SubtitlesPackTrackingId, SubtitlesPack, "show_purchase_form");
					break;

				case SubtitlesPackFastSpringOneYearClickEvent _:
					SendGoogleAnalyticsEvent(SubtitlesPackTrackingId, SubtitlesPack, "subtitles_9_price_selected", "card");
					break;

				case SubtitlesPackFastSpringUnlimitedClickEvent _:
					SendGoogleAnalyticsEvent(SubtitlesPackTrackingId, SubtitlesPack, "subtitles_19_price_selected", "card");
					break;

				case SubtitlesPackPayPalOneYearClickEvent _:
					SendGoogleAnalyticsEvent(SubtitlesPackTrackingId, SubtitlesPack, "subtitles_9_price_selected", "paypal");
					break;

				case SubtitlesPackPayPalUnlimitedClickEvent _:
					SendGoogleAnalyticsEvent(SubtitlesPackTrackingId, SubtitlesPack, "subtitles_19_price_selected", "paypal");
					break;

				case ReactivateKeyShowEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ReactivateKey, "show_button");
					break;

				case ReactivateKeySuccessEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ReactivateKey, "show_success");
					break;

				case ReactivateKeyFailedEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ReactivateKey, "show_fail");
					break;

				// Both parsing outcomes are filed under FvdPremiumPackTrackingId. Only the failure
				// carries a label, which is the failing URL.
				case YoutubeParsingSucceedEvent _:
					SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, ParsingErrors, "YoutubeParsingSucceed");
					break;

				case YoutubeParsingFailedEvent youtubeParsingFailedEvent:
					SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, ParsingErrors, "YoutubeParsingFailed", youtubeParsingFailedEvent.ErrorUrl);
					break;

				// Category and label are worked out in SendMaxDownloadsCountEvent.
				case MaxDownloadsCountAtSameTimeEvent maxDownloadsCountAtSameTimeEvent:
					SendMaxDownloadsCountEvent(maxDownloadsCountAtSameTimeEvent.Count);
					break;

				// Category and action both come from the event itself, and no label is sent.
				case CustomProductUpdaterEvent customProductUpdaterEvent:
					SendGoogleAnalyticsEvent(ProductUpdaterTrackingId, customProductUpdaterEvent.Category, customProductUpdaterEvent.Action);
					break;

				case ShowPushOfferEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, PushOffer, "show_offer");
					break;

				case ClickOnPushOfferEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, PushOffer, "click_offer");
					break;

				case CloseByCrossPushOfferEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, PushOffer, "close_offer");
					break;

				case DefaultCardPaymentLinkGeneratedEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, DDL, "default_link", "card");
					break;

				case DefaultPaypalPaymentLinkGeneratedEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, DDL, "default_link", "paypal");
					break;

				case GetFreeKeyButtonPressedEvent getFreeKeyButtonPressedEvent:
					SendGoogleAnalyticsEvent(FvcPackBannedKeysTrackingId, PacksBans, "Get Free Key Button Pressed", getFreeKeyButtonPressedEvent.Key);
					break;

				// This is the only case that sets custom dimensions and session control; see
				// SendApplicationLaunchEvent.
				case FvdApplicationLaunchEvent fvdApplicationLaunchEvent:
					SendApplicationLaunchEvent(fvdApplicationLaunchEvent);
					break;

				case InfinitePackFastSpringOneYearClickEvent _:
					SendGoogleAnalyticsEvent(FacExperimentsTrackingId, InfinitePack, "pay_selected_one_year", "FS");
					break;

				case InfinitePackFastSpringUnlimitedClickEvent _:
					SendGoogleAnalyticsEvent(FacExperimentsTrackingId, InfinitePack, "pay_selected_unlimited", "FS");
					break;

				// The card cases above send fixed actions, but here the action is taken from the
				// event.
				case InfinitePackPayPalOneYearClickEvent infinitePackPayPalOneYearClickEvent:
					SendGoogleAnalyticsEvent(FacExperimentsTrackingId, InfinitePack, infinitePackPayPalOneYearClickEvent.Action, "PP");
					break;

				case InfinitePackPayPalUnlimitedClickEvent infinitePackPayPalUnlimitedClickEvent:
					SendGoogleAnalyticsEvent(FacExperimentsTrackingId, InfinitePack, infinitePackPayPalUnlimitedClickEvent.Action, "PP");
					break;

				case InfinitePackShowBarrierEvent _:
					SendGoogleAnalyticsEvent(FacExperimentsTrackingId, InfinitePack, "show_banner");
					break;

				case InfinitePackPurchaseFormShowEvent infinitePackPurchaseFormShowEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(infinitePackPurchaseFormShowEvent), FacExperimentsTrackingId, InfinitePack, "show_purchase_form");
					break;

				// These payment clicks use the once-only path, unlike the Gold and Subtitles pack
				// clicks. Each payment choice therefore counts once per wizard session.
				case MegaPackPayPalOneYearClickEvent megaPackPayPalOneYearClickEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(megaPackPayPalOneYearClickEvent), GoldPackSalesPipelineTrackingId, MegaPack, "pay_selected_one_year", "paypal");
					break;

				case MegaPackPayPalUnlimitedClickEvent megaPackPayPalUnlimitedClickEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(megaPackPayPalUnlimitedClickEvent), GoldPackSalesPipelineTrackingId, MegaPack, "pay_selected_unlimited", "paypal");
					break;

				case MegaPackFastSpringOneYearClickEvent megaPackFastSpringOneYearClickEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(megaPackFastSpringOneYearClickEvent), GoldPackSalesPipelineTrackingId, MegaPack, "pay_selected_one_year", "card");
					break;

				case MegaPackFastSpringUnlimitedClickEvent megaPackFastSpringUnlimitedClickEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(megaPackFastSpringUnlimitedClickEvent), GoldPackSalesPipelineTrackingId, MegaPack, "pay_selected_unlimited", "card");
					break;

				case MegaPackShowWizardEvent megaPackShowWizardEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(megaPackShowWizardEvent), GoldPackSalesPipelineTrackingId, MegaPack, "show_purchase_form");
					break;

				case MegaPackShowWizardFromMenuEvent megaPackShowWizardFromMenuEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(megaPackShowWizardFromMenuEvent), GoldPackSalesPipelineTrackingId, MegaPack, "show_purchase_form", "help");
					break;

				case MegaPackShowWizardFromAdsEvent megaPackShowWizardFromAdsEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(megaPackShowWizardFromAdsEvent), GoldPackSalesPipelineTrackingId, MegaPack, "show_purchase_form", "main_window");
					break;

				case RemoveBrandingPackShowWizardFromMenuEvent removeBrandingPackShowWizardFromMenuEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(removeBrandingPackShowWizardFromMenuEvent), GoldPackSalesPipelineTrackingId, RemoveBranding, "clicked_help_remove_branding");
					break;

				case RemoveBrandingPackShowWizardFromOutputProperties removeBrandingPackShowWizardFromOutputProperties:
					SendGoogleAnalyticsEventOnce(GetEventKey(removeBrandingPackShowWizardFromOutputProperties), GoldPackSalesPipelineTrackingId, RemoveBranding, "clicked_output_remove_branding");
					break;

				case RemoveBrandingPackShowPurchaseFormEvent removeBrandingPackShowPurchaseFormEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(removeBrandingPackShowPurchaseFormEvent), GoldPackSalesPipelineTrackingId, RemoveBranding, "show_purchase_form", "2_prices");
					break;

				case RemoveBrandingFastSpringOneYearClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBranding, "9_price_selected", "card");
					break;

				case RemoveBrandingPayPalOneYearClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBranding, "9_price_selected", "paypal");
					break;

				case RemoveBrandingFastSpringUnlimitedClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBranding, "19_price_selected", "card");
					break;

				case RemoveBrandingPayPalUnlimitedClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBranding, "19_price_selected", "paypal");
					break;

				case GiraffeRemoveBrandingFastSpringClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBranding, "sale_remove_branding", "card_85%");
					break;

				case GiraffeRemoveBrandingPayPalClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBranding, "sale_remove_branding", "paypal_85%");
					break;

				case Mp3PackFastSpringOneYearClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3, "mp3_9_price_selected", "card");
					break;

				case Mp3PackFastSpringUnlimitedClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3, "mp3_19_price_selected", "card");
					break;

				case Mp3PackPayPalOneYearClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3, "mp3_9_price_selected", "paypal");
					break;

				case Mp3PackPayPalUnlimitedClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3, "mp3_19_price_selected", "paypal");
					break;

				case GiraffeMp3PackShowFormEvent giraffeMp3PackShowFormEvent:
					SendGoogleAnalyticsEventOnce(GetEventKey(giraffeMp3PackShowFormEvent), GoldPackSalesPipelineTrackingId, ToMp3Giraffe, "sale_mp3", "show_mp3_purchase_form_85%");
					break;

				case GiraffeMp3PackPayPalClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3Giraffe, "sale_mp3", "paypal_85%");
					break;

				case GiraffeMp3PackFastSpringClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3Giraffe, "sale_mp3", "card_85%");
					break;

				case FreeFvdForWebDownloaderApplicationLaunchEvent _:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdOnlineServiceAndSoft, "soft_launch");
					break;

				case FreeFvdForWebDownloaderApplicationCloseEvent _:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdOnlineServiceAndSoft, "soft_close");
					break;

				case FreeFvdForWebDownloaderDownloadCompleteEvent _:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdOnlineServiceAndSoft, "video_download");
					break;

				case PasteUrlEvent _:
					// The paste is recorded only while FreeFvdForWebDownloaderConfigToggle is on.
					// With the toggle off, the case still counts as handled and Send returns true.
					if (Configuration.IsEnabled<FreeFvdForWebDownloaderConfigToggle>())
					{
						SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdOnlineServiceAndSoft, "video_export");
					}
					break;

				case ExitOfferOpened exitOfferOpenedEvent:
					// GetExitOfferGaCategory runs first because it is an argument, so an
					// unsupported app throws from it before the tracking-id switch is reached.
					SendGoogleAnalyticsEventForExitOffer(exitOfferOpenedEvent.Application, GetExitOfferGaCategory(exitOfferOpenedEvent.Application), "exit_popup_show");
					break;

				case ExitOfferFastSpringUnlimitedClickEvent exitOfferFastSpringUnlimitedClickEvent:
					SendGoogleAnalyticsEventForExitOffer(exitOfferFastSpringUnlimitedClickEvent.Application, GetExitOfferGaCategory(exitOfferFastSpringUnlimitedClickEvent.Application), "exit_popup_clicked_card");
					break;

				case ExitOfferPayPalUnlimitedClickEvent exitOfferPayPalUnlimitedClickEvent:
					SendGoogleAnalyticsEventForExitOffer(exitOfferPayPalUnlimitedClickEvent.Application, GetExitOfferGaCategory(exitOfferPayPalUnlimitedClickEvent.Application), "exit_popup_clicked_paypal");
					break;

				case ExitOfferClosed exitOfferClosedEvent:
					SendGoogleAnalyticsEventForExitOffer(exitOfferClosedEvent.Application, GetExitOfferGaCategory(exitOfferClosedEvent.Application), "exit_popup_closed");
					break;

				case ShowPremiumConversionPurchaseFormEvent showPremiumConversionPurchaseFormEvent:
					SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumConversion, "show_purchase_form", showPremiumConversionPurchaseFormEvent.PremiumFormat);
					break;

				case FvcInApp.WarmupFinishedEvent fvcInAppWarmupFinishedEvent:
					// The loading time is sent as its ToString text in the label.
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, InAppAllPacksEnhanced, "inapp_warmup_finished", fvcInAppWarmupFinishedEvent.LoadingTimeInSeconds.ToString());
					break;

				case FvcInApp.InternetExplorerVersionEvent fvcInAppInternetExplorerVersionEvent:
					// Only the major part of the version is sent: 11.0.9600 becomes "11".
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, InAppAllPacksEnhanced, "internet_explorer_version", fvcInAppInternetExplorerVersionEvent.Version.Major.ToString());
					break;

				case FvcInApp.StartLoadingEvent fvcInAppStartLoadingEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, InAppAllPacksEnhanced, "inapp_window_open_start", fvcInAppStartLoadingEvent.PackName);
					break;

				case FvcInApp.SuccessLoadingEvent fvcInAppSuccessLoadingEvent:
					// The label joins time and pack with an underscore. For example, 4 seconds for
					// pack "Gold" gives "4_Gold".
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, InAppAllPacksEnhanced, "inapp_window_open_success", string.Format("{0}_{1}", fvcInAppSuccessLoadingEvent.LoadingTimeInSeconds, fvcInAppSuccessLoadingEvent.PackName));
					break;

				case FvcInApp.FailureLoadingEvent fvcInAppFailureLoadingEvent:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, InAppAllPacksEnhanced, "inapp_window_open_fail", fvcInAppFailureLoadingEvent.PackName);
					break;

				case FvdClickPayOnPaymentButtonEvent fvdClickPayOnPaymentButtonEvent:
					// Three event fields are joined after a fixed prefix. Pack "A", pay system "B"
					// and payment type "C" give "fvd_pay_selected_A_B_C".
					SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, FvdSubscription, "click", string.Format("fvd_pay_selected_{0}_{1}_{2}", fvdClickPayOnPaymentButtonEvent.PackName, fvdClickPayOnPaymentButtonEvent.PaySystem, fvdClickPayOnPaymentButtonEvent.PaymentType));
					break;

				case FvdShowOfferEvent _:
					SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, FvdSubscription, "show_purchase_form", "3_prices");
					break;

				case FvdShowRemoveBrandingOfferEvent _:
					SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, FvdSubscription, "show_purchase_form", "3_prices_remove_branding");
					break;

				case FvdShowDiscountOfferEvent fvdShowDiscountOfferEvent:
					SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, FvdSubscription, "show_giraffe", string.Format("{0}_{1}", fvdShowDiscountOfferEvent.PackName, fvdShowDiscountOfferEvent.Price));
					break;

				case FvdClickDiscountPayOnPaymentButtonEvent fvdClickDiscountPayOnPaymentButtonEvent:
					// Both action and label embed the pack name. Pack "A" paid with "B" gives the
					// action "sale_A" and the label "fvd_pay_selected_A_B".
					SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, FvdSubscription, string.Format("sale_{0}", fvdClickDiscountPayOnPaymentButtonEvent.PackName), string.Format("fvd_pay_selected_{0}_{1}", fvdClickDiscountPayOnPaymentButtonEvent.PackName, fvdClickDiscountPayOnPaymentButtonEvent.PaySystem));
					break;

				case PayabilityRateDeterminationEvent payabilityRateDeterminationEvent:
					// Elapsed is truncated to whole seconds. For example, 12.9 s is sent as "12",
					// and the status is lowercased into the action, such as "determination_" plus
					// the status.
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, FvcPayabilityRate, string.Format("determination_{0}", payabilityRateDeterminationEvent.Status.ToLowerInvariant()), ((int)payabilityRateDeterminationEvent.Elapsed.TotalSeconds).ToString());
					break;

				case RemoteExperimentDeterminationEvent remoteExperimentDeterminationEvent:
					// The status itself becomes the action, and elapsed time is truncated to whole
					// seconds as in the case above.
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, ExperimentService, remoteExperimentDeterminationEvent.DeterminationStatus, ((int)remoteExperimentDeterminationEvent.TimerElapsed.TotalSeconds).ToString());
					break;

				case ShowRemoveBrandingPopupEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBrandingPopup, "popup_show_ver2");
					break;

				case CloseRemoveBrandingPopupEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBrandingPopup, "popup_ver2_closed");
					break;

				case ClickRemoveBrandingOnRemoveBrandingPopupEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBrandingPopup, "popup_ver2_clicked_remove_branding");
					break;

				case ClickContinueOnRemoveBrandingPopupEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBrandingPopup, "popup_ver2_clicked_continue");
					break;

				case UnblockMp3PopupShowEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3, "show_mp3_popup");
					break;

				case UnblockMp3PopupGetGoldPackClickEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3, "clicked_get_gold_mp3_popup");
					break;

				case UnblockMp3PopupCloseEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, ToMp3, "closed_mp3_popup");
					break;

				case WebPackPopupShowEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, WebPack, "show_banner");
					break;

				case RemoveBrandingOutputConvertClickedEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBranding, "clicked_output_convert");
					break;

				case RemoveBrandingOutputFormShownEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, RemoveBranding, "show_output_form");
					break;

				case GoldPackBannerShowEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, SalesPipeline, "show_banner");
					break;

				case GoldPackBannerInstallClickedEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, SalesPipeline, "clicked_install");
					break;

				case SubtitlesPackBannerShowEvent _:
					SendGoogleAnalyticsEvent(SubtitlesPackTrackingId, SubtitlesPack, "show_banner");
					break;

				case SubtitlesPackBannerInstallClickedEvent _:
					SendGoogleAnalyticsEvent(SubtitlesPackTrackingId, SubtitlesPack, "clicked_install");
					break;

				case DonateClickedEvent _:
					SendGoogleAnalyticsEvent(GoldPackSalesPipelineTrackingId, Donate, "donate_clicked");
					break;

				case YouTubeParsingLibraryUsage.FirstStartEvent youTubeParsingLibraryUsageFirstStartEvent:
					SendGoogleAnalyticsEvent(TestBucketTrackingId, ExternalYouTubeParsing, "first_open_fvc", youTubeParsingLibraryUsageFirstStartEvent.Group.GroupName);
					break;

				case YouTubeParsingLibraryUsage.FvdFirstStartEvent youTubeParsingLibraryUsageFvdFirstStartEvent:
					SendGoogleAnalyticsEvent(TestBucketTrackingId, ExternalYouTubeParsing, "first_open_fvd", youTubeParsingLibraryUsageFvdFirstStartEvent.Group.GroupName);
					break;

				case YouTubeParsingLibraryUsage.ParsingFailedEvent youTubeParsingLibraryUsageParsingFailedEvent:
					SendGoogleAnalyticsEvent(TestBucketTrackingId, ExternalYouTubeParsing, "parse_fail", youTubeParsingLibraryUsageParsingFailedEvent.Group.GroupName);
					break;

				case YouTubeParsingLibraryUsage.ParsingSucceededEvent youTubeParsingLibraryUsageParsingSucceededEvent:
					SendGoogleAnalyticsEvent(TestBucketTrackingId, ExternalYouTubeParsing, "parse_success", youTubeParsingLibraryUsageParsingSucceededEvent.Group.GroupName);
					break;

				case YouTubeParsingLibraryUsage.ParserFailEvent youTubeParsingLibraryUsageParserFailEvent:
					SendGoogleAnalyticsEvent(TestBucketTrackingId, ExternalYouTubeParsing, string.Format("parser_fail_{0}", youTubeParsingLibraryUsageParserFailEvent.ParserTypeName), youTubeParsingLibraryUsageParserFailEvent.Group.GroupName);
					break;

				case FvdFirstOpenEvent fvdFirstOpenEvent:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdAdvancedCrossSell, "first_open_fvd", fvdFirstOpenEvent.Group.GroupName);
					break;

				case AdvancedCrossSaleSplitTestFvdShowOfferEvent advancedCrossSaleSplitTestFvdShowOfferEvent:
				{
					var group = advancedCrossSaleSplitTestFvdShowOfferEvent.SplitTestGroup.GroupName;
					var packName = advancedCrossSaleSplitTestFvdShowOfferEvent.PackName;
					// Example: pack "A" in group "B" gives the label "A_B".
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdAdvancedCrossSell, "show_offer", string.Format("{0}_{1}", packName, group));
					break;
				}

				case AdvancedCrossSaleSplitTestFvdShowDiscountOfferEvent advancedCrossSaleSplitTestFvdShowDiscountOfferEvent:
					// This formats the split-test group object itself rather than its GroupName,
					// so the label carries whatever its ToString returns.
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdAdvancedCrossSell, "show_giraffe", string.Format("{0}_{1}", advancedCrossSaleSplitTestFvdShowDiscountOfferEvent.PackName, advancedCrossSaleSplitTestFvdShowDiscountOfferEvent.SplitTestGroup));
					break;

				case AdvancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent advancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdAdvancedCrossSell, "pay_selected_giraffe", string.Format("{0}_{1}_{2}", advancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent.PackName, advancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent.PaySystem, advancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent.SplitTestGroup));
					break;

				case AdvancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent advancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent:
				{
					var group = advancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent.SplitTestGroup.GroupName;
					var packName = advancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent.PackName;
					var paySystem = advancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent.PaySystem;
					var paymentType = advancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent.PaymentType;
					// The label order differs from the order of the locals above: payment type
					// first, then pay system, pack and group. For example, "T", "S", "P" and "G"
					// give "T_S_P_G".
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdAdvancedCrossSell, "pay_selected", string.Format("{0}_{1}_{2}_{3}", paymentType, paySystem, packName, group));
					break;
				}

				case FvdRemoveBrandingAttentionPopupShowEvent _:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdRemoveBrandingPopup, "show_notification_popup");
					break;

				case FvdRemoveBrandingAttentionPopupDownloadWithoutLogoClickEvent _:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdRemoveBrandingPopup, "click_download_without_logo");
					break;

				case FvdRemoveBrandingAttentionPopupContinueWithLogoClickEvent _:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdRemoveBrandingPopup, "click_download_with_logo");
					break;

				case FvdRemoveBrandingAttentionPopupPaySelectedEvent fvdRemoveBrandingAttentionPopupPaySelectedEvent:
					SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, FvdRemoveBrandingPopup, "pay_selected_notification_popup", string.Format("{0}_{1}", fvdRemoveBrandingAttentionPopupPaySelectedEvent.PaymentInformation, fvdRemoveBrandingAttentionPopupPaySelectedEvent.PaymentSystem));
					break;

				// The pattern variable name firstStartEvent repeats in later cases. This compiles
				// because a variable declared in a case label is scoped to its own switch section.
				case TopRightCornerLogoEvents.FirstStartEvent firstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, TopRightCornerLogo, "first_open_fvc", firstStartEvent.Group.GroupName);
					break;

				case HideScrollBarOnFirstLaunch.FirstStartEvent firstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, HideScrollbarOnFirstLaunch, "first_open_fvc", firstStartEvent.Group.GroupName);
					break;

				case PushNotificationShow pushNotificationShowEvent:
					// The label joins Id and Variant. For example, Id 12 with Variant "b" gives
					// "12_b".
					SendGoogleAnalyticsEvent(ProductUpdaterTrackingId, "Push Notification", "show", string.Format("{0}_{1}", pushNotificationShowEvent.Id, pushNotificationShowEvent.Variant));
					break;

				case PushNotificationClick pushNotificationClickEvent:
					SendGoogleAnalyticsEvent(ProductUpdaterTrackingId, "Push Notification", "click", string.Format("{0}_{1}", pushNotificationClickEvent.Id, pushNotificationClickEvent.Variant));
					break;

				case PushNotificationClose pushNotificationCloseEvent:
					SendGoogleAnalyticsEvent(ProductUpdaterTrackingId, "Push Notification", "close", string.Format("{0}_{1}", pushNotificationCloseEvent.Id, pushNotificationCloseEvent.Variant));
					break;

				case EmailCollectingSoft.ShowPopup _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, EmailCollectingSoftWithCloseButton, "show_emailpopup");
					break;

				case EmailCollectingSoft.GoogleLogin googleLoginEvent:
					// The EmailCollected flag picks the label, either with_email or without_email.
					// The two login cases differ only in their action.
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, EmailCollectingSoftWithCloseButton, "Google_login", googleLoginEvent.EmailCollected ? "with_email" : "without_email");
					break;

				case EmailCollectingSoft.FacebookLogin facebookLoginEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, EmailCollectingSoftWithCloseButton, "Facebook_login", facebookLoginEvent.EmailCollected ? "with_email" : "without_email");
					break;

				case EmailCollectingSoft.EmailError _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, EmailCollectingSoftWithCloseButton, "email_login_error");
					break;

				case EmailCollectingSoft.EmailLogin _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, EmailCollectingSoftWithCloseButton, "email_login");
					break;

				case EmailCollectingSoft.CancelPopup _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, EmailCollectingSoftWithCloseButton, "click_i_dont_want_to_convert");
					break;

				case EmailCollectingSoft.ClosePopup _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, EmailCollectingSoftWithCloseButton, "close_emailpopup");
					break;

				case SiteIdMappedEvent siteIdMappedEvent:
					// The Success flag picks the action, and no label is sent.
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "Seamless Analytics", siteIdMappedEvent.Success ? "site_id_map_success" : "site_id_map_fail");
					break;

				// In the case pattern, MegaPackEverywhere is read as a type and resolves to the
				// alias from the using directives. In the argument list it is an expression and
				// resolves to the string constant of the same name.
				case MegaPackEverywhere.FirstStartEvent firstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, MegaPackEverywhere, "first_open_fvc", firstStartEvent.Group.GroupName);
					break;

				case MegaPackEverywhere.ShowOfferEvent showOfferEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, MegaPackEverywhere, "show_offer", showOfferEvent.Group.GroupName);
					break;

				case MegaPackEverywhere.PaySelectedEvent paySelectedEvent:
					// The label joins group name and payment system. For example, group "A" with
					// system "B" gives "A_B".
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, MegaPackEverywhere, "pay_selected", $"{paySelectedEvent.Group.GroupName}_{paySelectedEvent.PaymentSystem}");
					break;

				// These experiments pass their category as inline strings rather than class
				// constants.
				case AssociationPlayer.FirstStartEvent firstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "AssociationPlayer", "first_open_fvc", firstStartEvent.Group.GroupName);
					break;

				case CloseRBOfferWithoutConversionFirstStartEvent firstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "CloseRBOfferWithoutConversion", "first_open_fvc", firstStartEvent.Group.GroupName);
					break;

				case RemoveAssociations.FirstStartEvent firstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "RemoveAssociations", "first_open_fvc", firstStartEvent.Group.GroupName);
					break;

				case TrialAfterExitOffer.FirstStartEvent firstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "TrialAfterExitOffer", "first_open_fvc", firstStartEvent.Group.GroupName);
					break;

				case TrialAfterExitOffer.BuyBeforeTrialOffer _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "TrialAfterExitOffer", "buy_before_trial_offer");
					break;

				case TrialAfterExitOffer.AcceptedFirstTimeEvent _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "TrialAfterExitOffer", "first_click_button");
					break;

				case TrialAfterExitOffer.AcceptedFromFirstOfferEvent _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "TrialAfterExitOffer", "click_button_from_first_trial_offer");
					break;

				case TrialAfterExitOffer.TrialOfferFirstShownEvent _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "TrialAfterExitOffer", "first_show_trial_offer");
					break;

				case TrialAfterExitOffer.OfferDeclined _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "TrialAfterExitOffer", "close_first_trial_offer");
					break;

				case StripeShoppingCartShowEvent stripeShoppingCartShowEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "GoldAndSpeedStripeShoppingCart", "show_shopping_cart", stripeShoppingCartShowEvent.Product);
					break;

				case StripeShoppingCartClickEvent stripeShoppingCartClickEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, "GoldAndSpeedStripeShoppingCart", "click_pay", stripeShoppingCartClickEvent.Product);
					break;

				case RemoveLogoAndSpeedUpEvents.FirstStartEvent removeLogoAndSpeedUpEventsFirstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, RemoveLogoAndSpeedUp, "first_open_fvc", removeLogoAndSpeedUpEventsFirstStartEvent.Group.GroupName);
					break;

				case RemoveLogoAndSpeedUpEvents.ClickBuyButtonEvent removeLogoAndSpeedUpEventsClickBuyButtonEvent:
					// Formatting with "{0}" turns a null Product into an empty label rather than
					// null.
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, RemoveLogoAndSpeedUp, "ClickPayPal_BuyButton", string.Format("{0}", removeLogoAndSpeedUpEventsClickBuyButtonEvent.Product));
					break;

				case RemoveLogoAndSpeedUpEvents.ClickPayWithCardButtonEvent removeLogoAndSpeedUpEventsClickPayWithCardButtonEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, RemoveLogoAndSpeedUp, "ClickPayWithCard_Default", string.Format("{0}", removeLogoAndSpeedUpEventsClickPayWithCardButtonEvent.Product));
					break;

				case RemoveLogoAndSpeedUpEvents.ClickPayWithPayPalButtonEvent removeLogoAndSpeedUpEventsClickPayWithPayPalButtonEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, RemoveLogoAndSpeedUp, "ClickPayPal_Default", string.Format("{0}", removeLogoAndSpeedUpEventsClickPayWithPayPalButtonEvent.Product));
					break;

				case RemoveLogoAndSpeedUpEvents.ClickSpeedUpOfferEvent removeLogoAndSpeedUpEventsClickSpeedUpOfferEvent:
					// The event's flag picks one of two actions, and no label is sent.
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, RemoveLogoAndSpeedUp, removeLogoAndSpeedUpEventsClickSpeedUpOfferEvent.RemoveLogoAndSpeedUpEnabled ? "click_remove_logo_and_speedup" : "click_boost_your_speed");
					break;

				case RemoveLogoAndSpeedUpEvents.ShowFakeSavingEvent _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, RemoveLogoAndSpeedUp, "show_save_window");
					break;

				case RemoveLogoAndSpeedUpEvents.CloseFakeSavingEvent _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, RemoveLogoAndSpeedUp, "close_save_window");
					break;

				case RemoveLogoAndSpeedUpEvents.FakeSavingCompletedEvent removeLogoAndSpeedUpEventsFakeSavingCompletedEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, RemoveLogoAndSpeedUp, "conversion_complete", removeLogoAndSpeedUpEventsFakeSavingCompletedEvent.Group.GroupName);
					break;

				case OpenFilesInPlayerEvents.FirstStartEvent firstStartEvent:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, OpenFilesInPlayer, "first_open_fvc", firstStartEvent.Group.GroupName);
					break;

				case OpenFilesInPlayerEvents.ShowConversionCompleteNotificationEvent _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, OpenFilesInPlayer, "show_conversion_complete_notification");
					break;

				case OpenFilesInPlayerEvents.ShowEditor _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, OpenFilesInPlayer, "show_editor");
					break;

				case OpenFilesInPlayerEvents.ClickRemoveLogo _:
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, OpenFilesInPlayer, "click_remove_logo");
					break;

				case OpenFilesInPlayerEvents.PaySelectedFromEditor paySelectedFromEditor:
					// The label joins payment information and payment system, as in the
					// attention-popup pay case above.
					SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, OpenFilesInPlayer, "pay_selected_from_editor", $"{paySelectedFromEditor.PaymentInformation}_{paySelectedFromEditor.PaymentSystem}");
					break;

				default:
					// Unknown types are left to the caller, which sees false.
					return false;
			}

			return true;
		}

		private string GetExitOfferGaCategory(App app)
		{
			// Fvc, Fac and Fvd share the category. Any other app throws NotSupportedException out
			// of Send.
			switch (app)
			{
				case App.Fvc:
				case App.Fac:
				case App.Fvd:
					return "Exit Popup";
				default:
					throw new NotSupportedException(string.Format("Unknown application {0}", app));
			}
		}

		/// <summary>
		/// The label defaults to null, and none of the four exit-offer cases in Send passes one.
		/// </summary>
		private void SendGoogleAnalyticsEventForExitOffer(App app, string category, string action, string label = null)
		{
			string trackingId;
			// Fvc, Fac and Fvd each map to a tracking id, as in GetExitOfferGaCategory. Any other
			// app throws NotSupportedException out of Send.
			switch (app)
			{
				case App.Fvc:
					trackingId = GoldPackSalesPipelineTrackingId;
					break;

				case App.Fac:
					trackingId = FacExperimentsTrackingId;
					break;

				case App.Fvd:
					trackingId = FvdPremiumPackTrackingId;
					break;

				default:
					throw new NotSupportedException(string.Format("Unknown application {0}", app));
			}

			SendGoogleAnalyticsEvent(trackingId, category, action, label);
		}

		/// <summary>
		/// With FreeFvdConfigToggle on, the category is Download_free; otherwise it is Download.
		/// The count becomes the label, so 3 downloads send "3". The toggle is read on every call.
		/// </summary>
		private void SendMaxDownloadsCountEvent(int count)
		{
			var category = Configuration.IsEnabled<FreeFvdConfigToggle>() ? DownloadFreeVersion : Download;
			SendGoogleAnalyticsEvent(FvdStatTrackingId, category, "download", count.ToString());
		}

		/// <summary>
		/// Builds the event info directly instead of going through SendGoogleAnalyticsEvent, so
		/// that it can add two custom dimensions (short app name, then version) and mark the hit as
		/// a session start. The seamless copy loses both, since FromProto copies only category,
		/// action and label.
		/// </summary>
		private void SendApplicationLaunchEvent(FvdApplicationLaunchEvent fvdApplicationLaunchEvent)
		{
			var category = Configuration.IsEnabled<FreeFvdConfigToggle>() ? LaunchFreeVersion : Launch;
			var analyticsEventInfo = new GoogleAnalyticsEventInfo(FvdStatTrackingId, category, "Start")
			{
				CustomDimensions =
				{
					fvdApplicationLaunchEvent.ShortAppName,
					fvdApplicationLaunchEvent.AppVersion
				},
				SessionControl = SessionControl.Start
			};
			SendEvent(analyticsEventInfo);
		}

		/// <summary>
		/// True gives Custom Watermark; false gives Sales Pipeline.
		/// </summary>
		private string GetCategoryForCustomWatermarkTaggedEvent(CustomWatermarkTaggedEvent @event)
		{
			return @event.IsCustomWatermark ? CustomWatermark : SalesPipeline;
		}

		/// <summary>
		/// The type's full name and the session id are joined with no separator. For example, type
		/// A.B.Form with session 7 gives "A.B.Form7". The type prefix keeps different event types
		/// in the same session apart.
		/// </summary>
		private string GetEventKey(IWizardSessionId @event)
		{
			return @event.GetType().FullName + @event.WizardSessionId;
		}

		/// <summary>
		/// The key is recorded only after SendGoogleAnalyticsEvent returns, which is when the post
		/// has started, not finished. A post that later fails still counts as sent, so no retry
		/// follows.
		/// </summary>
		private void SendGoogleAnalyticsEventOnce(string eventKey, string trackingId, string category, string action, string label = null)
		{
			if (_sentEventKeys.Contains(eventKey))
			{
				return;
			}

			SendGoogleAnalyticsEvent(trackingId, category, action, label);
			_sentEventKeys.Add(eventKey);
		}

		/// <summary>
		/// Main-path send. It uses _clientId and attaches only the removal continuation.
		/// </summary>
		private void SendEventInternal(GoogleAnalyticsEventInfo analyticsEventInfo)
		{
			// A SessionControl other than None is sent as its lowercased name, for example
			// "start". None sends null, which the builder leaves out.
			string sessionControl = analyticsEventInfo.SessionControl != SessionControl.None
				? analyticsEventInfo.SessionControl.ToString().ToLower()
				: null;

			// The label may be null here, since most cases in Send pass none.
			var formUrlEncodedContentForGoogleAnalyticsBuilder = Build.HttpContentForGoogleAnalytics
				.WithTrackingId(analyticsEventInfo.TrackingId)
				.WithClientId(_clientId)
				.WithCategory(analyticsEventInfo.Category)
				.WithAction(analyticsEventInfo.Action)
				.WithLabel(analyticsEventInfo.Label)
				.WithCustomDimensions(analyticsEventInfo.CustomDimensions)
				.WithSessionControl(sessionControl);

			// The task is not awaited, so Send returns before the request completes.
			var runningRequestTask = _httpClient.PostAsync(GoogleAnalyticsApiUrl, formUrlEncodedContentForGoogleAnalyticsBuilder);
			// The task is added before the continuation is attached. Even if the post has already
			// completed, removal therefore runs after the add and cannot leave a finished task in
			// the list.
			AddRunningRequest(runningRequestTask);
			// ContinueWith with no options runs whether the post succeeds, faults or is cancelled,
			// so every task eventually leaves the list.
			runningRequestTask.ContinueWith(_ =>
			{
				RemoveRunningRequest(runningRequestTask);
			});
		}

		/// <summary>
		/// Seamless-path send. The caller supplies the client id, and the optional continuation
		/// lets SendSeamlessEventsQueue chain the next queued event. Two separate continuations are
		/// attached, so the next send and the list removal run independently, with no set order
		/// between them.
		/// </summary>
		private void SendEventInternal(GoogleAnalyticsEventInfo analyticsEventInfo, string clientId, Action continuation = null)
		{
			string sessionControl = analyticsEventInfo.SessionControl != SessionControl.None
				? analyticsEventInfo.SessionControl.ToString().ToLower()
				: null;

			var formUrlEncodedContentForGoogleAnalyticsBuilder = Build.HttpContentForGoogleAnalytics
				.WithTrackingId(analyticsEventInfo.TrackingId)
				.WithClientId(clientId)
				.WithCategory(analyticsEventInfo.Category)
				.WithAction(analyticsEventInfo.Action)
				.WithLabel(analyticsEventInfo.Label)
				.WithCustomDimensions(analyticsEventInfo.CustomDimensions)
				.WithSessionControl(sessionControl);

			var runningRequestTask = _httpClient.PostAsync(GoogleAnalyticsApiUrl, formUrlEncodedContentForGoogleAnalyticsBuilder);
			AddRunningRequest(runningRequestTask);

			// Callback is called even when request failed
			runningRequestTask.ContinueWith(_ =>
			{
				continuation?.Invoke();
			});

			runningRequestTask.ContinueWith(_ =>
			{
				RemoveRunningRequest(runningRequestTask);
			});
		}

		private void SendEvent(GoogleAnalyticsEventInfo eventInfo)
		{
			// Every hit passes through here: the main post goes first, then the seamless copy is
			// either sent or queued.
			SendEventInternal(eventInfo);
			SendSeamlessEvent(eventInfo);
		}

		private void SendSeamlessEvent(GoogleAnalyticsEventInfo eventInfo)
		{
			// The copy keeps category, action and label but takes the fixed seamless tracking id.
			// It is built before the client-id check so that a queued copy is ready to send
			// unchanged.
			var seamlessEventInfo = GoogleAnalyticsEventInfo.FromProto(eventInfo, "UA-00000000-59");
			if (string.IsNullOrEmpty(SeamlessClientId))
			{
				// With no seamless id yet, the copy waits here until the SeamlessClientId setter
				// drains it. The queue has no size limit.
				_seamlessEventsQueue.Enqueue(seamlessEventInfo);
				return;
			}

			SendEventInternal(seamlessEventInfo, SeamlessClientId);
		}

		/// <summary>
		/// Sends at most one event per call and passes itself as the continuation, so each
		/// completed request, failed or not, pulls the next item. An empty queue ends the chain.
		/// </summary>
		private void SendSeamlessEventsQueue()
		{
			if (_seamlessEventsQueue.TryDequeue(out var eventInfo))
			{
				SendEventInternal(eventInfo, SeamlessClientId, SendSeamlessEventsQueue);
			}
		}

		/// <summary>
		/// These are plain hits, with no custom dimensions and no session control.
		/// </summary>
		private void SendGoogleAnalyticsEvent(string trackingId, string category, string action, string label = null)
		{
			SendEvent(new GoogleAnalyticsEventInfo(trackingId, category, action, label));
		}

		private void AddRunningRequest(Task task)
		{
			lock (_locker)
			{
				_runningRequests.Add(task);
			}
		}

		/// <summary>
		/// Runs from each request's continuation and takes _locker, so it waits whenever
		/// HandleApplicationShutdown holds the lock.
		/// </summary>
		private void RemoveRunningRequest(Task task)
		{
			lock (_locker)
			{
				if (_runningRequests.Contains(task))
				{
					_runningRequests.Remove(task);
				}
			}
		}

		/// <summary>
		/// Carries one hit's fields from Send to the two SendEventInternal overloads. Everything
		/// except SessionControl is fixed at construction. CustomDimensions is a get-only property,
		/// but its list can still be filled, as the collection initializer in
		/// SendApplicationLaunchEvent does.
		/// </summary>
		private class GoogleAnalyticsEventInfo
		{
			public string TrackingId { get; }
			public string Category { get; }
			public string Action { get; }
			public string Label { get; }
			public IList<string> CustomDimensions { get; }

			/// <summary>
			/// Settable so that an object initializer can mark a hit, as SendApplicationLaunchEvent
			/// does with Start.
			/// </summary>
			public SessionControl SessionControl { get; set; }

			public GoogleAnalyticsEventInfo(string trackingId, string category, string action, string label = null)
			{
				TrackingId = trackingId;
				Category = category;
				Action = action;
				Label = label;
				CustomDimensions = new List<string>();
				SessionControl = SessionControl.None;
			}

			/// <summary>
			/// Copies only category, action and label under the given tracking id. Custom
			/// dimensions and session control fall back to an empty list and None.
			/// </summary>
			public static GoogleAnalyticsEventInfo FromProto(GoogleAnalyticsEventInfo proto, string trackingId)
			{
				return new GoogleAnalyticsEventInfo(trackingId, proto.Category, proto.Action, proto.Label);
			}
		}

		/// <summary>
		/// Feeds the hit's session-control field, which SendEventInternal turns into text.
		/// </summary>
		private enum SessionControl
		{
			None,
			Start,
			End
		}
	}
}
