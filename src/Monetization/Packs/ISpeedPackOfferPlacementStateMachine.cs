/*
 * Exposes the speed-pack offer's current placement; three Handle methods report clicks from the
 * tray offer, conversion window and help menu.
 */
namespace Monetization.Packs
{
    public interface ISpeedPackOfferPlacementStateMachine
    {
        SpeedPackOfferPlacementStateMachine.Placement CurrentPlacement { get; }


        void HandleButtonOnTrayOfferClicked();
        void HandleButtonOnConversionWindowClicked();
        void HandleHelpMenuButtonClicked();
    }
}
