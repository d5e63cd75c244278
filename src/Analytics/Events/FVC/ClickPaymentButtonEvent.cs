/*
 * Immutable record of a payment button click, holding pack, payment system and offer type strings,
 * plus an optional session Guid and an optional countdown.
 */
using System;

namespace Analytics.Events.FVC
{
    public class ClickPaymentButtonEvent : IEvent
    {
        /// <summary>
        /// If the last two arguments are omitted, PaymentSessionId stays default(Guid) and
        /// CountdownSecondsLeft stays null, not zero.
        /// </summary>
        public ClickPaymentButtonEvent(string packName, string paymentSystem, string offerType, Guid paymentSessionId = default, int? countdownSecondsLeft = null)
        {
            PackName = packName;
            PaymentSystem = paymentSystem;
            OfferType = offerType;
            PaymentSessionId = paymentSessionId;
            CountdownSecondsLeft = countdownSecondsLeft;
        }

        public string PackName { get; }

        public string PaymentSystem { get; }

        public string OfferType { get; }

        public Guid PaymentSessionId { get; }

        public int? CountdownSecondsLeft { get; }
    }
}
