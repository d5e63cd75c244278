/*
 * Title, target URL and settable animation flag for an in-app payment view.
 */
using System;

namespace Monetization.ViewModels
{
    public interface IInAppPaymentViewModel
    {
        string Title { get; } 

        Uri TargetUrl { get; }

        bool IsAnimationVisible { get; set; }
    }
}
