using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.CustomObject;
using SolveTro.Model.RootObject;
using Newtonsoft.Json;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.SfPicker.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using SolveTro.Views;
using SolveTro.ViewModels;
using SolveTro.ViewModels.Base;
using SolveTro.Utility;
using Enum = SolveTro.Utility.Enum;
using Const = SolveTro.Utility.Const;
using SolveTro.Utility.Logs;
using SolveTro.Contracts.Base;
using SolveTro.Services.OrderOnline;
using SolveTro.Services.Data;
using FFImageLoading;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using SolveTro.Utility.Common;
using SolveTro.ObjectStatic;
using Syncfusion.DataSource.Extensions;
using static SQLite.SQLite3;

namespace SolveTro.ViewModels
{
    public partial class MenuViewModel : ViewModelBase
    {
        private string _StoreName = AppSettings.NameStore;
        private string _CurbsideInstructionsLabel = string.Empty;

        /// <summary>
        /// String ServiceUrl
        /// </summary>
        string sTargetFacade = string.Empty;

        /// <summary>
        /// String Action
        /// </summary>
        string sTargetAction = string.Empty;

        /// <summary>
        /// string dsParams
        /// </summary>
        string dsParamsNew = string.Empty;

        #region ItemViewModel  
        public bool IsServiceFeePercent { get; set; } = true;
        private bool _IsServiceChargePercent = true;
        private string _BagImage = "ic_bag_black.png";
        private string _BagColor = "#B3F8F8FF";
        private ObservableCollection<ItemViewModel> _ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>();
        private string _TicketName = "Pick-Up";
        private string _TicketNote = string.Empty;
        private DateTime _ReceivedDate = DateTime.Now.AddMinutes(2);
        public DateTime ReceivedMinDate { get; set; } = DateTime.Now; //MinStart Time 
        public DateTime ReceivedMaxDate { get; set; } = DateTime.Now.AddYears(5); //add 5 year (max time)
        private string _ReceivedDateString = string.Empty;
        private string _TipSuggest1BackgroundColor = UtilityResource.TipBackgroundColorDefault;
        private string _TipSuggest2BackgroundColor = UtilityResource.TipBackgroundColorDefault;
        private string _TipSuggest3BackgroundColor = UtilityResource.TipBackgroundColorDefault;
        private string _TipSuggest4BackgroundColor = UtilityResource.TipBackgroundColorDefault;
        private string _TipSuggestOtherBackgroundColor = UtilityResource.TipBackgroundColorDefault;

        private string _TipSuggest1FontColor = UtilityResource.TipFontColorDefault;
        private string _TipSuggest2FontColor = UtilityResource.TipFontColorDefault;
        private string _TipSuggest3FontColor = UtilityResource.TipFontColorDefault;
        private string _TipSuggest4FontColor = UtilityResource.TipFontColorDefault;
        private string _TipSuggestOtherFontColor = UtilityResource.TipFontColorDefault;

        private string _TotalMoney = "Please select dishes";
        private string _SVCFeeLable = "SVC Fee";
        string _FinalTotal_Label = string.Empty;
        string _FinalTotalText = string.Empty;

        // Send API Save SaleReceipt
        private string SaleReceiptID = string.Empty;
        private string SaleReceiptNumber = string.Empty;
        private string SaleReceiptPaymentID = string.Empty;
        private string RefNo = string.Empty;
        private string RefNumUSAePay = string.Empty;
        private string IDTransactionDetail = string.Empty;
        private RootPayment rootCurrent;
        private TransactionDetailEntity transactionDetailCurrent;
        #endregion

        public bool AlReady_AutoGetMenu { get; set; }
        public bool CurbsideInstructionsVisible { get; set; }
        public string CurbsideInstructionsLabel { get { return _CurbsideInstructionsLabel; } set { _CurbsideInstructionsLabel = value; OnPropertyChanged(); } }
        public bool TipSuggestsPercentVisible { get; set; }
        public string ErrorInventory { get; set; }
        public bool ErrorInventoryVisible { get; set; }
        public bool ShowListItemVisible { get; set; }
        public string CategoryNameSelected { get; set; }
        public List<CategoryViewModel> ListCategory { get; set; }
        public List<ItemViewModel> ListItem { get; set; }
        public ObservableCollection<ItemViewModel> ListSaleReceiptDetails { get { return _ListSaleReceiptDetails; } set { _ListSaleReceiptDetails = value; OnPropertyChanged(); } }
        public ObservableCollection<object> StartDate { get; set; }

