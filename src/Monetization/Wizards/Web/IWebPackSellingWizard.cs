/*
 * Web pack-selling flow contract: started by callers, exposes State, raises Completed, and
 * receives offer, close and key-entry results.
 */
using Monetization.Packs.Web;
using Monetization.ResultHandlers;
using System;


namespace Monetization.Wizards.Web {
    public interface IWebPackSellingWizard
        : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler {

        event Action Completed;

        void Start();

        /// <summary>
        /// Only member beyond the SuperSpeed wizard's contract.
        /// </summary>
        void ShowEnterKeyInstalled();

        WebPackSellingState State { get; }
    }
}
