// Declares the namespace Common.PayPalAPIClient, which PayPalLinkGenerator imports; no type in it
// is used.
namespace Common.PayPalAPIClient
{
}
