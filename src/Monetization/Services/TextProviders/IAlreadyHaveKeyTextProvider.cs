/*
 * Key-validation texts plus a read-only title and a settable pack name.
 */
namespace Monetization.Services.TextProviders
{
    public interface IAlreadyHaveKeyTextProvider : IKeyValidationTextProvider
    {
        string PackName { get; set; }

        string Title { get; }
    }
}
