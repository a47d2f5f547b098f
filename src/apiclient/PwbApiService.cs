/*
 * Calls the app's server API over HTTP. Each instance builds its own HttpClient on a static
 * CookieContainer and a static base URL loaded once from AppConfig, and its constructor restores
 * or records the ASP.NET session cookie through Settings.LastSessionId so the session carries
 * across instances. Each request method joins a base URL with an ApiConfig path, sends any body as
 * JSON (credentials and registration fields encrypted through AutoAccessService.Current) or
 * multipart data, and deserializes the reply with Json.NET. On an unsuccessful status or a failure
 * caught in its try block, it returns a default instead. Clear makes the next constructor reload
 * the base URL; the other classes hold paths and request and reply shapes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using dorlaro.models;
using dorlaro.Helpers;
using dorlaro.services;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Runtime;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace dorlaro.apiclient
{
    public class PwbApiService
    {   
        /// <summary>
        /// Shared by every instance: the first constructor call fills it from AppConfig and later
        /// calls reuse it until Clear sets it back to null.
        /// </summary>
        static string _SiteUrl = null;

        static string _ARUrl = "https://secure.portal.example/w";
        /// <summary>
        /// Lowers the input and tests it against the lowercase _ARUrl prefix, so the match ignores
        /// case; a null url throws NullReferenceException.
        /// </summary>
        public static bool IsAR(string url)
        {
            return url.ToLower().StartsWith(_ARUrl);
        }

        /// <summary>
        /// Each instance owns its own HttpClient, but all of them share the static CookieContainer,
        /// so a session cookie set through one instance is sent by the others.
        /// </summary>
        HttpClient _Client;

        /// <summary>
        /// Name of the session cookie that the constructor copies into Settings.LastSessionId.
        /// </summary>
        public const string ASP_Cookie = "ASP.NET_SessionId";
        public static CookieContainer CookieContainer { get; } = new CookieContainer();
        
        public PwbApiService()
        {
            // Binding the handler to the shared container makes cookies from responses stored and
            // sent back automatically on later requests to the same host.
            var clientHandler = new HttpClientHandler { CookieContainer = CookieContainer };

            // Returns true only when SslPolicyErrors is None, so a certificate with any chain,
            // name or missing-certificate error ends the connection with an exception that the
            // request methods catch.
            clientHandler.ServerCertificateCustomValidationCallback = (message, cert, chain, sslPolicyErrors) =>
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };
            
            _Client = new HttpClient(clientHandler);
            // Responses larger than 512000 bytes fail while being buffered; the exception lands in
            // the calling method's catch and that method returns its default.
            _Client.MaxResponseContentBufferSize = 512000;
            // This header goes on every request sent by this client, including the admin call.
            _Client.DefaultRequestHeaders.Add("pwbapp", "true");
            // A request that runs past 30 seconds is cancelled, and the resulting exception is
            // handled like any other failure.
            _Client.Timeout = TimeSpan.FromSeconds(30);

            AppConfig appconfig = new AppConfig();

            // The base URL is read once; a trailing slash is removed because every site path in
            // ApiConfig begins with one, so a configured value ending in / would otherwise produce
            // a double slash.
            if (_SiteUrl == null)
            {
                _SiteUrl = appconfig.GetValue(AppConfig.Keys.siteurl, "");
                if (_SiteUrl.EndsWith(@"/"))
                {
                    _SiteUrl = _SiteUrl.Remove(_SiteUrl.Length - 1);
                }
            }

            // Uri's constructor throws on an empty or relative value, so a missing siteurl setting
            // makes this constructor fail; nothing here catches it.
            Uri u = new Uri(_SiteUrl);

            var oCookies = CookieContainer.GetCookies(u);
            
            //se nel cookie container non ci sono cookies e quelli in memoria non sono null
            if(oCookies.Count == 0 && Settings.LastSessionId != null)
            {
                // The saved cookie is added only when the container has nothing for the site, so a
                // live cookie from this process is not replaced by the stored one.
                var cookie = Settings.LastSessionId;
                // Add requires the cookie to carry a domain; without one it throws and the
                // constructor fails.
                CookieContainer.Add(cookie);
                App.Log.WriteLine("PwbApiService => CookieContainer Set {0}", cookie);
            }
            //se ci sono cookies nel cookie container verifico se e quello corretto
            else
            {
                // When the container is empty and nothing is saved, this loop runs zero times and
                // no session cookie is set up.
                foreach (var lastcookie in oCookies)
                {
                    if (((Cookie)lastcookie).Name == PwbApiService.ASP_Cookie)
                    {
                        // Persisting the live session cookie lets the branch above restore it
                        // whenever the container is empty, such as at a new process start.
                        Settings.LastSessionId = ((Cookie)lastcookie);
                        App.Log.WriteLine("PwbApiService => CookieContainer found {0}", Settings.LastSessionId);
                        // Only the first cookie named ASP_Cookie is recorded.
                        break;
                    }
                }
            }
        }

        #region static
        /// <summary>
        /// Only the base URL is reset; it is reloaded from AppConfig when the next PwbApiService is
        /// constructed, while the static cookies and Settings.LastSessionId are kept.
        /// </summary>
        internal static void Clear()
        {
            _SiteUrl = null;
        }
        #endregion

        #region Configuration and notificationlist
        /// <summary>
        /// Returns null when the request throws, the status is not successful or the body
        /// deserializes to null; Check runs only on a non-null result.
        /// </summary>
        public async Task<Configuration> GetConfigurationAsync()
        {
            Configuration configuration = null;
            try
            {
                Uri uri = new Uri(_SiteUrl + ApiConfig.GetConfigApi);
                var response = await _Client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    configuration = JsonConvert.DeserializeObject<Configuration>(content);
                    if (configuration != null) configuration.Check();
                }
            }
            catch (Exception)
            {
            }
            return configuration;
        }

        /// <summary>
        /// Posts with no body and returns the deserialized list, or null on any failure or
        /// unsuccessful status.
        /// </summary>
        public async Task<NotificationList> GetNotificationListAsync()
        {
            NotificationList notifications = null;
            try
            {
                Uri uri = new Uri(_SiteUrl + ApiConfig.GetNotificationListApi);
                var response = await _Client.PostAsync(uri, null);
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    notifications = JsonConvert.DeserializeObject<NotificationList>(content);
                }
            }
            catch (Exception)
            {
            }
            return notifications;
        }
        #endregion

        #region token check
        /// <summary>
        /// Posts topic, old and new token and device as JSON and returns the server's boolean
        /// reply; any failure, including one in the version check, is written to the console and
        /// gives false.
        /// </summary>
        public async Task<bool> RegisterTokenAsync(string topic, string oldtoken, string newtoken, int device, string deviceInfo)
        {
            bool ret = false;
            try
            {
                Uri uri = new Uri(_SiteUrl + ApiConfig.RegisterFirebaseToken);
                var data = new JObject();
                data.Add("topic", topic);
                data.Add("oldtoken", oldtoken);
                data.Add("newtoken", newtoken);
                data.Add("device", device);
                var configuration = dorlaro.models.AppSettings.GetConfiguration(false);
                // deviceInfo is sent only when datas has a zaldetroVersion property whose second
                // dot-separated part is at least 57: "1.57.3" gives 57 and includes it, "1.56"
                // gives 56 and omits it; a version with no dot throws and the method returns
                // false.
                if (configuration.datas.GetType().GetProperty("zaldetroVersion") != null && Convert.ToInt32(configuration.datas.zaldetroVersion.Split('.')[1]) >= 57) data.Add("deviceInfo", deviceInfo);
                var json = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                var response = await _Client.PostAsync(uri, json);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // A body that cannot be read as a boolean throws during deserialization and
                    // the method returns false.
                    ret = JsonConvert.DeserializeObject<bool>(content);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return ret;
        }

        /// <summary>
        /// Follows the same pattern as RegisterTokenAsync with a single email field, except that
        /// exceptions are swallowed without logging.
        /// </summary>
        public async Task<bool> RecoveryPasswordAsync(string email)
        {
            bool ret = false;
            try
            {
                Uri uri = new Uri(_SiteUrl + ApiConfig.RecoveryPassword);
                var request = new JObject();
                request.Add("email", email);
                var json = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                var response = await _Client.PostAsync(uri, json);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    ret = JsonConvert.DeserializeObject<bool>(content);
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }
        #endregion

        #region topic
        public async Task<bool> MarkTopicReadAsync(string idcontenuto, string token)
        {
            bool ret = false;
            try
            {
                Uri uri = new Uri(_SiteUrl + ApiConfig.TopicRead);
                var request = new JObject();
                request.Add("token", token);
                // The parameter idcontenuto is sent under the key idcontent.
                request.Add("idcontent", idcontenuto);
                var json = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                var response = await _Client.PostAsync(uri, json);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    ret = JsonConvert.DeserializeObject<bool>(content);
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }
        #endregion

        #region cmsnews
        /// <summary>
        /// Returns an empty NotificationList rather than null when news is disabled in the
        /// dashboard settings or the request fails; the configuration lookup is outside the try, so
        /// an exception there reaches the caller.
        /// </summary>
        public async Task<NotificationList> GetCmsNews()
        {
            NotificationList notifications = new NotificationList();
            if(dorlaro.models.AppSettings.GetConfiguration(false).appearence.dashboard.newsActive)
            {
                try
                {
                    Uri uri = new Uri(_SiteUrl + ApiConfig.CMSNews);
                    var response = await _Client.PostAsync(uri, null);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        notifications = JsonConvert.DeserializeObject<NotificationList>(content);
                    }
                }
                catch (Exception)
                {
                }
            }
            return notifications;
        }
        #endregion

        #region login
        /// <summary>
        /// Both values are encrypted before sending and the encrypted pair is kept on the returned
        /// User, so the caller receives it whether or not OK is true.
        /// </summary>
        public async Task<CheckLoginResponse> LoginAsync(string user, string password)
        {
            CheckLoginResponse ret = new CheckLoginResponse();
            try
            {
                Uri uri = new Uri(_SiteUrl + ApiConfig.CheckUser);
                var request = new JObject();
                ret.User = new AutoUser();
                ret.User.a = AutoAccessService.Current.Encrypt(user, false);
                ret.User.b = AutoAccessService.Current.Encrypt(password, false);
                request.Add("u", ret.User.a);
                request.Add("p", ret.User.b);
                var json = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                var response = await _Client.PostAsync(uri, json);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // OK is the server's boolean verdict; a non-success status leaves it false and
                    // any exception sets it false explicitly.
                    ret.OK = JsonConvert.DeserializeObject<bool>(content);
                }
            }catch
            {
                ret.OK = false;
            }
            return ret;
        }
        #endregion

        #region register
        /// <summary>
        /// Every field, including Tipologia converted to text, is encrypted before being posted;
        /// Normalize is not called here, so values go out as they stand.
        /// </summary>
        public async Task<RegisterUserResponse> RegisterUserAsync(RegisterUserRequest request)
        {
            RegisterUserResponse ret = new RegisterUserResponse();
            try
            {
                Uri uri = new Uri(_SiteUrl + ApiConfig.RegisterUser);

                var req = new JObject();
                req.Add("t", AutoAccessService.Current.Encrypt(request.Tipologia.ToString(), false));
                req.Add("e", AutoAccessService.Current.Encrypt(request.Email, false));
                req.Add("p", AutoAccessService.Current.Encrypt(request.Password, false));
                req.Add("nrs", AutoAccessService.Current.Encrypt(request.NomeRagioneSociale, false));
                req.Add("c", AutoAccessService.Current.Encrypt(request.Cognome, false));
                req.Add("cfpi", AutoAccessService.Current.Encrypt(request.CFPiva, false));

                var json = new StringContent(req.ToString(), Encoding.UTF8, "application/json");
                var response = await _Client.PostAsync(uri, json);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // A successful reply replaces the whole response object, so Success,
                    // Immediate, WaitForActivation, WaitForVerify and Error all come from the
                    // server; a non-success status returns the default object with Success false
                    // and an empty Error.
                    ret = JsonConvert.DeserializeObject<RegisterUserResponse>(content);
                }
            }catch(Exception ex)
            {
                // On an exception the caller gets the message through Error.
                ret.Success = false;
                ret.Error = ex.Message;
            }
            return ret;
        }
        #endregion

        #region upload
        /// <summary>
        /// Reads the whole file into memory and posts it as one multipart part; the id is appended
        /// to the upload path and also names the part, so id 42 posts to /pwbappapi/uploadfile/42
        /// with a part named file_42.
        /// </summary>
        public async Task<UploadFileResponse> UploadFile(string filePath, string fileName, string id)
        {
            UploadFileResponse attachment = new UploadFileResponse();
            
            try
            {

                Uri uri = new Uri(_SiteUrl + ApiConfig.UploadFile + id);
                // A missing or unreadable file throws here and the method returns a response with
                // success false.
                var bytes = System.IO.File.ReadAllBytes(filePath);

                var content = new MultipartFormDataContent();
                var fileContent = new ByteArrayContent(bytes);
                content.Add(fileContent, $"file_{id}", fileName);

                var response = await _Client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    // The server's JSON replaces the default response, including success and
                    // content.
                    attachment = JsonConvert.DeserializeObject<UploadFileResponse>(json);
                }
            }
            catch (Exception ex)
            {
                attachment.success = false;
                Console.WriteLine(ex);
            }
            return attachment;
        }

        /// <summary>
        /// Sends the same request as the path-based overload, built from bytes already in memory; a
        /// non-success status returns the default response, whose success is false.
        /// </summary>
        public async Task<UploadFileResponse> UploadFile(byte[] fileByteArray, string fileName, string id)
        {
            UploadFileResponse attachment = new UploadFileResponse();

            try
            {

                Uri uri = new Uri(_SiteUrl + ApiConfig.UploadFile + id);

                var content = new MultipartFormDataContent();
                var fileContent = new ByteArrayContent(fileByteArray);
                content.Add(fileContent, $"file_{id}", fileName);

                var response = await _Client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    attachment = JsonConvert.DeserializeObject<UploadFileResponse>(json);
                }
            }
            catch (Exception ex)
            {
                attachment.success = false;
                Console.WriteLine(ex);
            }
            return attachment;
        }
        #endregion

        #region Admin

        /// <summary>
        /// Admin calls use this fixed base instead of _SiteUrl, so they work whatever site is
        /// configured; it ends with a slash because Admin_GetApps has none.
        /// </summary>
        const string _AdminURL = "https://admin.portal.example/AppAdmin/";

        /// <summary>
        /// Posts an empty JSON body with encrypted tkn and auth headers set on this request message
        /// rather than on DefaultRequestHeaders, so other calls do not carry them; returns an empty
        /// list on failure.
        /// </summary>
        public async Task<List<DorlaRoSites>> Admin_GetAppsAsync()
        {
            List<DorlaRoSites> appSites = new List<DorlaRoSites>();
            try
            {
                Uri uri = new Uri(_AdminURL + ApiConfig.Admin_GetApps);
                
                var json = new StringContent("", Encoding.UTF8, "application/json");
                var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = json };
                request.Headers.Add("tkn", AutoAccessService.Current.Encrypt("YOUR_ADMIN_TOKEN", false));
                request.Headers.Add("auth", AutoAccessService.Current.Encrypt("YOUR_ADMIN_AUTH", false));
                var response = await _Client.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    appSites = JsonConvert.DeserializeObject<List<DorlaRoSites>>(content);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return appSites;
        }

        #endregion
    }

    /// <summary>
    /// Holds the path suffixes appended to a base URL: site paths start with / to follow the
    /// trimmed _SiteUrl, while Admin_GetApps is relative to _AdminURL.
    /// </summary>
    internal static class ApiConfig
    {
        const string UrlApi = @"/pwbappapi";

        #region admin
        public static string Admin_GetApps { get { return @"GetApps/"; } }
        #endregion

        //GET
        public static string GetConfigApi { get { return @"/pwbappapi/config/"; } }
        //POST
        public static string GetNotificationListApi { get { return @"/pwbappapi/notificationlist/"; } }
        //POST
        public static string RegisterFirebaseToken { get { return @"/pwbappapi/registertoken/"; } }
        /// <summary>
        /// MarkTopicReadAsync posts to this path.
        /// </summary>
        public static string TopicRead { get { return @"/pwbappapi/topicread/"; } }
        //POST
        public static string CMSNews { get { return @"/pwbappapi/cmsnews/"; } }
        //POST
        public static string RecoveryPassword { get { return @"/pwbappapi/recoverypassword/"; } }
        //POST
        public static string CheckUser { get { return @"/pwbappapi/checkuser/"; } }
        //POST
        public static string RegisterUser { get { return @"/pwbappapi/registeruser/"; } }

        //POST
        public static string UploadFile { get { return @"/pwbappapi/uploadfile/"; } }
    }

    /// <summary>
    /// Shape of the upload reply; both upload overloads return an instance of it even on failure.
    /// </summary>
    public class UploadFileResponse
    {
        public bool success { get; set; }
        public strUploadFile content { get; set; }

        /// <summary>
        /// Re-serializes content to JSON, or gives an empty string when content is null; JsonIgnore
        /// keeps this derived value out of serialization and deserialization of the response.
        /// </summary>
        [JsonIgnore]
        public string contentString
        {
            get {
                if (content != null) return JsonConvert.SerializeObject(content);
                return "";
            }
        }
    }

    #region uploadfile
    public class strUploadFile
    {
        /// <summary>
        /// Contiene il messaggio di "conferma" caricamento file
        /// </summary>
        public string messaggio { get; set; }

        /// <summary>
        /// Contiene il nome del file come messo in upload
        /// </summary>
        public string nomefile { get; set; }

        /// <summary>
        /// Contiene il path reale del file caricato
        /// </summary>
        public string pathfile { get; set; }

        /// <summary>
        /// Contiene la lista del template contenuti in zaldetro per la verifica contenuto del file
        /// </summary>
        public string template { get; set; }
    }
    #endregion

    #region login
    /// <summary>
    /// Result of LoginAsync: OK is the server's verdict and User holds the encrypted credentials
    /// that were sent.
    /// </summary>
    public class CheckLoginResponse
    {
        public bool OK { get; set; }
        public AutoUser User { get; set; }
    }
    #endregion

    #region register
    /// <summary>
    /// Filled from the register reply; Error starts as an empty string so a default instance has no
    /// null message.
    /// </summary>
    public class RegisterUserResponse
    {
        public bool Success { get; set; }
        public bool Immediate { get; set; }
        public bool WaitForActivation { get; set; }
        public bool WaitForVerify { get; set; }
        public string Error { get; set; } = "";
    }

    public class RegisterUserRequest
    {
        public int Tipologia { get; set; }
        public string Email { get; set; } = "";
        public string Password { get; set; } = "";
        public string NomeRagioneSociale { get; set; } = "";
        public string Cognome { get; set; } = "";
        public string CFPiva { get; set; } = "";

        /// <summary>
        /// Each text field that is null, empty or only whitespace becomes an empty string and any
        /// other is trimmed, Password included: "  abc " becomes "abc"; Tipologia is left
        /// unchanged.
        /// </summary>
        internal void Normalize()
        {
            this.Email = string.IsNullOrWhiteSpace(this.Email) ? "" : this.Email.Trim();
            this.Password = string.IsNullOrWhiteSpace(this.Password) ? "" : this.Password.Trim();
            this.NomeRagioneSociale = string.IsNullOrWhiteSpace(this.NomeRagioneSociale) ? "" : this.NomeRagioneSociale.Trim();
            this.Cognome = string.IsNullOrWhiteSpace(this.Cognome) ? "" : this.Cognome.Trim();
            this.CFPiva = string.IsNullOrWhiteSpace(this.CFPiva) ? "" : this.CFPiva.Trim();
        }
    }
    #endregion

    /// <summary>
    /// Item of the list returned by Admin_GetAppsAsync, read from the JSON name and url fields.
    /// </summary>
    public class DorlaRoSites
    {
        public string name { get; set; }
        public string url { get; set; }
    }
}
