/*
 * Sends HTML mail over SMTP, either as the support account or as the store account, and renders
 * one sale as a complete HTML receipt page. Both send methods read the sender address, display
 * name and credentials from AppSettings.StoreCurrent, build one MailMessage and return a bool,
 * logging any exception instead of throwing it. AddEmailTemplate reads the receipt, its line items
 * and an optional card transaction. It builds the header, title, item, totals and footer fragments
 * as separate strings and appends them to one StringBuilder only at the end, in that order. It
 * sends nothing itself.
 */
using SolveTro.Model;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.RootObject;
using SolveTro.ObjectStatic;
using SolveTro.Utility.Common;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace SolveTro.Utility
{
    public class UtilityEmail
    {
        /// <summary>
        /// Returns true once SmtpClient.Send completes and false on any exception, which is logged.
        /// A null or malformed MailTo, a bad sender address, a rejected login and a network failure
        /// all end as the same false, so callers cannot tell the causes apart.
        /// </summary>
        public static bool SendMail(string MailTo, string Subject, string body)
        {
            try
            {
                using (MailMessage mail = new MailMessage())
                {
                    // The SMTP host is the EmailCompany setting, given in the constructor and set
                    // again through Host below. The support address is both the sender and the
                    // login user name.
                    SmtpClient SmtpServer = new SmtpClient(AppSettings.StoreCurrent.EmailCompany);
                    mail.From = new MailAddress(AppSettings.StoreCurrent.EmailCompanySupport, "BraroLio Systems");
                    mail.To.Add(MailTo);
                    mail.Subject = Subject;
                    mail.IsBodyHtml = true;
                    mail.Body = body;
                    SmtpServer.Port = 26;
                    SmtpServer.Host = AppSettings.StoreCurrent.EmailCompany;
                    // With EnableSsl, SmtpClient upgrades the connection with STARTTLS before it
                    // sends credentials.
                    SmtpServer.EnableSsl = true;
                    // Default credentials are switched off before Credentials is assigned, so the
                    // explicit account authenticates and not the process identity.
                    SmtpServer.UseDefaultCredentials = false;
                    // Timeout is in milliseconds: a send that blocks longer than 60 seconds
                    // throws, and the method returns false.
                    SmtpServer.Timeout = 60000;
                    SmtpServer.Credentials = new NetworkCredential(AppSettings.StoreCurrent.EmailCompanySupport, AppSettings.StoreCurrent.EmailCompanySupportPassword);
                    // Send is synchronous and blocks the calling thread until the server accepts
                    // the message or the timeout fires.
                    SmtpServer.Send(mail);
                }
                return true;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SendMail On UtitlityEmail", ex);
                return false;
            }
        }

        /// <summary>
        /// Follows the same flow as SendMail but sends through the fixed Gmail SMTP host on port
        /// 587 as the store account. EmailStore is both the sender and the user name,
        /// EmailStorePassword is the password, and the store name is the display name. It likewise
        /// returns false on any logged exception.
        /// </summary>
        public static bool SendMailFromStore(string MailTo, string Subject, string body)
        {
            try
            {
                using (MailMessage mail = new MailMessage())
                {
                    SmtpClient SmtpServer = new SmtpClient("smtp.gmail.com");
                    mail.From = new MailAddress(AppSettings.StoreCurrent.EmailStore, AppSettings.StoreCurrent?.Name);
                    mail.To.Add(MailTo);
                    mail.IsBodyHtml = true;
                    mail.Subject = Subject;
                    mail.Body = body;
                    SmtpServer.Host = "smtp.gmail.com";
                    SmtpServer.Port = 587;
                    SmtpServer.EnableSsl = true;
                    SmtpServer.UseDefaultCredentials = false;
                    SmtpServer.Timeout = 60000;
                    SmtpServer.Credentials = new NetworkCredential(AppSettings.StoreCurrent.EmailStore, AppSettings.StoreCurrent.EmailStorePassword);
                    SmtpServer.Send(mail);
                }
                return true;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SendMail On UtitlityEmail", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds a full HTML receipt for one sale with inline styles on every element: store
        /// details, ticket number and date, order-type lines, one row per line item, a totals
        /// table, an optional payment block, optional pickup instructions and a footer. The method
        /// has no try/catch, so a null rootPayment, saleReceipts or saleReceiptDetails throws to
        /// the caller. transactionDetailEntity may be null, and then the tip, final total and Paid
        /// rows are left out.
        /// </summary>
        public static StringBuilder AddEmailTemplate(RootPayment rootPayment, TransactionDetailEntity transactionDetailEntity, eOrderType eOrderType)
        {
            StringBuilder sb = new StringBuilder();
            // The server time is the fallback for the receipt date when DateCreated does not
            // parse.
            Utility_Common.InitDateTimeFromServer();
            var dateCreate = Utility_Common.DateTimeServer;
            // A null or unparsable DateCreated keeps the server time. Parsing uses the current
            // culture, so the same string can be read differently under other regional settings.
            if (DateTime.TryParse(rootPayment.saleReceipts.DateCreated, out DateTime parsedDate))
            {
                dateCreate = parsedDate;
            }
            string date = dateCreate.ToString("MM/dd/yyyy hh:mm tt"); //"05/28/2021 12:18 PM";

            string header = string.Empty;
            header = "<div class='header'>";
            // The ?. operator makes a null StoreCurrent leave the name, address, phone and email
            // headings empty instead of throwing.
            header = $"{header}<h1 class='store-name' style=\" font-weight: 900; line-height: 1.5; font-size: 30px; margin: 0; \">{AppSettings.StoreCurrent?.Name}</h1>";
            header = $"{header}<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; color: grey; margin: 0; \">{AppSettings.StoreCurrent?.Address}</h6>";
            header = $"{header}<h6 class='sub' style=\"margin: 0; font-weight: 300; font-size: 12px; line-height: 1.5; color: grey; \">{AppSettings.StoreCurrent?.Phone}</h6>";
            header = $"{header}<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; color: grey; margin: 0; \">{AppSettings.StoreCurrent?.Email}</h6>";
            header += "</div>";
            // The display text for the order type comes from Utility_Common.GetOrderType. The
            // branches below add an extra line only for PickUp, Delivery and Order_From_My_Table;
            // other types get none.
            var orderType = Utility_Common.GetOrderType(eOrderType);
            string title = string.Empty;
            title = "<div class='title' style=\"margin-top: 40px; \">";
            title = $"{title}<h2 style=\" font-weight: 500; font-size: 22px; line-height: 1.4; margin: 0; \">Ticket #{rootPayment.saleReceipts.SaleReceiptNumber}</h2>";
            title = $"{title}<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; margin: 5px 0; color: gray; \">{date}</h6>";
            title = $"{title}<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; margin: 5px 0; color: gray; \">Order Type: {orderType}</h6>";
            if (eOrderType == eOrderType.PickUp)
            {
                // GetValueOrDefault turns a missing pickup time into DateTime.MinValue, which
                // prints as 01/01/0001 12:00 AM. The Delivery branch below behaves the same way.
                var pickUpDateTime = rootPayment.saleReceipts.PickUpDateTime.GetValueOrDefault();

                var time = pickUpDateTime.ToString("MM/dd/yyyy hh:mm tt");

                title = $"{title}<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; margin: 5px 0; color: gray; \">Pickup Time: {time}</h6>";
            }
            else if (eOrderType == eOrderType.Delivery)
            {
                var deliveryDateTime = rootPayment.saleReceipts.DeliveryDateTime.GetValueOrDefault();

                var time = deliveryDateTime.ToString("MM/dd/yyyy hh:mm tt");

                title = $"{title}<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; margin: 5px 0; color: gray; \">Delivery Time: {time}</h6>";
            }
            else if (eOrderType == eOrderType.Order_From_My_Table)
            {
                // Both IDs are lowercased for a case-insensitive match, and the first hit wins. A
                // null table list, no match, or a table with an empty name adds no line.
                var table = QOrderDBStatic.ListAllTable?.FirstOrDefault(o => o.TableID?.ToLower() == rootPayment.saleReceipts.TableID?.ToLower());
                if (table != null && !string.IsNullOrEmpty(table.TableName))
                {
                    title = $"{title}<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; margin: 5px 0; color: gray; \">Table Name: {table.TableName}</h6>";
                }
            }
            // The notes, like the item descriptions below, go through WebUtility.HtmlEncode, so
            // characters such as < and & show as text instead of being read as markup.
            if (!string.IsNullOrEmpty(rootPayment.TicketNotes))
            {
                title = $"{title}<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 2.0; margin: 5px 0; color: gray; \">Comments: {WebUtility.HtmlEncode(rootPayment.TicketNotes)}</h6>";
            }
            title += "</div>";
            string body = string.Empty;
            // This div opens here but closes only at the end of the totals fragment, so body and
            // total must be appended together and in this order.
            body = "<div class='body' style=\"margin-top: 40px; border-top: 3px solid rgba(0, 0, 0, 0.35); \"><table class='bill' style=\"width: 100%;border-collapse: collapse;\" cellpadding=\"0\" cellspacing=\"0\" border=\"0\">";
            // Rows follow the order of saleReceiptDetails; an empty list still yields an empty
            // table.
            foreach (var item in rootPayment.saleReceiptDetails)
            {
                // An empty PriceInitial or "P" marks a main row with a bold h5 description; any
                // other value renders as an indented grey sub-row. In both kinds, the middle cell
                // shows the unit price followed by "x" and the quantity (formatted by
                // constFormat.GetFormatQuantity()), or only the quantity when Price is zero or
                // null. The right cell stays blank when ExtendedPrice is zero or null. For
                // example, Price 2.5 renders as $2.50 under en-US.
                if (string.IsNullOrEmpty(item.PriceInitial) || item.PriceInitial == "P")
                {
                    body = $"{body}<tr class='border-bot' style=\"border-bottom: 1px solid rgba(0, 0, 0, 0.15); \">" +
                        $"<td class='food' style=\"display: flex; align-items: center; min-height: 50px; \">" +
                        $"<h5 style=\"margin:auto 0;font-size: 12px;line-height: 1.5\"> {WebUtility.HtmlEncode(item.Description)} </h5>" +
                        $"</td><td class='unit-price ml-4' style=\"margin-left: auto;min-width: 112px;text-align: right;\">" +
                        $"<h6 class='sub' style=\"font-size: 12px;line-height: 1.5;color: grey;margin:0;\">{((item.Price ?? 0) != 0 ? $"{(item.Price ?? 0).ToString("C", System.Globalization.CultureInfo.CurrentCulture)} x {(item.Quantity ?? 0).ToString(constFormat.GetFormatQuantity())}" : $"{(item.Quantity ?? 0).ToString(constFormat.GetFormatQuantity())}")}</h6></td>" +
                        $"<td class='into-money' style=\" min-width: 60px;text-align: right;\">" +
                        $"<h6 style = \"margin:0;font-size: 12px;font-weight: 700;\" >{((item.ExtendedPrice ?? 0) != 0 ? $"{(item.ExtendedPrice ?? 0).ToString("C", System.Globalization.CultureInfo.CurrentCulture)}" : string.Empty)}</h6>" +
                        $"</td></tr>";
                }
                else
                {
                    // Holds the same three cells as a main row, with lighter grey h6 text and 10px
                    // of left padding.
                    body = $"{body}<tr class='border-bot' style=\"border-bottom: 1px solid rgba(0, 0, 0, 0.15); \">" +
                        $"<td class='food' style=\"display: flex; align-items: center; min-height: 50px; padding-left: 10px; \">" +
                        $"<h6 class='ml-2 sub' style=\"margin: auto 0; font-weight: 300; font-size: 12px; line-height: 1.5; color: grey; \"> {WebUtility.HtmlEncode(item.Description)} </h6>" +
                        $"</td>" +
                        $"<td class='unit-price ml-4' style=\"margin: 0; min-width: 112px; text-align: right; \">" +
                        $"<h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; color: grey; margin: 0; \">{((item.Price ?? 0) != 0 ? $"{(item.Price ?? 0).ToString("C", System.Globalization.CultureInfo.CurrentCulture)} x {(item.Quantity ?? 0).ToString(constFormat.GetFormatQuantity())}" : $"{(item.Quantity ?? 0).ToString(constFormat.GetFormatQuantity())}")}</h6>" +
                        $"</td><td class='into-money' style=\" min-width: 60px; text-align: right; \">" +
                        $"<h6 style=\"margin: 0; font-size: 12px; font-weight: 700; \">{((item.ExtendedPrice ?? 0) != 0 ? $"{(item.ExtendedPrice ?? 0).ToString("C", System.Globalization.CultureInfo.CurrentCulture)}" : string.Empty)}</h6>" +
                        $"</td></tr>";
                }
            }
            body += "</table>";
            // A null DeliveryFee counts as zero in both the subtotal and the fee row.
            var deliveryFee = rootPayment.saleReceipts.DeliveryFee ?? 0;
            // The subtotal starts from TotalAmount, adds the discount back, and removes every fee,
            // gratuity, the tax and the delivery fee. Example: TotalAmount 30, discount 5,
            // ServiceFee 2, TaxAmount 3 and all other amounts 0 give 30 + 5 - 2 - 3 = 30.
            // SVCFeeAmount is left out of this sum and added on top in the Total row. The delivery
            // fee is subtracted for every order type, while its row below appears only on Delivery
            // orders.
            var subtotal = rootPayment.saleReceipts.TotalAmount + rootPayment.saleReceipts.TotalDiscountAmount - rootPayment.saleReceipts.ServiceFee - rootPayment.saleReceipts.AreaFeeAmount - rootPayment.saleReceipts.PartyServiceFeeAmount - (rootPayment.saleReceipts.ExtraFeeAmount ?? 0) - (rootPayment.saleReceipts.AutoGratuityAmount ?? 0) - rootPayment.saleReceipts.TaxAmount - deliveryFee;
            string total = string.Empty;
            total = "<table class='bill' style=\"width: 100%; border-collapse: collapse; margin-top: 10px; \" cellpadding=\"0\" cellspacing=\"0\" border=\"0\" > ";
            total = $"{total}<tr class='no-pad' style=\"line-height: 20px;\"><td class='sub' style=\"color: grey;\"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px;\">Subtotal</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700;\">{subtotal.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            // Each adjustment row appears only when its amount is greater than zero, so zero or
            // negative amounts print nothing. Nullable amounts that are null count as zero.
            if (rootPayment.saleReceipts.TotalDiscountAmount > 0)
            {
                total = $"{total}<tr class='no-pad' style=\"line - height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font - weight: 300; font - size: 12px; \">Discount</h6></td><td><h6 style=\"margin: 0; text - align: right; font - size: 12px; font - weight: 700; \">{rootPayment.saleReceipts.TotalDiscountAmount.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            if (rootPayment.saleReceipts.ServiceFee > 0)
            {
                total = $"{total}<tr class='no-pad' style=\"line-height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px; \">Service Charge</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{rootPayment.saleReceipts.ServiceFee.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            if ((rootPayment.saleReceipts.ExtraFeeAmount ?? 0) > 0)
            {
                total = $"{total}<tr class='no-pad' style=\"line-height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px; \">Extra Fee</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{(rootPayment.saleReceipts.ExtraFeeAmount ?? 0).ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            if (rootPayment.saleReceipts.AreaFeeAmount > 0)
            {
                total = $"{total}<tr class='no-pad' style=\"line-height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px; \">Area Gratuity</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{rootPayment.saleReceipts.AreaFeeAmount.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            if (rootPayment.saleReceipts.PartyServiceFeeAmount > 0)
            {
                total = $"{total}<tr class='no-pad' style=\"line-height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px; \">Party Gratuity</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{rootPayment.saleReceipts.PartyServiceFeeAmount.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            // The labels for auto gratuity and the SVC fee come from AppSettings, so their text
            // depends on configuration and not on this method.
            if ((rootPayment.saleReceipts.AutoGratuityAmount ?? 0) > 0)
            {
                total = $"{total}<tr class='no-pad' style=\"line-height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px; \">{AppSettings.AutoGratuityName}</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{(rootPayment.saleReceipts.AutoGratuityAmount ?? 0).ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            if (deliveryFee > 0 && eOrderType == eOrderType.Delivery)
            {
                total = $"{total}<tr class='no-pad' style=\"line-height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px; \">Online Delivery Fee</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{deliveryFee.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            if (rootPayment.saleReceipts.TaxAmount > 0)
            {
                total = $"{total}<tr class='no-pad' style=\"line-height: 20px;\"><td class='sub' style=\"color: grey;\"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px;\">Tax</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700;\">{rootPayment.saleReceipts.TaxAmount.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            if (rootPayment.saleReceipts.SVCFeeAmount > 0)
            {
                total = $"{total}<tr class='no-pad' style=\"line-height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px; \">{AppSettings.SVCFeeLable}</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{rootPayment.saleReceipts.SVCFeeAmount.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            }
            // Total is TotalAmount plus SVCFeeAmount; for example, 31.00 + 1.50 shows as $32.50.
            // This row prints even when both amounts are zero.
            total = $"{total}<tr class='no-pad' style=\"line-height: 20px;\"><td class='sub' style=\"color: grey;\"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px;\">Total</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700;\">{(rootPayment.saleReceipts.TotalAmount + rootPayment.saleReceipts.SVCFeeAmount).ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
            // The Tip and Final Total rows need a transaction whose Gratuity is above zero.
            if (transactionDetailEntity != null)
            {
                if (transactionDetailEntity.Gratuity > 0)
                {
                    total = $"{total}<tr class='no-pad' style=\"line-height: 20px; \"><td class='sub' style=\"color: grey; \"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px; \">Tip</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{transactionDetailEntity.Gratuity.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
                    // The final total adds the tip to the Total row's amount; for example, 32.50 +
                    // 5.00 = 37.50.
                    var finalTotal = rootPayment.saleReceipts.TotalAmount + rootPayment.saleReceipts.SVCFeeAmount + transactionDetailEntity.Gratuity;
                    total = $"{total}<tr class='no-pad' style=\"line-height: 20px;\"><td class='sub' style=\"color: grey;\"><h6 style=\"margin: 0; font-weight: 300; font-size: 12px;\">Final Total</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700;\">{finalTotal.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr>";
                }
            }
            total += "</table>";
            // The Paid block is a separate table after the totals table closes. It lists the
            // tender type with the card number in parentheses and the auth code. The amount is the
            // transaction's own Total, not a value recomputed from the receipt.
            if (transactionDetailEntity != null)
            {
                total += "<table class='bill' style=\"width: 100%; border-collapse: collapse; margin-top: 10px; \" cellpadding=\"0\" cellspacing=\"0\" border=\"0\" > <tr class='paid' style=\"line-height: 20px; \" > <td><h6 class='sub bold' style=\"color: black; margin: 0; font-size: 12px; font-weight: 700; \">Paid</h6></td></tr>" +
                    $"<tr class='credit-text' style=\"line-height: 20px; \"> <td><h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; color: black; margin: 0; \">{$"{transactionDetailEntity.TenderType} ({transactionDetailEntity.CardNumber})"}</h6></td><td><h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; color: black; margin: 0; \">{$"Auth Code: {transactionDetailEntity.AuthCode}"}</h6></td><td><h6 style=\"margin: 0; text-align: right; font-size: 12px; font-weight: 700; \">{transactionDetailEntity.Total.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h6></td></tr></table>";
            }
            // Pickup instructions appear only on PickUp orders with a non-empty instructions
            // setting, under the heading text from PickUpInstructionsLable.
            if (!string.IsNullOrEmpty(AppSettings.PickUpInstructions) && eOrderType == eOrderType.PickUp)
            {
                total = $"{total}<table class='instructions' style=\"width: 100%; border-collapse: collapse; margin-top: 10px; \" cellpadding=\"0\" cellspacing=\"0\" border=\"0\" > <tr class='instructions-lable' style=\"line-height: 20px; \" > <td><h6 class='sub bold' style=\"color: black; margin: 0; font-size: 12px; font-weight: 700; \">{AppSettings.PickUpInstructionsLable}</h6></td></tr>" +
                    $"<tr class='detail-instructions' style=\"line-height: 20px; \"> <td><h6 class='sub' style=\"font-weight: 300; font-size: 12px; line-height: 1.5; color: black; margin: 0; \">{AppSettings.PickUpInstructions}</h6></td></tr></table>";
            }
            // This closes the body div opened before the item table.
            total += "</div>";
            string footer = string.Empty;
            footer = "<div class='footer' style=\"margin-top: 30px; \">";
            // The savings line repeats the discount amount, under the same greater-than-zero rule
            // as the Discount row.
            if (rootPayment.saleReceipts.TotalDiscountAmount > 0)
            {
                footer = $"{footer}<h4 style=\"text-align: center; margin-bottom:0; font-size: 20px; font-weight: 700; \">You save {rootPayment.saleReceipts.TotalDiscountAmount.ToString("C", System.Globalization.CultureInfo.CurrentCulture)}</h4>";
            }
            // A null or empty EReceiptFooter setting falls back to a fixed thank-you line.
            var eReceiptFooter = string.IsNullOrEmpty(AppSettings.StoreServerCurrent.EReceiptFooter) ? "Thank you! Please come back again." : AppSettings.StoreServerCurrent.EReceiptFooter;
            footer = $"{footer}<h5 style=\"margin-top:30px; font-size: 12px; font-weight: 700; \">{eReceiptFooter}</h5><h6 class='sub' style=\"margin-top: 20px; font-weight: 300; font-size: 12px; line-height: 1.5; color: grey; \">Powered by BraroLio Systems</h6>";
            footer += "</div>";
            // The page is assembled only after every fragment is complete. Header, title, body,
            // total and footer go into one white container div, in that order.
            sb.Append("<!DOCTYPE html>");
            sb.Append("<html lang=\"en\">");
            sb.Append("<head>");
            sb.Append("<meta http-equiv=\"Content-Type\" content=\"text/html charset=UTF-8\" />");
            sb.Append("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\" />");
            sb.Append("<title>Document</title>");
            sb.Append("<link href=\"https://fonts.googleapis.com/css2?family=Roboto:wght@300;400;500;700;900&display=swap\" rel=\"stylesheet\" />");
            sb.Append("</head>");
            sb.Append("<body style=\"font-family: 'Roboto', sans-serif; margin: 0; padding: 0; box-sizing: border-box; background-color: grey; \">");
            sb.Append("<div class='container' style=\"background-color: white; width: 420px; margin: 30px auto; padding: 40px; height: auto; box-shadow: 5px 5px 10px rgba(0, 0, 0, 0.15); \">");
            sb.Append(header);
            sb.Append(title);
            sb.Append(body);
            sb.Append(total);
            sb.Append(footer);
            sb.Append("</div>");
            sb.Append("</body>");
            sb.Append("</html>");
            // The StringBuilder is returned as it is; no mail is sent here.
            return sb;
        }
    }
}
