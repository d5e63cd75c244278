// Stand-in for the remote experiments server: the distributions of the split tests are read from a
// JSON text handed to it, e.g. [{"Name":"DynamicPrice","ForcedVariantName":null,
// "VariantModels":[{"Name":"VariantA","Weight":50},{"Name":"VariantB","Weight":50}]}].
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Toggling.Experiments;

namespace Stubs
{
    public class RemoteExperimentsServer : IRemoteExperimentsProvider<IExperimentVariantsData>
    {
        private readonly List<Distribution> _distributions;

        public RemoteExperimentsServer(string distributionsJson)
        {
            _distributions = JsonConvert.DeserializeObject<List<Distribution>>(distributionsJson ?? "[]") ?? new List<Distribution>();
        }

        public IEnumerable<IExperimentDistributionData<IExperimentVariantsData>> GetDistributions(string[] identifiers)
        {
            return _distributions.Where(d => identifiers.Contains(d.Name));
        }

        private class Distribution : IExperimentDistributionData<IExperimentVariantsData>
        {
            public string Name { get; set; }
            public string ForcedVariantName { get; set; }
            public List<Variant> VariantModels { get; set; }
            IEnumerable<IExperimentVariantsData> IExperimentDistributionData<IExperimentVariantsData>.VariantModels => VariantModels;
        }

        private class Variant : IExperimentVariantsData
        {
            public string Name { get; set; }
            public int Weight { get; set; }
        }
    }
}
