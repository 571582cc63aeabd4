/*
 * Wraps a remote backend that is reached through one POST endpoint. Each public call builds a
 * method-call string such as Transaction.acceptGift('s1','u1'), may encrypt it, and sends it
 * through RestSharp. With the nonce flag on, a Security.getNonce() request runs first, and its
 * server nonce, a fresh client nonce and a SHA-256 hash are added before the real request goes
 * out. Each operation keeps one in-flight handle, which is aborted on a repeat call, and reports
 * through its own pair of success and failure signals. Every response callback decrypts the body,
 * runs the shared error check, then deserializes a typed payload.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using TalriNix.Aviation;
using TalriNix.Client;
using TalriNix.Signal;
using RestSharp;
using Log = BRAROZA.Log;

namespace TalriNix
{               
    public class ChickenBackendClient : BackendClientBase
    {
        private const string version = "2.0";
        /// <summary>
        /// Path relative to the base URL. Every request posts here, the nonce request included.
        /// </summary>
        private const string WebserviceUrl = "/v/2.0/interface.php";

        /// <summary>
        /// When true, the method string is sent encrypted in parameter "x" and every response body
        /// is decrypted before it is checked. When false, the plain string goes in "y".
        /// </summary>
        private bool _useEncryption = true;
        /// <summary>
        /// When true, every call first fetches a server nonce through NonceRedirect before the real
        /// request is sent.
        /// </summary>
        private bool _useNonce = true;

        /// <summary>
        /// One handle per operation, so a repeat call can abort the earlier request. SetHandle
        /// writes these slots, choosing the slot by response callback.
        /// </summary>
        private RestRequestAsyncHandle pingHandle;
        private RestRequestAsyncHandle nonceHandle;
        private RestRequestAsyncHandle countTransactionsHandle;
        private RestRequestAsyncHandle checkTransactionsHandle;
        private RestRequestAsyncHandle giftItemHandle;
        private RestRequestAsyncHandle acceptGiftHandle;
        private RestRequestAsyncHandle declineGiftHandle;
        private RestRequestAsyncHandle acceptRequestHandle;
        private RestRequestAsyncHandle declineRequestHandle;
        private RestRequestAsyncHandle requestItemHandle;
        private RestRequestAsyncHandle registerUserHandle;
        private RestRequestAsyncHandle getUserActionsHandle;
       
        #region Success Signals
        /// <summary>
        /// Success signals fire only after ContainsResponseErrors passes. They are public fields
        /// because the base class finds them by reflection to assign their dispatcher.
        /// </summary>
        public USignal<string> OnPingComplete = new USignal<string>();
        public USignal<TransactionAmountItem> OnCountTransactionsComplete = new USignal<TransactionAmountItem>();
        public USignal<List<TransactionItem>> OnCheckTransactionsComplete = new USignal<List<TransactionItem>>();
        public USignal<RegistrationItem> OnRegisterUserComplete = new USignal<RegistrationItem>();

        public USignal OnGiftItemComplete = new USignal();
        public USignal<TransactionItem> OnAcceptGiftComplete = new USignal<TransactionItem>();
        public USignal<TransactionItem> OnDeclineGiftComplete = new USignal<TransactionItem>();
        public USignal OnRequestItemComplete = new USignal();
        public USignal<TransactionItem> OnAcceptRequestComplete = new USignal<TransactionItem>();   
        public USignal<TransactionItem> OnDeclineRequestComplete = new USignal<TransactionItem>();
        public USignal<List<ActionItem>> OnGetUserActionsComplete = new USignal<List<ActionItem>>();

        #endregion

        #region Error signals

        /// <summary>
        /// Each failure signal receives the ErrorCode chosen by ContainsResponseErrors: Aborted,
        /// TimedOut, RequestFailed or CustomError.
        /// </summary>
        public USignal<ErrorCode> OnPingFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnCountTransactionsFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnCheckTransactionsFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnRegisterUserFailed = new USignal<ErrorCode>();

        public USignal<ErrorCode> OnGiftItemFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnAcceptGiftFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnDeclineGiftFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnRequestItemFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnAcceptRequestFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnDeclineRequestFailed = new USignal<ErrorCode>();
        public USignal<ErrorCode> OnGetUserActionsFailed = new USignal<ErrorCode>();

        #endregion Error signals

        public ChickenBackendClient(string endpoint) : base(endpoint)
        {

        }
        
        /// <summary>
        /// The setter parses with System.Uri, so a malformed string throws UriFormatException
        /// before the client's base URL is replaced.
        /// </summary>
        public string Endpoint
        {
            get { return restClient.BaseUrl.ToString(); }
            set { restClient.BaseUrl = new System.Uri(value); }
        }

        private string StripBaseUrl(string url)
        {
            return url.Replace(restClient.BaseUrl.AbsoluteUri, string.Empty);
        }

        public void PingBackend()
        {
            // Aborting the earlier ping first keeps at most one ping per client in flight. If
            // RestSharp reports the abort to its callback, ContainsResponseErrors maps it to
            // ErrorCode.Aborted.
            if (pingHandle != null)
                pingHandle.Abort();

            SendBackendMethod("Debug.ping()", pingHandle, PingBackendResponse);
        }

        public void CountTransactions(string uid)
        {
            if (countTransactionsHandle != null)
                countTransactionsHandle.Abort();

            // Arguments are inserted verbatim between single quotes. For example, uid "42" yields
            // Transaction.countTransactions('42').
            SendBackendMethod("Transaction.countTransactions('" + uid + "')", countTransactionsHandle, CountTransactionsResponse);
        }

        public void CheckTransactions(string uid)
        {
            if (checkTransactionsHandle != null)
                checkTransactionsHandle.Abort();

            SendBackendMethod("Transaction.checkTransactions('" + uid + "')", checkTransactionsHandle, CheckTransactionsResponse);
        }

        public void GiftItem(string userID, string friendID, string itemID, string amount, string onlyonce = "false")
        {
            if (giftItemHandle != null)
                giftItemHandle.Abort();

            // onlyonce is a string that defaults to "false". Gifting item "7" x "5" from "1" to
            // "2" builds Transaction.giftItem('1','2','7','5', 'false'), with a space before the
            // last argument.
            SendBackendMethod("Transaction.giftItem('" + userID + "','" + friendID + "','" + itemID + "','" + amount + "', '" + onlyonce + "')", giftItemHandle, GiftItemResponse);
        }

        public void AcceptGift(string sid, string uid)
        {
            if (acceptGiftHandle != null)
                acceptGiftHandle.Abort();

            SendBackendMethod("Transaction.acceptGift('" + sid + "','" + uid + "')", acceptGiftHandle, AcceptGiftResponse);
        }

        public void DeclineGift(string sid, string uid)
        {
            if (declineGiftHandle != null)
                declineGiftHandle.Abort();

            SendBackendMethod("Transaction.declineGift('" + sid + "','" + uid + "')", declineGiftHandle, DeclineGiftResponse);
        }

        public void RequestItem(string userID, string friendID, string itemID, string amount)
        {
            if (requestItemHandle != null)
                requestItemHandle.Abort();

            SendBackendMethod("Transaction.requestItem('" + userID + "','" + friendID + "','" + itemID + "','" + amount + "')", requestItemHandle, RequestItemResponse);
        }

        public void AcceptRequest(string sid, string uid)
        {
            if (acceptRequestHandle != null)
                acceptRequestHandle.Abort();

            SendBackendMethod("Transaction.acceptRequest('" + sid + "','" + uid + "')", acceptRequestHandle, AcceptRequestResponse);
        }

        public void DeclineRequest(string sid, string uid)
        {
            if (declineRequestHandle != null)
                declineRequestHandle.Abort();

            SendBackendMethod("Transaction.declineRequest('" + sid + "','" + uid + "')", declineRequestHandle, DeclineRequestResponse);
        }

        public void RegisterUser(string uid)
        {
            if (registerUserHandle != null)
                registerUserHandle.Abort();

            SendBackendMethod("Gigya.registerUser('" + uid + "')", registerUserHandle, RegisterUserResponse);
        }

        public void GetUserActions(string uid)
        {
            if (getUserActionsHandle != null)
                getUserActionsHandle.Abort();

            SendBackendMethod("Gigya.getActions('" + uid + "')", getUserActionsHandle, GetUserActionsResponse);
        }

        #region RestSharp Response Callbacks

        /// <summary>
        /// Decryption must come before the error check, because ContainsResponseErrors deserializes
        /// Content to read Res. The ping payload is passed on as its ToString text.
        /// </summary>
        private void PingBackendResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnPingFailed))
                return;

            // Content is deserialized a second time, now into the operation's own response type.
            var result = deserializer.Deserialize<BackendResponse>(response);
            OnPingComplete.Dispatch(result.Payload.ToString());
        }

        private void CountTransactionsResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnCountTransactionsFailed))
                return;

            var result = deserializer.Deserialize<TransactionCountResponse>(response);
            OnCountTransactionsComplete.Dispatch(result.Payload);
        }

        private void CheckTransactionsResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnCheckTransactionsFailed))
                return;

            var result = deserializer.Deserialize<TransactionResponse>(response);
            OnCheckTransactionsComplete.Dispatch(result.Payload);
        }

        private void RegisterUserResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnRegisterUserFailed))
                return;

            var result = deserializer.Deserialize<RegistrationResponse>(response);
            OnRegisterUserComplete.Dispatch(result.Payload);
        }

        private void GetUserActionsResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnGetUserActionsFailed))
                return;

            var result = deserializer.Deserialize<ActionsResponse>(response);
            OnGetUserActionsComplete.Dispatch(result.Payload);
        }

        private void GiftItemResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnGiftItemFailed))
                return;

            // Gift requests need no payload. Success alone fires the signal.
            OnGiftItemComplete.Dispatch();
        }

        private void AcceptGiftResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnAcceptGiftFailed))
                return;

            var result = deserializer.Deserialize<TransactionResponse>(response);
            // Only the first transaction in the payload is dispatched, so this callback expects at
            // least one item.
            OnAcceptGiftComplete.Dispatch(result.Payload[0]);
        }

        private void DeclineGiftResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnDeclineGiftFailed))
                return;

            var result = deserializer.Deserialize<TransactionResponse>(response);
            OnDeclineGiftComplete.Dispatch(result.Payload[0]);
        }

        private void RequestItemResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnRequestItemFailed))
                return;

            // As with gifting, the request result carries no payload to the listener.
            OnRequestItemComplete.Dispatch();
        }

        private void AcceptRequestResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnAcceptRequestFailed))
                return;

            var result = deserializer.Deserialize<TransactionResponse>(response);
            OnAcceptRequestComplete.Dispatch(result.Payload[0]);
        }

        private void DeclineRequestResponse(IRestResponse response)
        {
            if (_useEncryption)
                response.Content = Encryption.DecryptData(response.Content);

            if (ContainsResponseErrors(response, OnDeclineRequestFailed))
                return;

            var result = deserializer.Deserialize<TransactionResponse>(response);
            OnDeclineRequestComplete.Dispatch(result.Payload[0]);
        }
    
        #endregion

        #region Private

        /// <summary>
        /// The handle argument is not read here. The slot to update is found from the response
        /// callback instead.
        /// </summary>
        private void SendBackendMethod(string method, RestRequestAsyncHandle handle, System.Action<IRestResponse> response)
        {
            var newRequest = MakeMethodParameter(method);

            if (_useNonce)
            {
                // This only starts the nonce request. The real request is sent later, from the
                // nonce callback.
                NonceRedirect(newRequest, handle, response);
                // Storing the nonce handle in the operation's slot lets a repeat call abort the
                // nonce stage. The nonce callback later replaces it with the real request's
                // handle.
                SetHandle(response, nonceHandle);
            }
            else
                SetHandle(response, restClient.ExecuteAsync(newRequest, response));
        }

        private void SetHandle(Action<IRestResponse> response, RestRequestAsyncHandle handle)
        {
            // Delegates built from the same instance method on the same object compare equal, so
            // the callback identifies the operation. An unmatched callback stores no handle.
            if (response == (Action<IRestResponse>)PingBackendResponse) pingHandle = handle;
            else if (response == (Action<IRestResponse>)CountTransactionsResponse) countTransactionsHandle = handle;
            else if (response == (Action<IRestResponse>)CheckTransactionsResponse) checkTransactionsHandle = handle;
            else if (response == (Action<IRestResponse>)GiftItemResponse) giftItemHandle = handle;
            else if (response == (Action<IRestResponse>)AcceptGiftResponse) acceptGiftHandle = handle;
            else if (response == (Action<IRestResponse>)DeclineGiftResponse) declineGiftHandle = handle;
            else if (response == (Action<IRestResponse>)RequestItemResponse) requestItemHandle = handle;
            else if (response == (Action<IRestResponse>)AcceptRequestResponse) acceptRequestHandle = handle;
            else if (response == (Action<IRestResponse>)DeclineRequestResponse) declineRequestHandle = handle;
            else if (response == (Action<IRestResponse>)RegisterUserResponse) registerUserHandle = handle;
            else if (response == (Action<IRestResponse>)GetUserActionsResponse) getUserActionsHandle = handle;
        }

        private RestRequest MakeMethodParameter(string method)
        {
            // Every method call is a POST to the same path. Only the parameters differ.
            RestRequest newRequest = new RestRequest(WebserviceUrl, Method.POST);

            if (_useEncryption)
            {
                var encyptedData = Encryption.EncryptData(method);
                // The encrypted or plain method string is the request's first parameter.
                // NonceRedirect depends on that when it hashes Parameters[0].
                newRequest.AddParameter("x", encyptedData);
            }
            else
            {
                newRequest.AddParameter("y", method);
            }

            return newRequest;
        }

        private void NonceRedirect(RestRequest originalRequest, RestRequestAsyncHandle originalHandle, Action<IRestResponse> originalResponse)
        {
            var newRequest = new RestRequest(WebserviceUrl, Method.POST);
            // The nonce request is always sent unencrypted in "y", whatever _useEncryption is set
            // to.
            newRequest.AddParameter("y", "Security.getNonce()");
            nonceHandle = restClient.ExecuteAsync(newRequest, (delResponse, delHandle) =>
            {
                // On a transport failure, the original callback gets a fresh response carrying
                // only the status. ContainsResponseErrors then maps, for example, TimedOut to
                // ErrorCode.TimedOut.
                if (delResponse.ResponseStatus != ResponseStatus.Completed)
                {
                    var failedResponse = new RestResponse();
                    
                    failedResponse.ResponseStatus = delResponse.ResponseStatus;
                    originalResponse(failedResponse);
                    return;
                }

                var Nr1Response = deserializer.Deserialize<NonceResponse>(delResponse);

                var snonce = Nr1Response.Payload.Nonce;
                // This is the "x" or "y" value from MakeMethodParameter, so it is the ciphertext
                // when encryption is on.
                var data = originalRequest.Parameters[0].Value.ToString();
                var cnonce = Guid.NewGuid().ToString();

                // The hash covers snonce, cnonce and data concatenated with no separators, so all
                // three parameters must reach the server unchanged.
                var hash = EncodeSha256(snonce + cnonce + data);

                originalRequest.AddParameter("cnonce", cnonce);
                originalRequest.AddParameter("snonce", snonce);
                originalRequest.AddParameter("hash", hash);

                // The real request's handle replaces the nonce handle in the operation's slot, so
                // a later abort hits this request.
                SetHandle(originalResponse, restClient.ExecuteAsync(originalRequest, originalResponse));
            });
        }

        /// <summary>
        /// Returns the UTF-8 SHA-256 digest as 64 lowercase hex characters. For example, byte 0x0A
        /// becomes "0a".
        /// </summary>
        string EncodeSha256(string dataToEncrypt)
        {
            SHA256Managed sha256 = new SHA256Managed();
            string hashed = string.Empty;

            var bytes = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(dataToEncrypt), 0, System.Text.Encoding.UTF8.GetByteCount(dataToEncrypt));
            foreach (byte b in bytes)
            {
                hashed += b.ToString("x2");
            }

            return hashed;
        }

        /// <summary>
        /// Checks run in order: aborted, timed out, transport error or any non-200 status, then a
        /// nonzero Res in the body. The first match dispatches its code and returns true.
        /// </summary>
        private bool ContainsResponseErrors(IRestResponse response, USignal<ErrorCode> failedHandler)
        {
            if (response.ResponseStatus == ResponseStatus.Aborted)
            {
                Log.Do(BRAROZA.DebugPriority.System, "[Aborted]");
                failedHandler.Dispatch(ErrorCode.Aborted);
                return true;
            }
            if (response.ResponseStatus == ResponseStatus.TimedOut)
            {
                Log.Do(BRAROZA.DebugPriority.System, "[Timeout]");
                failedHandler.Dispatch(ErrorCode.TimedOut);
                return true;
            }
            // Any status other than 200 counts as failure, including other 2xx codes.
            if (response.ResponseStatus == ResponseStatus.Error || response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                Log.Do(BRAROZA.DebugPriority.System, "[Error] " + response.ResponseStatus + " @ " + BuildParameters.BackendURL);
                failedHandler.Dispatch(ErrorCode.RequestFailed);
                return true;
            }

            var result = deserializer.Deserialize<BackendResponse>(response);
            // Res 0 means success. Any other value is reported only as CustomError, without the
            // value.
            if (result.Res != 0)
            {
                Log.Do(BRAROZA.DebugPriority.System, "[Custom Error]");
                failedHandler.Dispatch(ErrorCode.CustomError);
                return true;
            }

            return false;
        }

        #endregion
    }
}
