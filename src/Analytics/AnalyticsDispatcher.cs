using System;
using System.Collections.Generic;
using System.Linq;
using Common.App;
using NLog;

namespace Analytics
{
    /// <summary>
    /// The library's <see cref="IAnalytics"/>: hands every event to each registered sender and
    /// passes application shutdown on to the senders that handle it. A sender that throws is
    /// logged and skipped, so it stops neither the other senders nor the caller.
    /// </summary>
    public class AnalyticsDispatcher : IAnalytics, IApplicationShutdownHandler
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IAnalyticsSender[] _senders;

        public AnalyticsDispatcher(IEnumerable<IAnalyticsSender> senders)
        {
            _senders = senders.ToArray();
        }

        public void HandleEvent(IEvent e)
        {
            foreach (var sender in _senders)
            {
                try
                {
                    sender.Send(e);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Analytics sender {0} failed on {1}", sender.GetType().Name, e?.GetType().Name);
                }
            }
        }

        public void HandleApplicationShutdown()
        {
            foreach (var handler in _senders.OfType<IApplicationShutdownHandler>())
            {
                try
                {
                    handler.HandleApplicationShutdown();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Analytics sender {0} failed at shutdown", handler.GetType().Name);
                }
            }
        }
    }
}
