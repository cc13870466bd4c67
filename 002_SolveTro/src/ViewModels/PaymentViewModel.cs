namespace SolveTro.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using SolveTro.Contracts.Base;
    using SolveTro.Contracts.General;
    using SolveTro.Model;
    using SolveTro.Model.Class.Payment;
    using SolveTro.Model.RootObject;
    using SolveTro.Utility;
    using SolveTro.Utility.Logs;
    using SolveTro.ViewModels.Base;
    using global::FormsControls.Base;
    using Newtonsoft.Json;
    using Xamarin.Forms;
    using Utility = SolveTro.Utility;
    using SolveTro.Services;

    public partial class PaymentViewModel : ViewModelBase
    {
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;
        private RootPayment rootCurrent;
        private TransactionDetailEntity transactionDetailCurrent;
        private bool _paySuccess = false;
        private string RefNo = string.Empty;
        private string RefNumUSAePay = string.Empty;
        private string IDTransactionDetail = string.Empty;
        private string SaleReceiptPaymentID = string.Empty;
        private string _Selected_BackgroundColor = UtilityResource.TipBackgroundColorSelected;
        private string _Selected_TextColor = UtilityResource.TipFontColorSelected;
        private string _Default_BackgroundColor = UtilityResource.TipBackgroundColorDefault;
        private string _Default_TextColor = UtilityResource.TipFontColorDefault;

        public bool AlReady_AutoGetMenu { get; set; }
        public bool ReloadDataSourcePickupTime = false;
        public DateTime ReceivedDate { get; set; }
        public string ReceivedDateString { get; set; }
        public ObservableCollection<object> StartDate { get; set; }

        public bool IsPaymentMethod { get; set; }
        public string CreditCardBg { get; set; }
        public string CreditCardTextColor { get; set; }
        public string GooglePayBg { get; set; }
        public string GooglePayTextColor { get; set; }
        public string ApplePayBg { get; set; }
        public string ApplePayTextColor { get; set; }
        public bool Visible_CreditCardPayment { get; set; }
        public bool Visible_ApplePayment { get; set; }
        public bool Visible_GooglePayment { get; set; }
        public bool VisiblePaymentOption { get; set; } = true;
        public bool VisiblePayment { get; set; }

        public decimal TotalFinalAmount { get; set; }
        public decimal Total { get; set; }
        public decimal TotalCashDiscount { get; set; }
        public decimal BlanceDueByCredit { get; set; }
        public decimal BlanceDueByCash { get; set; }
        public decimal PAID { get; set; }
        public decimal TipAmount { get; set; }
        public decimal TotalSubTotal { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalParty { get; set; }
        public decimal TotalServiceFee { get; set; }
        public decimal TotalArea { get; set; }
        public decimal TotalAutoGratuity { get; set; }
        public decimal TotalSVCFee { get; set; }

        public string CardName { get; set; }
        public string Phone { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public string CardNumber { get; set; }
        public string ExpDate { get; set; }
        public string CVV { get; set; }
        public bool HasErrorCardName { get; set; }
        public bool HasErrorCardNumber { get; set; }
        public bool HasErrorCVV { get; set; }
        public string StrErrorCVV { get; set; }
        public bool HasErrorExpDate { get; set; }
        public bool HasErrorPhone { get; set; }
        public bool HasErrorZipCode { get; set; }

        public ICommand ContinueProcessPaymentCommand => new Command(ContinueProcessPayment);
        public ICommand ButtonInforBackHomeCommand => new Command(ButtonInforBackHome);
        public ICommand PayWithApplePayCommand => new Command(PayWithApplePay);
        public ICommand PaymentCommand => new Command(Payment);

        public PaymentViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
            MessagingCenter.Subscribe<AutoSendMesssage>(this, "AutoGetMenu", (value) =>
            {
                AlReady_AutoGetMenu = true;
            });
        }

        public override Task InitializeAsync(object data)
        {
            rootCurrent = data as RootPayment;
            return base.InitializeAsync(data);
        }

        private async Task SavePayment_OrderOnlineAsync()
        {
            await Task.CompletedTask;
        }

        private async Task SavePayment_ApplePayAsync()
        {
            await Task.CompletedTask;
        }

        public void SelectPaymentMethod(object obj)
        {
            // A null argument leaves the current selection and colours unchanged.
            if(obj == null)
                return;

            string paymentMethod = obj.ToString();

            // Only the three exact strings are handled. Any other value leaves the previous method
            // and colours as they were.
            switch (paymentMethod)
            {
                case "CREDIT_CARD":
                    {
                        AppSettings.paymentMethod = Utility.Enum.ePaymentMethods.CREDIT_CARD.ToString();

                        // IsPaymentMethod is true only for card payment. Both wallet options set
                        // it to false.
                        IsPaymentMethod = true;

                        CreditCardBg = _Selected_BackgroundColor;
                        CreditCardTextColor = _Selected_TextColor;
                        GooglePayBg = _Default_BackgroundColor;
                        GooglePayTextColor = _Default_TextColor;
                        ApplePayBg = _Default_BackgroundColor;
                        ApplePayTextColor = _Default_TextColor;
                        break;
                    }
                case "GOOGLE_PAY":
                    {
                        AppSettings.paymentMethod = Utility.Enum.ePaymentMethods.GOOGLE_PAY.ToString();
                        IsPaymentMethod = false;

                        CreditCardBg = _Default_BackgroundColor;
                        CreditCardTextColor = _Default_TextColor;
                        GooglePayBg = _Selected_BackgroundColor;
                        GooglePayTextColor = _Selected_TextColor;
                        ApplePayBg = _Default_BackgroundColor;
                        ApplePayTextColor = _Default_TextColor;
                        break;
                    }
                case "APPLE_PAY":
                    {
                        AppSettings.paymentMethod = Utility.Enum.ePaymentMethods.APPLE_PAY.ToString();
                        IsPaymentMethod = false;

                        CreditCardBg = _Default_BackgroundColor;
                        CreditCardTextColor = _Default_TextColor;
                        GooglePayBg = _Default_BackgroundColor;
                        GooglePayTextColor = _Default_TextColor;
                        ApplePayBg = _Selected_BackgroundColor;
                        ApplePayTextColor = _Selected_TextColor;
                        break;
                    }
            }
        }

        private void ContinueProcessPayment(object obj)
        {
            // This relies on the value stored by SelectPaymentMethod. With no match, all three
            // panels keep their state, but the option list is still hidden and the payment view
            // shown.
            switch (AppSettings.paymentMethod)
            {
                case "CREDIT_CARD":
                    {
                        Visible_CreditCardPayment = true;
                        Visible_ApplePayment = false;
                        Visible_GooglePayment = false;
                    }
                    break;
                case "GOOGLE_PAY":
                    {
                        Visible_CreditCardPayment = false;
                        Visible_ApplePayment = false;
                        Visible_GooglePayment = true;
                    }
                    break;
                case "APPLE_PAY":
                    {
                        Visible_CreditCardPayment = false;
                        Visible_ApplePayment = true;
                        Visible_GooglePayment = false;
                    }
                    break;
            }

            // These are switched in every case, even when no method matched above.
            this.VisiblePaymentOption = false;
            this.VisiblePayment = true;
        }

        /// <summary>
        /// Command click Close
        /// </summary>
        private void ButtonInforBackHome(object obj)
        {
            try
            {
                // The message is sent before popping so that subscribers see the payment result
                // while this page still exists. If the pop throws, navigation falls back to the
                // root page.
                MessagingCenter.Send<object>(this._paySuccess, "PaymentOrdering");
                MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
                _navigationService.PopAsync();
            }
            catch (Exception)
            {
                _navigationService.PopToRootAsync();
            }
        }

        /// <summary>
        /// Chuẩn bị dữ liệu bao gồm bắt đầu nhập bảng Header và Detail cho việc process 
        /// </summary>
        private void InitDatasetToExecutePayment(DataSet dataSet)
        {
            // Provider 0 always sends USAePay parameters and returns before the method switch, so
            // the chosen payment method has no effect on the request.
            if (AppSettings._paymentGateway_Provider == 0)
            {
                // The charged amount includes the tip. The invoice number comes from the clock to
                // the millisecond and has no year, so it is unique only within this format.
                Model.Class.Payment.ParamCreditCard bill = new Model.Class.Payment.ParamCreditCard
                {
                    AmountPurchase = this.BlanceDueByCredit+this.TipAmount,
                    InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                    ServerAddress = AppSettings.USAePayServerAddress,
                    MerchantID = AppSettings.USAePayMerchantID,
                    PinCode = AppSettings.USAePayPinCode,
                    TenderType = "USAePay",
                    TransType = "SALE",
                    RefNo = RefNo,
                    TipAmount = this.TipAmount,
                    CardNumber = CardNumber,
                    Cvv2 = CVV,
                    AvsZip = ZipCode,
                    CardExp = ExpDate
                };

                DataTable dtbBill = new DataTable();
                dtbBill = ConvertObjectVsDataTable.ObjectToDataTable(bill);
                dtbBill.TableName = "Params";
                dataSet.Tables.Add(dtbBill);
                return;
            }

            switch (AppSettings.paymentMethod)
            {
                case "CREDIT_CARD":
                    {
                        // The login and the transaction key are sent twice: once as themselves and
                        // once in the merchant and PIN fields.
                        Model.Class.Payment.ParamCreditCard bill = new Model.Class.Payment.ParamCreditCard
                        {
                            LoginID = AppSettings.kClientName,
                            TransactionKey = AppSettings.kClientTransationKey,
                            Amount = this.BlanceDueByCredit + this.TipAmount,
                            InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                            ServerAddress = AppSettings.kAuthorisedAPI,
                            MerchantID = AppSettings.kClientName,
                            PinCode = AppSettings.kClientTransationKey,
                            TenderType = "Authorize",
                            TransType = "SALE",
                            RefNo = RefNo,
                            TipAmount = this.TipAmount,
                            CardNumber = CardNumber,
                            Cvv2 = CVV,
                            AvsZip = ZipCode,
                            CardExp = ExpDate
                        };

                        DataTable dtbBill = new DataTable();
                        dtbBill = ConvertObjectVsDataTable.ObjectToDataTable(bill);
                        dtbBill.TableName = "Params";
                        dataSet.Tables.Add(dtbBill);
                    }
                    break;
                case "GOOGLE_PAY":
                    {

                    }
                    break;
                case "APPLE_PAY":
                    {
                        Model.Class.Payment.ParamApplePay bill = new Model.Class.Payment.ParamApplePay
                        {
                            LoginID = AppSettings.kClientName,
                            TransactionKey = AppSettings.kClientTransationKey,
                            Descriptor = AppSettings.kDescriptor,
                            Amount = this.BlanceDueByCredit + this.TipAmount,
                            InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                            RefNo = RefNo,
                            TipAmount = TipAmount,
                        };
                        DataTable dtbBill = new DataTable();
                        dtbBill = ConvertObjectVsDataTable.ObjectToDataTable(bill);
                        dtbBill.TableName = "Params";
                        dataSet.Tables.Add(dtbBill);
                    }
                    break;
            }
        }

        /// <summary>
        /// Chuẩn bị dữ liệu bao gồm bắt đầu nhập bảng Receipt Header và Receipt Detail cho việc process
        /// trong trường hợp ko phải là PEN (Pending)
        /// </summary>
        private void InitDatasetForSumit(DataSet dataSet)
        {
            DataTable dbtWaitersNew = new DataTable();
            dbtWaitersNew = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.waiters);
            dbtWaitersNew.TableName = "Waiters";
            dataSet.Tables.Add(dbtWaitersNew);

            DataTable dtbSessionIDNew = new DataTable();
            dtbSessionIDNew = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.sessionModel);
            dtbSessionIDNew.TableName = "SessionID";
            dataSet.Tables.Add(dtbSessionIDNew);

            DataTable dtbWorkstation = new DataTable();
            dtbWorkstation = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.workstation);
            dtbWorkstation.TableName = "Workstation";
            dataSet.Tables.Add(dtbWorkstation);

            DataTable dtbSaleReceipts = new DataTable();
            rootCurrent.saleReceipts.PhoneAppCustomerName = this.CardName?.Trim();
            rootCurrent.saleReceipts.CurrentCustomerPhone = this.Phone;
            rootCurrent.saleReceipts.CurrentCustomerAddress = this.Street;
            rootCurrent.saleReceipts.CurrentCustomerEmail = AppSettings.UserInfo?.Email;

            dtbSaleReceipts = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.saleReceipts);
            dtbSaleReceipts.TableName = "SaleReceipts";
            dataSet.Tables.Add(dtbSaleReceipts);

            DataTable dtbSaleReceiptDetails = new DataTable();
            // Line items are sent only when PaymentOnPickupForPhoneApp is set. Otherwise an empty
            // table with the same name is sent, so the table is always present.
            dtbSaleReceiptDetails = ConvertObjectVsDataTable.ListObjectToDataTable(AppSettings.PaymentOnPickupForPhoneApp ? rootCurrent.saleReceiptDetails : new List<Model.Class.SaleReceiptDetails>());
            dtbSaleReceiptDetails.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dtbSaleReceiptDetails);

            // The NewDeleted table is added only when there are deleted lines, so the server must
            // accept a dataset without it.
            if (rootCurrent.NewDeleted != null && rootCurrent.NewDeleted.Count > 0)
            {
                DataTable dtbSaleReceiptDetailsDeleted = new DataTable();
                dtbSaleReceiptDetailsDeleted = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.NewDeleted);
                dtbSaleReceiptDetailsDeleted.TableName = "NewDeleted";
                dataSet.Tables.Add(dtbSaleReceiptDetailsDeleted);
            }

            // This table carries no rows; its presence in the dataset is the signal.
            DataTable dtbIsOrderOnline = new DataTable();
            dtbIsOrderOnline.TableName = "IsOrderOnline";
            dataSet.Tables.Add(dtbIsOrderOnline);


            // Like IsOrderOnline, this empty table is a flag, added only when an acceptance wait
            // is configured.
            if (AppSettings.TimeAwaitAccept > 0)
            {
                DataTable dtbTimeAwaitAccept = new DataTable();
                dtbTimeAwaitAccept.TableName = "TimeAwaitAccept";
                dataSet.Tables.Add(dtbTimeAwaitAccept);
            }
        }

        /// <summary>
        /// Chuẩn bị dữ liệu bao gồm bắt đầu nhập bảng Receipt Header, Receipt Detail và PaymentDetails cho việc process payment
        /// trong trường hợp ko phải là PEN (Pending) và 
        /// </summary>
        private void InitDatasetForPayment(Model.RootObject.RootPayment rootPayment, DataSet dataSet, int paymentMethodID, string TransactionStatusID = "FIN", Model.Class.Payment.TransactionDetail transactionDetail = null)
        {
            #region Save sessionID, workerID, ReceiptID, WorkstationID
            //Waiters
            DataTable dbtWaiters = new DataTable();
            dbtWaiters = ConvertObjectVsDataTable.ObjectToDataTable(rootPayment.waiters);
            dbtWaiters.TableName = "Waiters";
            dataSet.Tables.Add(dbtWaiters);
            // End

            // Kiểm tra xem đã có Session trên POS hay chưa (Auto Ordering)
            DataTable dtbSessionFull = new DataTable("SessionFull");
            dataSet.Tables.Add(dtbSessionFull);

            DataTable dtbSessionID = new DataTable();
            dtbSessionID = ConvertObjectVsDataTable.ObjectToDataTable(rootPayment.sessionModel);
            dtbSessionID.TableName = "SessionID";
            dataSet.Tables.Add(dtbSessionID);

            DataTable dtbWorkstation = new DataTable();
            dtbWorkstation = ConvertObjectVsDataTable.ObjectToDataTable(rootPayment.workstation);
            dtbWorkstation.TableName = "Workstation";
            dataSet.Tables.Add(dtbWorkstation);

            DataTable dtbSaleReceipts = new DataTable();

            // Cập nhật thông tin Hóa đơn trên Scloud
            rootCurrent.saleReceipts.SVCFeePaidAmount = rootCurrent.saleReceipts.SVCFeeAmount;
            rootCurrent.saleReceipts.PhoneAppCustomerName = this.CardName?.Trim();
            // When TimeAwaitAccept is 0 or below, no acceptance step applies and the status is
            // None. Otherwise PEN maps to Pending and every other status maps to Accepted.
            rootCurrent.saleReceipts.StatusProcess = AppSettings.TimeAwaitAccept <= 0 ? Utility.Enum.eStatusProcess.None : (TransactionStatusID == Utility.Enum.eTransactionStatus.PEN ? Utility.Enum.eStatusProcess.Pending : Utility.Enum.eStatusProcess.Accepted);
            rootCurrent.saleReceipts.TransactionStatusID = TransactionStatusID;

            dtbSaleReceipts = ConvertObjectVsDataTable.ObjectToDataTable(rootPayment.saleReceipts);
            dtbSaleReceipts.TableName = "SaleReceipts";
            dataSet.Tables.Add(dtbSaleReceipts);

            DataTable dtbSaleReceiptDetails = new DataTable();
            dtbSaleReceiptDetails = ConvertObjectVsDataTable.ListObjectToDataTable(rootPayment.saleReceiptDetails);
            dtbSaleReceiptDetails.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dtbSaleReceiptDetails);
            #endregion

            // A pending transaction sends only the receipt tables. Payment details are added once
            // the status is no longer PEN.
            if (TransactionStatusID != Utility.Enum.eTransactionStatus.PEN)
            {
           
                List<Model.Class.SaleReceiptPaymentDetail> lstPaymentDetails = new List<Model.Class.SaleReceiptPaymentDetail>();

                if (lstPaymentDetails == null || lstPaymentDetails.Count == 0)
                {
                    Model.Class.SaleReceiptPaymentDetail receiptPaymentDetail = new Model.Class.SaleReceiptPaymentDetail();
                    receiptPaymentDetail.PaymentMethodID = paymentMethodID;

                    switch (receiptPaymentDetail.PaymentMethodID)
                    {
                        case 1:
                            // Format Cash Transaction
                            receiptPaymentDetail.PaymentMethodName = "Cash";
                            // A CLO status records nothing tendered. Otherwise the cash balance is
                            // tendered and the cash discount is carried with it.
                            receiptPaymentDetail.AmountTendered = TransactionStatusID == Utility.Enum.eTransactionStatus.CLO ? 0 : this.BlanceDueByCash;
                            receiptPaymentDetail.CashDiscountAmount = this.TotalCashDiscount;
                            break;
                        case 2:
                            // Format Credit Card Transaction
                            receiptPaymentDetail.PaymentMethodName = "Credit Card";
                            receiptPaymentDetail.Gratuity = this.TipAmount;
                            // A CLO status records nothing tendered. Otherwise the card covers
                            // whatever remains of Total after PAID.
                            receiptPaymentDetail.AmountTendered = TransactionStatusID == Utility.Enum.eTransactionStatus.CLO ? 0 : this.Total - this.PAID;

                            if(transactionDetail != null)
                            {
                                receiptPaymentDetail.CreditCardAuthCode = transactionDetail.AuthCode;
                                // Provider 0 builds the masked number locally from the last four
                                // digits of CardNumber, which must then hold at least four
                                // characters or Substring throws. Other providers take the number
                                // the gateway returns.
                                receiptPaymentDetail.CreditCardTransactionCardNumber = AppSettings._paymentGateway_Provider == 0 ? string.Format("xxxx{0}", CardNumber.Substring(CardNumber.Length - 4, 4)) : transactionDetail.CardNumber;
                                receiptPaymentDetail.CreditCardTransactionID = transactionDetail.ID;
                                receiptPaymentDetail.CreditCardTransactionNumber = transactionDetail.Number.ToString();
                                receiptPaymentDetail.CreditCardTransactionRefNo = transactionDetail.RefNo;
                                receiptPaymentDetail.CreditCardTransactionType = transactionDetail.TranType;
                                receiptPaymentDetail.CardHolderName = this.CardName?.Trim();
                            }
                            break;
                        case 4:
                            // Format CC Phone Transaction
                            receiptPaymentDetail.PaymentMethodName = "CC Mobile";
                            receiptPaymentDetail.AmountTendered = TransactionStatusID == Utility.Enum.eTransactionStatus.CLO ? 0 : this.BlanceDueByCash;
                            receiptPaymentDetail.CashDiscountAmount = this.TotalCashDiscount;
                            break;
                    }
                    // A MaxAmountPhone of 0, or a tendered amount above that cap, zeroes all four
                    // fee fields. Fees are charged only when a cap is set and the amount is within
                    // it.
                    if(AppSettings.MaxAmountPhone == 0 || (receiptPaymentDetail.AmountTendered > AppSettings.MaxAmountPhone))
                    {
                        receiptPaymentDetail.SVCFeeAmount = 0;
                        receiptPaymentDetail.SVCFeeForGratuity = 0;
                        receiptPaymentDetail.MerchantFeeForTip = 0;
                        receiptPaymentDetail.MerchantFee = 0;
                    }
                    else
                    {
                        // Mode 1 charges the flat phone amount; any other mode takes a percentage
                        // of the tendered amount, rounded to cents away from zero. For example,
                        // 25.00 tendered at a DividePercent_SVC of 0.035 gives 0.875, which rounds
                        // to 0.88.
                        decimal SVCFeeAmount = AppSettings.SVCFeeModePhone == 1 ? AppSettings.SVCFlatAmountPhone : Math.Round(receiptPaymentDetail.AmountTendered * rootCurrent.DividePercent_SVC, 2, MidpointRounding.AwayFromZero);
                        if (rootCurrent.IsUseTipInline == true)
                        {
                            receiptPaymentDetail.SVCFeeAmount = SVCFeeAmount;

                            if (rootCurrent.IsCustomeTip == true)
                            {
                                // A custom inline tip is charged at the SVC percentage when
                                // MerchantFee is 0, and at the merchant percentage otherwise. Flat
                                // mode charges nothing on the tip.
                                receiptPaymentDetail.SVCFeeForGratuity = AppSettings.SVCFeeModePhone == 1 ? 0 : Math.Round(this.TipAmount * (AppSettings.MerchantFee == 0 ? rootCurrent.DividePercent_SVC : rootCurrent.DividePercent_Merchant), 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                // A preset inline tip reuses the fee already worked out in
                                // SVCTipCurrent instead of recomputing it from TipAmount.
                                receiptPaymentDetail.SVCFeeForGratuity = AppSettings.SVCFeeModePhone == 1 ? 0 : rootCurrent.SVCTipCurrent;
                            }
                        }
                        else
                        {
                            // Without inline tips, the gratuity fee uses the merchant percentage,
                            // and only when SVCFee is positive and the mode is not flat. Otherwise
                            // the factor is 0, so the fee is 0. For example, a 4.00 tip at 0.03
                            // gives 0.12.
                            receiptPaymentDetail.SVCFeeForGratuity = Math.Round(this.TipAmount * (AppSettings.SVCFeeModePhone == 1 ? 0 : (AppSettings.SVCFee > 0 ? rootCurrent.DividePercent_Merchant : 0)), 2, MidpointRounding.AwayFromZero);
                            receiptPaymentDetail.SVCFeeAmount = SVCFeeAmount;
                        }

                        // The merchant fee is based on TotalFinalAmount, not AmountTendered, so it
                        // does not drop when part of the bill is already paid. For example, 40.00
                        // at 0.029 gives 1.16.
                        decimal MerchantFee = Math.Round(this.TotalFinalAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);

                        // Both modes give the same result here: the tip times the merchant
                        // percentage, rounded to cents.
                        receiptPaymentDetail.MerchantFeeForTip = AppSettings.SVCFeeModePhone == 1 ? Math.Round(this.TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero) : Math.Round(this.TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);
                        receiptPaymentDetail.MerchantFee = AppSettings.SVCFeeModePhone == 1 ? MerchantFee : MerchantFee;
                       
                    }
                   receiptPaymentDetail.CurrencyID = 1;
                    lstPaymentDetails.Add(receiptPaymentDetail);
                    if(rootCurrent.SaleReceiptPaymentDetails == null)
                    {
                        rootCurrent.SaleReceiptPaymentDetails = new List<Model.Class.SaleReceiptPaymentDetail>();
                    }
                    // Entries with an ID of 0 or below have not been saved on the server yet.
                    // Removing them first means a retried payment leaves exactly one unsaved
                    // entry, while saved entries are kept.
                    rootCurrent.SaleReceiptPaymentDetails.RemoveAll(o => o.SaleReceiptPaymentDetailID <= 0);
                    rootCurrent.SaleReceiptPaymentDetails.Add(receiptPaymentDetail);
                }

                DataTable dtbSaleReceiptPaymentDetails = new DataTable();
                dtbSaleReceiptPaymentDetails = ConvertObjectVsDataTable.ListObjectToDataTable(lstPaymentDetails);
                dtbSaleReceiptPaymentDetails.TableName = "SaleReceiptPaymentDetails";
                dataSet.Tables.Add(dtbSaleReceiptPaymentDetails);
            }
        }

        /// <summary>
        /// Xử lí hoàn tất đối với case isn't Apple Pay
        /// </summary>
        private async Task<string> ResultSubmit(DataSet dataSet)
        {
            try
            {
                // The whole dataset, including every table added above, is serialized into one
                // JSON request.
                string json = JsonConvert.SerializeObject(dataSet);
                sTargetFacade = "Receipt";
                sTargetAction = "newReceipt";
                dsParamsNew = json;

                // The shared request fields are overwritten on every call, so two submissions
                // running at once would share them.
                return await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception e)
            {
                BraroLioQOderLogger.Error("ResultPaymentUpdateReceipt on PaymentModel", e.Message);
                // Any failure is logged and turned into an empty string, so callers must treat an
                // empty result as a failed submit.
                return string.Empty;
            }
        }


        /// <summary>
        /// Việc xử lí Payment diễn ra trước sau đó mới xử lí để tiếp tục send Sale Receipt
        /// </summary>
        private async Task<string> ResultPaymentUpdateReceipt(DataSet dataSet)
        {
            try
            {
                string json = JsonConvert.SerializeObject(dataSet);
                sTargetFacade = "Receipt";
                sTargetAction = "updateReceipt";
                dsParamsNew = json;

                return await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception e)
            {
                BraroLioQOderLogger.Error("ResultPaymentUpdateReceipt on PaymentModel", e.Message);
                // Any failure is logged and turned into an empty string, so callers must treat an
                // empty result as a failed update.
                return string.Empty;
            }
        }

        #region FOR PAY WITH APPLE PAY

        /// <summary>
        /// Kiểm tra dữ liệu đủ chặt chẽ thỏa đk để thanh toán
        /// </summary>
        private bool IsValidApplePay()
        {
            return true;
        }

        /// <summary>
        /// Xử lí thanh toán
        /// </summary>
        private void PayWithApplePay(object obj)
        {
            try
            {
                // The task is not awaited, so this catch sees only exceptions thrown before its
                // first await. IsBusy is reset only on that path.
                SavePayment_ApplePayAsync();
            }
            catch (Exception e)
            {
                BraroLioQOderLogger.Error("PayWithApplePay(object obj) on PaymentViewModel : ", e.Message);
                IsBusy = false;
            }
        }

        #endregion
    }
}
