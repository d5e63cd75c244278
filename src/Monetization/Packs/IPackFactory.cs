/*
 * Creates IPack instances for callers that need a pack.
 */
namespace Monetization.Packs
{
    public interface IPackFactory
    {
        IPack CreateInstance();
    }
}
