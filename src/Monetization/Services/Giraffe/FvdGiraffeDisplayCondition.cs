/*
 * Has the same shape as FvcGiraffeDisplayCondition: the predicate passed to the constructor is
 * stored and invoked again by each IsApplicable call, so the result is never cached.
 */
using System;
using Common.Features;

namespace Monetization.Services.Giraffe
{
    public class FvdGiraffeDisplayCondition : IBusinessFeature
    {
        private readonly Func<bool> _conditionsForDisplayGiraffe;

        public FvdGiraffeDisplayCondition(Func<bool> conditionsForDisplayGiraffe)
        {
            _conditionsForDisplayGiraffe = conditionsForDisplayGiraffe;
        }

        public bool IsApplicable()
        {
            return _conditionsForDisplayGiraffe();
        }
    }
}
