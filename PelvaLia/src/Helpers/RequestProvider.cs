/*
 * Wraps HttpClient for JSON REST calls and turns the outcome of each Get, Post and Put call into a
 * ResultData<TResult> instead of throwing. Each of those overloads builds a fresh client on one
 * shared handler through CreateHttpClient, which may attach a token or send the user to the login
 * page. It then sends the request and passes the response to GetResultData, which maps status
 * codes to success or failure and hands 400 bodies to HandlerBadRequest for message-code handling
 * and version prompts. Any exception on the way is caught and passed to HandleException, which
 * logs it and marks the result failed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using PelvaLia.Config;
using PelvaLia.Models;
using PelvaLia.Services;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    public class RequestProvider
    {
        /// <summary>
        /// Used both to serialize request bodies and to parse responses: camelCase property names,
        /// null values left out, enums written and read as their names.
        /// </summary>
        private readonly JsonSerializerSettings serializerSettings;
        private static RequestProvider baseRequestProvider;
        /// <summary>
        /// Shared by every client that CreateHttpClient makes. Passing false for disposeHandler
        /// keeps it alive when a client is dropped. With UseCookies false the handler keeps no
        /// cookie container, so cookies are not stored or replayed between calls.
        /// </summary>
        private static readonly HttpClientHandler sharedHandler = new HttpClientHandler { UseCookies = false };
        public RequestProvider()
        {
            this.serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };

            this.serializerSettings.Converters.Add(new StringEnumConverter());
        }
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static RequestProvider Current => baseRequestProvider ?? (baseRequestProvider = new RequestProvider());

        /// <summary>
        /// Sends a GET. Any exception, including one from parsing the body, ends in a failed result
        /// rather than reaching the caller.
        /// </summary>
        public async Task<ResultData<TResult>> GetAsync<TResult>(string uri, bool needAuthorization = true)
        {
            var resultData = new ResultData<TResult>();
            try
            {
                var httpClient = await CreateHttpClient(needAuthorization);
                var response = await httpClient.GetAsync(uri);
                resultData = await GetResultData<TResult>(response, uri);
            }
            catch (Exception ex)
            {
                HandleException<TResult>(ex, resultData, uri);
            }

            return resultData;
        }

        /// <summary>
        /// Sends caller-built content unchanged. No request data reaches GetResultData, so error
        /// logs show the body as "null".
        /// </summary>
        public async Task<ResultData<TResult>> PostAsync<TResult>(string uri, HttpContent content, bool needAuthorization = true)
        {
            var resultData = new ResultData<TResult>();
            try
            {
                var httpClient = await CreateHttpClient(needAuthorization);
                var response = await httpClient.PostAsync(uri, content);
                resultData = await GetResultData<TResult>(response, uri);
            }
            catch (Exception ex)
            {
                HandleException<TResult>(ex, resultData, uri);
            }

            return resultData;
        }

        /// <summary>
        /// JSON POST. A non-empty header is added as a header name whose value is a new GUID (see
        /// AddHeaderParameter).
        /// </summary>
        public async Task<ResultData<TResult>> PostAsync<TResult>(string uri, object data, string header = "", bool needAuthorization = true)
        {
            var resultData = new ResultData<TResult>();
            try
            {
                var httpClient = await CreateHttpClient(needAuthorization);
                if (!string.IsNullOrEmpty(header))
                {
                    AddHeaderParameter(httpClient, header);
                }

                // Serialized with the shared settings, so property names go out in camelCase and
                // null properties are left out.
                var content = new StringContent(JsonConvert.SerializeObject(data, serializerSettings));

                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = await httpClient.PostAsync(uri, content);
                resultData = await GetResultData<TResult>(response, uri, data);
            }
            catch (Exception ex)
            {
                HandleException<TResult>(ex, resultData, uri);
            }

            return resultData;
        }

        /// <summary>
        /// Posts an empty body; StringContent gives it the default text/plain content type.
        /// </summary>
        public async Task<ResultData<TResult>> PostAsync<TResult>(string uri, bool needAuthorization = true)
        {
            var resultData = new ResultData<TResult>();
            try
            {
                var httpClient = await CreateHttpClient(needAuthorization);
                var content = new StringContent(""); ;
                var response = await httpClient.PostAsync(uri, content);
                resultData = await GetResultData<TResult>(response, uri);
            }
            catch (Exception ex)
            {
                HandleException<TResult>(ex, resultData, uri);
            }

            return resultData;
        }

        /// <summary>
        /// Same as the object overload, but typed and without the extra header option.
        /// </summary>
        public async Task<ResultData<TResult>> PostAsync<TResult, TFilter>(string uri, TFilter data, bool needAuthorization = true)
        {
            var resultData = new ResultData<TResult>();
            try
            {
                var httpClient = await CreateHttpClient(needAuthorization);
                var content = new StringContent(JsonConvert.SerializeObject(data, serializerSettings));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var response = await httpClient.PostAsync(uri, content);
                resultData = await GetResultData<TResult>(response, uri, data);
            }
            catch (Exception ex)
            {
                HandleException<TResult>(ex, resultData, uri);
            }

            return resultData;
        }

        /// <summary>
        /// The string must already be form-encoded; it is sent as is. GetLoggableRequestBody masks
        /// it in error logs.
        /// </summary>
        public async Task<ResultData<TResult>> PostAsync<TResult>(string uri, string data, bool needAuthorization = true)
        {
            var resultData = new ResultData<TResult>();
            try
            {
                var httpClient = await CreateHttpClient(needAuthorization);
                var content = new StringContent(data);

                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                var response = await httpClient.PostAsync(uri, content);
                resultData = await GetResultData<TResult>(response, uri, data);
            }
            catch (Exception ex)
            {
                HandleException<TResult>(ex, resultData, uri);
            }

            return resultData;
        }

        /// <summary>
        /// Form POST that can carry client credentials. Basic authentication is added after
        /// CreateHttpClient, so it replaces any bearer token set there, and it is added only when
        /// both values are non-blank.
        /// </summary>
        public async Task<ResultData<TResult>> PostAsync<TResult>(string uri, string data, string clientId, string clientSecret, bool needAuthorization = true)
        {
            var resultData = new ResultData<TResult>();
            try
            {
                var httpClient = await CreateHttpClient(needAuthorization);

                if (!string.IsNullOrWhiteSpace(clientId) && !string.IsNullOrWhiteSpace(clientSecret))
                {
                    AddBasicAuthenticationHeader(httpClient, clientId, clientSecret);
                }

                var content = new StringContent(data);

                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                var response = await httpClient.PostAsync(uri, content);
                resultData = await GetResultData<TResult>(response, uri, data);
            }
            catch (Exception ex)
            {
                HandleException<TResult>(ex, resultData, uri);
            }

            return resultData;
        }

        /// <summary>
        /// PUT counterpart of the JSON POST that takes an optional header.
        /// </summary>
        public async Task<ResultData<TResult>> PutAsync<TResult>(string uri, object data, string header = "", bool needAuthorization = true)
        {
            var resultData = new ResultData<TResult>();
            try
            {
                var httpClient = await CreateHttpClient(needAuthorization);
                if (!string.IsNullOrEmpty(header))
                {
                    AddHeaderParameter(httpClient, header);
                }
                var content = new StringContent(JsonConvert.SerializeObject(data, serializerSettings));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var response = await httpClient.PutAsync(uri, content);
                resultData = await GetResultData<TResult>(response, uri, data);
            }
            catch (Exception ex)
            {
                HandleException<TResult>(ex, resultData, uri);
            }

            return resultData;
        }

        /// <summary>
        /// Unlike the other calls, this has no try/catch and does not read the response: exceptions
        /// reach the caller and the status code is not checked.
        /// </summary>
        public async Task DeleteAsync(string uri, bool needAuthorization = true)
        {
            var httpClient = await CreateHttpClient(needAuthorization);
            await httpClient.DeleteAsync(uri);
        }

        /// <summary>
        /// Makes a new client for each request: 180-second timeout, JSON Accept header and the app
        /// API version header. Without authorization it returns at once; otherwise it asks
        /// TokenHelper for a token.
        /// </summary>
        private async Task<HttpClient> CreateHttpClient(bool needAuthorization)
        {
            var httpClient = new HttpClient(sharedHandler, false);
            httpClient.Timeout = TimeSpan.FromSeconds(180);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("AppApiVersion", APIConfig.AppApiVersion.ToString());

            if (!needAuthorization)
            {
                return httpClient;
            }

            // ConfigureAwait(false) lets the rest run off the UI thread, which is why the page
            // change below goes through BeginInvokeOnMainThread.
            var token = await TokenHelper.AcquireTokenAsync().ConfigureAwait(false);
            // A null token logs the user out and swaps the main page for the login page. A client
            // without Authorization is still returned, so the current request is sent anyway.
            if (token == null)
            {
                LoggerHelper.Current.Info("Token = null，Logout!");
                IdentityService.Logout();
                Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new Views.LoginPage());
                return httpClient;
            }

            // An empty access token sends the request without Authorization and without logging
            // out.
            if (string.IsNullOrEmpty(token.AccessToken))
            {
                return httpClient;
            }
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(token.TokenType, token.AccessToken);
            return httpClient;
        }

        private void AddHeaderParameter(HttpClient httpClient, string parameter)
        {
            if (httpClient == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(parameter))
            {
                return;
            }
            // The parameter is the header name and the value is a fresh GUID, so no two requests
            // share a value for it.
            httpClient.DefaultRequestHeaders.Add(parameter, Guid.NewGuid().ToString());
        }

        private void AddBasicAuthenticationHeader(HttpClient httpClient, string clientId, string clientSecret)
        {
            if (httpClient == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret))
            {
                return;
            }
            // Replaces any Authorization header that CreateHttpClient set.
            httpClient.DefaultRequestHeaders.Authorization = new BasicAuthenticationHeaderValue(clientId, clientSecret);
        }
        /// <summary>
        /// Changes the result passed in rather than making a new one. Only the Development
        /// environment gets a localized message; other environments get an empty Message. The
        /// no-network toast is shown in both cases.
        /// </summary>
        private void HandleException<TResult>(Exception ex, ResultData<TResult> result, string uri)
        {
            LoggerHelper.Current.Error($"RequestProvider--uri:{uri}--Exception:" + ex.ToString());
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                ToastHelper.Current.SendToast(I18NPortable.I18N.Current["NetworkConnectionUnavailable"]);
            }
            if (AppPreferences.CurrentEnvironment == AppEnvironment.Development)
            {
                result.IsSuccess = false;
                result.Message = I18NPortable.I18N.Current["SystemIsAbnormal"];
                return;
            }
            result.IsSuccess = false;
            result.Message = "";
        }

        private static string GetLoggableRequestBody(object data)
        {
            // Form strings are masked. Other data is serialized with default Json.NET settings, so
            // names appear as declared, nulls are included, and null data logs as "null".
            return data is string ? "[form data omitted]" : JsonConvert.SerializeObject(data);
        }

        private async Task<ResultData<TResult>> GetResultData<TResult>(HttpResponseMessage response, string uri, object data = null)
        {

            // A debug toast is sent for every response except those whose URI contains the checked
            // substring.
            if (!uri.Contains("EbayMsgSync"))
            {
                ToastHelper.Current.DebugSendToast("x", false);
            }

            var code = response.StatusCode;
            var responseContent = await response.Content.ReadAsStringAsync();

            // Non-OK responses are logged with thread ID, URI, request body and response text.
            // With no internet the method returns early, and the message ends with the status
            // name; for example, a 503 adds "ServiceUnavailable".
            if (code != HttpStatusCode.OK)
            {
                LoggerHelper.Current.Error($"--APILog-ThreadID:{System.Threading.Thread.CurrentThread.ManagedThreadId}-ResponseCode:{code}-RquestURI:{uri}-RquestBody:{GetLoggableRequestBody(data)}-ResponseContent{responseContent}");
                if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                {
                    return new ResultData<TResult> { IsSuccess = false, Message = I18NPortable.I18N.Current["NetworkConnectionUnavailable"] + code.ToString() };
                }

            }
            switch (code)
            {
                case HttpStatusCode.OK:

                    // An empty 200 body counts as success with Data left at its default.
                    if (string.IsNullOrEmpty(responseContent))
                    {
                        return new ResultData<TResult> { IsSuccess = true, Message = "" };
                    }

                    // Parsed on the thread pool. A malformed body throws out of this method and
                    // the caller's catch turns it into a HandleException failure.
                    var resultObject = await Task.Run(() => JsonConvert.DeserializeObject<TResult>(responseContent, serializerSettings));
                    return new ResultData<TResult> { IsSuccess = true, Data = resultObject, Message = "" };
                case HttpStatusCode.BadRequest:

                    return await HandlerBadRequest<TResult>(responseContent, code, uri, data);
                // 201 and 204 succeed with the raw body as Message and Data left at its default.
                case HttpStatusCode.Created:
                    return new ResultData<TResult> { IsSuccess = true, Message = responseContent };
                case HttpStatusCode.NoContent:
                    return new ResultData<TResult> { IsSuccess = true, Message = responseContent };
                case HttpStatusCode.RequestTimeout:
                    return new ResultData<TResult> { IsSuccess = false, Message = responseContent, LoadStatus = LoadMoreStatus.StausError };
                case HttpStatusCode.Unauthorized:
                    // Refreshes the token for the next call; when the refresh is refused the user is
                    // logged out. This request is not retried and still reports failure.
                    if (await TokenHelper.AcquireTokenAsync(true) == null) Device.BeginInvokeOnMainThread(() => FormsToolkit.MessagingService.Current.SendMessage(MessageKeys.LogoutKey));
                    return new ResultData<TResult> { IsSuccess = false, Message = "" };
                default:

                    // Any other status, redirects and 5xx included, fails with an empty message.
                    return new ResultData<TResult> { IsSuccess = false, Message = "", LoadStatus = LoadMoreStatus.StausError };
            }
        }

        /// <summary>
        /// Turns a 400 body into a result. Empty bodies and OAuth invalid_grant replies fail at
        /// once, and an unparsable body is logged and returned raw. Otherwise the server's MsgCode
        /// decides the outcome: the version code shows a prompt, and any other code is translated
        /// through I18N.
        /// </summary>
        private async Task<ResultData<TResult>> HandlerBadRequest<TResult>(string responseContent, HttpStatusCode code, string uri, object data = null)
        {

            if (string.IsNullOrEmpty(responseContent))
            {
                return new ResultData<TResult> { IsSuccess = false, Message = "", LoadStatus = LoadMoreStatus.StausError };
            }
            if (responseContent.Contains("invalid_grant"))
            {
                return new ResultData<TResult> { IsSuccess = false, Message = responseContent, LoadStatus = LoadMoreStatus.StausError };
            }
            MessageEntity messageEntity = new MessageEntity();
            try
            {
                messageEntity = await Task.Run(() => JsonConvert.DeserializeObject<MessageEntity>(responseContent, serializerSettings));
            }
            catch (Exception)
            {
                LoggerHelper.Current.Error($"--APILog-ThreadID:{System.Threading.Thread.CurrentThread.ManagedThreadId}-ResponseCode:{code}-RquestURI:{uri}-RquestBody:{GetLoggableRequestBody(data)}-ResponseContent{responseContent}");
                return new ResultData<TResult> { IsSuccess = false, Message = responseContent, LoadStatus = LoadMoreStatus.StausError };
            }
            // The enum name is lowercased before the compare, so the server must send the code in
            // lowercase: "PA_2000005" becomes "pa_2000005".
            if (messageEntity.MsgCode == MobileMessageCodeType.PA_2000005.ToString().ToLower())
            {

                // Picks the prompt text and LoadStatus by whether the installed app is the latest
                // version: "new version to be available" if so, "please upgrade" if not.
                if (await Helpers.Version.CrossVersionHelper.Current.IsUsingLatestVersion())
                {
                    // Shows at most one PromptMessagePage. If one is already on the popup stack,
                    // no new one is pushed, even if its text is different.
                    var popup = Rg.Plugins.Popup.Services.PopupNavigation
                    .Instance
                    .PopupStack.FirstOrDefault(page => page is Views.Shared.PromptMessagePage);

                    if (popup == null)
                    {
                        popup = new Views.Shared.PromptMessagePage(I18NPortable.I18N.Current["Prompt"], I18NPortable.I18N.Current["NewVersionToBeAvailbe"]);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
                    }

                    return new ResultData<TResult> { IsSuccess = false, Message = "", MsgCode = messageEntity.MsgCode, MessageEntity = messageEntity, LoadStatus = LoadMoreStatus.StausNewVersionToBeAvailbe };
                }
                else
                {
                    var popup = Rg.Plugins.Popup.Services.PopupNavigation
                   .Instance
                   .PopupStack.FirstOrDefault(page => page is Views.Shared.PromptMessagePage);

                    if (popup == null)
                    {
                        popup = new Views.Shared.PromptMessagePage(I18NPortable.I18N.Current["Prompt"], I18NPortable.I18N.Current["PleaseUpgradeToNewVersion"]);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
                    }

                    return new ResultData<TResult> { IsSuccess = false, Message = "", MsgCode = messageEntity.MsgCode, MessageEntity = messageEntity, LoadStatus = LoadMoreStatus.StausPleaseUpgradeToNewVersion};
                }
            }

            // The MsgCode doubles as the localization key for the user-facing message.
            return new ResultData<TResult> { IsSuccess = false, Message = I18NPortable.I18N.Current[messageEntity.MsgCode], MsgCode = messageEntity.MsgCode, MessageEntity = messageEntity, LoadStatus = LoadMoreStatus.StausError };

        }
    }
}
