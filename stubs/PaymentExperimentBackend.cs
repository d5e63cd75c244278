// Stand-in for the vendor's payment experiment backend (IPaymentExperimentRetriever): the running
// experiments are read from a JSON text handed to it, e.g.
// [{"ProductName":"premiumconversionunlimited","Variant":"B","Link":"https://pay.vendor.example/b"}].
// For a product with an experiment it answers the experiment's link with price, country and
// referrer (already query-safe) added to the query; for any other product an empty experiment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Monetization.Payments.PaymentExperiment;
using Newtonsoft.Json;

namespace Stubs
{
    public class PaymentExperimentBackend : IPaymentExperimentRetriever
    {
        private readonly List<Experiment> _experiments;

        public PaymentExperimentBackend(string experimentsJson)
        {
            _experiments = JsonConvert.DeserializeObject<List<Experiment>>(experimentsJson ?? "[]") ?? new List<Experiment>();
        }

        public PaymentExperiment GetExperiment(string productName, double paymentAmount, string country, string referrer)
        {
            var experiment = _experiments.FirstOrDefault(e => e.ProductName == productName);
            if (experiment == null)
            {
                return new PaymentExperiment();
            }

            return new PaymentExperiment
            {
                Link = string.Format("{0}?price={1}&country={2}&referrer={3}",
                    experiment.Link,
                    paymentAmount.ToString(CultureInfo.InvariantCulture),
                    Uri.EscapeDataString(country ?? string.Empty),
                    referrer),
                Variant = experiment.Variant
            };
        }

        private class Experiment
        {
            public string ProductName { get; set; }
            public string Variant { get; set; }
            public string Link { get; set; }
        }
    }
}
