namespace Common.Tools
{
    /// <summary>
    /// Collects named parameters that describe where a payment came from.
    /// </summary>
    public interface IPaymentParametersBuilder
    {
        /// <summary>
        /// Sets the parameter, replacing an earlier value of the same key.
        /// </summary>
        void SetAdditionalParameter(string key, string value);

        bool IsExistsAdditionalParameter(string key);

        void RemoveAdditionalParameter(string key);
    }
}
