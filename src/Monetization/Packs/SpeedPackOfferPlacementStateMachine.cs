/*
 * Records which button opened the speed pack offer and passes it on to the payment parameters
 * builder. Each Handle method sets CurrentPlacement and then writes that placement's analytics
 * string under one fixed key, replacing the previous value. Placements can change in any order,
 * because there are no transition rules.
 */
using Common.Experiments.Tools;
using Common.Tools;

namespace Monetization.Packs
{
    public class SpeedPackOfferPlacementStateMachine : ISpeedPackOfferPlacementStateMachine
    {
        public enum Placement
        {
            /// <summary>
            /// No handler sets Initial; it is only the default value of CurrentPlacement before the
            /// first click.
            /// </summary>
            Initial = 0,
            MenuButtonClicked = 1,
            ButtonOnConversionWindowClicked = 2,
            ButtonOnTrayOfferClicked = 3
        }

        private readonly IExtendablePaymentParametersBuilder _parametersBuilder;

        /// <summary>
        /// Every handler writes under this same key, so the builder holds only the latest source.
        /// For example, a tray click after a menu click leaves "tray_offer".
        /// </summary>
        private const string OneClickPurchaseSourceKey = "fvc_speedpack_oneclick_from";

        public Placement CurrentPlacement { get; private set; }

        public SpeedPackOfferPlacementStateMachine(IExtendablePaymentParametersBuilder parametersBuilder)
        {
            _parametersBuilder = parametersBuilder;
        }

        public void HandleHelpMenuButtonClicked()
        {
            CurrentPlacement = Placement.MenuButtonClicked;
            SetAdditionalPaymentParameter();
        }

        public void HandleButtonOnConversionWindowClicked()
        {
            CurrentPlacement = Placement.ButtonOnConversionWindowClicked;
            SetAdditionalPaymentParameter();
        }

        public void HandleButtonOnTrayOfferClicked()
        {
            CurrentPlacement = Placement.ButtonOnTrayOfferClicked;
            SetAdditionalPaymentParameter();
        }

        /// <summary>
        /// Reads CurrentPlacement, so each handler must assign the placement before calling this,
        /// or the previous source would be sent.
        /// </summary>
        private void SetAdditionalPaymentParameter()
        {
            _parametersBuilder.SetAdditionalParameter(OneClickPurchaseSourceKey, CurrentPlacement.ToAnalyticsString());
        }
    }

    public static class StateExtensions
    {
        public static string ToAnalyticsString(this SpeedPackOfferPlacementStateMachine.Placement placement)
        {
            switch (placement)
            {
                case SpeedPackOfferPlacementStateMachine.Placement.MenuButtonClicked:
                    return "menu";
                case SpeedPackOfferPlacementStateMachine.Placement.ButtonOnConversionWindowClicked:
                    return "conversion_window";
                case SpeedPackOfferPlacementStateMachine.Placement.ButtonOnTrayOfferClicked:
                    return "tray_offer";
            }
            // Initial, and any value not listed above, falls through to an empty string. For
            // example, (Placement)7 maps to an empty string.
            return string.Empty;
        }
    }

}
