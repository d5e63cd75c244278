// Stand-in for the host's unlimited-downloads gift (IGift): a flag held in memory, set by Obtain;
// a gift obtained earlier can be given to the constructor.
using Monetization.Model;

namespace Stubs
{
    public class UnlimitedDownloadsGift : IGift
    {
        public UnlimitedDownloadsGift(bool isObtained = false)
        {
            IsObtained = isObtained;
        }

        public bool IsObtained { get; private set; }

        public void Obtain()
        {
            IsObtained = true;
        }
    }
}
