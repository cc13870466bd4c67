/*
 * Handles the pay action on a table's menu screen and builds the data handed to the payment
 * screen. NavigateToPaymentSale blocks double taps and re-entry with IsBusy, reloads the store
 * list, and sends the user to the menu-fetch screen when IsChangeDataFromLicense reports a change.
 * It rejects totals of zero or below, then checks the recalled receipt against the server copy for
 * a newer version, a closed status or a lock by another workstation, and locks it before paying.
 * With a user signed in it pushes the payment screen at once. Otherwise it pushes sign-in and
 * waits for an "IsUserLogin" message before doing so. In both cases it subscribes to
 * "SendFromBackPayment" to receive the result, and InitDataForPayment and GetSaleReceipts turn the
 * view model's totals, fees, employee and recalled receipt into a RootPayment.
 */
using System;
using SolveTro.Models;
using SolveTro.Model;
using SolveTro.Utility.Logs;
using SolveTro.Model.Class;
using System.Collections.Generic;
using Newtonsoft.Json;
using SolveTro.Model.RootObject;
using Xamarin.Forms;
using SolveTro.Utility.Const;
using System.Linq;
using SolveTro.Services.Data;
using SolveTro.ViewModels.Base;
using Syncfusion.SfListView.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using SolveTro.Utility.Enum;
using Syncfusion.XForms.Buttons;
using SolveTro.Views;

namespace SolveTro.ViewModels
{
    public partial class MenuFromTableViewModel : ViewModelBase
    {
        #region Method
        /// <summary>
        /// async void, so no caller sees failures; the outer catch resets IsBusy and logs instead,
        /// which keeps the screen usable after an exception.
        /// </summary>
        private async void NavigateToPaymentSale(object obj)
        {
            try
            {
                // Runs before IsBusy is touched, so a rejected repeat tap leaves the busy state
                // exactly as it was.
                if (SolveTro.Utility.AppSettings.CheckIsOpened_DoubleClick())
                {
                    return;
                }

                // IsBusy is the re-entry guard: every exit path below, including the catch, sets
                // it back to false, and a new return added here must do the same.
                if (IsBusy) return;
                IsBusy = true;
                //kiểm tra xem store còn hoạt động hay không
                var token = SolveTro.Utility.AppSettings.StoreCurrent?.Token;
                // The store list is reloaded synchronously on every pay attempt, before any total
                // or receipt check.
                SolveTro.Utility.AppSettings.ListStores = StoreAPIService.GetByID(SolveTro.Utility.AppSettings.KeyStoreID);
                if (SolveTro.Utility.AppSettings.StoreCurrent != null)
                {
                    var storeItem010 = SolveTro.Utility.AppSettings.ListStores.FirstOrDefault(l => l.Token == token);
                    if (IsChangeDataFromLicense(storeItem010))
                    {
                        // Navigation is marshalled to the UI thread; AutoGetMenuAndClearItem is
                        // cleared before the menu-fetch screen is pushed, and payment is
                        // abandoned.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            SolveTro.Utility.AppSettings.AutoGetMenuAndClearItem = false;
                            _navigationService.PushAsync<GetMenuViewModel>(eTable.None.ToString());
                        });
                        IsBusy = false;
                        ShowListItemVisible = false;
                        return;
                    }
                }

                decimal _totalMoney = 0;
                // The "$" is stripped before parsing, e.g. "$12.50" gives 12.50. If parsing fails,
                // _totalMoney stays 0 and the zero-amount warning below is shown rather than an
                // error.
                decimal.TryParse(TotalMoney.Replace("$", string.Empty), out _totalMoney);
                if (_totalMoney < 0)
                {
                    IsBusy = false;                    
                    await _dialogService.ShowDialog("Unable to make payment for transactions with a negative total amount", "Warning", "OK", eMessage.Warning);
                    return;
                }
                if (_totalMoney == 0)
                {
                    IsBusy = false;                    
                    await _dialogService.ShowDialog("Unable to make payment for transactions with total amount = $0.00", "Warning", "OK", eMessage.Warning);
                    return;
                }

