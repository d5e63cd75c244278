// Stand-in for the key-activation statistics server: records each key reported as activated.
using System.Collections.Generic;
using Common.Tools.License;

namespace Stubs
{
    public class KeyActivationStatistics : IKeyActivationStatisticsSender
    {
        public List<string> ActivatedKeys { get; } = new List<string>();

        public void SendKeyActivation(string key)
        {
            ActivatedKeys.Add(key);
        }
    }
}
