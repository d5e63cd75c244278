/*
 * Records the progress of one in-app checkout page. Each method sets its flags without checking
 * the current ones, so the callers decide the order.
 */
namespace Monetization.Model
{
    /// <summary>
    /// The checkout page opened in the in-app browser: its address and how far the user got.
    /// </summary>
    public class InAppPaymentModel
    {
        public InAppPaymentModel(string targetLink)
        {
            TargetLink = targetLink;
        }

        public string TargetLink { get; }

        public bool IsOpening { get; private set; }

        public bool IsLoaded { get; private set; }

        public bool IsClosed { get; private set; }

        public string SelectedPaymentSystem { get; private set; }

        public void StartOpeningInApp()
        {
            IsOpening = true;
        }

        public void InterruptOpeningInApp()
        {
            IsOpening = false;
        }

        /// <summary>
        /// Ending the load also clears IsOpening.
        /// </summary>
        public void LoadCompleted()
        {
            IsOpening = false;
            IsLoaded = true;
        }

        public void SelectPaymentSystem(string paymentSystem)
        {
            SelectedPaymentSystem = paymentSystem;
        }

        /// <summary>
        /// Closing leaves IsOpening, IsLoaded and the chosen payment system as they were.
        /// </summary>
        public void InAppClosed()
        {
            IsClosed = true;
        }
    }
}