                var receiptService = new ReceiptService();
                // Reads the server's current copy of the recalled receipt before paying. If
                // findReceiptFromRecall has no receipts, no ID is sent and nothing comes back.
                var result = JsonConvert.DeserializeObject<RootFindReceipt>(receiptService.CheckLockTicketPayment(findReceiptFromRecall?.SaleReceipts?.FirstOrDefault()?.SaleReceiptID));
                // The version, status and lock checks run only when the server returns at least
                // one receipt; with none, payment goes ahead without taking a lock.
                if (result != null && result.SaleReceipts != null && result.SaleReceipts.Count > 0)
                {
                    var itemResult = result.SaleReceipts[0];
                    // A different version means the ticket was saved elsewhere after it was
                    // recalled here, so the receipt is reloaded by ID and the user must retry the
                    // payment.
                    if (itemResult.Version != findReceiptFromRecall?.SaleReceipts[0].Version)
                    {
                        await _dialogService.ShowDialog("This ticket has been changed from other workstation. It will be refreshed now. Please check all the items and try again.", "Warning", "OK", eMessage.Warning);                        
                        GetAgainSaleReceipt(itemResult.SaleReceiptID);                        
                        IsBusy = false;
                        return;
                    }
                    else
                    {
                        // A ticket already closed on the server cannot be paid again, so the local
                        // order is cleared with InitDataEmpty before the warning is shown.
                        if (itemResult.TransactionStatusID == eTransactionStatus.CLO)
                        {
                            InitDataEmpty();
                            IsBusy = false;                            
                            await _dialogService.ShowDialog("This ticket has been changed from other workstation. It will be refreshed now. Please check all the items and try again.", "Warning", "OK", eMessage.Warning);
                            return;
                        }
                        else if (itemResult.TransactionStatusID != eTransactionStatus.OPER || (itemResult.IsOpen && !string.IsNullOrEmpty(itemResult.WorkstationID) && itemResult.WorkstationID != SolveTro.Utility.AppSettings.WorkStation?.WorkstationID))
                        {
                            IsBusy = false;
                            string msgLock = "Ticket " + itemResult.SaleReceiptNumber + " is locked by station " + itemResult.WorkstationName + ".\nPay is not allowed for this ticket.";
                            await _dialogService.ShowDialog(msgLock, "Warning", "OK", eMessage.Warning);                            
                            return;
                        }
                        else
                        {
                            // The lock is taken on the same receipt ID that was just checked,
                            // before any navigation, so other stations see it as locked while
                            // payment is in progress.
                            receiptService.UpdateLockTicket(findReceiptFromRecall?.SaleReceipts[0].SaleReceiptID);
                        }
                    }
                }

                if (SolveTro.Utility.AppSettings.CheckUserIsLogin)
                {
                    // Subscribes before pushing so the payment screen's reply cannot arrive first.
                    // A reply without a receipt number resets rootCurrent to null. The handler
                    // refreshes categories and unsubscribes itself, so it runs once per pay
                    // attempt.
                    MessagingCenter.Subscribe<RootPayment>(this, "SendFromBackPayment", async (value) =>
                    {
                        if (value != null && !string.IsNullOrEmpty(value.saleReceipts.SaleReceiptNumber))
                        {
                            rootCurrent = value;
                        }
                        else
                        {
                            rootCurrent = null;
                        }

                        ShowListItemVisible = false;
                        InitDataCategory();
                        MessagingCenter.Unsubscribe<RootPayment>(this, "SendFromBackPayment");
                    }, null);

                    // InitDataForPayment is evaluated at push time, so the payment screen gets a
                    // snapshot of the current totals and items.
                    await _navigationService.PushAsync<PaymentFromTableViewModel>(InitDataForPayment());

                    IsBusy = false;
                }
                else
                {
                    // The handler unsubscribes itself after any message, whether true, false or
                    // null, so one sign-in result is handled once. Conversion errors from an
                    // unexpected value are caught and logged inside the handler.
                    MessagingCenter.Subscribe<object>(this, "IsUserLogin", (value) =>
                    {
                        if (value != null)
                        {
                            try
                            {
                                if (Convert.ToBoolean(value))
                                {
                                    // The message value alone is not trusted; the login state is
                                    // checked again before going on to payment.
                                    if (SolveTro.Utility.AppSettings.CheckUserIsLogin)
                                    {
                                        // Repeats the signed-in branch on the UI thread: subscribe
                                        // for the payment reply first, then push the payment
                                        // screen with fresh payment data.
                                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            MessagingCenter.Subscribe<RootPayment>(this, "SendFromBackPayment", async (value1) =>
                                            {
                                                if (value1 != null && !string.IsNullOrEmpty(value1.saleReceipts.SaleReceiptNumber))
                                                {
                                                    rootCurrent = value1;
                                                }
                                                else
                                                {
                                                    rootCurrent = null;
                                                }
                                                ShowListItemVisible = false;
                                                InitDataCategory();
                                                MessagingCenter.Unsubscribe<RootPayment>(this, "SendFromBackPayment");
                                            }, null);

                                            await _navigationService.PushAsync<PaymentFromTableViewModel>(InitDataForPayment());
                                        });
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                BraroLioQOderLogger.Error("Subscribe - IsUserLogin - on MenuFromTableViewModel", ex);
                            }
                        }
                        MessagingCenter.Unsubscribe<object>(this, "IsUserLogin");
                    }, null);
                    // IsBusy is released once sign-in is shown, not after payment; the payment
                    // push happens later from the "IsUserLogin" handler.
                    await _navigationService.PushAsync<SignInViewModel>();
                    IsBusy = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                BraroLioQOderLogger.Error("NavigateToPaymentSale on MenuFromTableViewModel", ex);
            }
        }

