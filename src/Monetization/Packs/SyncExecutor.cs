namespace Monetization.Packs
{
    using System;
    using Common.Tools;

    /// <summary>
    /// Executes action in the same thread.
    /// </summary>
    public class SyncExecutor : IExecutor
    {
        /// <summary>
        /// Exceptions from the action reach the caller directly.
        /// </summary>
        public void Execute(Action action)
        {
            action();
        }

        public void Execute(Action<object> action, object parameter)
        {
            action(parameter);
        }
    }
}
