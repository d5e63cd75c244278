/*
 * Receives enter-key view results: key edits, acceptance, the get-key, reactivate and free-key
 * links, and close. Only the get-key link takes no key.
 */
namespace Monetization.ResultHandlers
{
    public interface IEnterKeyResultHandler : ICloseHandler
    {
        void HandleKeyChanged(string key);
        void HandleEnteredKeyAccept(string key);
        void HandleGetKeyLink();
        void HandleReactivateKeyLink(string key);
        void HandleGetFreeKeyLink(string key);
    }
}