        /// <summary>
        /// Gathers everything the payment screen needs into one RootPayment. The waiter is the
        /// signed-in Employee, or the SelfOrder employee when no Employee is set. The phone-side
        /// receipt and detail objects are derived from the receipt and details built just before
        /// them, so those two must be built first.
        /// </summary>
        private RootPayment InitDataForPayment()
        {
            Waiters waiters = new Waiters
            {
                EmployeeID = SolveTro.Utility.AppSettings.Employee == null ? SolveTro.Utility.AppSettings.SelfOrder?.EmployeeID : SolveTro.Utility.AppSettings.Employee.EmployeeID,
            };
            // The session, workstation and store IDs are read from AppSettings at call time; null
            // workstation or store settings give null IDs rather than an exception.
            SessionModel sessionModel = SolveTro.Utility.AppSettings.GetSession();
            Workstation workstation = new Workstation
            {
                WorkstationID = SolveTro.Utility.AppSettings.WorkStation?.WorkstationID,
                IsSaleReceiptFromOrder = false,
                StoreID = SolveTro.Utility.AppSettings.StoreServerCurrent?.StoreID,
                IsRemoteStore = "2"
            };
            SaleReceipts saleReceipts = GetSaleReceipts();
            List<SaleReceiptDetails> saleReceiptDetails = GetSaleReceiptDetails();
            SaleReceiptsPhone saleReceiptsPhones = GetSaleReceiptsPhone(saleReceipts);
            List<SaleReceiptDetailsPhone> saleReceiptDetailsPhones = GetSaleReceiptDetailsPhone(saleReceiptDetails);

            RootPayment payment = new RootPayment
            {
                waiters = waiters,
                sessionModel = sessionModel,
                workstation = workstation,
                saleReceipts = saleReceipts,
                saleReceiptDetails = saleReceiptDetails,
                saleReceiptsPhones = saleReceiptsPhones,
                saleReceiptDetailsPhones = saleReceiptDetailsPhones,
                ListItemViewModel = ListSaleReceiptDetails.ToList(),
                PaymentMethodDetails = new List<PaymentMethodDetail>(),
                SaleReceiptPaymentDetails = new List<SaleReceiptPaymentDetail>(),
                TicketNotes = TicketNote,
                TipAmount = TipAmount,
                IsCustomeTip = _IsCustomTip,
                IsUseTipInline = SolveTro.Utility.AppSettings.UsingTipInLine,
                DividePercent_SVC = SolveTro.Utility.AppSettings.SVCFee / 100,
                DividePercent_Merchant = SolveTro.Utility.AppSettings.MerchantFee / 100,
            };
            // The SVC tip is only carried over when inline tips are in use; otherwise it is sent
            // as 0.
            payment.SVCTipCurrent = payment.IsUseTipInline ? _SVCTipCurrent : 0;
            return payment;
        }

