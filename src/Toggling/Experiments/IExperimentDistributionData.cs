/*
 * One remote experiment: its name, a forced variant name and its variant models.
 */
using System.Collections.Generic;

namespace Toggling.Experiments
{
    public interface IExperimentDistributionData<out T>
    {
        string Name { get; }
        string ForcedVariantName { get; }
        IEnumerable<T> VariantModels { get; }
    }
}
