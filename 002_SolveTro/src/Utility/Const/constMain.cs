/*
 * Holds app-wide constants: colors, connection messages and endpoints, number, date and time
 * format patterns, the self-order employee identity, payment icon file names, user messages and a
 * shared OAuth authenticator slot. The static readonly fields are set once, when each class is
 * initialized. Because of this, Message_CheckVersionApp captures AppSettings.NameAppStore at that
 * moment, and later changes to it don't reach the message.
 */
using Xamarin.Auth;
using Xamarin.Forms;

namespace SolveTro.Utility.Const
{
    public class constColor
    {
        public static readonly string ColorBlack = "#000000";
        public static readonly string ColorTransparent = null;
        /// <summary>
        /// Reads the ColorGreenSubject resource on every get. Any failure, such as no current
        /// application, a missing key or a value that isn't a Color, falls back to Color.Green.
        /// </summary>
        public static Color ColorGreenSubject
        {
            get
            {
                try
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["ColorGreenSubject"];
                }
                catch
                {
                    return Color.Green;
                }
            }
        }
    }
    public static class constConnection
    {
        public static readonly string CheckServer = "Unable to place an order now. Please try again later.";
        public static readonly string CheckInternet = "Unable to place an order now. Please try again later.";
        public static readonly string PREFIX_PATH = "https://order.example/r/token/"; 
        public static readonly string SMS_API_PATH_DEFAULT = "http://203.0.113.10/SMSAPI/";
    }

    public class constFormat
    {
        /// <summary>
        /// Thousands separator with up to five decimals and trailing zeros dropped; for example,
        /// 1234.5 formats as 1,234.5.
        /// </summary>
        public static string GetFormatQuantity()
        {
            return "#,##0.#####";
        }
        
        /// <summary>
        /// Up to two decimals with trailing zeros dropped; for example, 3.10 formats as 3.1 and 3
        /// formats as 3.
        /// </summary>
        public static string GetFormatNumber()
        {
            return "#,##0.##";
        }
        /// <summary>
        /// Android gets the bare pattern, while other platforms get it with four leading spaces.
        /// Those spaces show up inside every string formatted with it, including the messages built
        /// in Utility_CheckTime.
        /// </summary>
        public static string GetFormatTimePicker()
        {
            if (Device.RuntimePlatform == Device.Android)
                return "h:mm ttt";
            return "    h:mm ttt";
        }
        public static string GetFormatTimePickerNoSpace()
        {
            // The same time layout without the space before the AM/PM part and without platform
            // padding.
            return "h:mmttt";
        }
        public static string GetFormatDatePicker()
        {
            return "ddd, MMM d, yyyy";
        }
    }

    public class constGroupHeaderSaleReceipt
    {
        public static readonly string Previous_Orser = "Ordered items";
        public static readonly string Current_Orser = string.Empty;
    }
    public class constMain
    {
        public static readonly string EmployeeID_SelfOrder = "-2";
        public static readonly string EmployeeCode_SelfOrder = "123502";
        public static readonly string EmployeeName_SelfOrder = "SelfOrder";
        public static readonly decimal NumberInValid = -9999999;

        public static readonly int TimeoutServerLicense = 20;
        public static readonly string TextMore = "...";

        public static readonly string ic_Selected_CreditCard = "ic_selected_CC.png";
        public static readonly string ic_CreditCard = "ic_CC.png"; 
        
        public static readonly string ic_Selected_ApplePay = "ic_selected_ApplePay.png";        
        public static readonly string ic_ApplePay = "icons8-apple-pay-256.png";

        public static readonly string ic_Selected_GooglePay = "ic_selected_GooglePay.png";        
        public static readonly string ic_GooglePay = "ic_GooglePay.png";

    }

    public class constMessage
    {
        public static readonly string GetMenu_Message_Confirm_Notify = "Are you sure you want to reload data from the server?";

        public static readonly string SalesOrder_Message_Send_Success = "Your order has been sent.";

        public static readonly string SalesOrder_Message_Send_Notes_Success = "Your note has been sent.";

        public static readonly string Message_CheckVersionApp = "An update to " + AppSettings.NameAppStore + " is required to continue.";

        public static readonly string SMS_API_Phone_Number_Default = "15555550100";

        public static readonly string Common_Message_Title_Error = "Error";
    }


    public class AuthenticationState
    {
        /// <summary>
        /// A static, writable field shared across the whole app, so it holds whatever authenticator
        /// was assigned last.
        /// </summary>
        public static OAuth2Authenticator Authenticator;
    }
}
