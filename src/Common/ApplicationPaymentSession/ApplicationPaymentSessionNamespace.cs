// Declares the namespace Common.ApplicationPaymentSession, which the payment link generators
// import; no type in it is used.
namespace Common.ApplicationPaymentSession
{
}
