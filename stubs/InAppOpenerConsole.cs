// Stand-in for the host's in-app browser window (IInAppOpener): prints the link it would open with
// the pack and offer type, and remembers the last link.
using System;
using Common.Tools;
using Monetization.Payments;

namespace Stubs
{
    public class InAppOpenerConsole : IInAppOpener
    {
        public string LastLink { get; private set; }

        public void OpenInApp(string link, PackType pack, OfferType type)
        {
            LastLink = link;
            Console.WriteLine("in-app browser opens ({0}, {1}): {2}", pack, type, link);
        }
    }
}
