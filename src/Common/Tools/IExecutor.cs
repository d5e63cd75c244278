using System;

namespace Common.Tools
{
    /// <summary>
    /// Runs actions on behalf of the caller, on the same thread or another one.
    /// </summary>
    public interface IExecutor
    {
        void Execute(Action action);

        void Execute(Action<object> action, object parameter);
    }
}
