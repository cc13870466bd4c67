/*
 * Holds the ordering app's process-wide state and settings in one static class and runs its
 * startup sequence. InitApplication registers services and the logger, loads the local database,
 * then InitListStores fetches the store whose ID follows from eStore and copies its address, fee
 * and payment-gateway fields into static members. Only when that gives a non-empty
 * QOrderServiceAddress does it go on to load store info, log in with AutoLoginPin, pull server
 * configuration through InitConfigurationForSettings, rebuild the workstation and start geocoding.
 * A few values persist across restarts through Xamarin.Essentials Preferences, the Plugin.Settings
 * CrossSettings instance and SecureStorage. Every other member is a plain static that resets with
 * the process, and other code reads these statics directly, so the startup order decides which
 * values are filled at any moment.
 */
using SolveTro.Bootstrap;
using SolveTro.ObjectStatic;
using SolveTro.Utility.Common;
using System;
using SolveTro.Database.Helpers;
using SolveTro.Models;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using SolveTro.Utility.Enum;
using SolveTro.Contracts.Data;
using SolveTro.Contracts.General;
using Newtonsoft.Json;
using SolveTro.DatasetModels;
using System.Collections.Generic;
using SolveTro.Model;
using Xamarin.Essentials;
using SolveTro.Utility.Logs;
using SolveTro.Services.Data;
using System.Net;
using SolveTro.Model.RootObject;
using System.Linq;
using SolveTro.Services.OrderOnline;
using SolveTro.SocialMedia;
using Xamarin.Forms.Maps;
using Xamarin.Forms;
using System.Threading.Tasks;
using SolveTro.Model.CustomObject;
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Model.Class;
using SolveTro.Model.Class.MenuItem;
using SolveTro.Model.Class.TypeOrder;

namespace SolveTro.Utility
{
    public static class AppSettings
    {
        #region [Keystore For StoreID]  

        /// <summary>
        /// Link Google playstore 
        /// </summary>
        public static string UrlAppStore { get; set; }

        /// <summary>
        /// Check StoreID with chosen store
        /// </summary>
        public static string KeyStoreID
        {
            // Maps the current eStore to the fixed ID string that InitListStores and
            // GetAndSetAgainStoresCurrent pass to StoreAPIService.GetByID. An enum value with no
            // case here falls through to the same ID as BrarolioSystems, so adding a store to
            // eStores without a case silently fetches that default store.
            get
            {
                string keyStoreID = "20201";
                switch (eStore)
                {
                    case Enum.eStores.BrarolioSystems:
                        keyStoreID = "20201";
                        break;
                    case Enum.eStores.SolleFen:
                        keyStoreID = "202015";
                        break;
                    case Enum.eStores.BrabeVex:
                        keyStoreID = "202037";
                        break;
                    case Enum.eStores.TaldeTix:
                        keyStoreID = "202029";
                        break;
                    case Enum.eStores.DravoVo:
                        keyStoreID = "202048";
                        break;
                    case Enum.eStores.JalnoLin:
                        keyStoreID = "202080";
                        break;
                    case Enum.eStores.GaldaVik:
                        keyStoreID = "2020154";
                        break;
                    case Enum.eStores.LordaTro_E_Tea:
                        keyStoreID = "202027";
                        break;
                    case Enum.eStores.StockPot:
                        keyStoreID = "202087";
                        break;
                    case Enum.eStores.Garbeto:
                        keyStoreID = "2020190";
                        break;
                    case Enum.eStores.TickTock:
                        keyStoreID = "2020254";
                        break;
                    case Enum.eStores.DrataTor:
                        keyStoreID = "2020181";
                        break;
                    case Enum.eStores.PelnoTo:
                        keyStoreID = "2020328";
                        break;
                    case Enum.eStores.DalvaBex:
                        keyStoreID = "2020313";
                        break;
                }
                return keyStoreID;
            }
        }

        /// <summary>
        /// Picks the display name for the current eStore the same way KeyStoreID picks the ID. Any
        /// enum value without a case keeps the first default name, so this switch, KeyStoreID and
        /// GetAppName must be extended together when a store is added.
        /// </summary>
        public static string NameAppStore
        {
            get
            {
                string nameApp = "Brarolio Order";
                switch (eStore)
                {
                    case Enum.eStores.BrarolioSystems:
                        nameApp = "Brarolio Order";
                        break;
                    case Enum.eStores.SolleFen:
                        nameApp = "Lakeside Kitchen";
                        break;
                    case Enum.eStores.BrabeVex:
                        nameApp = "Riverbend Noodles";
                        break;
                    case Enum.eStores.TaldeTix:
                        nameApp = "Capital Noodle House";
                        break;
                    case Enum.eStores.DravoVo:
                        nameApp = "Harbor Grill";
                        break;
                    case Enum.eStores.JalnoLin:
                        nameApp = "MIDTOWN LOUNGE";
                        break;
                    case Enum.eStores.GaldaVik:
                        nameApp = "Green Garden";
                        break;
                    case Enum.eStores.LordaTro_E_Tea:
                        nameApp = "Golden Wok & Boba";
                        break;
                    case Enum.eStores.StockPot:
                        nameApp = "Hearth Bistro";
                        break;
                    case Enum.eStores.Garbeto:
                        nameApp = "NOODLE 8";
                        break;
                    case Enum.eStores.TickTock:
                        nameApp = "Clockwork Cafe";
                        break;
                    case Enum.eStores.DrataTor:
                        nameApp = "Ocean Table";
                        break;
                    case Enum.eStores.PelnoTo:
                        nameApp = "Dockside Boil";
                        break;
                    case Enum.eStores.DalvaBex:
                        nameApp = "Sam's Noodles";
                        break;
                }
                return nameApp;
            }
        }

        /// <summary>
        /// Change StoreID when chosen store
        /// </summary>
        public static Enum.eStores eStore { get; set; } = Enum.eStores.BrarolioSystems;


        /// <summary>
        /// Filled from the fetched store's Email by InitListStores and GetAndSetAgainStoresCurrent;
        /// it is a plain static and is null until one of them runs.
        /// </summary>
        public static string EmailStore { get; set; }

        /// <summary>
        /// Name store chosen 
        /// </summary>
        public static string NameStore { get; private set; } = "Brarolio Systems";

        /// <summary>
        /// Get name store
        /// </summary>
        public static string NameCurrentStore { get; set; }

        /// <summary>
        /// Store id
        /// </summary>
        public static string CurrentStoreId { get => Preferences.Get("CurrentStoreId", string.Empty); set => Preferences.Set("CurrentStoreId", value); }

        /// <summary>
        /// Storage email setting SMTP
        /// </summary>
        public static string HostSmtpEmail { get => Preferences.Get("HostSmtpEmail", string.Empty); set => Preferences.Set("HostSmtpEmail", value); }

        /// <summary>
        /// Like the other SMTP values here, stored as a string in Preferences, so the port is read
        /// back as text and an unset key returns an empty string rather than null.
        /// </summary>
        public static string PortSmtpEmail { get => Preferences.Get("PortSmtpEmail", string.Empty); set => Preferences.Set("PortSmtpEmail", value); }

        public static string PasswordSmtpEmail { get => Preferences.Get("PasswordSmtpEmail", string.Empty); set => Preferences.Set("PasswordSmtpEmail", value); }

        public static string SSLEnableSmtpEmail { get => Preferences.Get("SSLEnableSmtpEmail", string.Empty); set => Preferences.Set("SSLEnableSmtpEmail", value); }

        public static string UserNameSmtpEmail { get => Preferences.Get("UserNameSmtpEmail", string.Empty); set => Preferences.Set("UserNameSmtpEmail", value); }

        public static string SenderEmailSmtp { get => Preferences.Get("SenderEmailSmtp", string.Empty); set => Preferences.Set("SenderEmailSmtp", value); }

        public static string SenderFriendlyNameSmtpEmail { get => Preferences.Get("SenderFriendlyNameSmtpEmail", string.Empty); set => Preferences.Set("SenderFriendlyNameSmtpEmail", value); }

        public static string ReplyEmailSmtp { get => Preferences.Get("ReplyEmailSmtp", string.Empty); set => Preferences.Set("ReplyEmailSmtp", value); }

        #endregion

