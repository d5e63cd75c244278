/*
 * Purchase form texts: a header, a top body text and two description texts, plus the inherited
 * payment button labels.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public interface IPackFormsTextProvider : IPaymentsButtonTextProvider
    {
        string PurchaseHeader { get; }

        string PurchaseBodyTopText { get; }

        string PurchaseBodyDescriptionText { get; }

        string PurchaseBodyAdditionalDescriptionText { get; }
    }
}
