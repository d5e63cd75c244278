/*
 * Holds payment parameters in a dictionary keyed by name and experiment infos in a list. The
 * read-only properties expose these same collections, so readers see later changes.
 */
using System.Collections.Generic;

namespace Common.Experiments.Tools
{
    /// <summary>
    /// Keeps the payment parameters and experiment infos in memory, in the order they came.
    /// </summary>
    public class PaymentParametersBuilder : IExtendablePaymentParametersBuilder
    {
        private readonly Dictionary<string, string> _additionalParameters = new Dictionary<string, string>();
        private readonly List<PaymentExperimentInfo> _experimentInfos = new List<PaymentExperimentInfo>();

        public IReadOnlyDictionary<string, string> AdditionalParameters => _additionalParameters;

        public IReadOnlyList<PaymentExperimentInfo> ExperimentInfos => _experimentInfos;

        public void SetAdditionalParameter(string key, string value)
        {
            // Indexer assignment adds or overwrites, so setting a key twice keeps only the last
            // value.
            _additionalParameters[key] = value;
        }

        public bool IsExistsAdditionalParameter(string key)
        {
            return _additionalParameters.ContainsKey(key);
        }

        public void RemoveAdditionalParameter(string key)
        {
            // Removing an absent key does nothing.
            _additionalParameters.Remove(key);
        }

        public void AppendExperimentInfo(PaymentExperimentInfo experimentInfo)
        {
            // There is no duplicate check, so the same info appended twice appears twice.
            _experimentInfos.Add(experimentInfo);
        }
    }
}