        /// <summary>
        /// Backing value for OAuth_Token; it lives only in memory, so a restart clears the session
        /// until AutoLogin runs again.
        /// </summary>
        private static string _OAuth_Token { get; set; }
        /// <summary>
        /// Set by AutoLogin from the first returned session and cleared to empty when login reports
        /// an error; GetSession reads it to build the SessionModel sent with requests.
        /// </summary>
        public static string OAuth_Token
        {
            get { return _OAuth_Token; }
            set
            {
                _OAuth_Token = value;
            }
        }

        /// <summary>
        /// Initialised when the class is first touched, which calls SetWorkStationDefault at that
        /// moment; StoreServerCurrent is normally still null then, so this first workstation has no
        /// StoreID and InitListStores replaces it once a store address is known.
        /// </summary>
        private static WorkstationModel _WorkStation { get; set; } = SetWorkStationDefault();
        public static WorkstationModel WorkStation
        {
            get { return _WorkStation; }
            set
            {
                _WorkStation = value;
            }
        }

        /// <summary>
        /// Holds the employee returned by AutoLogin; set to null on every failed or empty login
        /// result.
        /// </summary>
        private static EmployeeModel _Employee { get; set; }
        public static EmployeeModel Employee
        {
            get { return _Employee; }
            set
            {
                _Employee = value;
            }
        }

        private static EmployeeModel _SelfOrder { get; set; }
        public static EmployeeModel SelfOrder
        {
            get { return _SelfOrder; }
            set
            {
                _SelfOrder = value;
            }
        }

        /// <summary>
        /// Persisted in the CrossSettings store under the property's own name, so it survives
        /// restarts; reads false when never written.
        /// </summary>
        public static bool RememberMe
        {
            get { return Settings.GetValueOrDefault(nameof(RememberMe), false); }
            set { Settings.AddOrUpdateValue(nameof(RememberMe), value); }
        }

        /// <summary>
        /// Shared CrossSettings instance behind every persisted property that uses nameof as its
        /// key; renaming one of those properties changes its key and loses the stored value.
        /// </summary>
        private static ISettings Settings
        {
            get { return CrossSettings.Current; }
        }

        /// <summary>
        /// Host of the store service, optionally followed by ":port", built by InitListStores,
        /// GetAndSetAgainStoresCurrent and SetDefaultFirstStore. It is persisted, and an empty
        /// value is the signal InitListStores uses to skip login and configuration loading.
        /// </summary>
        public static string QOrderServiceAddress
        {
            get { return Settings.GetValueOrDefault(nameof(QOrderServiceAddress), null); }
            set { Settings.AddOrUpdateValue(nameof(QOrderServiceAddress), value); }
        }

        public static string QOrderSettings
        {
            get { return Settings.GetValueOrDefault(nameof(QOrderSettings), null); }
            set { Settings.AddOrUpdateValue(nameof(QOrderSettings), value); }
        }

        /// <summary>
        /// Persisted flag that reads true until it is first written.
        /// </summary>
        public static bool ShowPrinterReceipt
        {
            get { return Settings.GetValueOrDefault(nameof(ShowPrinterReceipt), true); }
            set { Settings.AddOrUpdateValue(nameof(ShowPrinterReceipt), value); }
        }

        /// <summary>
        /// Version is read-only; CurentAppVersion is a mutable static that starts at 1 and is not
        /// changed by code in this class.
        /// </summary>
        public static readonly int Version = 3;
        public static int CurentAppVersion = 1;

        // Default timeout is 3 mins to connect
        public static int TimeOutServer
        {

            // Returns milliseconds derived from TimeAwaitAccept (minutes). With TimeAwaitAccept =
            // 5, 5 × 60000 = 300000 exceeds 180000, so the result is 300000 + 30000 = 330000. With
            // 3 (the configuration default) or 0 (before InitConfigurationForSettings runs), the
            // product is not above 180000, so the result is 180000.
            get
            {
                // The check on TimeAwaitAccept > 0 keeps negative configuration values on the
                // 180000 floor instead of producing a negative timeout.
                if (TimeAwaitAccept > 0 && TimeAwaitAccept * 60000 > 180000)
                {
                    return TimeAwaitAccept * 60000 + 30000;
                }
                else
                {
                    return 180000;
                }
            }

        }

        /// <summary>
        /// Test link url, method task error
        /// </summary>
        /// <param name="url"></param>
        /// <param name="Timeout"></param>
        /// <param name="ContinueTimeout"></param>
        /// <param name="ReadWriteTimeout"></param>
        /// <returns></returns>
        public static bool ServiceExists(string url, int Timeout = 4000, int ContinueTimeout = 2000, int ReadWriteTimeout = 2000)
        {
            // Despite its timeout parameters this method opens no connection; it only checks that
            // the text parses as an absolute URI, and the timeout arguments are not read.
            bool result = false;
            try
            {
                // The result of TryCreate is ignored; on a string that cannot be parsed,
                // urlToCheck stays null, the next line throws, and the catch below logs and
                // returns false.
                Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out Uri urlToCheck);
                // A relative URI such as "Service.asmx" returns false here, while any absolute
                // form returns true whether or not the host answers.
                if (!urlToCheck.IsAbsoluteUri)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                result = false;
                BraroLioQOderLogger.Error("ServiceExists on AppSettings", ex);
            }
            return result;
        }

        /// <summary>
        /// Test Link Url is on,  use for IP of server
        /// </summary>
        /// <param name="url"></param>
        /// <param name="Timeout"></param>
        /// <param name="ContinueTimeout"></param>
        /// <param name="ReadWriteTimeout"></param>
        /// <returns></returns>
        public static bool ServiceExistsIPAddress(string url, int Timeout = 4000, int ContinueTimeout = 2000, int ReadWriteTimeout = 2000)
        {
            // Unlike ServiceExists, this one sends a real request, so it blocks the calling thread
            // for up to Timeout milliseconds and should not run on the UI thread.
            bool result = false;
            try
            {
                // WebRequest.Create throws for a URL without a supported scheme, which lands in
                // the catch and gives false.
                var httpRequest = (HttpWebRequest)System.Net.WebRequest.Create(url);
                httpRequest.Timeout = Timeout;
                httpRequest.ContinueTimeout = ContinueTimeout;
                httpRequest.ReadWriteTimeout = ReadWriteTimeout;

                // HttpWebRequest throws WebException for error status codes and timeouts, so
                // reaching the next line means a success response arrived; only then is result set
                // to true.
                var httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                result = true;
                httpResponse.Close();
            }
            catch (Exception ex)
            {
                result = false;
                BraroLioQOderLogger.Error("ServiceExists on AppSettings", ex);
            }
            return result;
        }

        /// <summary>
        /// Returns a fresh SessionModel each call; a null or empty OAuth_Token becomes an empty
        /// SessionID, so callers never receive null there.
        /// </summary>
        public static SessionModel GetSession()
        {
            return new SessionModel
            {
                SessionID = string.IsNullOrEmpty(OAuth_Token) ? string.Empty : OAuth_Token
            };
        }

        /// <summary>
        /// Builds a new Workstation from the current WorkStation and StoreServerCurrent; either may
        /// be null, in which case the matching ID is null. The sale-receipt flag and IsRemoteStore
        /// are always the same fixed values.
        /// </summary>
        public static Workstation GetWorkstation()
        {
            return new Workstation
            {
                WorkstationID = WorkStation?.WorkstationID,
                IsSaleReceiptFromOrder = false,
                StoreID = StoreServerCurrent?.StoreID,
                IsRemoteStore = "2"
            };
        }

        /// <summary>
        /// Check IsOpened, to prevent double clicking
        /// </summary>
        /// <returns></returns>
        public static bool CheckIsOpened_DoubleClick()
        {
            // A call within 500 ms of a previous accepted call returns true, so the caller should
            // ignore that tap.
            if (_IsOpened_DoubleClick == true)
            {
                return true;
            }
            else
            {
                // Setting the flag before starting the reset means a second tap arriving during
                // the delay sees true; Refresh_IsOpened is not awaited, so this method returns
                // false at once.
                _IsOpened_DoubleClick = true;
                Refresh_IsOpened();
                return false;
            }
        }


        /// <summary>
        /// Clears the double-click flag after 500 ms. Being async void, it cannot be awaited, and
        /// each accepted call starts its own timer.
        /// </summary>
        private static async void Refresh_IsOpened()
        {
            await Task.Delay(500);
            _IsOpened_DoubleClick = false;
        }

