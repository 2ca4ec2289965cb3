/*
 * Fetches and saves a ContentViewModel over HTTP with JSON bodies. Each public method creates its
 * own HttpClient, applies the shared SgToken, and sends its request through
 * HttpRetryUtilExtensions.ExecuteWithRetry. A non-success status becomes
 * UnsuccessfulResponseException, and wrapped request failures go through
 * HandleHttpRequestException. Successful bodies are deserialized by ReadDeserializeContent, and
 * saving first calls keyValueStoreHandler.RefreshToken for the target server.
 */
using Rennotia.Notification.Office.Actor;
using Rennotia.Notification.Office.Framework.Processes;
using Rennotia.Notification.Office.Framework.Servers;
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Text;
using Rennotia.Notification.Office;
using System.Net.Http;
using System.Net.Http.Formatting;


namespace Rennotia.Notification.Office.Framework.Clients
{
    public class ContentClient
    {
        /// <summary>
        /// Token applied to every HttpClient this class creates.
        /// </summary>
        private readonly SgToken sgToken;
        private readonly ServerAddressBuilder addressBuilder;
        private readonly ILogger<ContentClient> logger;
        private readonly KeyValueStoreHandler keyValueStoreHandler;

        public ContentClient(SgToken sgToken, ServerAddressBuilder addressBuilder, ILogger<ContentClient> logger, KeyValueStoreHandler keyValueStoreHandler)
        {
            this.sgToken = sgToken;
            this.addressBuilder = addressBuilder;
            this.logger = logger;
            this.keyValueStoreHandler = keyValueStoreHandler;
        }

        /// <summary>
        /// Reads from the address builder's base address plus its get-content path, and throws on
        /// request failure or a non-success status.
        /// </summary>
        public ContentViewModel GetContent()
        {
            HttpResponseMessage response = null;

            using (var httpClient = new HttpClient())
            {
                httpClient.ConfigureToken(sgToken);
                logger.LogDebug("Get token: [redacted]");

                try
                {
                    // The request is started inside the lambda, so each call from ExecuteWithRetry
                    // sends it anew.
                    response = HttpRetryUtilExtensions.ExecuteWithRetry(() => httpClient.GetAsync(addressBuilder.BaseAddress + addressBuilder.BuildEntityGetContentAddress()), logger);
                }
                catch (AggregateException aggregateException)
                {
                    HandleHttpRequestException(aggregateException);
                }

                // This line is reached only when nothing was caught, because
                // HandleHttpRequestException always throws, so response is set here.
                if (!response.IsSuccessStatusCode)
                {
                    throw new UnsuccessfulResponseException(response);
                }

                return ReadDeserializeContent(response);
            }

        }

        /// <summary>
        /// Posts to the base address in saveProtocol rather than addressBuilder.BaseAddress, and
        /// returns the server's reply as a new ContentViewModel.
        /// </summary>
        public ContentViewModel SaveContent(ContentViewModel content, SgOfficeOpenDocumentProtocol saveProtocol)
        {
            HttpResponseMessage response = null;
            using (var httpClient = new HttpClient())
            {
                string serverBaseAddress = saveProtocol.Settings.ServerAddressSettings.BaseAddress;

                // Runs before ConfigureToken and uses the same base address the request goes to.
                keyValueStoreHandler.RefreshToken(serverBaseAddress);

                httpClient.ConfigureToken(sgToken);
                logger.LogDebug("Save token: [redacted]");
                try
                {
                    // The body is built inside the lambda, so each attempt gets its own UTF-8
                    // application/json StringContent.
                    response = HttpRetryUtilExtensions.ExecuteWithRetry(() => httpClient.PostAsync(serverBaseAddress + addressBuilder.BuildEntitySaveContentAddress(saveProtocol),
                    new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, JsonMediaTypeFormatter.DefaultMediaType.MediaType)), logger);

                }
                catch (AggregateException aggregateException)
                {
                    HandleHttpRequestException(aggregateException);
                }
                if (!response.IsSuccessStatusCode)
                {
                    logger.LogDebug("Unsuccessful Response Information:");
                    logger.LogDebug("Token: [redacted]");
                    logger.LogDebug("Cookies: [redacted]");

                    throw new UnsuccessfulResponseException(response);
                }

                return ReadDeserializeContent(response);
            }
        }

        /// <summary>
        /// Always throws: the first inner HttpRequestException if there is one, so callers can
        /// catch that type directly, and otherwise the aggregate itself.
        /// </summary>
        private void HandleHttpRequestException(AggregateException aggregateException)
        {
            var httpRequestException = aggregateException.InnerExceptions.FirstOrDefault(e => e is HttpRequestException) as HttpRequestException;

            if (httpRequestException != null)
            {
                throw httpRequestException;
            }
            else
            {
                throw aggregateException;
            }
        }

        private static ContentViewModel ReadDeserializeContent(HttpResponseMessage response)
        {
            // Blocks on the asynchronous read, then maps the JSON body onto ContentViewModel.
            return JsonConvert.DeserializeObject<ContentViewModel>(response.Content.ReadAsStringAsync().Result);
        }
    }
}
