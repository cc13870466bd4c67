/*
 * Wraps the store service's user endpoints as static async calls. Each method serializes its
 * argument to JSON, POSTs it through a fresh HttpClient to AppSettings.StoreServiceAddress plus a
 * users/ route, and reads the response body. Most of them deserialize that body into a User, while
 * UploadAvatar returns the raw text. The HTTP status is never checked, so a non-empty body is
 * parsed whatever the status. Failures are logged and turned into a null result rather than an
 * exception. Login and Register also set AppSettings.RememberMe to false when they produce no
 * user.
 */
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Services.OrderOnline.Base;
using SolveTro.Utility;
using SolveTro.Utility.Const;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SolveTro.Services.OrderOnline
{
    /// <summary>
    /// Derives from BaseEntity, but every member is static, so no instance or Dispose call is
    /// involved.
    /// </summary>
    public class LoginService : BaseEntity
    {
        /// <summary>
        /// Posts the credentials to users/login and returns the parsed User. It returns null when
        /// the body is empty or any step throws.
        /// </summary>
        public static async Task<User> Login(string email, string password)
        {
            User user = null;
            try
            {
                // The anonymous type serializes as {"email":...,"password":...}, with property
                // names taken from the parameter names.
                var loginModel = new
                {
                    email,
                    password
                };

                var json = JsonConvert.SerializeObject(loginModel);

                using (var client = new HttpClient())
                {
                    // The timeout bounds SendAsync; exceeding it throws, and the catch then yields
                    // null.
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);

                    // The content is sent with an application/json content type in UTF-8;
                    // json.ToString() returns the same string.
                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "users/login";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };

                    // A non-success status does not throw here; its body, if any, still flows into
                    // the deserializer.
                    var response = await client.SendAsync(lst_userRegistrationUp);

                    // .Result blocks until the whole body is read, even inside this async method.
                    string data = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(data))
                    {
                        // A body that is not a User object either throws, which the catch below
                        // handles, or yields a User whose fields are left unset.
                        user = JsonConvert.DeserializeObject<User>(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Login On LoginService", ex);
                user = null;
            }

            // Any failed login, including a timeout or an empty response, sets RememberMe to
            // false.
            if (user == null)
            {
                AppSettings.RememberMe = false;
            }

            return user;
        }
        /// <summary>
        /// Posts the whole User to users/loginExtend. No timeout is set, so the HttpClient default
        /// of 100 seconds applies. Unlike Login, RememberMe is left untouched when this call fails.
        /// </summary>
        public static async Task<User> LoginExtend(User userInfos)
        {
            User user = null;
            try
            {
                var json = JsonConvert.SerializeObject(userInfos);

                using (var client = new HttpClient())
                {
                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "users/loginExtend";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };

                    var response = await client.SendAsync(lst_userRegistrationUp);

                    string data = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(data))
                    {
                        user = JsonConvert.DeserializeObject<User>(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Login On LoginExtend", ex);
                user = null;
            }

            return user;
        }

        /// <summary>
        /// Posts the new user's data to users/register and returns the User parsed from the reply,
        /// or null.
        /// </summary>
        public static async Task<User> Register(User userInfos)
        {
            User user = null;
            try
            {
                var json = JsonConvert.SerializeObject(userInfos);

                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);

                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "users/register";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };

                    var response = await client.SendAsync(lst_userRegistrationUp);

                    string data = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(data))
                    {
                        user = JsonConvert.DeserializeObject<User>(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Register On LoginService", ex);
                user = null;
            }

            // RememberMe is cleared on failure, as in Login. Any exception from that assignment is
            // swallowed, so the result is still returned.
            try
            {
                if (user == null)
                {
                    AppSettings.RememberMe = false;
                }
            }
            catch
            {
            }

            return user;
        }

        /// <summary>
        /// Posts the edited User to users/update. A null result covers both an empty body and an
        /// error, with no way to tell them apart.
        /// </summary>
        public static async Task<User> Update(User userInfos)
        {
            User user = null;
            try
            {
                var json = JsonConvert.SerializeObject(userInfos);

                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);

                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "users/update";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };

                    var response = await client.SendAsync(lst_userRegistrationUp);

                    string data = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(data))
                    {
                        user = JsonConvert.DeserializeObject<User>(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("update On LoginService", ex);
                user = null;
            }
            return user;
        }

        /// <summary>
        /// Posts the User to users/changePassword, with the same null rules as Update.
        /// </summary>
        public static async Task<User> ChangePassword(User userInfos)
        {
            User user = null;
            try
            {
                var json = JsonConvert.SerializeObject(userInfos);

                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);

                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "users/changePassword";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };

                    var response = await client.SendAsync(lst_userRegistrationUp);

                    string data = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(data))
                    {
                        user = JsonConvert.DeserializeObject<User>(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("changePassword On LoginService", ex);
                user = null;
            }
            return user;
        }

        /// <summary>
        /// Returns the response body as-is instead of a User, so the caller must parse it. An empty
        /// string means the service sent no body, while null means an exception was caught and
        /// logged.
        /// </summary>
        public static async Task<string> UploadAvatar(User userInfos)
        {
            try
            {
                var json = JsonConvert.SerializeObject(userInfos);

                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);

                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "users/uploadAvatar";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };

                    var response = await client.SendAsync(lst_userRegistrationUp);

                    string data = response.Content.ReadAsStringAsync().Result;

                    return data;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("UploadAvatar On LoginService", ex);
                return null;
            }
        }

        /// <summary>
        /// PostAsync sends the same kind of JSON POST as the other methods, here to users/delete,
        /// and the reply is parsed as a User.
        /// </summary>
        public static async Task<User> Delete(User userInfos)
        {
            User user = null;
            try
            {
                var json = JsonConvert.SerializeObject(userInfos);

                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);

                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    var response = await client.PostAsync(AppSettings.StoreServiceAddress + "users/delete", httpContent);

                    string data = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(data))
                    {
                        user = JsonConvert.DeserializeObject<User>(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Delete On LoginService", ex);
                user = null;
            }
            return user;
        }

        /// <summary>
        /// Posts the User to users/resetPassword and returns the parsed reply. It returns null on
        /// an empty body or any error.
        /// </summary>
        public static async Task<User> ResetPassword(User userInfos)
        {
            User user = null;
            try
            {
                var json = JsonConvert.SerializeObject(userInfos);

                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);

                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "users/resetPassword";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };

                    var response = await client.SendAsync(lst_userRegistrationUp);

                    string data = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(data))
                    {
                        user = JsonConvert.DeserializeObject<User>(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Login On ResetPassword", ex);
                user = null;
            }

            return user;
        }

        /// <summary>
        /// Follows the same flow as ResetPassword, but against users/updatePassword, and logs
        /// failures under the same message text.
        /// </summary>
        public static async Task<User> UpdatePassword(User userInfos)
        {
            User user = null;
            try
            {
                var json = JsonConvert.SerializeObject(userInfos);
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);

                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "users/updatePassword";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };
                    var response = await client.SendAsync(lst_userRegistrationUp);

                    string data = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(data))
                    {
                        user = JsonConvert.DeserializeObject<User>(data);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Login On ResetPassword", ex);
                user = null;
            }

            return user;
        }
    }
}