        /// <summary>
        /// Built from QOrderServiceAddress on every read, so it follows later address changes; with
        /// host "myhost:8080" it yields the ItemImages folder on that host and port.
        /// </summary>
        public static string Path_Folder_ItemImages => $"http://{QOrderServiceAddress}/BrarolioService/ItemImages/";

        /// <summary>
        /// Main image URL in the same folder as Path_Folder_ItemImages, so it inherits that
        /// property's current host.
        /// </summary>
        public static string UrlImageMain => Path_Folder_ItemImages + "ImageMain.png";

        /// <summary>
        /// These three are format strings whose {0} must be filled with a host, for example
        /// QOrderServiceAddress, by the caller; they are public mutable fields, not constants.
        /// </summary>
        public static string UrlService = "http://{0}/QOrderConnectorService/Service.asmx";
        public static string UrlPOSService = "http://{0}/BraroLioService/Service.asmx";
        public static string UrlPaymentService = "http://{0}/BraroLioPaymentService/PaymentService.asmx";

        /// <summary>
        /// Save information pay for card
        /// </summary>
        /// 
        private static TerminalInfo _TerminalInfo { get; set; }
        /// <summary>
        /// Set by InitTerminalInfo and otherwise null; readers must handle null when that method
        /// has not run or WorkStation was null.
        /// </summary>
        public static TerminalInfo TerminalInfo
        {
            get { return _TerminalInfo; }
            set
            {
                _TerminalInfo = value;
            }
        }

        /// <summary>
        /// Payment calls reuse the same host and port as QOrderServiceAddress; there is no separate
        /// stored payment address.
        /// </summary>
        public static string QOrderPaymentServiceAddress
        {
            get { return QOrderServiceAddress; }
        }

        #region [Code present] 
        /// <summary>
        /// Shared flag for CheckIsOpened_DoubleClick and Refresh_IsOpened. It is public and
        /// unsynchronised, so writing it elsewhere changes the double-click guard for the whole
        /// app.
        /// </summary>
        public static bool _IsOpened_DoubleClick = false;  

        /// <summary>
        /// Both flags start false and are reset by InitConfigurationForSettings to true only when
        /// the matching configuration value is exactly "1".
        /// </summary>
        public static bool AllowEnterDecimalQty = false;

        public static bool AlphabetMenuOrder = false;

        /// <summary>
        /// InitConfigurationForSettings always sets this to 0 whatever the configuration holds, and
        /// InitTerminalInfo copies it into TerminalInfo.
        /// </summary>
        public static decimal CashDiscount { get; set; }

        public static decimal PartyServiceFee { get; set; }

        /// <summary>
        /// Calculate surcharge before discount
        /// </summary>
        public static bool CalculateExtraFeeBeforeDiscount { get; set; }

        /// <summary>
        /// Tax config for service charge, only done in POS
        /// </summary>
        public static string TaxCodeIDForServiceCharge { get; set; }

        /// <summary>
        /// Service Name
        /// </summary>
        public static string ServiceChargeName { get; set; }

        /// <summary>
        /// Get number of people in party
        /// </summary>
        public static bool GetNumberOfGuests { get; set; }

        /// <summary>
        /// Minimum pepople in party
        /// </summary>
        public static int MinimumPartySize { get; set; }

        /// <summary>
        /// Gratuity Name
        /// </summary>
        public static string GratuityName { get; set; }

        /// <summary>
        /// Service charge fees mode
        /// 0: Percentage of subtotal
        /// 1: Flat amount
        /// </summary>
        public static int SVCFeeModePhone { get; set; }

        /// <summary>
        /// Service Flat Amount for Phone App
        /// </summary>
        public static decimal SVCFlatAmountPhone { get; set; }

        /// <summary>
        /// Service Fee for Phone App
        /// </summary>
        public static decimal SVCFee { get; set; }

        /// <summary>
        /// Name of Service Fee for Phone App
        /// </summary>
        public static string SVCFeeLable { get; set; }

        /// <summary>
        /// Max Amount for Phone App
        /// </summary>
        public static decimal MaxAmountPhone { get; set; }

        /// <summary>
        /// Merchant Fee for Phone App
        /// </summary>
        public static decimal MerchantFee { get; set; }

        /// <summary>
        /// Name of Merchant Fee for Phone App
        /// </summary>
        public static string MerchantFeeLable { get; set; }

        /// <summary>
        /// Tip amount for phone order app, but not for final
        /// </summary>

        public static bool UsingTipInLine { get; set; }

        /// <summary>
        /// Name of Service charge 
        /// </summary>
        public static string AutoGratuityName { get; set; }

        /// <summary>
        /// Percent of Service Charge for party size
        /// </summary>
        public static decimal AutoGratuityPercent { get; set; }

        /// <summary>
        /// Time (minute) to await accept order
        /// </summary>
        public static int TimeAwaitAccept { get; set; }

        /// <summary>
        /// Setting Confirm accept order
        /// </summary>
        public static bool RequiredConfirmAccept { get; set; }

        /// <summary>
        /// Delivery Fee Value
        /// </summary>
        public static decimal DeliveryFeeValue { get; set; }

        /// <summary>
        /// Use Delivery Fee Amount (Use when amount < DeliveryMinimumOrderAmount)
        /// </summary>
        public static bool UseDeliveryFeeAmount { get; set; }

        /// <summary>
        /// Set from configuration as an integer, defaulting to 0 when the entry is missing or
        /// empty.
        /// </summary>
        public static int TimeForDeliveryFromCurrentTime { get; set; }

        /// <summary>
        /// Delivery Region Type
        /// 0: Distance from Store
        /// 1: Zip Code
        /// 2: City
        /// 3: State
        /// 4: Country
        /// </summary>
        public static int DeliveryRegionType { get; set; }

        /// <summary>
        /// Unlike most string settings this keeps a present-but-empty or null configuration value
        /// as is; only a missing entry becomes an empty string.
        /// </summary>
        public static string DeliveryRegionValue { get; set; }

        /// <summary>
        /// Distance Unit
        /// 0: kilometer
        /// 1 : meter
        /// 2: mile
        /// </summary>
        public static int DeliveryDistanceUnit { get; set; }

        /// <summary>
        /// Minimum delivery order amount
        /// </summary>
        public static decimal DeliveryMinimumOrderAmount { get; set; }


        /// <summary>
        /// Instructions to customers when Placing Orders
        /// </summary>
        public static string PickUpInstructions { get; set; }

        /// <summary>
        /// Label tilte of Instructions to customers when Placing Orders
        /// </summary>
        public static string PickUpInstructionsLable { get; set; }

        /// <summary>
        /// Default time for pickup
        /// </summary>
        public static int TimeForPickUpFromCurrentTime { get; set; }

        /// <summary>
        /// Payment on pickup
        /// </summary>
        public static bool PaymentOnPickupForPhoneApp { get; set; }

        #region [Tip Suggestion]

        /// <summary>
        /// The tip suggestion group is filled by InitConfigurationForSettings; the three flags are
        /// true only for a value of exactly "1".
        /// </summary>
        public static bool ShowSuggestTipPhoneApp { get; set; }

        /// <summary>
        /// Kept as the raw configuration string; an absent or empty entry becomes an empty string,
        /// and no parsing happens here.
        /// </summary>
        public static string CCSuggestedTipsPhoneApp { get; set; }

        public static bool TipSuggestionCalculate { get; set; }

        public static bool IsUseSuggestedTipsAmount { get; set; }

        public static decimal SuggestedTipsAmountValue { get; set; }

        #endregion

        /// <summary>
        /// Label name item Special Instructions 
        /// </summary>
        public static string SpecialInstrLabel { get; set; }


        #region [Upgraded]  

