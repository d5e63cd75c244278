using System.Collections.Generic;

namespace Toggling.Experiments
{
    /// <summary>
    /// The remote experiments server: the weights of each experiment's variants, and the variant
    /// it forces, if any.
    /// </summary>
    public interface IRemoteExperimentsProvider<out T>
    {
        IEnumerable<IExperimentDistributionData<T>> GetDistributions(string[] identifiers);
    }
}
