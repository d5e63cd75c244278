using System;

namespace Common.Interfaces
{
    /// <summary>
    /// Reads a web resource as text.
    /// </summary>
    public interface IWebClient
    {
        /// <summary>
        /// Synchronous HTTP GET; throws when the server cannot be reached or answers with an error.
        /// </summary>
        string GetString(Uri address);
    }
}
