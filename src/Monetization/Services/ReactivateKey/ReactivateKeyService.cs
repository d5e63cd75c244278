/*
 * Runs the key-reactivation flow. It reports when reactivation is offered, and on request sends
 * the key with a machine hash to the reactivation API. The user then learns the outcome through a
 * dialog, and an analytics event is logged. A success and a refusal with a waiting period each
 * show a dialog. Any other failure returns false with no dialog and no event.
 */
using System;
using System.Globalization;
using Analytics;
using Analytics.Events.FVC;
using Common.DravotoDialogs;
using Common.Tools;
using Common.Tools.HashCalculators;
using Monetization.Model;

namespace Monetization.Services.ReactivateKey
{
    /// <summary>
    /// Представляет поведение UI - реактивация ключа
    /// </summary>
    public class ReactivateKeyService : IReactivateKeyService
    {
        private readonly IDravotoDialogShower _dravotoDialogShower;
        private readonly IReactivateKeyApi _reactivateKeyApi;
        private readonly IHashCalculator _hashCalculator;
        private readonly IReactivateKeyTextProvider _reactivateKeyTextProvider;
        private readonly IAnalytics _analytics;

        public ReactivateKeyService(IDravotoDialogShower dravotoDialogShower, IReactivateKeyApi reactivateKeyApi, IHashCalculator hashCalculator, IReactivateKeyTextProvider reactivateKeyTextProvider, IAnalytics analytics)
        {
            _dravotoDialogShower = dravotoDialogShower;
            _reactivateKeyApi = reactivateKeyApi;
            _hashCalculator = hashCalculator;
            _reactivateKeyTextProvider = reactivateKeyTextProvider;
            _analytics = analytics;
        }

        public void HandleKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            // Only results that allow reactivation log the show event; all others are ignored.
            if(keyValidationResult.CanReactivate)
                _analytics.HandleEvent(new ReactivateKeyShowEvent());
        }
        /// <summary>
        /// Попытаться реактивировать ключ для данного устройства
        /// </summary>
        /// <param name="key">Ключ для реактивации</param>
        /// <returns>Результат выполнения</returns>
        public bool TryReactivateKey(string key)
        {
            // The hash calculator's result, turned into a string, is what the API receives as the
            // machine guid.
            var hash = _hashCalculator.GetHash().ToString();

            var reactivateResponse = _reactivateKeyApi.ReactivateKeyForMachine(key, hash);

            if (reactivateResponse.IsSuccess)
            {
                _analytics.HandleEvent(new ReactivateKeySuccessEvent());

                _dravotoDialogShower.Show(_reactivateKeyTextProvider.ReactivationSuccessTitleText,_reactivateKeyTextProvider.ReactivationSuccessText, DravotoDialogIcon.Success);
                return true;
            }

            // A refusal with a waiting period has an empty message and a positive day count.
            // API-side errors carry a message and -1 days, so they skip this branch and return
            // false silently.
            if (string.IsNullOrEmpty(reactivateResponse.Message) && reactivateResponse.DaysBeforeNextActivation > 0)
            {
                _analytics.HandleEvent(new ReactivateKeyFailedEvent());

                // For example, DaysBeforeNextActivation 3 gives the date three days after today.
                // That date is formatted in the current UI culture's short date pattern and
                // becomes the failed text's only format argument.
                var dateOfFirstPossibleReactivation = DateTime.Today.AddDays(reactivateResponse.DaysBeforeNextActivation).Date;
                var msg = string.Format(_reactivateKeyTextProvider.ReactivationFailedText, dateOfFirstPossibleReactivation.ToString("d",CultureInfo.CurrentUICulture));

                _dravotoDialogShower.Show(_reactivateKeyTextProvider.ReactivationFailedTitleText, msg);
                return false;
            }

            return false;
        }
    }
}
