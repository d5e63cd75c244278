using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Tools.Web
{
    /// <summary>
    /// Sends requests through a plain HttpClientHandler with a User-Agent naming the program and
    /// its version, so that servers can tell which program asks.
    /// </summary>
    public class ProgramIdentificatorHandler : DelegatingHandler
    {
        public ProgramIdentificatorHandler()
            : base(new HttpClientHandler())
        {
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var program = (Assembly.GetEntryAssembly() ?? typeof(ProgramIdentificatorHandler).Assembly).GetName();
            request.Headers.TryAddWithoutValidation("User-Agent", program.Name + "/" + program.Version);
            return base.SendAsync(request, cancellationToken);
        }
    }
}
