// Declares the namespace Monetization.Payments.Packs.Common, which the duration constraint text
// provider interfaces import; no type in it is used.
namespace Monetization.Payments.Packs.Common
{
}
