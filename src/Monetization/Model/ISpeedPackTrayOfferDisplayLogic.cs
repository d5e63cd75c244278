/*
 * Decides when the speed-pack tray offer appears and disappears. Callers report activation,
 * deactivation, the close cross and conversion progress, and listen for ShouldShow and ShouldHide.
 * The factory creates these instances.
 */
using System;

namespace Monetization.Model
{
    public interface ISpeedPackTrayOfferDisplayLogic
    {
        event Action ShouldShow;
        event Action ShouldHide;

        void ApplicationActivated();
        void ApplicationDeactivated();
        void UserClickedCross();
        void SetConversionProgress(double? value);
    }

    public interface ISpeedPackTrayOfferDisplayLogicFactory
    {
        ISpeedPackTrayOfferDisplayLogic CreateInstance();
    }
}
