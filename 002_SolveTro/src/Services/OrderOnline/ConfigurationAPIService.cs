/*
 * Loads remote key/value configuration and maps selected entries into AppSettings.
 * InitConfigurationAPI fetches the list from the store service and caches its JSON in
 * AppSettings.ServerLicense_Configurations when the list is non-empty. When the fetch fails or
 * returns nothing, it falls back to that cached JSON. The resulting list is published in
 * QOrderDBStatic.ListConfigurationAPI, which GetValueConfigurationAPI later searches, so Init must
 * run before lookups can return anything but empty strings. Each SMTP and SMS setting takes the
 * matching entry's value, or a built-in default when the entry is missing or empty.
 */
using SolveTro.Model.Class.OrderOnline;
using SolveTro.ObjectStatic;
using SolveTro.Utility;
using SolveTro.Utility.Const;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace SolveTro.Services.OrderOnline
{
    public class ConfigurationAPIService
    {
        public static void InitConfigurationAPI()
        {
            try
            {
                // Starts empty so that a failed fetch leads into the cached fallback below.
                List<ConfigurationAPI> lstConfig = new List<ConfigurationAPI>();
                try
                {
                    string path = AppSettings.StoreServiceAddress + "configurations";
                    using (var client = new HttpClient())
                    {
                        client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);
                        // .Result blocks the calling thread until the GET completes or the timeout
                        // elapses. A timeout or a non-success status surfaces as an exception,
                        // which the inner catch handles.
                        string result = client.GetStringAsync(path).Result;
                        if (!string.IsNullOrEmpty(result))
                        {
                            lstConfig = JsonConvert.DeserializeObject<List<ConfigurationAPI>>(result);
                            // Only a non-empty list replaces the cached JSON, so an empty server
                            // answer never wipes the last good copy.
                            if (lstConfig != null && lstConfig.Count > 0)
                                AppSettings.ServerLicense_Configurations = JsonConvert.SerializeObject(lstConfig);
                        }
                    }
                }
                catch (Exception ex)
                {
                    BraroLioQOderLogger.Error("InitConfiguration() On ConfigurationAPIService", ex);
                    // Resetting to an empty list routes execution into the cached fallback below.
                    lstConfig = new List<ConfigurationAPI>();
                }

                if (lstConfig == null || lstConfig.Count == 0)
                {
                    // Holds the JSON from an earlier successful fetch. If there is none, lstConfig
                    // stays empty and every setting below gets its default.
                    if (!string.IsNullOrEmpty(AppSettings.ServerLicense_Configurations))
                    {
                        lstConfig = JsonConvert.DeserializeObject<List<ConfigurationAPI>>(AppSettings.ServerLicense_Configurations);
                    }
                }
                // Shared with GetValueConfigurationAPI. It is assigned before the lookups, so it
                // is already set even if one of them throws.
                QOrderDBStatic.ListConfigurationAPI = lstConfig;

                ConfigurationAPI config = null;

                // HostSMTPEmail
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.Host_SMTP_PhoneApp.ToUpper());
                // Names are upper-cased on both sides, so matching ignores case, and the first
                // match wins when names repeat. Any exception in these lookups goes to the outer
                // catch, which logs it and leaves the remaining settings at their previous values.
                AppSettings.HostSmtpEmail = (config == null || string.IsNullOrEmpty(config.Value)) ? "email-smtp.us-west-1.amazonaws.com" : config.Value;

                // PortSMTPEmail
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.Port_SMTP_PhoneApp.ToUpper());
                AppSettings.PortSmtpEmail = (config == null || string.IsNullOrEmpty(config.Value)) ? "587" : config.Value;

                // PasswordSMTPEmail
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.Password_SMTP_PhoneApp.ToUpper());
                AppSettings.PasswordSmtpEmail = (config == null || string.IsNullOrEmpty(config.Value)) ? "<SMTP_PASSWORD>" : config.Value;

                // SSLEnableSmtpEmail
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.SSLEnable_SMTP_PhoneApp.ToUpper());
                // Only the exact value "1" enables SSL; for example "true" or "yes" yields
                // "false".
                AppSettings.SSLEnableSmtpEmail = (config == null || string.IsNullOrEmpty(config.Value)) ? "false" : (config.Value == "1") ? "true" : "false";

                // UserNameSmtpEmail
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.Username_SMTP_PhoneApp.ToUpper());
                AppSettings.UserNameSmtpEmail = (config == null || string.IsNullOrEmpty(config.Value)) ? "<SMTP_USERNAME>" : config.Value;

                // SenderEmailSmtpEmail
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.SenderEmail_SMTP_PhoneApp.ToUpper());
                AppSettings.SenderEmailSmtp = (config == null || string.IsNullOrEmpty(config.Value)) ? "donotreply@mailer.example" : config.Value;

                // SenderFriendlyNameSmtpEmail
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.SenderFriendlyName_SMTP_PhoneApp.ToUpper());
                AppSettings.SenderFriendlyNameSmtpEmail = (config == null || string.IsNullOrEmpty(config.Value)) ? "Store Mailer" : config.Value;

                // ReplyToEmail
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.ReplyEmail_SMTP_PhoneApp.ToUpper());
                // With no entry, the reply-to address is an empty string rather than a default
                // address.
                AppSettings.ReplyEmailSmtp = (config == null || string.IsNullOrEmpty(config.Value)) ? "" : config.Value;

                // BraroLioSmsAPI
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.SMS_API_PATH.ToUpper());
                AppSettings.BraroLioSmsAPI = (config == null || string.IsNullOrEmpty(config.Value)) ? constConnection.SMS_API_PATH_DEFAULT : config.Value;

                // SmsApi_PhoneNumber
                config = lstConfig.FirstOrDefault(o => o.Name.ToUpper() == Utility.Enum.eConfiguration.SMS_API_Phone_Number.ToUpper());
                AppSettings.SmsApi_PhoneNumber = (config == null || string.IsNullOrEmpty(config.Value)) ? constMessage.SMS_API_Phone_Number_Default : config.Value;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitConfigurationAPI() On ConfigurationAPIService", ex);
            }
        }

        /// <summary>
        /// Unlike InitConfigurationAPI, this matches Name exactly and case-sensitively. It returns
        /// "" when the list is null (Init has not run), when the name is absent, or when the lookup
        /// throws, so a caller can't tell these cases from a stored empty value.
        /// </summary>
        public static string GetValueConfigurationAPI(string ConfigurationName)
        {
            try
            {
                ConfigurationAPI config = QOrderDBStatic.ListConfigurationAPI?.Find(o => o.Name == ConfigurationName);
                return (config == null ? "" : config.Value);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetValueConfigurationAPI() On ConfigurationAPIService", ex);
                return "";
            }
        }
    }
}
