/*
 * Pack-selling flow contract: started by callers, exposes State, raises Completed, and receives
 * offer, close and key-entry results.
 */
using Monetization.Packs.SuperSpeed;
using Monetization.ResultHandlers;
using System;


namespace Monetization.Wizards.SuperSpeed {
    public interface ISuperSpeedPackSellingWizard
        : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler {

        event Action Completed;

        void Start();

        SuperSpeedPackSellingState State { get; }
    }
}