        public ICommand BackCommand => new Command(Back);
        public ICommand BackItemCommand => new Command(BackItem);
        public ICommand SelectedCategoryCommand => new Command(SelectedCategory);
        public ICommand CurbsideInstructionsCommand => new Command(CurbsideInstructions);
        public ICommand Suggest1Command => new Command(Suggest1);
        public ICommand Suggest2Command => new Command(Suggest2);
        public ICommand Suggest3Command => new Command(Suggest3);
        public ICommand Suggest4Command => new Command(Suggest4);
        public ICommand SuggestOtherCommand => new Command(SuggestOther);
        public ICommand LabelQuantityCommand => new Command(LabelQuantity);
        public ICommand PlusItemCommand => new Command(PlusItem);
        public ICommand MinusItemCommand => new Command(MinusItem);

        /// <summary>
        /// Menu model.
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="dialogService"></param>
        public MenuViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
            try
            {
                CurbsideInstructionsVisible = !string.IsNullOrEmpty(AppSettings.PickUpInstructions);
                CurbsideInstructionsLabel = AppSettings.PickUpInstructionsLable;
                TipSuggestsPercentVisible = AppSettings.ShowSuggestTipPhoneApp && !AppSettings.PaymentOnPickupForPhoneApp;
                InitDataCategory();

                Task.Run(() =>
                {
                    try
                    {
                        if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            AppSettings.AutoLogin();
                        }
                        if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            IsBusy = false;
                            _dialogService.ShowDialog(Const.constConnection.CheckInternet, "ERROR", "OK", Enum.eMessage.Error);
                            return;
                        }
                        AutoSendMesssageService autoSendMesssageService = new AutoSendMesssageService();
                        AppSettings.DataFirstVersionGetMenu = autoSendMesssageService.findAutoSendMesssageAll();
                        var RootAutoSend_Menu = JsonConvert.DeserializeObject<RootResultAutoSendMesssage>(AppSettings.DataFirstVersionGetMenu);
                        if (RootAutoSend_Menu != null && RootAutoSend_Menu.AutoSendMesssage != null && RootAutoSend_Menu.AutoSendMesssage.Count > 0)
                        {
                            if (Utility_Common.CheckIsAutoGetMenu(RootAutoSend_Menu.AutoSendMesssage))
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    _navigationService.PushAsync<ViewModels.GetMenuViewModel>(Enum.eTable.None.ToString());
                                });
                            }
                        }
                        else
                        {
                            IsBusy = false;
                            _dialogService.ShowDialog(Const.constConnection.CheckServer, "ERROR", "OK", Enum.eMessage.Error);
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                _navigationService.PopToRootAsync();
                            });
                        }

                    }
                    catch (Exception ex)
                    {
                        BraroLioQOderLogger.Error("MenuFromTableViewModel On MenuViewModel", ex);
                    }
                });

                MessagingCenter.Subscribe<AutoSendMesssage>(this, "AutoGetMenu", (value) =>
                {
                    if (value != null)
                    {
                        try
                        {
                            InitAgainConfig();
                            InitDataEmpty();
                            AlReady_AutoGetMenu = true;
                        }
                        catch (Exception ex)
                        {
                            BraroLioQOderLogger.Error("Subscribe - AutoSendMesssage - on MenuViewModel", ex);
                        }

                    }
                });

                MessagingCenter.Subscribe<object>(this, "PaymentOrdering", (value) =>
                {
                    if (value != null)
                    {
                        try
                        {
                            if (Convert.ToBoolean(value))
                            {
                                InitDataEmpty();
                                eTipSuggestionCurrent = Enum.eTipSuggestionType.None;
                                TipSuggestOtherValue = 0;

                            }
                        }
                        catch (Exception ex)
                        {
                            BraroLioQOderLogger.Error("Subscribe - PaymentOrdering - on MenuViewModel", ex);
                        }

                    }
                });

                MessagingCenter.Subscribe<string>(this, "SendErrorInventory", (value) =>
                {
                    try
                    {
                        if (value != null && !string.IsNullOrEmpty(value.ToString()))
                        {
                            ErrorInventory = value.ToString();
                            ErrorInventoryVisible = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        BraroLioQOderLogger.Error("Subscribe - PaymentOrdering - on MenuViewModel", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("MenuViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService) On MenuViewModel : ", ex);
            }
        }

        public async override Task InitializeAsync(object data)
        {
            try
            {
                // Update Store Default to device
                if (AppSettings.StoreCurrent != null)
                {
                    var Token = AppSettings.StoreCurrent?.Token;
                    AppSettings.ListStores = StoreAPIService.GetByID(AppSettings.KeyStoreID);
                    AppSettings.InitListStores(AppSettings.ListStores.FirstOrDefault(l => l.Token == Token));
                }

                InitAgainConfig();

                // Get SaleReceiptID 
                var SaleReceiptCurrent = data as List<SaleReceiptDetails>;
                if (SaleReceiptCurrent != null)
                {
                    SetAgainSaleReceipt(SaleReceiptCurrent);
                }

                SetPickupTimeDefault();

                #region Init Data
                _IsCustomTip = true;
                _SVCTipCurrent = 0;
                _SVCFeeTip1 = 0;
                _SVCFeeTip2 = 0;
                _SVCFeeTip3 = 0;
                _SVCFeeTip4 = 0;
                #endregion
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitializeAsync on MenuViewModel", ex);
            }

            await base.InitializeAsync(data);
        }

        private async void Back(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            if (await _dialogService.ShowConfirmAsync("Are you sure you want to exit?", "Warning", "OK", "Cancel", Enum.eMessage.Warning))
            {
                MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
                MessagingCenter.Unsubscribe<object>(this, "PaymentOrdering");
                MessagingCenter.Unsubscribe<string>(this, "SendErrorInventory");
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.NavigateBackAsync();
                });

            }
        }

        private void BackItem(Object obj)
        {
            ShowListItemVisible = false;
        }

        private void SelectedCategory(object obj)
        {
            var item = obj as CategoryViewModel;
            if (item == null)
            {
                return;
            }
            CategoryNameSelected = item.name;
            ListItem = item.ListItems;
            ShowListItemVisible = true;
        }

        void InitDataCategory()
        {
            try
            {
                Utility_Common.InitDateTimeFromServer();
                ListCategory = QOrderDBStatic.ListAllCategoryViewModelForSelfOrder?
                    .Where(o => (o.IsShowQRCodeOnPhoneApp ?? false) && o.CountItem > 0 && Utility_Common.CheckCategoryVisibleWithDayHour(o))
                    .ToList();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error($"InitDataCategory On MenuViewModel", ex);
            }
        }

        void InitDataEmpty()
        {
            try
            {
                InitDataCategory();
                ShowListItemVisible = false;
                ErrorInventoryVisible = false;
                ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error($"InitDataEmpty On MenuViewModel", ex);
            }
        }

        private void SetAgainSaleReceipt(List<SaleReceiptDetails> saleReceiptDetails)
        {
        }

        private void UpdateSaleReceiptDetails(ItemViewModel item, bool PlusQuantity)
        {
        }

        private void AddItemForceModifier(ItemViewModel itemView, bool IsAddItem = false)
        {
        }

        private void UpdateListItemAll(ItemViewModel item)
        {
        }

        async void DeleteSaleReceipt(object obj)
        {
            try
            {
                ItemViewModel item = obj as ItemViewModel;
                if (item == null)
                {
                    return;
                }
                var isConfirm = await _dialogService.ShowConfirmAsync($"Are you sure you want to delete this item ({item.ItemName})?", "Warning", "OK", "Cancel", Enum.eMessage.Warning);
                if (!isConfirm)
                {
                    return;
                }
                item.Quantity = 0;
                item.VisibleImageMinus = false;
                item.VisibleQuantity = false;
                item.SubItemViewModels = new ObservableCollection<Model.CustomObject.SubItemViewModel>();
                UpdateSaleReceiptDetails(item, false);
                UpdateListItemAll(item);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error($"DeleteSaleReceipt On MenuViewModel", ex);
            }
        }

        public void SetPickupTimeCustom()
        {
            try
            {
                if (this.StartDate == null || StartDate.Count == 0)
                {
                    ObservableCollection<object> temp = new ObservableCollection<object>();
                    temp.Add(ReceivedDate.ToString(Const.constFormat.GetFormatDatePicker()));
                    temp.Add(ReceivedDate.ToString(Const.constFormat.GetFormatTimePicker()));
                    StartDate = temp;
                }
                else
                {
                    StartDate[0] = ReceivedDate.ToString(Const.constFormat.GetFormatDatePicker());
                    StartDate[1] = ReceivedDate.ToString(Const.constFormat.GetFormatTimePicker());
                    OnPropertyChanged("StartDate");
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SetPickupTimeCustom On MenuViewModel", ex);
            }
        }

        private void ButtonInforBackHome()
        {
            _navigationService.PopToRootAsync();
        }
        private void InitDatasetForSaveOrUpdateForQConnect(DataSet dataSet)
        {
            // SaleReceiptsPhones:            
            rootCurrent.saleReceiptsPhones.CustomerEmail = AppSettings.UserInfo?.Email;
            rootCurrent.saleReceiptsPhones.StatusProcess = Enum.eStatusProcess.Pending;
            DataTable dataTable = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.saleReceiptsPhones);
            dataTable.TableName = "SaleReceiptsPhone";

            dataSet.Tables.Add(dataTable);

            //saleReceiptDetailsPhones:
            dataTable = new DataTable();

            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.saleReceiptDetailsPhones);
            dataTable.TableName = "SaleReceiptDetailsPhone";
            dataSet.Tables.Add(dataTable);
        }

        private async Task<string> ResultSaveOrUpdateForQConnect(DataSet dataSet, bool SaveNew)
        {
            try
            {
                string jsonStringTo = JsonConvert.SerializeObject(dataSet);
                sTargetAction = SaveNew == true ? "SaveSaleReceiptsPhoneAndDetail" : "UpdateSaleReceiptsPhoneAndDetail";
                dsParamsNew = jsonStringTo;
                string kq = await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);

                return kq;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultSaveOrUpdateForQConnect on PaymentModel", ex.Message);
                return string.Empty;
            }
        }

        private void InitDatasetCheckTimeServer(DataSet dataSet)
        {
            DataTable dataTable = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.saleReceiptsPhones);
            dataTable.TableName = "SaleReceiptsPhone";
            dataSet.Tables.Add(dataTable);
        }

        private async Task<string> ResultCheckTimeServer(DataSet dataSet)
        {
            try
            {
                string jsonStringTo = JsonConvert.SerializeObject(dataSet);
                sTargetAction = "CheckValidTimeOrderForPhone";
                dsParamsNew = jsonStringTo;
                string kq = await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);
                return kq;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultCheckTimeServer on MenuViewModel", ex.Message);
                return string.Empty;
            }
        }

        private async Task<string> ResultAwaitAcceptFromServer(string _params)
        {
            try
            {
                sTargetAction = "AwaitAcceptFromStores";
                dsParamsNew = _params;
                string kq = await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);

                return kq;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultAwaitAcceptFromServer on MenuViewModel", ex.Message);
                return string.Empty;
            }
        }

        private void InitDatasetForCheckInventory(DataSet dataSet) //sp_CheckInventory
        {
            try
            {
                DataTable dataTable = new DataTable("SessionFull");
                dataSet.Tables.Add(dataTable);

                dataTable = new DataTable();

                dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.saleReceiptDetails);
                dataTable.TableName = "SaleReceiptDetails";
                dataSet.Tables.Add(dataTable);

                dataTable = new DataTable();
                dataTable.TableName = "IsPhoneApp";
                dataSet.Tables.Add(dataTable);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDatasetForCheckInventory On PaymentViewModel", ex.Message);
            }
        }

        private async void SaveTransactionError(TransactionDetail transaction)
        {
            try
            {
                TransactionOrderError transactionOrderError = new TransactionOrderError();
                CopyInitObject.CopyObject(transaction, ref transactionOrderError);
                transactionOrderError.ID = Guid.NewGuid();
                transactionOrderError.DateTime = Utility_Common.DateTimeServer;
                transactionOrderError.ExpDate = "XXXX";
                transactionOrderError.Email = AppSettings.UserInfo?.Email;
                transactionOrderError.StoreName = AppSettings.NameStore;
                transactionOrderError.StoreEmail = AppSettings.EmailStore;
                transactionOrderError.MerchantID = AppSettings.USAePayMerchantID;
                transactionOrderError.InvoiceNo = rootCurrent.saleReceipts.InvoiceNum;
                transactionOrderError.TaxAmount = TotalTax;
                transactionOrderError.Status = Enum.eStatusOrderError.Open.ToString();
                transactionOrderError.StoreID = AppSettings.StoreCurrent?.StoreIDParent;
                transactionOrderError.SubStoreID = AppSettings.StoreServerCurrent?.StoreID;
                await TransactionOrderErrorService.AddTransationError(transactionOrderError);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SaveTransactionError On PaymentViewModel", ex);
            }
        }

        private void ShowTransactionOrderError()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    SendMail(false);
                    string message = string.Format("Critical Error: Your payment was successful. However, there was a technical issue with placing the order.\nPlease contact store at phone number {0}. Ticket # {1}",
                    AppSettings.StoreCurrent?.Phone, SaleReceiptNumber);
                    _dialogService.ShowDialog(message, "Technical Problem", "Continue", Enum.eMessage.Error);
                    ButtonInforBackHome();
                }
                catch (Exception ex)
                {
                    BraroLioQOderLogger.Error("ShowTransactionOrderError On MenuViewModel", ex);
                }
            });
        }
        public void SendMail(bool Success)
        {
            Task.Run(() =>
            {
                SendMailOrder(Success);
            });
        }

        public bool SendMailOrder(bool Success)
        {
            try
            {
                StringBuilder messageBody = new StringBuilder();
                string mailSubject = string.Empty;
                if (Success)
                {
                    mailSubject = AppSettings.StoreCurrent.Name + " - Ticket #" + rootCurrent.saleReceipts?.SaleReceiptNumber + " confirmed";
                }
                else
                {
                    mailSubject = AppSettings.StoreCurrent.Name + " - Ticket #" + rootCurrent.saleReceipts?.SaleReceiptNumber + " failed";
                }

                //Service send mail order
                if (rootCurrent.saleReceipts == null && transactionDetailCurrent == null)
                {
                    _dialogService.ShowDialog("Cannot get data to send email", "Technical Problem", "OK", Enum.eMessage.Error);
                    ButtonInforBackHome();
                    return false;
                }
                messageBody = UtilityEmail.AddEmailTemplate(rootCurrent, transactionDetailCurrent, Enum.eOrderType.PickUp);

                bool Value_Result = false;
                DataSet dataSet = new DataSet();

                DataTable dtblParams = new DataTable("Params");
                dtblParams.Columns.Add("Subject");
                dtblParams.Columns.Add("Body");
                dtblParams.Columns.Add("Type");
                dtblParams.Columns.Add("BraroLioMailServer");
                dtblParams.Columns.Add("EmailReceipt");
                dtblParams.Columns.Add("EmailReceiptPassword");
                dtblParams.Columns.Add("BraroLioMailPort");
                dtblParams.Columns.Add("EnableSsl");
                dtblParams.Columns.Add("SenderEmail");

                DataRow drParams = dtblParams.NewRow();
                drParams["Subject"] = mailSubject;
                drParams["Body"] = messageBody.ToString();
                drParams["Type"] = "EmailReceipt";
                drParams["BraroLioMailServer"] = AppSettings.HostSmtpEmail;
                drParams["EmailReceipt"] = AppSettings.UserNameSmtpEmail;
                drParams["EmailReceiptPassword"] = AppSettings.PasswordSmtpEmail;
                drParams["BraroLioMailPort"] = AppSettings.PortSmtpEmail;
                drParams["EnableSsl"] = AppSettings.SSLEnableSmtpEmail;
                drParams["SenderEmail"] = AppSettings.SenderEmailSmtp;

                dtblParams.Rows.Add(drParams);
                dataSet.Tables.Add(dtblParams);

                DataTable dtlEmail = new DataTable("EmailInfosTable");
                dtlEmail.Columns.Add("EmailAddress");
                DataRow drSR = dtlEmail.NewRow();
                drSR["EmailAddress"] = AppSettings.UserInfo?.Email;
                dtlEmail.Rows.Add(drSR);

                dataSet.Tables.Add(dtlEmail);

                bool.TryParse(ReceiptService.SendMailSaleReceipt(JsonConvert.SerializeObject(dataSet)), out Value_Result);

                if (!Success)
                {
                    string EmailSupport = ConfigurationAPIService.GetValueConfigurationAPI(Enum.eConfigurationAPI.EmailSupport);
                    if (string.IsNullOrEmpty(EmailSupport))
                    {
                        EmailSupport = "support.team@mail.example";
                    }
                    bool.TryParse(ReceiptService.SendMailSaleReceipt(JsonConvert.SerializeObject(GetInfoSendMail(EmailSupport, mailSubject, messageBody.ToString(), true))), out Value_Result);
                }
                return Value_Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Send Mail On PaymentViewModel", ex);
                return false;
            }
        }

        private object GetInfoSendMail(string MailTo, string Subject, string Body, bool IsMailFromCompany)
        {
            var send = new
            {
                MailTo = MailTo,
                Subject = Subject,
                Body = Body,
                EmailStore = AppSettings.StoreCurrent?.EmailStore,
                EmailStorePassword = AppSettings.StoreCurrent?.EmailStorePassword,
                EmailCompany = AppSettings.StoreCurrent?.EmailCompany,
                EmailCompanySupport = AppSettings.StoreCurrent?.EmailCompanySupport,
                EmailCompanySupportPassword = AppSettings.StoreCurrent?.EmailCompanySupportPassword,
                Status = AppSettings.StoreCurrent?.Name,
                IsMailFromCompany = IsMailFromCompany
            };
            return send;

        }
    }
}
