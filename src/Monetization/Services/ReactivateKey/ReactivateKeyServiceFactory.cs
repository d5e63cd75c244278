/*
 * Fluent builder for the reactivation service. WithAnalytics and WithEnvironment store the shared
 * dependencies, and Create wires them together with new dialog, web client, hash and text objects.
 */
using Analytics;
using Common;
using Common.DravotoDialogs;
using Common.Tools;
using Common.Tools.HashCalculators;

namespace Monetization.Services.ReactivateKey
{
    public class ReactivateKeyServiceFactory
    {
        private IAnalytics _analytics;
        private IEnvironmentProvider _environmentProvider;

        public ReactivateKeyServiceFactory WithAnalytics(IAnalytics analytics)
        {
            _analytics = analytics;
            return this;
        }

        public ReactivateKeyServiceFactory WithEnvironment(IEnvironmentProvider environmentProvider)
        {
            _environmentProvider = environmentProvider;
            return this;
        }

        /// <summary>
        /// Fields not set beforehand are passed on as null. A null environment provider only shows
        /// up later, as a failed response once a reactivation request runs.
        /// </summary>
        public IReactivateKeyService Create()
        {
            return new ReactivateKeyService(new DravotoDialogShower(), new ReactivateKeyApi(new WebClient(), _environmentProvider), new SoftwareHashCalculator(), new ReactivateKeyTextProvider(), _analytics);
        }
    }
}
