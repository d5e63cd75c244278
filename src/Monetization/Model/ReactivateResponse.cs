namespace Monetization.Model
{
    /// <summary>
    /// The reactivation server's answer.
    /// </summary>
    public class ReactivateResponse
    {
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Days until the key may be reactivated again.
        /// </summary>
        public int DaysBeforeNextActivation { get; set; }

        public string Message { get; set; }
    }
}