        /// <summary>
        /// Fetches configuration as JSON from SecurityService, keeps the whole list in
        /// QOrderDBStatic.ListConfiguration, then fills the static settings below one by one. It
        /// runs synchronously on the caller's thread. Any exception, from the service, the JSON, a
        /// null ConfigurationName or an int.Parse on non-numeric text, is logged, and every setting
        /// after the failing one keeps its previous value.
        /// </summary>
        public static void InitConfigurationForSettings()
        {
            try
            {
                // A new SecurityService is created per call; GetConfiguration returns the
                // configuration as a JSON string, and null or empty leaves every setting
                // untouched.
                SecurityService service = new SecurityService();
                var result = service.GetConfiguration();
                if (!string.IsNullOrEmpty(result))
                {
                    // Deserialising only succeeds for JSON matching RootResultConfiguration;
                    // malformed text throws into the catch at the end.
                    RootResultConfiguration configObj = JsonConvert.DeserializeObject<RootResultConfiguration>(result);
                    if (configObj != null && configObj.Configuration != null)
                    {
                        // The full list is published before any single setting is read, so other
                        // code can look up entries this method does not copy into properties.
                        QOrderDBStatic.ListConfiguration = configObj.Configuration;
                        Configuration configTemp = null;

                        // Each lookup upper-cases both names, so matching ignores case, and
                        // FirstOrDefault takes the first entry when names repeat.
                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.PartyServiceChargeValue.ToUpper());
                        // Numeric lookups share this pattern: a missing entry or empty value gives
                        // 0, otherwise the text is parsed. Decimal values go through
                        // UtilityParseObject.ParseDecimal, while integer ones use int.Parse, which
                        // throws on text such as "2.5".
                        PartyServiceFee = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : UtilityParseObject.ParseDecimal(configTemp.ConfigurationValue);

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.CalculateExtraFeeBeforeDiscount.ToUpper());
                        // Boolean settings are true only when the value is exactly "1"; "true",
                        // "01" or " 1" all give false.
                        CalculateExtraFeeBeforeDiscount = (configTemp != null && configTemp.ConfigurationValue == "1");

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.TaxCodeIDForServiceCharge.ToUpper());
                        TaxCodeIDForServiceCharge = configTemp?.ConfigurationValue;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.GetNumberOfGuests.ToUpper());
                        GetNumberOfGuests = (configTemp != null && configTemp.ConfigurationValue == "1");

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.MinimumPartySize.ToUpper());
                        // int.Parse throws on non-numeric text; the exception skips every
                        // assignment after this point.
                        MinimumPartySize = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : int.Parse(configTemp.ConfigurationValue);

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.GratuityName.ToUpper());
                        // Name settings fall back to a fixed English label when the entry is
                        // missing or empty, so the UI always has some text.
                        GratuityName = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? "Party Gratuity" : configTemp.ConfigurationValue;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.ServiceChargeName.ToUpper());
                        ServiceChargeName = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? "Service Charge" : configTemp.ConfigurationValue;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.CashDiscount.ToUpper());
                        // The CashDiscount entry is looked up but its value is not used; the
                        // property is set to 0 in all cases.
                        CashDiscount = 0;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.TimeAwaitAccept.ToUpper());
                        // A missing or empty entry gives 3 minutes. TimeOutServer turns this into
                        // milliseconds, and 3 minutes sits exactly at its 180000 ms floor.
                        TimeAwaitAccept = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 3 : int.Parse(configTemp.ConfigurationValue);


                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.RequiredConfirmAccept.ToUpper());
                        RequiredConfirmAccept = (configTemp != null && configTemp.ConfigurationValue == "1");


                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.UseDeliveryFeeAmount.ToUpper());
                        UseDeliveryFeeAmount = (configTemp != null && configTemp.ConfigurationValue == "1");

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.DeliveryFeeValue.ToUpper());
                        DeliveryFeeValue = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : UtilityParseObject.ParseDecimal(configTemp.ConfigurationValue);

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.TimeForDeliveryFromCurrentTime.ToUpper());
                        TimeForDeliveryFromCurrentTime = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : int.Parse(configTemp.ConfigurationValue);

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.DeliveryRegionType.ToUpper());
                        DeliveryRegionType = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : int.Parse(configTemp.ConfigurationValue);

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.DeliveryRegionValue.ToUpper());
                        // A missing entry gives an empty string; a present entry is copied even
                        // when its value is null.
                        DeliveryRegionValue = configTemp == null ? string.Empty : configTemp.ConfigurationValue;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.DeliveryDistanceUnit.ToUpper());
                        DeliveryDistanceUnit = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : int.Parse(configTemp.ConfigurationValue);


                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.DeliveryMinimumOrderAmount.ToUpper());
                        DeliveryMinimumOrderAmount = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : UtilityParseObject.ParseDecimal(configTemp.ConfigurationValue);

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.PickUpInstructions.ToUpper());
                        PickUpInstructions = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? string.Empty : configTemp.ConfigurationValue;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.PickUpInstructionsLabel.ToUpper());
                        PickUpInstructionsLable = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? string.Empty : configTemp.ConfigurationValue;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.TimeForPickUpFromCurrentTime.ToUpper());
                        TimeForPickUpFromCurrentTime = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : int.Parse(configTemp.ConfigurationValue);

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.PaymentOnPickupForPhoneApp.ToUpper());
                        PaymentOnPickupForPhoneApp = (configTemp != null && configTemp.ConfigurationValue == "1");

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.ShowSuggestTipPhoneApp.ToUpper());
                        ShowSuggestTipPhoneApp = (configTemp != null && configTemp.ConfigurationValue == "1");

                        #region [Util Tip Sugestion] 

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.CCSuggestedTipsPhoneApp.ToUpper());
                        CCSuggestedTipsPhoneApp = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? string.Empty : configTemp.ConfigurationValue;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.TipSuggestionCalculate.ToUpper());
                        TipSuggestionCalculate = (configTemp != null && configTemp.ConfigurationValue == "1");

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.IsUseSuggestedTipsAmount.ToUpper());
                        IsUseSuggestedTipsAmount = (configTemp != null && configTemp.ConfigurationValue == "1");

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.SuggestedTipsAmountValue.ToUpper());
                        // This value uses decimal.Parse with the current culture rather than
                        // UtilityParseObject.ParseDecimal, so a separator that does not match the
                        // device culture can throw here.
                        SuggestedTipsAmountValue = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : decimal.Parse(configTemp.ConfigurationValue);
                        #endregion

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.AutoGratuityName.ToUpper());
                        AutoGratuityName = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? "Auto Service Charge" : configTemp.ConfigurationValue;

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.AutoGratuityPercent.ToUpper());
                        AutoGratuityPercent = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? 0 : UtilityParseObject.ParseDecimal(configTemp.ConfigurationValue);


                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.AllowEnterDecimalQty.ToUpper());
                        AllowEnterDecimalQty = (configTemp != null && configTemp.ConfigurationValue == "1");

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.AlphabetMenuOrder.ToUpper());
                        AlphabetMenuOrder = (configTemp != null && configTemp.ConfigurationValue == "1");

                        configTemp = configObj.Configuration.FirstOrDefault(o => o.ConfigurationName.ToUpper() == eConfiguration.Special_Instruction_Label.ToUpper());
                        SpecialInstrLabel = configTemp == null || string.IsNullOrEmpty(configTemp.ConfigurationValue) ? string.Empty : configTemp.ConfigurationValue;

                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitConfigurationForSettings on AppSettings", ex);
            }
        }

        /// <summary>
        /// Init save info Pay for card
        /// </summary>
        public static void InitTerminalInfo()
        {
            // TerminalInfo is left as it was, possibly null, when WorkStation is null, for example
            // after SetWorkStationDefault failed.
            if (WorkStation != null)
            {
                // Copies the current fee and discount values; later changes to SVCFee, MerchantFee
                // or CashDiscount reach TerminalInfo only when this method is called again. The IP
                // address is a fixed string and does not come from WorkStation.
                TerminalInfo = new TerminalInfo
                {
                    MerchantID = WorkStation.MerchantID,
                    IPAddress = "192.168.137.120",
                    Serial = WorkStation.SerialNumber,
                    IsUseTipInline = WorkStation.IsUseTipInline,
                    SVCFee = SVCFee,
                    SVCFeeLable = SVCFeeLable,
                    MerchantFee = MerchantFee,
                    MerchantFeeLable = MerchantFeeLable,
                    CashDiscount = CashDiscount
                };
            }
        }

        #endregion

        /// <summary>
        /// Recomputed from QOrderServiceAddress on every read, so the host follows the current
        /// store.
        /// </summary>
        public static string UrlTransferMessage
        {
            get { return string.Format("http://{0}/BraroLioTransferMessageService/", QOrderServiceAddress); }
        }

        /// <summary>
        /// Can not press menu, white for auto get menu
        /// </summary>
        public static bool IsAutoGetMenu { get; set; }

        /// <summary>
        /// Plain in-memory flag with no default assignment; it starts false.
        /// </summary>
        public static bool IsNotifyGetMenu { get; set; }

        /// <summary>
        /// Refresh From Set Perference
        /// </summary>
        public static string DataFirstVersionGetMenu { get; set; }

        /// <summary>
        /// In-memory string that starts null and is not written inside this class.
        /// </summary>
        public static string DataFirstWorkstation { get; set; }

        #endregion

        /// <summary>
        /// Startup entry point. It is async void, so the caller cannot await it or see its
        /// exceptions; failures are only logged. Steps run in order: dependencies and logger, local
        /// database, store list with login and configuration, navigation, then the configuration
        /// API.
        /// </summary>
        public static async void InitApplication()
        {
            try
            {
                //Init Database =========================
                AppSettings.InitializeApp();

                //Get All Data At Database
                await AppSettings.GetAllDataFromDatabase();

                //Init List Store ===============================
                InitListStores();

                // Navigation starts only after InitListStores has finished its synchronous network
                // calls, so the first page sees the selected store and employee already in place.
                await InitializeNavigation();

                // Runs last, after navigation has started; an exception in any earlier step skips
                // it.
                ConfigurationAPIService.InitConfigurationAPI();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Application() On AppSettings", ex);
            }
        }

        /// <summary>
        /// Dependencies are registered before the logger starts, and the logger must be initialised
        /// before its log string is read and cleared.
        /// </summary>
        private static void InitializeApp()
        {
            AppContainer.RegisterDependencies();
            BraroLioQOderLogger.InitLogger();

            #region [Check Log App] 
            // The returned log text is discarded, and the log is cleared right after, so each
            // launch starts with an empty log.
            BraroLioQOderLogger.GetLogString();
            BraroLioQOderLogger.ClearLog();
            #endregion
        }

        /// <summary>
        /// Loads local data through DatabaseHelper; failures are logged and swallowed, so
        /// InitApplication continues with whatever data was loaded.
        /// </summary>
        private static async Task GetAllDataFromDatabase()
        {
            try
            {
                DatabaseHelper databaseHelper = new DatabaseHelper();
                await databaseHelper.InitAllDataFromDatabase();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAllDataFromDatabase() on AppSettings", ex);
            }
        }

        /// <summary>
        /// Resolves INavigationService from AppContainer, which requires RegisterDependencies to
        /// have run; a resolve failure is logged rather than thrown.
        /// </summary>
        public static async Task InitializeNavigation()
        {
            try
            {
                // Init Navigation 
                await AppContainer.Resolve<INavigationService>().InitializeAsync();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Application", ex);
            }
        }

        /// <summary>
        /// Logs in synchronously with AutoLoginPin and sets OAuth_Token and Employee from the
        /// result. Only the ERROR marker clears the token; other failures only clear Employee and
        /// leave any previous token in place.
        /// </summary>
        public static void AutoLogin()
        {
            try
            {
                var securityService = new SecurityService();
                var result = securityService.Login(AutoLoginPin);
                // The service signals connection failure with the string form of
                // eConnection.ERROR, which is checked before any JSON parsing.
                if (result == eConnection.ERROR.ToString())
                {
                    OAuth_Token = string.Empty;
                    Employee = null;
                    return;
                }

                // Non-JSON text other than the error marker throws here and is logged by the
                // catch, leaving Employee and OAuth_Token unchanged.
                LoginDatasetModel model = JsonConvert.DeserializeObject<LoginDatasetModel>(result);
                // Error rows clear Employee, but the Employees check below still runs, so a
                // non-empty Employees list sets Employee even when ERROR_TABLE had rows.
                if (model != null && model.ERROR_TABLE != null && model.ERROR_TABLE.Count > 0)
                {
                    Employee = null;
                }

                // Both a null Employees list and an empty one leave Employee null.
                if (model != null && model.Employees != null)
                {
                    if (model.Employees.Count > 0)
                    {
                        // Assumes Session holds at least one entry whenever Employees does; an
                        // empty Session throws into the catch before Employee is assigned.
                        OAuth_Token = model.Session[0].SessionID;
                        Employee = model.Employees[0];
                    }
                    else
                    {
                        Employee = null;
                    }
                }
                else
                {
                    Employee = null;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("AutoLogin on AppSttings", ex);
            }
        }


        /// <summary>
        /// The id of store
        /// Using many function, module, attribute in program
        /// </summary>
        public static string Store
        {
            // Persisted store value under the key "Store"; null when never written.
            get { return Settings.GetValueOrDefault(nameof(Store), null); }
            set { Settings.AddOrUpdateValue(nameof(Store), value); }
        }
        /// <summary>
        /// Read by GetWorkstation, SetWorkStationDefault and SetPositionStoreCurrent but not
        /// assigned in this class; until other code sets it, those read a null store.
        /// </summary>
        public static StoreModel StoreServerCurrent { get; set; }


        /// <summary>
        /// User information after log in
        /// </summary>
        public static User UserInfo { get; set; }

        /// <summary>
        /// In-memory user profile; not read or written elsewhere in this class.
        /// </summary>
        public static UserInfoModel UserInfoModel { get; set; }

        /// <summary>
        /// True only when UserInfo is set and its Email is non-empty; a user object with no email
        /// counts as not logged in.
        /// </summary>
        public static bool CheckUserIsLogin
        {
            get { return UserInfo == null || string.IsNullOrEmpty(UserInfo.Email) ? false : true; }
        }

        /// <summary>
        /// Starts true and is not changed in this class.
        /// </summary>
        public static bool IsLogin { get; set; } = true;

        /// <summary>
        /// InitListStores compares the lowercased UserInfo email with this value and, on a match,
        /// overrides the fee and gateway settings.
        /// </summary>
        public static string UserHardCodeForAppleReview = "demo@ordering.example";

        #region [Configuration For App] 

        /// <summary>
        /// Direct connection web for each store
        /// </summary>

        public static string BrarolioLicenseAPI => Settings.GetValueOrDefault(nameof(BrarolioLicenseAPI), "http://lic1.license-server.example:23001/BraroLioLicenseAPI/api/");
        /// <summary>
        /// These address properties have no setters here; each read returns the stored value under
        /// its own name or the fixed default.
        /// </summary>
        public static string BaseUrl => Settings.GetValueOrDefault(nameof(BaseUrl), "http://lic1.license-server.example:23001/BraroLioLicenseApi");
        /// <summary>
        /// Base address that UrlUserImage also uses to build its own default.
        /// </summary>
        public static string StoreServiceAddress => Settings.GetValueOrDefault(nameof(StoreServiceAddress), "http://lic1.license-server.example:23001/BraroLioLicenseAPI/api/");
        /// <summary>
        /// The default is built on each read by replacing the "/api/" segment of
        /// StoreServiceAddress with the avatar image folder; a stored value under this key wins.
        /// </summary>
        public static string UrlUserImage => Settings.GetValueOrDefault(nameof(UrlUserImage), StoreServiceAddress.Replace("/api/", "/Images/Avatar/"));
        /// <summary>
        /// Read by AutoLogin each time it runs; a stored value replaces the fixed default.
        /// </summary>
        public static string AutoLoginPin => Settings.GetValueOrDefault(nameof(AutoLoginPin), "<AUTO_LOGIN_PIN>");

        /// <summary>
        /// List stores show to choose store
        /// </summary>
        public static List<StoreAPI> ListStores { get; set; }
        /// <summary>
        /// Selects a store and copies its settings into the statics. With no argument it fetches by
        /// KeyStoreID and uses the result only when exactly one store comes back; zero, several or
        /// a null list clear QOrderServiceAddress instead. With a store argument that store is
        /// applied directly. Either way, follow-up loading runs only when the address is non-empty.
        /// </summary>
        public static void InitListStores(StoreAPI store = null)
        {
            try
            {
                #region [Update 1 store by ID] 
                // The two branches copy the same fields; a change to one must be mirrored in the
                // other, and in GetAndSetAgainStoresCurrent and SetDefaultFirstStore for the
                // address and gateway fields.
                if (store == null)
                {
                    // Synchronous network fetch; ListStores is replaced even when the result is
                    // empty or null.
                    ListStores = StoreAPIService.GetByID(KeyStoreID);
                    // More than one match is treated like no match, so the address is cleared and
                    // nothing below loads.
                    if (ListStores != null && ListStores.Count == 1)
                    {
                        store = ListStores[0];

                        StoreCurrent = store;
                        USAePayMerchantID = store.MerchantID;
                        USAePayServerAddress = store.ServerAddress;
                        USAePayPinCode = store.PinCode;
                        // The port is appended only when present and non-zero; host "myhost" with
                        // port 8080 gives "myhost:8080", and with a null or 0 port just "myhost".
                        QOrderServiceAddress = store.StoreIpAddress +
                            (store.ExternalPortNumber.GetValueOrDefault() == 0 ? string.Empty : ":" + store.ExternalPortNumber.GetValueOrDefault().ToString());
                        NameStore = store.Name;
                        EmailStore = store.Email;

                        UsingTipInLine = store.UseTipInlinePhone.GetValueOrDefault();

                        SVCFlatAmountPhone = store.SvcFlatAmountPhone.GetValueOrDefault();
                        SVCFee = store.SvcFeePhone.GetValueOrDefault();
                        SVCFeeModePhone = store.SvcFeeModePhone.GetValueOrDefault();
                        SVCFeeLable = store.SvcFeeLabelPhone;
                        MaxAmountPhone = store.MaxAmountPhone.GetValueOrDefault();
                        MerchantFee = store.MerchantFeePhone.GetValueOrDefault();
                        MerchantFeeLable = store.MerchantFeeLabelPhone;

                        // Null gateway credentials become empty strings, so the Equals calls below
                        // can run without a null check.
                        kClientTransationKey = string.IsNullOrEmpty(store.AuthorizeTransactionKeyForPhoneApp) == true ? string.Empty : store.AuthorizeTransactionKeyForPhoneApp;
                        kClientName = string.IsNullOrEmpty(store.AuthorizeLoginIDForPhoneApp) == true ? string.Empty : store.AuthorizeLoginIDForPhoneApp;
                        kGatewayID = string.IsNullOrEmpty(store.AuthorizePaymentGatewayIDForPhoneApp) == true ? string.Empty : store.AuthorizePaymentGatewayIDForPhoneApp;
                        // Nullable values default to 0 or false through GetValueOrDefault, so a
                        // store with no gateway company ID gives provider 0.
                        _paymentGateway_Provider = store.GatewayCompanyIDForPhoneApp.GetValueOrDefault();
                        //Apple Pay API
                        if (kClientName.Equals("<AUTHORIZE_NET_TEST_LOGIN_ID>") && kClientTransationKey.Equals("<AUTHORIZE_NET_TEST_TRANSACTION_KEY>"))
                        {
                            ApplePayMerchantID = "<APPLE_PAY_MERCHANT_ID_TEST>";
                        }
                        //Use Real Card
                        else if (kClientName.Equals("<AUTHORIZE_NET_PROD_LOGIN_ID>") && kClientTransationKey.Equals("<AUTHORIZE_NET_PROD_TRANSACTION_KEY>"))
                        {
                            ApplePayMerchantID = "<APPLE_PAY_MERCHANT_ID>";
                        }
                        else
                        {
                            //Prod
                            ApplePayMerchantID = "<APPLE_PAY_MERCHANT_ID>";
                        }


                        // Missing flags read false, so Apple Pay and Google Pay stay off unless
                        // the store explicitly enables them.
                        enableApplePayPhone = store.EnableApplePayPhone.GetValueOrDefault();

                        enableGooglePayPhone = store.EnableGooglePayPhone.GetValueOrDefault();

                        _textColorItem = store.TextColorItem;
                    }
                    else
                    {
                        // Clearing the persisted address also changes every URL built from it and
                        // makes the check below skip login and configuration.
                        QOrderServiceAddress = string.Empty;
                    }
                }
                else
                {
                    // Same field copy as the branch above, for a store chosen by the caller, with
                    // no fetch and no count check; a null store cannot reach here.
                    StoreCurrent = store;
                    USAePayMerchantID = store.MerchantID;
                    USAePayServerAddress = store.ServerAddress;
                    USAePayPinCode = store.PinCode;
                    QOrderServiceAddress = store.StoreIpAddress +
                           (store.ExternalPortNumber.GetValueOrDefault() == 0 ? string.Empty : ":" + store.ExternalPortNumber.GetValueOrDefault().ToString());
                    NameStore = store.Name;
                    EmailStore = store.Email;

                    UsingTipInLine = store.UseTipInlinePhone.GetValueOrDefault();

                    SVCFlatAmountPhone = store.SvcFlatAmountPhone.GetValueOrDefault();
                    SVCFee = store.SvcFeePhone.GetValueOrDefault();
                    SVCFeeModePhone = store.SvcFeeModePhone.GetValueOrDefault();
                    SVCFeeLable = store.SvcFeeLabelPhone;
                    MaxAmountPhone = store.MaxAmountPhone.GetValueOrDefault();
                    MerchantFee = store.MerchantFeePhone.GetValueOrDefault();
                    MerchantFeeLable = store.MerchantFeeLabelPhone;

                    kClientTransationKey = string.IsNullOrEmpty(store.AuthorizeTransactionKeyForPhoneApp) == true ? string.Empty : store.AuthorizeTransactionKeyForPhoneApp;
                    kClientName = string.IsNullOrEmpty(store.AuthorizeLoginIDForPhoneApp) == true ? string.Empty : store.AuthorizeLoginIDForPhoneApp;
                    kGatewayID = string.IsNullOrEmpty(store.AuthorizePaymentGatewayIDForPhoneApp) == true ? string.Empty : store.AuthorizePaymentGatewayIDForPhoneApp;

                    //Apple Pay API 

                    if (kClientName.Equals("<AUTHORIZE_NET_TEST_LOGIN_ID>") && kClientTransationKey.Equals("<AUTHORIZE_NET_TEST_TRANSACTION_KEY>"))
                    {
                        ApplePayMerchantID = "<APPLE_PAY_MERCHANT_ID_TEST>";
                    }
                    else if (kClientName.Equals("<AUTHORIZE_NET_PROD_LOGIN_ID>") && kClientTransationKey.Equals("<AUTHORIZE_NET_PROD_TRANSACTION_KEY>"))
                    {
                        ApplePayMerchantID = "<APPLE_PAY_MERCHANT_ID>";

                    }
                    else
                    {
                        ApplePayMerchantID = "<APPLE_PAY_MERCHANT_ID>";
                    }

                    _paymentGateway_Provider = store.GatewayCompanyIDForPhoneApp.GetValueOrDefault();

                    enableApplePayPhone = store.EnableApplePayPhone.GetValueOrDefault();

                    enableGooglePayPhone = store.EnableGooglePayPhone.GetValueOrDefault();

                    _textColorItem = store.TextColorItem;
                }
                #endregion

                // Everything below depends on the store just applied and is skipped when no
                // address was built.
                if (!string.IsNullOrEmpty(QOrderServiceAddress))
                {
                    QOrderDBStatic.GetInfoStoreAndOpenTime();
                    AutoLogin();
                    // Runs after AutoLogin and before the workstation rebuild, so
                    // configuration-derived values such as TimeAwaitAccept are current for later
                    // readers.
                    InitConfigurationForSettings();
                    // Rebuilt here so the workstation picks up StoreServerCurrent's StoreID if it
                    // is set by now.
                    WorkStation = SetWorkStationDefault();

                    // Get Lat Long  
                    SetPositionStoreCurrent();

                    // The geocoding call above is async void and not awaited, so this line runs
                    // before PositionStoreCurrent has been updated.
                    Utility_Config.SetEmptyPhoneID();
                }

                // The null-conditional covers only UserInfo; a user whose Email is null throws
                // here and the catch logs it, skipping the override below.
                var emailValue = UserInfo?.Email.ToLower() ?? "";
                // On a match, every phone fee is zeroed and the gateway fields are replaced with
                // fixed values, provider 1, Apple Pay on and Google Pay off, whatever the store
                // supplied.
                if (emailValue == UserHardCodeForAppleReview)
                {
                    UsingTipInLine = false;
                    SVCFlatAmountPhone = 0;
                    SVCFee = 0;
                    SVCFeeModePhone = 0;
                    SVCFeeLable = string.Empty;
                    MaxAmountPhone = 0;
                    MerchantFee = 0;
                    MerchantFeeLable = string.Empty;
                    kClientTransationKey = "<AUTHORIZE_NET_TEST_TRANSACTION_KEY>";
                    kClientName = "<AUTHORIZE_NET_TEST_LOGIN_ID>";
                    kGatewayID = "<AUTHORIZE_NET_GATEWAY_ID>";
                    _paymentGateway_Provider = 1;
                    enableApplePayPhone = true;
                    enableGooglePayPhone = false;
                }

            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitListStores On AppSettings", ex);
            }
        }

        /// <summary>
        /// Refreshes the current store from the server when forced, or when the store's
        /// allow-order-without-pay flag (read as false when missing) differs from
        /// PaymentOnPickupForPhoneApp. Only the address, name, email and gateway login fields are
        /// recopied; fee, tip and wallet fields keep their earlier values.
        /// </summary>
        public static void GetAndSetAgainStoresCurrent(bool force = false)
        {
            try
            {
                // With no current store the comparison is between null and a bool, which is always
                // unequal, so a fetch happens even without force.
                if (force == true || StoreCurrent?.IsAllowOrderWOPay.GetValueOrDefault() != PaymentOnPickupForPhoneApp)
                {
                    // Unlike InitListStores this accepts any number of results and searches them
                    // by the current StoreID.
                    ListStores = StoreAPIService.GetByID(KeyStoreID);
                    if (ListStores != null)
                    {
                        // The lambda reads StoreCurrent before the assignment completes, so it
                        // matches the previous store's ID; when nothing matches, StoreCurrent
                        // becomes null and the fields below keep their old values.
                        StoreCurrent = ListStores.Find(o => o.StoreID == StoreCurrent?.StoreID);
                        if (StoreCurrent != null)
                        {
                            // QOrderServiceAddress is rebuilt with the same host-and-optional-port
                            // rule as InitListStores.
                            USAePayMerchantID = StoreCurrent.MerchantID;
                            USAePayServerAddress = StoreCurrent.ServerAddress;
                            USAePayPinCode = StoreCurrent.PinCode;
                            QOrderServiceAddress = StoreCurrent.StoreIpAddress +
                                  (StoreCurrent.ExternalPortNumber.GetValueOrDefault() == 0 ? string.Empty : ":" + StoreCurrent.ExternalPortNumber.GetValueOrDefault().ToString());
                            NameStore = StoreCurrent.Name;
                            EmailStore = StoreCurrent.Email;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitAndSetAgainListStores On AppSettings", ex);
            }
        }

        /// <summary>
        /// Store currently applied by InitListStores, GetAndSetAgainStoresCurrent or
        /// SetDefaultFirstStore; GetAndSetAgainStoresCurrent can reset it to null.
        /// </summary>
        public static StoreAPI StoreCurrent { get; set; }

        /// <summary>
        /// Applies the first entry already in ListStores without fetching. It sets only the current
        /// store, the gateway login fields and the address, then loads store info, logs in and
        /// reads configuration; names, fees and the workstation are left as they were.
        /// </summary>
        public static void SetDefaultFirstStore()
        {
            try
            {
                // Does nothing when ListStores is null or empty, for example before InitListStores
                // has run.
                if (ListStores != null && ListStores.Count > 0)
                {
                    var store = ListStores[0];
                    StoreCurrent = store;
                    USAePayMerchantID = store.MerchantID;
                    USAePayServerAddress = store.ServerAddress;
                    USAePayPinCode = store.PinCode;
                    QOrderServiceAddress = store.StoreIpAddress +
                           (store.ExternalPortNumber.GetValueOrDefault() == 0 ? string.Empty : ":" + store.ExternalPortNumber.GetValueOrDefault().ToString());
                    // Same guard as InitListStores: an empty host, such as a store with no IP
                    // address, skips the follow-up loading.
                    if (!string.IsNullOrEmpty(QOrderServiceAddress))
                    {
                        QOrderDBStatic.GetInfoStoreAndOpenTime();
                        AutoLogin();
                        InitConfigurationForSettings();
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SetDefaultFirstStore On AppSettings", ex);
            }
        }

        /// <summary>
        /// Builds a placeholder-free default workstation from the platform device service. It
        /// returns null when the service is not registered or any call throws, so WorkStation can
        /// be null and callers such as InitTerminalInfo check for that.
        /// </summary>
        private static WorkstationModel SetWorkStationDefault()
        {
            try
            {
                // Each DependencyService.Get call resolves the service again; a missing
                // implementation makes the call on it throw, which lands in the catch.
                string deviceName = DependencyService.Get<IDeviceService>().GetDeviceName();
                string ipAdrress = DependencyService.Get<IDeviceService>().GetIpAddress();
                string deviceId = DependencyService.Get<IDeviceService>().GetDeviceID();
                // WorkstationID is the all-zero Guid string and StoreID comes from
                // StoreServerCurrent, which may still be null; the IP address stays empty.
                return new WorkstationModel
                {
                    IPAddress = string.Empty,
                    WorkstationID = Guid.Empty.ToString(),
                    WorkstationName = deviceName,
                    DeviceID = deviceId,
                    StoreID = StoreServerCurrent?.StoreID
                };
            }
            catch (Exception ex)
            {
                // Returning null rather than rethrowing keeps the static initialiser of
                // _WorkStation from failing the type.
                BraroLioQOderLogger.Error("SetWorkStationDefault On AppSettings", ex);
                return null;
            }
        }
        #endregion

        #region [Payment process] 
        /// <summary>
        /// Gateway provider number copied from the store's gateway company ID, or forced to 1 by
        /// the override in InitListStores.
        /// </summary>
        public static int _paymentGateway_Provider { get; set; }
        public static string paymentMethod { get; set; }

        /// <summary>
        /// Wallet switches filled by InitListStores from the store record; both read false when the
        /// store leaves them unset.
        /// </summary>
        public static bool enableGooglePayPhone { get; set; }
        public static bool enableApplePayPhone { get; set; }
        /// <summary>
        /// Gateway login values copied from the store by InitListStores and
        /// GetAndSetAgainStoresCurrent, as empty strings when the store has none.
        /// </summary>
        public static string kGatewayID { get; set; }
        public static string kClientName { get; set; }
        public static string kClientTransationKey { get; set; }
        /// <summary>
        /// Chosen by InitListStores from the kClientName and kClientTransationKey pair: the first
        /// fixed pair selects the first fixed value, and every other combination selects the
        /// second.
        /// </summary>
        public static string ApplePayMerchantID { get; set; }

        private static string _paymentData { get; set; }
        /// <summary>
        /// Pass-through wrapper over _paymentData, held only in memory.
        /// </summary>
        public static string paymentData
        {
            get { return _paymentData; }
            set
            {
                _paymentData = value;
            }
        }
        #endregion

        #region [Account user] 
        /// <summary>
        /// Persisted in the CrossSettings store; null when never written.
        /// </summary>
        public static string User_Email
        {
            get { return Settings.GetValueOrDefault(nameof(User_Email), null); }
            set { Settings.AddOrUpdateValue(nameof(User_Email), value); }
        }

        /// <summary>
        /// Kept in SecureStorage, with a one-time move of any value still in the plain settings
        /// store. Both accessor paths wait synchronously on SecureStorage, so they block the
        /// calling thread until the platform store answers.
        /// </summary>
        public static string User_Password
        {
            get
            {
                // Secure storage is checked first; only when it holds nothing does the plain
                // settings store get consulted.
                var value = SecureStorage.GetAsync(nameof(User_Password)).GetAwaiter().GetResult();
                // Fallback for a value saved only in plain settings: it is read, copied into
                // SecureStorage, then removed from settings so later reads find it in the secure
                // store.
                if (value == null)
                {
                    value = Settings.GetValueOrDefault(nameof(User_Password), null);
                    if (value != null)
                    {
                        // The copy must finish before the plain entry is removed, otherwise a
                        // failure here would lose the only stored value.
                        SecureStorage.SetAsync(nameof(User_Password), value).GetAwaiter().GetResult();
                        Settings.Remove(nameof(User_Password));
                    }
                }
                return value;
            }
            // Writing null deletes the secure entry; any other value, including an empty string,
            // is stored.
            set
            {
                // SecureStorage.Remove is synchronous, unlike SetAsync below.
                if (value == null)
                {
                    SecureStorage.Remove(nameof(User_Password));
                }
                else
                {
                    SecureStorage.SetAsync(nameof(User_Password), value).GetAwaiter().GetResult();
                }
                // The plain settings key is removed on every write, so an older plain copy can
                // never shadow the secure value.
                Settings.Remove(nameof(User_Password));
            }
        }

        #endregion

        #region [List values for app] 
        /// <summary>
        /// Created on first read and then reused; callers get the same list instance and their
        /// changes persist for the life of the process.
        /// </summary>
        private static List<ClsTypeOrder> _ListTypeOrder;
        public static List<ClsTypeOrder> ListTypeOrder
        {
            get
            {
                // Keys 1, 2 and 3 stand for pick-up, delivery and table order in this list; code
                // that matches on Key depends on these numbers.
                if (_ListTypeOrder == null)
                {
                    _ListTypeOrder = new List<ClsTypeOrder>
                    {
                        new ClsTypeOrder { Key = 1, Name = "Pick-Up", Image = "ic_bag_black_pick_up.png" },
                        new ClsTypeOrder { Key = 2, Name = "Delivery", Image = "ic_car.png" },
                        new ClsTypeOrder { Key = 3, Name = "Order From My Table", Image = "ic_table.png" }
                    };
                }
                return _ListTypeOrder;
            }
        }

        #region [Menu Main] 
        private static List<ClsMenuMain> _ListMenuMain;
        /// <summary>
        /// Lazily built once like ListTypeOrder; it holds a single log-out entry and returns the
        /// same instance on every read.
        /// </summary>
        public static List<ClsMenuMain> ListMenuMain
        {
            get
            {
                if (_ListMenuMain == null)
                {
                    _ListMenuMain = new List<ClsMenuMain>
                    { 
                        new ClsMenuMain{ ID = eMenuMain.LogOut, Name =  "Log Out"}
                    };
                }
                return _ListMenuMain;
            }
        }
        #endregion
        #endregion

        #region [Register account for app] 

        /// <summary>
        /// Manage Authentication
        /// </summary>
        public static IOAuth2Service oAuth2Service { get; set; }
        #endregion


        #region [App name] 
        /// <summary>
        /// Same switch as NameAppStore but with the longer app title; an unmatched eStore keeps the
        /// first default title.
        /// </summary>
        public static string GetAppName
        {
            // Evaluated on each read, so changing eStore changes the result immediately.
            get
            {
                string result = "BraroLio Order App";
                switch (eStore)
                {
                    case Enum.eStores.BrarolioSystems:
                        result = "BraroLio Order App";
                        break;
                    case Enum.eStores.SolleFen:
                        result = "Lakeside Kitchen App";
                        break;
                    case Enum.eStores.BrabeVex:
                        result = "Riverbend Noodles App";
                        break;
                    case Enum.eStores.TaldeTix:
                        result = "Capital Noodle House App";
                        break;
                    case Enum.eStores.DravoVo:
                        result = "Harbor Grill App";
                        break;
                    case Enum.eStores.JalnoLin:
                        result = "Midtown Lounge App";
                        break;
                    case Enum.eStores.GaldaVik:
                        result = "Green Garden App";
                        break;
                    case Enum.eStores.LordaTro_E_Tea:
                        result = "Golden Wok & Boba App";
                        break;
                    case Enum.eStores.StockPot:
                        result = "Hearth Bistro App";
                        break;
                    case Enum.eStores.Garbeto:
                        result = "NOODLE 8 App";
                        break;
                    case Enum.eStores.TickTock:
                        result = "Clockwork Cafe App";
                        break;
                    case Enum.eStores.DrataTor:
                        result = "Ocean Table App";
                        break;
                    case Enum.eStores.PelnoTo:
                        result = "Dockside Boil App";
                        break;
                    case Enum.eStores.DalvaBex:
                        result = "Sam's Noodles App";
                        break;
                }
                return result;
            }
        } 

        #endregion

        #region [Find information with address] 
        /// <summary>
        /// Null until geocoding succeeds, and reset to null on a failed or empty lookup.
        /// </summary>
        private static Position? _PositionStoreCurrent = null;
        public static Position? PositionStoreCurrent { get => _PositionStoreCurrent; set => _PositionStoreCurrent = value; }

        /// <summary>
        /// Geocodes the current store's address and stores the first result. It is async void and
        /// not awaited by InitListStores, so the position arrives some time later, and exceptions
        /// never reach the caller.
        /// </summary>
        private static async void SetPositionStoreCurrent()
        {
            try
            {
                var geocoder = new Geocoder();
                // StoreServerCurrent may be null here; the resulting exception is caught below and
                // leaves the position null.
                var positions = await geocoder.GetPositionsForAddressAsync(StoreServerCurrent.Address);
                // The null check and Count guard give null for an empty result instead of an
                // exception from reading a missing first element.
                if (positions != null && positions.Count() > 0)
                {
                    PositionStoreCurrent = positions.FirstOrDefault();
                }
                else
                {
                    PositionStoreCurrent = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure clears the position so readers never see a value from a previous
                // store.
                PositionStoreCurrent = null;
                BraroLioQOderLogger.Error("SetPositionStoreCurrent On AppSettings", ex);
            }
        }
        #endregion

        /// <summary>
        /// Both license-server values are persisted strings under their property names; null when
        /// never written.
        /// </summary>
        public static string ServerLicense_ListStores 
        { 
            get { return Settings.GetValueOrDefault(nameof(ServerLicense_ListStores), null); }
            set { Settings.AddOrUpdateValue(nameof(ServerLicense_ListStores), value); }
        }

        /// <summary>
        /// Read and written only through the CrossSettings store; this class does not parse the
        /// stored text.
        /// </summary>
        public static string ServerLicense_Configurations 
        { 
            get { return Settings.GetValueOrDefault(nameof(ServerLicense_Configurations), null); }
            set { Settings.AddOrUpdateValue(nameof(ServerLicense_Configurations), value); }
        }

        /// <summary>
        /// Public mutable retry count starting at 10; not read in this class.
        /// </summary>
        public static int RetryToSever = 10;

        public static string BraroLioSmsAPI { get; set; }  

        public static string SmsApi_PhoneNumber { get; set; }

        /// <summary>
        /// Copied from the store's TextColorItem by InitListStores; it stays the default Color
        /// until a store is applied.
        /// </summary>
        public static Color _textColorItem { get; set; }

        /// <summary>
        /// Public fields and properties with fixed starting values; none of them is changed in this
        /// class.
        /// </summary>
        public static bool AutoGetMenuAndClearItem = true;
        public static bool IsExceptRefresh_AutoGetMenu { get; set; } = true;
        public static decimal TimerNotifyHighlight = 500;

        #region [Sever Paymant] 
        /// <summary>
        /// Information login usaepay
        /// </summary>
        public static string USAePayMerchantID = "<USAEPAY_MERCHANT_ID>";
        /// <summary>
        /// Initial gateway values only; InitListStores, GetAndSetAgainStoresCurrent and
        /// SetDefaultFirstStore overwrite all three with the applied store's MerchantID,
        /// ServerAddress and PinCode.
        /// </summary>
        public static string USAePayServerAddress = "https://sandbox.usaepay.com";
        public static string USAePayPinCode = "<USAEPAY_PIN>";

        /// <summary>
        /// Information Apple Pay
        /// </summary>
        public static string kDescriptor = "COMMON.APPLE.INAPP.PAYMENT";
        /// <summary>
        /// These gateway and wallet values keep their initial text unless other code assigns them;
        /// nothing in this class changes them.
        /// </summary>
        public static string kClientKey = "<AUTHORIZE_NET_CLIENT_KEY>";
        public static string kValidationMode = "testMode";
        public static string kPaymentMode = "AcceptSDKEnvironment.ENV_TEST";
        public static string kAuthorisedAPI = "https://apitest.authorize.net/";

        public static string applePay_PublicAPIKey = "<APPLE_PAY_PUBLIC_API_KEY>";
        public static string applePay_PinCode = "<APPLE_PAY_PIN>";
        public static string applePay_ApiKey = "<APPLE_PAY_API_KEY>";
        #endregion

        #region [Enum constants]  

        /// <summary>
        /// Kieu order online hien tai
        /// </summary>
        public static eOrderType eOrderTypeCurrent = eOrderType.PickUp;

        /// <summary>
        /// Read-only, so it cannot be reassigned at run time.
        /// </summary>
        public static readonly int DelayBLSSmsCounter = 10; //minute

        #endregion
    }
}
