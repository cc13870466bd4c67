/*
 * Handles the after-payment work for a delivery order and the requests that save it. After
 * payment, a text goes out through the BraroLio SMS service, either as plain text or as a link
 * built from a server-rendered receipt template. A receipt email goes through ReceiptService, with
 * a copy to support when payment failed. An HTML receipt body can be built from the current order.
 * The methods share view-model state: rootCurrent (receipt, detail lines and phone-order copies),
 * transactionDetailCurrent, IsBusy, and the request fields sTargetAction and dsParamsNew. Each
 * Init* method must fill a DataSet before the matching Result* method serializes and sends it.
 * SetPickupTimeCustom writes the StartDate picker values that GetDateTimeCustom later reads back.
 */
using SolveTro.Contracts.Base;
using SolveTro.Models.DTO;
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.RootObject;
using SolveTro.Model.RootObject.Payment;
using SolveTro.Model.RootObject.Printer;
using SolveTro.ObjectStatic;
using SolveTro.Services.BraroLioSMS;
using SolveTro.Services.Data;
using SolveTro.Services.OrderOnline;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Const;
using Const = SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public partial class PaymentDeliveryViewModel : ViewModelBase
    {
        /// <summary>
        /// Functio Send SMS by Post Request (SMS DeliverNow)
        /// </summary>
        /// <param name="Success"></param>
        /// <returns></returns>
        public bool SendSMSOrder(bool Success)
        {
            // Returns true only when Success is true and the SMS server answers with JSON whose
            // StatusCode is 0. Any other outcome returns false, and exceptions are logged and
            // turned into false.
            try
            {
                bool result = false;
                // When Success is false nothing is built or sent and the initial false is
                // returned.
                if (Success)
                {
                    // The request is a DataSet with two tables: a one-row "Params" table holding
                    // the message text, and a "SaleReceipts" table holding the receipt itself.
                    DataSet dataSet = new DataSet();
                    DataTable dataTable = new DataTable("Params");
                    dataTable.Columns.Add("Content");
                    DataRow row = dataTable.NewRow();
                    string sContent = string.Empty;
                    string sCustomerName = rootCurrent.saleReceipts.CustomerName;
                    var nameStore = AppSettings.NameStore;
                    // Token is null when no store is current; passing null to Replace removes each
                    // "token" in the prefix instead of substituting it.
                    var token = AppSettings.StoreCurrent?.Token;

                    // With made-up values, a prefix of P/token/, a token of ab12 and receipt 1001
                    // give P/ab12/1001. A null prefix leaves just the receipt number.
                    var urlPage = Const.constConnection.PREFIX_PATH?.Replace("token", token) + rootCurrent.saleReceipts.SaleReceiptNumber;

                    sContent = "Hi, " + sCustomerName + ", thanks for placing an order with " + nameStore + ".Please view your receipt at " + urlPage + " . Thank you!";
                    row["Content"] = sContent;
                    dataTable.Rows.Add(row);
                    dataSet.Tables.Add(dataTable);

                    DataTable saleReceipts = new DataTable();
                    // The converted table's name is set after conversion, and that name is what
                    // the service receives.
                    saleReceipts = ConvertObjectVsDataTable.ObjectToDataTable<SaleReceipts>(rootCurrent.saleReceipts);
                    saleReceipts.TableName = "SaleReceipts";
                    dataSet.Tables.Add(saleReceipts);

                    BraroLioSmsService sms_services = new BraroLioSmsService();
                    // Result blocks the calling thread until the request finishes; a faulted task
                    // throws here and is handled by the catch below.
                    string resultReponse = sms_services.SendSmsToBlsSms(dataSet).Result;

                    // A null or empty body counts as a failed request. The IsBusy reset and the
                    // log call are queued to the main thread, and the method returns false before
                    // they run.
                    if (string.IsNullOrEmpty(resultReponse))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsBusy = false;
                            BraroLioQOderLogger.Error("SendSMSOrder On PaymentViewModel", "An error occurred when requesting to BraroLio SMS server. Please run diagnose and try again later");
                        });
                        return false;
                    }
                    // A body that is not valid JSON throws and lands in the catch; a literal JSON
                    // null reaches the check below.
                    MessageDto resultMessage = JsonConvert.DeserializeObject<MessageDto>(resultReponse);

                    if (resultMessage == null)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsBusy = false;
                            BraroLioQOderLogger.Error("SendSMSOrder On PaymentViewModel", "An error occurred when responding from BraroLio SMS server. Please run diagnose and try again later");
                        });
                        return false;
                    }
                    // Only StatusCode 0 counts as success. In this branch IsBusy is cleared on the
                    // current thread rather than queued.
                    if (resultMessage.StatusCode == 0)
                    {
                        IsBusy = false;
                        result = true;
                    }
                    else
                    {
                        // For any nonzero code, result was already false, so the method returns
                        // false regardless of when the queued work runs.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsBusy = false;
                            result = false;
                        });
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SendSMSOrder On PaymentViewModel", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Functio Send SMS with Link (using SMS Mobile)
        /// </summary>
        /// <param name="Success"></param>
        /// <returns></returns>
        public bool SendSMSWithLink(bool Success)
        {
            // Renders the receipt on the server, turns the rendered report into a message with a
            // link, and texts it to the customer's phone. It returns true only if the first
            // template result says "SUCCESS", a message object is produced, and the SMS server
            // returns StatusCode 0.
            try
            {
                bool result = false;
                if (Success)
                {
                    DataSet ds = new DataSet();
                    // The DataSet from InitForGetTemplate_Receipt replaces the empty one created
                    // on the line before.
                    ds = InitForGetTemplate_Receipt();

                    // The template call is also awaited by blocking on Result. A null or empty
                    // ResultPrinter skips everything and returns the initial false.
                    RootResultPrinter rootInfoPrinter = JsonConvert.DeserializeObject<RootResultPrinter>(receiptService.GetTemplateReceipt(ds).Result);
                    if (rootInfoPrinter != null && rootInfoPrinter.ResultPrinter != null && rootInfoPrinter.ResultPrinter.Count > 0)
                    {
                        ObResult obResult = rootInfoPrinter.ResultPrinter[0];
                        // Only the first ResultPrinter entry is checked, and the match is exact
                        // and case-sensitive. A null Message throws and is caught, returning
                        // false.
                        if (!obResult.Message.Equals("SUCCESS"))
                        {
                            return false;
                        }

                        // The base64 report produced by the template is combined with the current
                        // transaction and receipt to build the message that SendSmsWithLink sends.
                        ObSMSWithLink obSendMsg = Utility_Common.GenerateExpandInfoSMS(obResult.StringBase64Report, transactionDetailCurrent,rootCurrent.saleReceipts);
                        if (obSendMsg == null)
                        {
                            return false;
                        }

                        DataSet dataSet = new DataSet();
                        DataTable dataTable = new DataTable("Params");
                        dataTable.Columns.Add("CurrentCustomerPhone");
                        DataRow row = dataTable.NewRow();
                        // Dashes are stripped from the phone number, so 555-123-4567 becomes
                        // 5551234567.
                        row["CurrentCustomerPhone"] = rootCurrent.saleReceipts.CurrentCustomerPhone.ToString()?.Replace("-", string.Empty);
                        dataTable.Rows.Add(row);
                        dataSet.Tables.Add(dataTable);

                        BraroLioSmsService sms_services = new BraroLioSmsService();
                        string resultResponse = sms_services.SendSmsWithLink(dataSet, obSendMsg).Result;
                        // The empty-response, null-message and status-code handling below mirrors
                        // SendSMSOrder.
                        if (string.IsNullOrEmpty(resultResponse))
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                IsBusy = false;
                                BraroLioQOderLogger.Error("SendSMSOrder On PaymentViewModel", "An error occurred when requesting to BraroLio SMS server. Please run diagnose and try again later");
                            });
                            return false;
                        }
                        MessageDto resultMessage = JsonConvert.DeserializeObject<MessageDto>(resultResponse);
                        if (resultMessage == null)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                IsBusy = false;
                                BraroLioQOderLogger.Error("SendSMSOrder On PaymentViewModel", "An error occurred when responding from BraroLio SMS server. Please run diagnose and try again later");
                            });
                            return false;
                        }
                        // StatusCode 0 is the only success; any other code keeps result false.
                        if (resultMessage.StatusCode == 0)
                        {
                            IsBusy = false;
                            result = true;
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                IsBusy = false;
                                result = false;
                            });
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SendSMSWithLink On PaymentDeliveryViewModel", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Functio Send Mail by WebService
        /// </summary>
        /// <param name="Success"></param>
        public void SendMail(bool Success)
        {
            // Fire-and-forget: SendMailOrder runs on the thread pool and its bool is discarded, so
            // the caller never learns whether the mail went out.
            Task.Run(() => { SendMailOrder(Success); });
        }

        /// <summary>
        /// Functio Send Mail by WebService
        /// </summary>
        /// <param name="Success"></param>
        /// <returns></returns>
        public bool SendMailOrder(bool Success)
        {
            // Builds the subject and the template body, then posts a JSON-serialized DataSet to
            // ReceiptService.SendMailSaleReceipt and parses the bool it returns. The DataSet holds
            // a "Params" table of SMTP settings and an "EmailInfosTable" with the recipient
            // address.
            try
            {
                StringBuilder sb = new StringBuilder();
                String subject = string.Empty;
                if (Success)
                {
                    // For example, store "Main St" with receipt 1001 gives "Main St - Ticket #1001
                    // confirmed"; the failed branch ends in "failed" instead.
                    subject = AppSettings.StoreCurrent.Name + " - Ticket #" + rootCurrent.saleReceipts.SaleReceiptNumber + " confirmed";
                }
                else
                {
                    subject = AppSettings.StoreCurrent.Name + " - Ticket #" + rootCurrent.saleReceipts.SaleReceiptNumber + " failed";
                }
                // The dialog and the return home happen only when both the receipt and the
                // transaction are missing; if only one is missing, the code carries on to the
                // template.
                if (rootCurrent.saleReceipts == null && transactionDetailCurrent == null)
                {
                    _dialogService.ShowDialog("Cannot get data to send email", "Technical Problem", "OK", eMessage.Error);
                    ButtonInforBackHome(null);
                    return false;
                }
                // The delivery email template is built once and reused below as the body of the
                // support copy.
                sb = UtilityEmail.AddEmailTemplate(rootCurrent, transactionDetailCurrent, eOrderType.Delivery);
                bool result = false;

                DataSet dataSet = new DataSet();
                // These column names are the keys the receiving service reads; the bare braces
                // only group statements and add no scope that matters.
                DataTable dataTable = new DataTable("Params");
                {
                    dataTable.Columns.Add("Subject");
                    dataTable.Columns.Add("Body");
                    dataTable.Columns.Add("Type");
                    dataTable.Columns.Add("BraroLioMailServer");
                    dataTable.Columns.Add("EmailReceipt");
                    dataTable.Columns.Add("EmailReceiptPassword");
                    dataTable.Columns.Add("BraroLioMailPort");
                    dataTable.Columns.Add("EnableSsl");
                    dataTable.Columns.Add("SenderEmail");
                }
                DataRow row = dataTable.NewRow();
                {
                    // All SMTP values come from AppSettings; only the subject and body vary per
                    // order.
                    row["Subject"] = subject;
                    row["Body"] = sb.ToString();
                    row["Type"] = "EmailReceipt";
                    row["BraroLioMailServer"] = AppSettings.HostSmtpEmail;
                    row["EmailReceipt"] = AppSettings.UserNameSmtpEmail;
                    row["EmailReceiptPassword"] = AppSettings.PasswordSmtpEmail;
                    row["BraroLioMailPort"] = AppSettings.PortSmtpEmail;
                    row["EnableSsl"] = AppSettings.SSLEnableSmtpEmail;
                    row["SenderEmail"] = AppSettings.SenderEmailSmtp;
                }
                dataTable.Rows.Add(row);
                dataSet.Tables.Add(dataTable);

                // The recipient table always has exactly one row, filled from the view model's
                // Email property.
                DataTable dtInfoEmail = new DataTable("EmailInfosTable");
                {
                    dtInfoEmail.Columns.Add("EmailAddress");
                }
                DataRow rowInfo = dtInfoEmail.NewRow();
                {
                    rowInfo["EmailAddress"] = Email;
                }
                dtInfoEmail.Rows.Add(rowInfo);
                dataSet.Tables.Add(dtInfoEmail);

                // TryParse leaves result false unless the reply is "True" or "False"
                // (case-insensitive), so a null reply or an error text counts as not sent.
                bool.TryParse(ReceiptService.SendMailSaleReceipt(JsonConvert.SerializeObject(dataSet)), out result);

                // On a failed payment the same receipt also goes to support; result is then true
                // only when both the customer mail and the support mail went out.
                if (!Success)
                {
                    // The support address comes from the API configuration, and the built-in
                    // default is used when that value is empty.
                    string companySupportAddress = ConfigurationAPIService.GetValueConfigurationAPI(eConfigurationAPI.EmailSupport);
                    if (string.IsNullOrEmpty(companySupportAddress))
                    {
                        companySupportAddress = "support@contoso-pos.example";
                    }
                    // The support copy is sent as an anonymous object from GetInfoSendMail with
                    // IsMailFromCompany true, not as a DataSet, but it goes to the same endpoint
                    // with the same subject and body.
                    bool.TryParse(ReceiptService.SendMailSaleReceipt(JsonConvert.SerializeObject(GetInfoSendMail(companySupportAddress, subject, sb.ToString(), true))), out bool supportResult);
                    result = result && supportResult;
                }
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Send Mail On PaymentDeliveryViewModel", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds an anonymous object whose property names become the JSON keys when it is
        /// serialized. Every store and company field is null when no store is current.
        /// </summary>
        private object GetInfoSendMail(string MailTo, string Subject, string Body, bool IsMailFromCompany)
        {
            return new
            {
                MailTo = MailTo,
                Subject = Subject,
                Body = Body,
                StoreMail = AppSettings.StoreCurrent?.EmailStore,
                StorePassword = AppSettings.StoreCurrent?.EmailStorePassword,
                CompanyMail = AppSettings.StoreCurrent?.EmailCompany,
                CompanySupportMail = AppSettings.StoreCurrent?.EmailCompanySupport,
                CompanySupportPassword = AppSettings.StoreCurrent?.EmailCompanySupportPassword,
                StoreName = AppSettings.StoreCurrent?.Name,
                IsMailFromCompany = IsMailFromCompany
            };
        }

        /// <summary>
        /// Function Get Email Content SaleReceipt
        /// </summary>
        /// <returns></returns>
        private StringBuilder GetBodySaleReceipt()
        {
            // Any exception in building is logged and leaves sb with whatever was appended so far,
            // which may be empty or partial HTML.
            StringBuilder sb = new StringBuilder();
            // Builds a complete HTML document in five pieces: the store header, the order info
            // table, one row per line item, the totals, and the footer. The pieces are built as
            // strings first and then appended in order.
            try
            {
                // These style fragments are reused across every table cell and wrapper so the rows
                // render consistently.
                String cellStyle = "padding: 6px 0; font-family: 'Source Sans Pro', Helvetica, Arial, sans-serif; font-size: 14px; line-height: 24px;";
                String divOpen = "<div style=\"padding: 12px;\" align=\"center\" width=\"100%\">";
                String tableOpen = "<table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"0\"><tbody>";
                String horizonLine = "<p bgcolor=\"#ffffff\" height=\"1px\"><hr style=\"width: 95%; text-align: left; padding: 0;\" /></p>";

                DateTime _receiptDate = Utility_Common.DateTimeServer;
                // The server time stays the receipt date when DateCreated cannot be parsed.
                if (DateTime.TryParse(rootCurrent.saleReceipts.DateCreated, out DateTime dateCreated))
                {
                    _receiptDate = dateCreated;
                }

                // The date is shown as month-day-year on a 12-hour clock with an AM/PM marker
                // taken from the current culture.
                String dateTime = _receiptDate.ToString("MM-dd-yyyy hh:mm tt");

                String content1 = string.Empty;
                content1 += "<p style=\"padding: 12px 0; font-size: 30px; background-color:#000000;color:#ffffff\"><strong>" + AppSettings.StoreCurrent?.Name + "</strong></p>";
                content1 += "<p style=\"padding: 0 12px; font-size:24px\"> " + AppSettings.StoreCurrent?.Address + "<br>" + AppSettings.StoreCurrent?.Phone + " </p> ";

                String content2 = string.Empty;
                content2 = "<p style=\"padding: 0px 12px;font-size: 14px;\" align = \"left\" > Order Type: Delivery </p>";
                // Customer comments are HTML-encoded, so text such as <b> shows literally; the
                // store name, address and phone above are inserted as they are.
                content2 += "<p style=\"padding: 6px 12px;font-size: 14px;\" align = \"left\" > Comments: " + WebUtility.HtmlEncode(rootCurrent.saleReceipts.Comments) + " </p>";
                content2 += horizonLine;
                content2 += divOpen;
                content2 += tableOpen;
                content2 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"30 % \">Ticket number:</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"70 % \"><b>" + rootCurrent.saleReceipts.SaleReceiptNumber + "</b></td></tr>";
                content2 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"30 % \">Date:</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"70 % \"><b>" + dateTime + "</b></td></tr>";
                content2 += "</tbody></table>";
                content2 += "</div>";
                content2 += divOpen;
                content2 += tableOpen + "<tr><td style=\"" + cellStyle + "\" align=\"left\" bgcolor=\"#F5F5F5\" width=\"70%\"><strong>Description</strong></td><td style=\"" + cellStyle + "\" align=\"center\" bgcolor=\"#F5F5F5\" width=\"10%\"><strong>Qty</strong></td><td style=\"" + cellStyle + "\" align=\"right\" bgcolor=\"#F5F5F5\" width=\"20%\"><strong>Amount</strong></td></tr>";

                String content3 = string.Empty;
                // Lines whose PriceInitial is empty or "P" are shown flush left. All other lines
                // are indented with an em space so they read as sub-lines of the line before.
                foreach (SaleReceiptDetails item in rootCurrent.saleReceiptDetails)
                {
                    if (string.IsNullOrEmpty(item.PriceInitial) || item.PriceInitial == "P")
                    {
                        // A null quantity prints as 0 in the quantity format, and a zero
                        // ExtendedPrice leaves the amount cell blank instead of showing a zero
                        // currency value.
                        content3 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"70 % \">" + WebUtility.HtmlEncode(item.Description) + "</td><td style=\"" + cellStyle + " \" align=\"center\" width=\"10 % \">" + item.Quantity.GetValueOrDefault().ToString(Const.constFormat.GetFormatQuantity()) + "</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"20 % \">" + (item.ExtendedPrice.GetValueOrDefault() == decimal.Zero ? string.Empty : item.ExtendedPrice.GetValueOrDefault().ToString("C", CultureInfo.CurrentCulture)) + "</td></tr>";
                    }
                    else
                    {
                        string description = item.Description;
                        content3 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"70 % \">" + "&emsp;" + WebUtility.HtmlEncode(description) + "</td><td style=\"" + cellStyle + " \" align=\"center\" width=\"10 % \">" + item.Quantity.GetValueOrDefault().ToString(Const.constFormat.GetFormatQuantity()) + "</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"20 % \">" + (item.ExtendedPrice.GetValueOrDefault() == decimal.Zero ? string.Empty : item.ExtendedPrice.GetValueOrDefault().ToString("C", CultureInfo.CurrentCulture)) + "</td></tr>";
                    }
                }
                content3 += "</tbody></table></div>";
                content3 += horizonLine;

                // The subtotal is worked back from the total by adding the discount back and
                // removing the fees and tax. For example, 30 + 2 − 1 − 0 − 0 − 2.50 = 28.50.
                var _subTotal = rootCurrent.saleReceipts.TotalAmount + rootCurrent.saleReceipts.TotalDiscountAmount - rootCurrent.saleReceipts.ServiceFee - rootCurrent.saleReceipts.AreaFeeAmount - rootCurrent.saleReceipts.PartyServiceFeeAmount - rootCurrent.saleReceipts.TaxAmount;

                String content4 = string.Empty;
                content4 += divOpen;
                content4 += tableOpen;
                content4 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"50 % \">Sub Total</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"50 % \">" + _subTotal.ToString("C", CultureInfo.CurrentCulture) + "</td></tr>";

                // Each charge row appears only when its amount is positive. AreaFeeAmount is
                // labelled with GratuityName and PartyServiceFeeAmount with ServiceChargeName.
                if (rootCurrent.saleReceipts.ServiceFee > decimal.Zero)
                {
                    content4 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"50 % \">Service Charge</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"50 % \">" + rootCurrent.saleReceipts.ServiceFee.ToString("C", CultureInfo.CurrentCulture) + "</td></tr>";
                }
                if (rootCurrent.saleReceipts.AreaFeeAmount > decimal.Zero)
                {
                    content4 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"50 % \">" + AppSettings.GratuityName + "</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"50 % \">" + rootCurrent.saleReceipts.AreaFeeAmount.ToString("C", CultureInfo.CurrentCulture) + "</td></tr>";
                }
                if (rootCurrent.saleReceipts.PartyServiceFeeAmount > decimal.Zero)
                {
                    content4 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"50 % \">" + AppSettings.ServiceChargeName + "</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"50 % \">" + rootCurrent.saleReceipts.PartyServiceFeeAmount.ToString("C", CultureInfo.CurrentCulture) + "</td></tr>";
                }
                if (rootCurrent.saleReceipts.TaxAmount > decimal.Zero)
                {
                    content4 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"50 % \">Tax</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"50 % \">" + rootCurrent.saleReceipts.TaxAmount.ToString("C", CultureInfo.CurrentCulture) + "</td></tr>";
                }
                // SVCFeeAmount is not part of the subtotal subtraction; it is added on top of
                // TotalAmount in the Total row below.
                if (rootCurrent.saleReceipts.SVCFeeAmount > decimal.Zero)
                {
                    content4 += "<tr><td style=\"" + cellStyle + " \" align=\"left\" width=\"50 % \">" + AppSettings.TerminalInfo?.SVCFeeLable + "</td><td style=\"" + cellStyle + " \" align=\"right\" width=\"50 % \">" + rootCurrent.saleReceipts.SVCFeeAmount.ToString("C", CultureInfo.CurrentCulture) + "</td></tr>";
                }
                // The total is TotalAmount plus SVCFeeAmount, so 30 plus 1.20 shows as $31.20
                // under a US culture.
                content4 += "<tr><td style=\"font-weight:bold;" + cellStyle + " \" align=\"left\" width=\"50 % \">Total</td><td style=\"font-weight:bold;" + cellStyle + " \" align=\"right\" width=\"50 % \">" + (rootCurrent.saleReceipts.TotalAmount + rootCurrent.saleReceipts.SVCFeeAmount).ToString("C", CultureInfo.CurrentCulture) + "</td></tr>";
                content4 += "</tbody></table></div>";

                String footer = string.Empty;
                footer = "<div align=\"center\" width=\"100%\"><table style=\"width: 100%;\" border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"0\"><tbody><tr><td style=\"padding: 10px 0; font-family: 'Source Sans Pro', Helvetica, Arial, sans-serif; font-size: 14px; line-height: 20px; color: #666;\" align=\"center\" bgcolor=\"#CCCCCC\"><p style=\"margin: 0;\">Copyright &copy; 2020 Contoso POS - Point Of Sale Solution. All Rights Reserved.<br /><a style=\"color: #3a3b3c; text-decoration: none;\" href=\"http://contoso-pos.example\">Contoso POS</a>, 100 Example Ave, Sample City, Ca 00000 &emsp; USA. &copy; 2020</p></td></tr>";
                footer += "</tbody></table></div>";

                // An outer grey wrapper holds a fixed 500px white card. The card closes before the
                // footer, so the footer sits on the grey background.
                sb.Append("<!DOCTYPE html>");
                sb.Append("<html>");
                sb.Append("<body>");
                sb.Append("<div style=\"max-width: 1200px; min-width: 600px; background-color: #CCCCCC;\" align=\"center\">");
                sb.Append("<div style=\"max-width: 500px; min-width: 500px; background-color: #ffffff;\" align=\"center\">");

                sb.Append(content1);
                sb.Append(content2);
                sb.Append(content3);
                sb.Append(content4);
                sb.Append("</div>");

                sb.Append(footer);
                sb.Append("</div>");
                sb.Append("</body>");
                sb.Append("</html>");
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetBodySaleReceipt On PaymentDeliveryViewModel", ex);
            }
            return sb;
        }

        /// <summary>
        /// Function Save Order
        /// </summary>
        /// <param name="dataSet"></param>
        private void InitDatasetForSaveOrUpdateForQConnect(DataSet dataSet)
        {

            // Copies the customer details from the view model into the phone-order header; this
            // changes rootCurrent in place before the header is converted.
            rootCurrent.saleReceiptsPhones.CustomerName = CardName?.Trim();
            // The email comes from the signed-in user, not from the Email field used for receipts,
            // and the status is reset to Pending on every save or update.
            rootCurrent.saleReceiptsPhones.CustomerAddress = GetFullAddress();
            rootCurrent.saleReceiptsPhones.CustomerEmail = AppSettings.UserInfo?.Email;
            rootCurrent.saleReceiptsPhones.CustomerPhone = Phone;
            rootCurrent.saleReceiptsPhones.StatusProcess = eStatusProcess.Pending;

            DataTable saleReceiptsPhones = new DataTable();
            // The header becomes a one-row table. Its table name becomes its key when the DataSet
            // is serialized to JSON.
            saleReceiptsPhones = ConvertObjectVsDataTable.ObjectToDataTable<SaleReceiptsPhone>(rootCurrent.saleReceiptsPhones);
            saleReceiptsPhones.TableName = "SaleReceiptsPhone";
            dataSet.Tables.Add(saleReceiptsPhones);

            // The same variable is reused for the detail-line list, which becomes a second table
            // with one row per phone-order detail.
            saleReceiptsPhones = new DataTable();
            saleReceiptsPhones = ConvertObjectVsDataTable.ListObjectToDataTable<SaleReceiptDetailsPhone>(rootCurrent.saleReceiptDetailsPhones);
            saleReceiptsPhones.TableName = "SaleReceiptDetailsPhone";
            dataSet.Tables.Add(saleReceiptsPhones);
        }

        /// <summary>
        /// SaveNew picks the save action over the update action. The action and the serialized
        /// parameters are stored in the shared fields sTargetAction and dsParamsNew, which keep
        /// those values after the call. Any exception is logged and returns an empty string.
        /// </summary>
        private async Task<string> ResultSaveOrUpdateForQConnect(DataSet dataSet, bool SaveNew)
        {
            try
            {
                string jsonParams = JsonConvert.SerializeObject(dataSet);
                sTargetAction = (SaveNew ? "SaveSaleReceiptsPhoneAndDetail" : "UpdateSaleReceiptsPhoneAndDetail");
                dsParamsNew = jsonParams;
                return await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultSaveOrUpdateForQConnect on PaymentDeliveryModel", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Adds only the phone-order header, as it currently stands, and does not refresh the
        /// customer fields the way the save path does.
        /// </summary>
        private void InitDatasetCheckTimeServer(DataSet dataSet)
        {

            DataTable saleReceiptsPhones = new DataTable();
            saleReceiptsPhones = ConvertObjectVsDataTable.ObjectToDataTable<SaleReceiptsPhone>(rootCurrent.saleReceiptsPhones);
            saleReceiptsPhones.TableName = "SaleReceiptsPhone";
            dataSet.Tables.Add(saleReceiptsPhones);
        }

        /// <summary>
        /// Same request shape as the save path but with a fixed time-check action; it also
        /// overwrites sTargetAction and dsParamsNew, and it returns an empty string on an
        /// exception.
        /// </summary>
        private async Task<string> ResultCheckTimeServer(DataSet dataSet)
        {
            try
            {
                string jsonParams = JsonConvert.SerializeObject(dataSet);
                sTargetAction = ("CheckValidTimeOrderForPhone");
                dsParamsNew = jsonParams;
                return await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultCheckTimeServer on PaymentDeliveryModel", ex.Message);
                return string.Empty;
            }
        }

        #region 21-7-1 Scheduling Function
        /// <summary>
        /// StartDate holds two strings, the date at index 0 and the time at index 1, both formatted
        /// from ReceivedDate with the picker formats.
        /// </summary>
        public void SetPickupTimeCustom()
        {
            try
            {
                // A null or empty StartDate is replaced by a new two-item collection; assigning
                // the property handles the change notice.
                if (this.StartDate == null || StartDate.Count == 0)
                {
                    ObservableCollection<object> temp = new ObservableCollection<object>();
                    temp = new ObservableCollection<object>();
                    temp.Add(ReceivedDate.ToString(Const.constFormat.GetFormatDatePicker()));
                    temp.Add(ReceivedDate.ToString(Const.constFormat.GetFormatTimePicker()));
                    StartDate = temp;
                }
                else
                {
                    // An existing collection is updated in place, which needs at least two items
                    // already present.
                    StartDate[0] = ReceivedDate.ToString(Const.constFormat.GetFormatDatePicker());
                    StartDate[1] = ReceivedDate.ToString(Const.constFormat.GetFormatTimePicker());
                    // The change notice is raised by hand because the StartDate reference itself
                    // did not change, only its items.
                    OnPropertyChanged("StartDate");
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SetPickupTimeCustom On MenuDeliveryViewModel", ex);
            }
        }

        /// <summary>
        /// Reverses SetPickupTimeCustom: the date string is parsed with the current culture and the
        /// time string with the exact picker format. The two are combined and passed through
        /// GetPickupTimeValid. A null StartDate or any exception returns the current time.
        /// </summary>
        public DateTime GetDateTimeCustom()
        {
            try
            {
                if (StartDate == null)
                {
                    return DateTime.Now;
                }

                DateTime pickupDate = DateTime.Today;
                TimeSpan pickupTime = DateTime.Now.TimeOfDay;

                DateTime.TryParse(StartDate[0].ToString(), out pickupDate);
                // ParseExact throws when the time string does not match the picker format, which
                // sends the method to the catch and returns DateTime.Now.
                pickupTime = DateTime.ParseExact(StartDate[1].ToString(), Const.constFormat.GetFormatTimePicker(), CultureInfo.InvariantCulture).TimeOfDay;

                // For example, a parsed date at midnight plus a time of 14:30 gives that day at
                // 14:30, and GetPickupTimeValid's result is what the caller receives.
                return GetPickupTimeValid(pickupDate.Add(pickupTime));
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetDateTimeCustom On MenuDeliveryViewModel", ex);
                return DateTime.Now;
            }
        }
        #endregion

    }
}
