/*
 * Watches HTTP responses and acts only on those whose Content-Type starts with application/pdf,
 * ignoring case. For those it sets Access-Control-Allow-Origin to * and invokes PdfLoaded with
 * true.
 */
using System;
using Gecko.Net;
using Gecko.Observers;

namespace Gecko
{
    public class RequestObserver : BaseHttpRequestResponseObserver
    {
        public Action<bool> PdfLoaded { get; set; }

        protected override void Response(HttpChannel channel)
        {
            // Any exception from reading or setting headers, or from the PdfLoaded callback, is
            // caught and discarded.
            try
            {
                string contentType = channel.GetResponseHeader("Content-Type");
                if (contentType == null || !contentType.StartsWith("application/pdf", StringComparison.OrdinalIgnoreCase))
                    return;

                channel.SetResponseHeader("Access-Control-Allow-Origin", "*", true);

                if (PdfLoaded != null)
                {
                    PdfLoaded.Invoke(true);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
