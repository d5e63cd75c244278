/*
 * Marks code tied to an experiment type; the constructor ignores its argument and stores nothing.
 */
using System;

namespace SplitTesting
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ShouldBeRemovedWithExperimentAttribute : Attribute
    {
        public ShouldBeRemovedWithExperimentAttribute(Type experimentType)
        {

        }
    }
}
