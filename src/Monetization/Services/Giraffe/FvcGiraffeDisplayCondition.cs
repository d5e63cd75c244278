/*
 * Exposes a caller-supplied predicate as a business feature: IsApplicable runs the delegate again
 * on every call, so the answer reflects the state at call time rather than at construction time.
 */
using System;
using Common.Features;

namespace Monetization.Services.Giraffe
{
    public class FvcGiraffeDisplayCondition : IBusinessFeature
    {
        private readonly Func<bool> _conditionsForDisplayGiraffe;

        public FvcGiraffeDisplayCondition(Func<bool> conditionsForDisplayGiraffe)
        {
            _conditionsForDisplayGiraffe = conditionsForDisplayGiraffe;
        }

        public bool IsApplicable()
        {
            return _conditionsForDisplayGiraffe();
        }
    }
}
