// Stand-in for System.Web.Services' SoapHttpClientProtocol (not in .NET 10), the base of the web-reference proxies: posts one SOAP 1.1 call and returns its result; a fault or an HTTP error throws.
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;

namespace FenriNia.Droid
{
    /// <summary>
    /// Subclasses call Invoke with the web method name and named string arguments; Url must be set
    /// before any call.
    /// </summary>
    public abstract class SoapHttpClientProtocol
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        public string Url { get; set; }

        /// <summary>
        /// Milliseconds; 100000 means a 100-second limit per call.
        /// </summary>
        public int Timeout { get; set; } = 100000;

        protected string Invoke(string methodName, params (string Name, string Value)[] parameters)
        {
            // Arguments whose value is null get no element in the request body.
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", new XElement(Tempuri + methodName,
                    parameters.Where(p => p.Value != null).Select(p => new XElement(Tempuri + p.Name, p.Value)))));
            // A fresh client per call means a changed Timeout applies from the next call.
            using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(Timeout) })
            using (var request = new HttpRequestMessage(HttpMethod.Post, Url))
            {
                request.Content = new StringContent("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting), Encoding.UTF8, "text/xml");
                // SOAPAction is the quoted tempuri namespace followed by the method name.
                request.Headers.Add("SOAPAction", "\"http://tempuri.org/" + methodName + "\"");
                // Send blocks the calling thread until the reply arrives.
                using (HttpResponseMessage response = client.Send(request))
                {
                    string reply = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        // A fault's faultstring becomes the message; otherwise status and reason
                        // are used, e.g. "500 Internal Server Error".
                        XElement fault = reply.Contains("Fault") ? XDocument.Parse(reply).Descendants(Soap + "Fault").FirstOrDefault() : null;
                        throw new HttpRequestException(fault?.Element("faultstring")?.Value ?? ((int)response.StatusCode + " " + response.ReasonPhrase));
                    }
                    // Returns the text of methodName + "Result", e.g. NewProcessRequestResult, or
                    // null if absent.
                    return XDocument.Parse(reply).Descendants(Tempuri + methodName + "Result").FirstOrDefault()?.Value;
                }
            }
        }
    }
}
