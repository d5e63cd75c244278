/*
 * Runs actions on the WPF application dispatcher without making the caller wait: each Execute
 * starts a delegate on a thread-pool thread, and that thread blocks in Dispatcher.Invoke until the
 * UI thread has run the action.
 */
namespace Monetization.Packs
{
    using System;
    using System.Windows;
    using Common.Tools;

    public class AsyncExecutor : IExecutor
    {
        public void Execute(Action action)
        {
            var t = new Action(() =>
            {
                Application.Current.Dispatcher.Invoke(action);
            });

            t.BeginInvoke(null, null);
        }

        public void Execute(Action<object> action, object parameter)
        {
            var t = new Action<object>((p) =>
            {
                Application.Current.Dispatcher.Invoke(action, p);
            });

            t.BeginInvoke(parameter, null, null);
        }
    }
}
