using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.Tools.HashCalculators
{
    /// <summary>
    /// Hashes what the operating system reports about this machine (its name, domain and
    /// processor count) into a Guid, so the hash stays the same from run to run.
    /// </summary>
    public class SoftwareHashCalculator : IHashCalculator
    {
        public Guid GetHash()
        {
            var identity = string.Join("|", Environment.MachineName, Environment.UserDomainName, Environment.ProcessorCount);

            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(identity)));
            }
        }
    }
}