        /// <summary>
        /// Builds the receipt header for payment from this view model's totals, fees and current
        /// employee. When a receipt was recalled, its identity, version and history fields
        /// overwrite the freshly generated ones at the end, so an existing ticket keeps its number,
        /// dates and version.
        /// </summary>
        private SaleReceipts GetSaleReceipts()
        {
            SaleReceipts saleReceipts = new SaleReceipts();

            saleReceipts.GlobalDiscountAmount = 0;
            saleReceipts.SalesOrderShipDate = "";
            saleReceipts.TaxAmount = TotalTax;
            // Grand total rounded to cents, halves away from zero, e.g. 100 - 10 + 5 + 7.125 =
            // 102.125 gives 102.13.
            saleReceipts.TotalAmount = (Math.Round(TotalAmount - TotalDiscount + TotalServiceCharge + TotalTax, 2, MidpointRounding.AwayFromZero));
            // A percentage is recorded only when the service fee is percent-based; a flat fee
            // stores 0 here.
            saleReceipts.ServiceFeePercent = IsServiceFeePercent ? ServiceFeePercent : 0;
            saleReceipts.ServiceFee = ServiceFee;
            saleReceipts.ServiceFeeTaxAmount = ServiceFeeTax;
            saleReceipts.AreaFee = AreaFeePercent;
            saleReceipts.AreaFeeAmount = AreaFee;
            saleReceipts.AreaFeeTaxAmount = AreaFeeTax;
            saleReceipts.PartyServiceFee = SolveTro.Utility.AppSettings.PartyServiceFee;
            saleReceipts.PartyServiceFeeAmount = Party_Gratuity;
            saleReceipts.PartyServiceFeeTaxAmount = Party_GratuityTax;
            saleReceipts.ServiceChargeTaxRate = ServiceChargeTaxRate;
            saleReceipts.ServiceChargeTaxCodeID = SolveTro.Utility.AppSettings.TaxCodeIDForServiceCharge;
            saleReceipts.ExtraFeeAmount = ExtraFeeAmount;
            saleReceipts.ExtraFeeTaxAmount = ExtraFeeTaxAmount;
            saleReceipts.AutoGratuityPercent = SolveTro.Utility.AppSettings.AutoGratuityPercent;
            saleReceipts.AutoGratuityAmount = AutoGratuityAmount;
            saleReceipts.AutoGratuityTaxAmount = AutoGratuityTax;

            // Tax on the whole service charge, e.g. 15.55 at 8.25 gives 1.282875, rounded to 1.28.
            // The block below compares this with the sum of the per-fee taxes and moves any
            // rounding difference onto one fee so the parts add up to the whole.
            decimal serviceChargeTaxAmount = Math.Round((TotalServiceCharge * ServiceChargeTaxRate) / 100, 2, MidpointRounding.AwayFromZero);
            saleReceipts.ServiceChargeTaxAmount = serviceChargeTaxAmount;
            // No adjustment is made when the service charge tax is 0 or less.
            if (serviceChargeTaxAmount > 0)
            {
                decimal _serviceChargeTaxAmount = Math.Round((ServiceFeeTax + ExtraFeeTaxAmount + AreaFeeTax + Party_GratuityTax + AutoGratuityTax), 2, MidpointRounding.AwayFromZero);
                decimal serviceChargeTaxAmountAddDifferent = 0;
                // Whole tax larger than the parts: the gap is added to the first positive fee tax,
                // in the order auto gratuity, party, area, extra, service fee. For example, a
                // whole of 1.28 and parts of 0.64 + 0.63 add 0.01 to the auto gratuity tax. If no
                // fee tax is positive, the gap is not applied anywhere.
                if (serviceChargeTaxAmount > _serviceChargeTaxAmount)
                {
                    serviceChargeTaxAmountAddDifferent = serviceChargeTaxAmount - _serviceChargeTaxAmount;

                    if (AutoGratuityTax > 0)
                    {
                        saleReceipts.AutoGratuityTaxAmount = AutoGratuityTax + serviceChargeTaxAmountAddDifferent;
                    }
                    else if (Party_GratuityTax > 0)
                    {
                        saleReceipts.PartyServiceFeeTaxAmount = Party_GratuityTax + serviceChargeTaxAmountAddDifferent;
                    }
                    else if (AreaFeeTax > 0)
                    {
                        saleReceipts.AreaFeeTaxAmount = AreaFeeTax + serviceChargeTaxAmountAddDifferent;
                    }
                    else if (ExtraFeeTaxAmount > 0)
                    {
                        saleReceipts.ExtraFeeTaxAmount = ExtraFeeTaxAmount + serviceChargeTaxAmountAddDifferent;
                    }
                    else if (ServiceFeeTax > 0)
                    {
                        saleReceipts.ServiceFeeTaxAmount = ServiceFeeTax + serviceChargeTaxAmountAddDifferent;
                    }

                }
                else if (serviceChargeTaxAmount < _serviceChargeTaxAmount)
                {
                    serviceChargeTaxAmountAddDifferent = _serviceChargeTaxAmount - serviceChargeTaxAmount;

                    if (AutoGratuityTax > 0)
                    {
                        saleReceipts.AutoGratuityTaxAmount = AutoGratuityTax - serviceChargeTaxAmountAddDifferent;
                    }
                    else if (Party_GratuityTax > 0)
                    {
                        saleReceipts.PartyServiceFeeTaxAmount = Party_GratuityTax - serviceChargeTaxAmountAddDifferent;
                    }
                    else if (AreaFeeTax > 0)
                    {
                        saleReceipts.AreaFeeTaxAmount = AreaFeeTax - serviceChargeTaxAmountAddDifferent;
                    }
                    else if (ExtraFeeTaxAmount > 0)
                    {
                        saleReceipts.ExtraFeeTaxAmount = ExtraFeeTaxAmount - serviceChargeTaxAmountAddDifferent;
                    }
                    else if (ServiceFeeTax > 0)
                    {
                        saleReceipts.ServiceFeeTaxAmount = ServiceFeeTax - serviceChargeTaxAmountAddDifferent;
                    }

                }
            }
            saleReceipts.SalesOrderFee = TotalServiceCharge;
            saleReceipts.TotalDiscountAmount = TotalDiscount;
            // A TableID is set only for table orders; without a table, the ticket name stands in
            // as the comment when no note was typed.
            if (TableCurrent != null)
            {
                saleReceipts.TableID = TableCurrent.TableID;
            }
            saleReceipts.TransactionStatusName = "Open";
            saleReceipts.Version = 0;
            saleReceipts.PriceLevelName = "Default";
            if (TableCurrent == null)
            {
                saleReceipts.Comments = string.IsNullOrEmpty(TicketNote) ? TicketName : TicketNote;
            }
            else
            {
                saleReceipts.Comments = string.IsNullOrEmpty(TicketNote) ? string.Empty : TicketNote;
            }
            // Starts with ";" and appends the same employee ID once per detail line. For example,
            // three lines for employee 7 give ";7;7;7;", and an empty order gives ";".
            string employeeList = ";";
            for (int i = 0; i < ListSaleReceiptDetails.Count; i++)
            {
                employeeList += (SolveTro.Utility.AppSettings.Employee == null ? SolveTro.Utility.AppSettings.SelfOrder?.EmployeeID : SolveTro.Utility.AppSettings.Employee.EmployeeID) + ";";
            }

            saleReceipts.EmployeeList = employeeList;
            // Local time in the current culture's string format; recalled receipts replace both
            // fields with their stored values below.
            saleReceipts.StartDate = saleReceipts.DateCreated = DateTime.Now.ToString();
            saleReceipts.TransactionStatusID = eTransactionStatus.OPER;
            saleReceipts.GlobalDiscountPercent = 0;
            saleReceipts.PaidAmount = 0;
            saleReceipts.PriceLevel = 0;
            saleReceipts.ClearDebitAmount = 0;
            saleReceipts.ShippingID = "";
            saleReceipts.SoldQuantity = 0;
            saleReceipts.DebitAmount = 0;
            saleReceipts.CustomerInfo = "";
            saleReceipts.Balance = 0;
            saleReceipts.TotalQuantity = 0;
            saleReceipts.SaleReceiptType = 16;
            saleReceipts.DepositPaid = 0;
            saleReceipts.DebitAmount = 0;
            saleReceipts.SalesOrderCancelDate = "";
            saleReceipts.TicketType = 1;
            saleReceipts.DepositAmount = 0;
            // Cashier comes from the Employee, else from SelfOrder, else from the self-order
            // constants. Convert.ToInt32 of a null string gives 0, while a non-numeric ID throws
            // FormatException, which ends up in the caller's catch.
            if (SolveTro.Utility.AppSettings.Employee == null)
            {
                if (SolveTro.Utility.AppSettings.SelfOrder == null)
                {
                    saleReceipts.CashierID = int.Parse(constMain.EmployeeID_SelfOrder);
                    saleReceipts.EmployeePaidID = constMain.EmployeeID_SelfOrder;
                    saleReceipts.LoginName = constMain.EmployeeName_SelfOrder;
                    saleReceipts.EmployeeName = constMain.EmployeeName_SelfOrder;
                }
                else
                {
                    saleReceipts.CashierID = Convert.ToInt32(SolveTro.Utility.AppSettings.SelfOrder?.EmployeeID);
                    saleReceipts.EmployeePaidID = SolveTro.Utility.AppSettings.SelfOrder?.EmployeeID;
                    saleReceipts.LoginName = SolveTro.Utility.AppSettings.SelfOrder?.EmployeeFirstName;
                    saleReceipts.EmployeeName = SolveTro.Utility.AppSettings.SelfOrder?.FullName;
                }
            }
            else
            {
                saleReceipts.CashierID = Convert.ToInt32(SolveTro.Utility.AppSettings.Employee.EmployeeID);
                saleReceipts.EmployeePaidID = SolveTro.Utility.AppSettings.Employee?.EmployeeID;
                saleReceipts.LoginName = SolveTro.Utility.AppSettings.Employee?.EmployeeFirstName;
                saleReceipts.EmployeeName = SolveTro.Utility.AppSettings.Employee?.FullName;
            }
            saleReceipts.StoreID = SolveTro.Utility.AppSettings.StoreServerCurrent?.StoreID;
            saleReceipts.WorkstationID = SolveTro.Utility.AppSettings.WorkStation?.WorkstationID;
            saleReceipts.WorkstationCode = SolveTro.Utility.AppSettings.WorkStation?.WorkstationCode;
            saleReceipts.WorkstationName = SolveTro.Utility.AppSettings.WorkStation?.WorkstationName;
            // Month, day, hour, minute, second and milliseconds with no year, e.g.
            // "0314153045123"; a recalled receipt keeps its own InvoiceNum.
            saleReceipts.InvoiceNum = DateTime.Now.ToString("MMddHHmmssfff");

            saleReceipts.SVCFeePercent = SolveTro.Utility.AppSettings.SVCFee;
            saleReceipts.SVCFeeAmount = TotalSVCFee;

            saleReceipts.CashDiscountPercent = SolveTro.Utility.AppSettings.TerminalInfo == null ? 0 : SolveTro.Utility.AppSettings.TerminalInfo.CashDiscount;
            // Based on the already rounded total, e.g. 102.13 at 3.5 percent gives 3.57455,
            // rounded to 3.57. With no terminal info, the percent and amount are both 0.
            saleReceipts.CashDiscountAmount = Math.Round((saleReceipts.TotalAmount * saleReceipts.CashDiscountPercent) / 100, 2, MidpointRounding.AwayFromZero);
            // These repeat the values assigned earlier and leave PartyServiceFeeTaxAmount,
            // including any rounding adjustment made above, unchanged.
            saleReceipts.PartyServiceFee = SolveTro.Utility.AppSettings.PartyServiceFee;
            saleReceipts.PartyServiceFeeAmount = Party_Gratuity;
            saleReceipts.GuestsNum = NumberOfGuestsValue;
            saleReceipts.SaleTypeID = 4;
            saleReceipts.SaleTypeName = SolveTro.Utility.AppSettings.GetAppName;
            // With no UserInfo, each part is null and the name becomes a single space.
            saleReceipts.PhoneAppCustomerName = SolveTro.Utility.AppSettings.UserInfo?.FirstName + " " + SolveTro.Utility.AppSettings.UserInfo?.LastName;
            saleReceipts.CurrentCustomerPhone = SolveTro.Utility.AppSettings.UserInfo?.PhoneNumber;
            saleReceipts.CurrentCustomerAddress = SolveTro.Utility.AppSettings.UserInfo?.AddressFull;
            saleReceipts.CurrentCustomerEmail = SolveTro.Utility.AppSettings.UserInfo?.Email;  
            saleReceipts.PickUpDateTime = DateTime.Now;
            saleReceipts.DiscountType = 0;
            saleReceipts.SaleReceiptOrder = string.Empty;
            saleReceipts.ReceiptNumberByWorkstation = string.Empty;
            // For a recalled ticket, copies only the first receipt's identity and history fields.
            // Version is copied from the local recalled copy, which NavigateToPaymentSale has
            // already matched against the server. Totals, fees and status are not copied and keep
            // the values computed above.
            if (findReceiptFromRecall != null && findReceiptFromRecall.SaleReceipts != null && findReceiptFromRecall.SaleReceipts.Count > 0)
            {
                var itemReceipt = findReceiptFromRecall.SaleReceipts[0];
                saleReceipts.SaleReceiptID = itemReceipt.SaleReceiptID;
                saleReceipts.SaleReceiptNumber = itemReceipt.SaleReceiptNumber;
                saleReceipts.SalesOrderShipDate = itemReceipt.SalesOrderShipDate;
                saleReceipts.DateCreated = itemReceipt.DateCreated;
                saleReceipts.StartDate = itemReceipt.StartDate;
                saleReceipts.ShiftID = itemReceipt.ShiftID;
                saleReceipts.ReturnCode = itemReceipt.ReturnCode;
                saleReceipts.PaidAmount = itemReceipt.PaidAmount;
                saleReceipts.InvoiceNum = itemReceipt.InvoiceNum;
                saleReceipts.Version = itemReceipt.Version;
                saleReceipts.RefSaleReceiptID = itemReceipt.RefSaleReceiptID;
                saleReceipts.SaleTypeID = itemReceipt.SaleTypeID;
                saleReceipts.SaleTypeName = itemReceipt.SaleTypeName;
                saleReceipts.CashDiscountPaidAmount = itemReceipt.CashDiscountPaidAmount;
                saleReceipts.LoginName = itemReceipt.LoginName;
                saleReceipts.EmployeeName = itemReceipt.EmployeeName;
                saleReceipts.CashierID = itemReceipt.CashierID;
                // The recalled guest count goes to GuestsNumOld, while GuestsNum keeps the value
                // currently entered.
                saleReceipts.GuestsNumOld = itemReceipt.GuestsNum;
                saleReceipts.CustomerID = itemReceipt.CustomerID;
                saleReceipts.CustomerInfo = itemReceipt.CustomerInfo;
                saleReceipts.CustomerName = itemReceipt.CustomerName;
                saleReceipts.CurrentCustomerName = itemReceipt.CurrentCustomerName;
                saleReceipts.RefNo = itemReceipt.RefNo;
                saleReceipts.IsOpenTab = itemReceipt.IsOpenTab;
                saleReceipts.OpenTabCreditCardTransactionID = itemReceipt.OpenTabCreditCardTransactionID;
                saleReceipts.OpenTabCardNumber = itemReceipt.OpenTabCardNumber;
                saleReceipts.OpenTabCustomer = itemReceipt.OpenTabCustomer;
                saleReceipts.OpenTabAmount = itemReceipt.OpenTabAmount;
                saleReceipts.DiscountType = itemReceipt.DiscountType;
                saleReceipts.SaleReceiptOrder = itemReceipt.SaleReceiptOrder;
                saleReceipts.ReceiptNumberByWorkstation = itemReceipt.ReceiptNumberByWorkstation;
                saleReceipts.ExpandTicketNumber = itemReceipt.ExpandTicketNumber;
                saleReceipts.TicketNumberRoot = itemReceipt.TicketNumberRoot;
                saleReceipts.TableNameRoot = itemReceipt.TableNameRoot;
            }
            return saleReceipts;
        }
        #endregion
    }
}
