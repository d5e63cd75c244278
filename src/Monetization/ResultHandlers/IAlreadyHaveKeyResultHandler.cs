/*
 * Receives the results of the already-have-key dialog: key edits, acceptance, reactivation and
 * cancel.
 */
namespace Monetization.ResultHandlers
{
    public interface IAlreadyHaveKeyResultHandler
    {
        void HandleKeyChanged(string key);
        void HandleEnteredKeyAccept(string key);
        void HandleCancel();
        void HandleReactivateKey(string key);
    }
}
