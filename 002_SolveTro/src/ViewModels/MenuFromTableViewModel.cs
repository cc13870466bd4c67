/*
 * Drives the screen where a guest builds an order from a table's menu: picks categories and items,
 * picks forced modifiers, and sees the receipt lines and totals. The constructor loads categories.
 * It then starts a background job that makes sure a login token exists, fetches the
 * auto-send-message data and may open the menu-download screen. Two MessagingCenter subscriptions
 * react to that download ("AutoGetMenu") and to a finished payment ("PaymentOrdering").
 * InitializeAsync receives either a recalled receipt or a table code. The code string is resolved
 * to TableCurrent, and TableCurrent later picks the tax code for every added line. Adding an item
 * goes AddItem → forced-modifier screen → AddItemForceModifier, which writes the main line and its
 * modifier lines into ListSaleReceiptDetails and then recalculates totals.
 */
using SolveTro.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model;
using SolveTro.Model.CustomObject;
using SolveTro.Model.RootObject;
using RootObject = SolveTro.Model.RootObject;
using SolveTro.Models;
using SolveTro.ObjectStatic;
using SolveTro.Utility;
using Const = SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using SolveTro.Services.Data;
using System.Collections.ObjectModel;
using Syncfusion.XForms.Border;
using SolveTro.Utility.Common;

namespace SolveTro.ViewModels
{
    public partial class MenuFromTableViewModel : ViewModelBase
    {
        /// <summary>
        /// Read once, when the view model is constructed, so a later change to
        /// AppSettings.NameStore does not reach this field.
        /// </summary>
        private string _StoreName = AppSettings.NameStore;
        private string sTargetFacade = string.Empty;
        private string sTargetAction = string.Empty;
        private string dsParamsNew = string.Empty;
        /// <summary>
        /// The bag starts in its black look, the same values held by _bag_black and
        /// _bag_black_color below.
        /// </summary>
        private string _BagImage = "ic_bag_black.png";
        private string _BagColor = "#B3F8F8FF";
        private string _TicketName = "Pick-Up";
        private string _TicketNote = string.Empty;
        /// <summary>
        /// Placeholder text shown in the total area until dishes are on the receipt.
        /// </summary>
        private string _TotalMoney = "Please select dishes";
        private string _FinalTotal_Label = string.Empty;
        private string _FinalTotalText = string.Empty;
        private string _SVCFeeLable = "SVC Fee";
        public bool IsServiceFeePercent { get; set; } = true;
        private bool _IsServiceChargePercent = true;
        private string _NameButtonSend = "Send order";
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
        /// <summary>
        /// The black and white image and colour pairs for the bag button, kept as fields so the two
        /// looks can be swapped by assignment.
        /// </summary>
        private string _bag_black = "ic_bag_black.png";
        private string _bag_white = "ic_bag_white.png";
        private string _bag_black_color = "#B3F8F8FF";
        private string _bag_white_color = "#22B573";
        /// <summary>
        /// The two captions the send button can carry: one for sending the order and one for
        /// sending only notes.
        /// </summary>
        private string _SendOrder = "Send order";
        private string _SendNotes = "Send notes";
        private bool _waitRefresh = false;
        /// <summary>
        /// Tip state. InitializeAsync resets all of it on every navigation in: custom tip on, every
        /// amount back to zero.
        /// </summary>
        bool _IsCustomTip = false;
        decimal _SVCTipCurrent = 0;
        decimal _SVCFeeTip1 = 0;
        decimal _SVCFeeTip2 = 0;
        decimal _SVCFeeTip3 = 0;
        decimal _SVCFeeTip4 = 0;
        /// <summary>
        /// Which suggested tip is highlighted. It starts with none.
        /// </summary>
        eTipSuggestionType eTipSuggestionCurrent = eTipSuggestionType.None;
        decimal TotalMoneyAmount = 0;
        /// <summary>
        /// Set only by InitializeAsync. When it is non-null, the AutoGetMenu handler restores that
        /// receipt instead of starting an empty one.
        /// </summary>
        private RootFindReceipt findReceiptFromRecall;
        private RootPayment rootCurrent;
        private TableModel TableOld;

        public string TicketName { get { return _TicketName; } set { _TicketName = value; OnPropertyChanged(); } }
        /// <summary>
        /// Every assignment, even of the same text, marks the note as changed and re-evaluates the
        /// send button before the view is notified.
        /// </summary>
        public string TicketNote { get { return _TicketNote; } set { _TicketNote = value; ChangeTicketNote = true; SetVisibleButtonSend(); OnPropertyChanged(); } }
        public string TotalMoney { get { return _TotalMoney; } set { _TotalMoney = value; OnPropertyChanged(); } }
        public string FinalTotal_Label { get { return _FinalTotal_Label; } set { _FinalTotal_Label = value; OnPropertyChanged(); } }
        public string FinalTotalText { get { return _FinalTotalText; } set { _FinalTotalText = value; OnPropertyChanged(); } }
        public string SVCFeeLable { get { return _SVCFeeLable; } set { _SVCFeeLable = value; OnPropertyChanged(); } }
        public string NameButtonSend { get { return _NameButtonSend; } set { _NameButtonSend = value; OnPropertyChanged(); } }
        public string BagImage { get { return _BagImage; } set { _BagImage = value; OnPropertyChanged(); } }
        public string BagColor { get { return _BagColor; } set { _BagColor = value; OnPropertyChanged(); } }
        public string TipSuggest1BackgroundColor { get { return _TipSuggest1BackgroundColor; } set { _TipSuggest1BackgroundColor = value; OnPropertyChanged(); } }
        public string TipSuggest2BackgroundColor { get { return _TipSuggest2BackgroundColor; } set { _TipSuggest2BackgroundColor = value; OnPropertyChanged(); } }
        public string TipSuggest3BackgroundColor { get { return _TipSuggest3BackgroundColor; } set { _TipSuggest3BackgroundColor = value; OnPropertyChanged(); } }
        public string TipSuggest4BackgroundColor { get { return _TipSuggest4BackgroundColor; } set { _TipSuggest4BackgroundColor = value; OnPropertyChanged(); } }
        public string TipSuggestOtherBackgroundColor { get { return _TipSuggestOtherBackgroundColor; } set { _TipSuggestOtherBackgroundColor = value; OnPropertyChanged(); } }
        public string TipSuggest1FontColor { get { return _TipSuggest1FontColor; } set { _TipSuggest1FontColor = value; OnPropertyChanged(); } }
        public string TipSuggest2FontColor { get { return _TipSuggest2FontColor; } set { _TipSuggest2FontColor = value; OnPropertyChanged(); } }
        public string TipSuggest3FontColor { get { return _TipSuggest3FontColor; } set { _TipSuggest3FontColor = value; OnPropertyChanged(); } }
        public string TipSuggest4FontColor { get { return _TipSuggest4FontColor; } set { _TipSuggest4FontColor = value; OnPropertyChanged(); } }
        public string TipSuggestOtherFontColor { get { return _TipSuggestOtherFontColor; } set { _TipSuggestOtherFontColor = value; OnPropertyChanged(); } }
        /// <summary>
        /// Exposes the backing collection declared further down, which starts empty, so the list is
        /// never null before the first assignment.
        /// </summary>
        public ObservableCollection<ItemViewModel> ListSaleReceiptDetails { get { return _ListSaleReceiptDetails; } set { _ListSaleReceiptDetails = value; OnPropertyChanged(); } }
        public TableModel TableCurrent { get; set; }
        public List<CategoryViewModel> ListCategory { get; set; }
        public List<ItemViewModel> ListItem { get; set; }
        public ItemViewModel SaleReceiptSelectedItem { get; set; }
        public string CategoryNameSelected { get; set; }
        public string ErrorInventory { get; set; }
        public string MessageInforAwaiting { get; set; }
        public string PartyGratuityLable { get; set; }
        public string AreaGratuityLable { get; set; }
        public string AutoGratuityLable { get; set; }
        /// <summary>
        /// Unlike the properties above, these auto-properties do not call OnPropertyChanged in
        /// their own setters.
        /// </summary>
        public bool ShowListItemVisible { get; set; }
        public bool ConfirmTheDishesVisible { get; set; }
        public bool SaleReceiptVisible { get; set; }
        public bool RefreshTicketVisible { get; set; }
        public bool StartOrverVisible { get; set; }
        public bool ErrorInventoryVisible { get; set; }
        public bool ButtonSendVisible { get; set; }
        public bool ButtonPAYVisible { get; set; }
        public bool ChangeTicketNote { get; set; }
        public bool TipSuggestsPercentVisible { get; set; }
        public bool TipSuggest1Visible { get; set; }
        public bool TipSuggest2Visible { get; set; }
        public bool TipSuggest3Visible { get; set; }
        public bool TipSuggest4Visible { get; set; }
        public int NumberOfGuestsValue { get; set; }
        public int NumberOfGuestsString { get; set; }
        public decimal HeightListViewSaleReceipt { get; set; }
        public decimal TotalQuantity { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalServiceCharge { get; set; }
        public decimal TotalAmountForServiceCharge { get; set; }
        public decimal TotalSVCFee { get; set; }
        public decimal TotalPAID { get; set; }
        public decimal FinalTotal { get; set; }
        public decimal PAID { get; set; }
        public decimal ServiceFee { get; set; }
        public decimal ServiceFeePercent { get; set; }
        public decimal ServiceFeeTax { get; set; }
        public decimal AreaFee { get; set; }
        public decimal AreaFeePercent { get; set; }
        public decimal AreaFeeTax { get; set; }
        public decimal Party_Gratuity { get; set; }
        public decimal Party_GratuityPercent { get; set; }
        public decimal Party_GratuityTax { get; set; }
        public decimal AutoGratuityAmount { get; set; }
        public decimal AutoGratuityTax { get; set; }
        public decimal ExtraFeeAmount { get; set; }
        public decimal ExtraFeeTaxAmount { get; set; }
        public decimal ServiceChargeTaxRate { get; set; }
        public decimal TipAmount { get; set; }
        public decimal TipSuggest1 { get; set; }
        public decimal TipSuggest2 { get; set; }
        public decimal TipSuggest3 { get; set; }
        public decimal TipSuggest4 { get; set; }
        public decimal TipSuggest1Value { get; set; }
        public decimal TipSuggest2Value { get; set; }
        public decimal TipSuggest3Value { get; set; }
        public decimal TipSuggest4Value { get; set; }
        public decimal TipSuggestOtherValue { get; set; }

        /// <summary>
        /// Each read of a command property builds a new Command around the same handler method.
        /// </summary>
        public ICommand BackCommand => new Command(Back);
        public ICommand BackItemCommand => new Command(BackItem);
        public ICommand SelectedCategoryCommand => new Command(SelectedCategory);
        public ICommand SelectedItemCommand => new Command(SelectedItem);
        public ICommand ConfirmTheDishesCommand => new Command(ConfirmTheDishes);
        public ICommand RemoveAllCommand => new Command(RemoveAll);
        public ICommand NavigateToPaymentSaleCommand => new Command(NavigateToPaymentSale);
        public ICommand DeleteSaleReceiptCommand => new Command(DeleteSaleReceipt);
        public ICommand EditSubForceModifierCommand => new Command(EditSubForceModifier);
        public ICommand SendOrdersCommand => new Command(SendOrders);
        public ICommand RefreshTicketCommand => new Command(RefreshTicket);
        public ICommand Suggest1Command => new Command(Suggest1);
        public ICommand Suggest2Command => new Command(Suggest2);
        public ICommand Suggest3Command => new Command(Suggest3);
        public ICommand Suggest4Command => new Command(Suggest4);
        public ICommand SuggestOtherCommand => new Command(SuggestOther);
        public ICommand LabelQuantityCommand => new Command(LabelQuantity);
        public ICommand PlusItemCommand => new Command(PlusItem);
        public ICommand MinusItemCommand => new Command(MinusItem);
        #region Sendmessage
        /// <summary>
        /// InitDataCategory runs synchronously on the caller's thread. Everything that needs the
        /// network runs later on a worker thread, so construction returns before the login and the
        /// message fetch finish.
        /// </summary>
        public MenuFromTableViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
            InitDataCategory();
            // Runs off the UI thread, so every navigation inside is marshalled with
            // Device.BeginInvokeOnMainThread.
            Task.Run(() =>
            {
                try
                {
                    // Tries one automatic login when no token is stored. The second check below
                    // catches the case where that login also left the token empty.
                    if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                    {
                        AppSettings.AutoLogin();
                    }
                    if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                    {
                        // Without a token the job stops here, so InitAgainConfig in this job is
                        // skipped.
                        IsBusy = false;
                        _dialogService.ShowDialog(Const.constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                        return;
                    }

                    AutoSendMesssageService _autoSendMesssageService = new AutoSendMesssageService();
                    // The raw JSON response is kept in AppSettings.DataFirstVersionGetMenu and
                    // then deserialized from there.
                    AppSettings.DataFirstVersionGetMenu = _autoSendMesssageService.findAutoSendMesssageAll();
                    RootObject.RootResultAutoSendMesssage rootAutoSendMesssage = JsonConvert.DeserializeObject<RootObject.RootResultAutoSendMesssage>(AppSettings.DataFirstVersionGetMenu);
                    // A null result, a null list or an empty list all count as a server problem
                    // and take the else branch.
                    if (rootAutoSendMesssage != null && rootAutoSendMesssage.AutoSendMesssage != null && rootAutoSendMesssage.AutoSendMesssage.Count > 0)
                    {
                        // Only when the helper says the menu should be fetched automatically does
                        // the screen push GetMenuViewModel, passing eTable.None as a string.
                        if (Utility_Common.CheckIsAutoGetMenu(rootAutoSendMesssage.AutoSendMesssage))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                _navigationService.PushAsync<GetMenuViewModel>(eTable.None.ToString());
                            });
                        }
                    }
                    else
                    {
                        // After the server error and the pop to root are queued, execution still
                        // falls through to InitAgainConfig below.
                        IsBusy = false;
                        _dialogService.ShowDialog(Const.constConnection.CheckServer, "ERROR", "OK", eMessage.Error);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _navigationService.PopToRootAsync();
                        });
                    }

                    InitAgainConfig();
                }
                catch (Exception ex)
                {
                    // Failures here are only logged. No dialog is shown and IsBusy is left as it
                    // is.
                    BraroLioQOderLogger.Error("MenuFromTableViewModel On MenuFromTableViewModel", ex);
                }
            });



            #region event
            // Fires when the menu download reports back. It rebuilds the category list from the
            // freshly loaded static data.
            MessagingCenter.Subscribe<AutoSendMesssage>(this, "AutoGetMenu", (value) =>
            {
                if (value != null)
                {
                    try
                    {
                        // A category is kept only when it is flagged for the phone app (a null
                        // flag counts as false), has at least one item, and passes the
                        // day-and-hour visibility check.
                        ListCategory = QOrderDBStatic.ListAllCategoryViewModelForSelfOrder.Where(o => o.IsShowQRCodeOnPhoneApp.GetValueOrDefault() && o.CountItem > 0 && Utility_Common.CheckCategoryVisibleWithDayHour(o)).ToList();
                        // The table is matched without regard to case. An unknown table sends the
                        // guest back; an order opened without a table code (to go) stays.
                        var table = QOrderDBStatic.ListAllTable?.FirstOrDefault(o => o.TableID.ToLower() == TableID.ToLower());
                        // On a match, the table becomes TableCurrent, and the ticket takes the
                        // table's name in place of the default "Pick-Up".
                        if (table != null)
                        {
                            TableCurrent = new TableModel(table);
                            TicketName = table.TableName;
                        }
                        else if (!string.IsNullOrEmpty(TableID))
                        {
                            _dialogService.ShowDialog("Order from your table not exist.", "Error", "OK", eMessage.Error);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                _navigationService.NavigateBackAsync();
                            });
                        }
                        // Configuration is reloaded before the receipt is built, so the empty or
                        // restored receipt uses the new settings.
                        InitAgainConfig();
                        if (findReceiptFromRecall == null)
                        {
                            InitDataEmpty();
                        }
                        else
                        {
                            SetAgainSaleReceipt();
                        }
                    }
                    catch (Exception ex) { BraroLioQOderLogger.Error("Subscribe - AutoSendMesssage - on MenuFromTableViewModel", ex); }
                }
                // Unsubscribes after the first message, even when the value was null, so this
                // handler runs at most once per subscription.
                MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
            });

            // Stays subscribed across messages until a true value arrives or the user leaves with
            // Back.
            MessagingCenter.Subscribe<object>(this, "PaymentOrdering", (value) =>
            {
                if (value != null)
                {
                    try
                    {
                        // Only a true value leaves the screen, and its subscriptions go with it. A
                        // value that cannot be turned into a bool is caught and logged.
                        bool IsPayment = Convert.ToBoolean(value);
                        // Both subscriptions are removed before leaving, so messages sent after
                        // this screen is gone do not reach it.
                        if (IsPayment)
                        {
                            MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
                            MessagingCenter.Unsubscribe<object>(this, "PaymentOrdering");
                            _navigationService.PopToRootAsync();
                        }
                    }
                    catch (Exception ex) { BraroLioQOderLogger.Error("Subscribe - PaymentOrdering - on MenuFromTableViewModel", ex); }
                }
            });
            #endregion
        }
        #endregion
        /// <summary>
        /// The navigation parameter decides how the screen starts. A RootFindReceipt means a
        /// recalled order is restored at once. Any other non-empty value is treated as a table
        /// code. Null or an empty string leaves the order without a table.
        /// </summary>
        public override Task InitializeAsync(object data)
        {
            try
            {
                findReceiptFromRecall = data as RootObject.RootFindReceipt;
                if (findReceiptFromRecall != null)
                {
                    // Configuration is loaded before the recalled lines are restored, so they are
                    // recalculated with current settings.
                    InitAgainConfig();
                    SetAgainSaleReceipt();
                }
                else
                {
                    if(data != null && string.IsNullOrEmpty(data.ToString()) == false)
                    {
                        // The code is kept in TableID because the AutoGetMenu handler looks the
                        // table up again after the menu reloads.
                        TableID = data.ToString();
                        var table = QOrderDBStatic.ListAllTable?.FirstOrDefault(o => o.TableID.ToLower() == TableID.ToLower());
                        if (table != null)
                        {
                            TableCurrent = new TableModel(table);
                            TicketName = table.TableName;
                        }
                        else
                        {
                            // Unsubscribes before going back, so a later menu download does not
                            // rebuild this abandoned screen.
                            MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
                            _dialogService.ShowDialog("Order from your table not exist.", "Error", "OK", eMessage.Error);
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                _navigationService.NavigateBackAsync();
                            });
                        }
                    }
                    // Runs for a table code and also when no parameter was given.
                    InitAgainConfig();
                }
                // Tip state is reset after either start path: custom tip on, every stored tip
                // amount zero.
                _IsCustomTip = true;
                _SVCTipCurrent = 0;
                _SVCFeeTip1 = 0;
                _SVCFeeTip2 = 0;
                _SVCFeeTip3 = 0;
                _SVCFeeTip4 = 0;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitializeAsync On MenuFromTableViewModel", ex);
            }
            // Base initialization runs even when the code above threw and only logged.
            return base.InitializeAsync(data);
        }
        ObservableCollection<ItemViewModel> _ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>();
        private string TableID = string.Empty;

        #region Event Click
        /// <summary>
        /// Ignores rapid repeat taps through the shared double-click guard. Nothing changes unless
        /// the user confirms the exit.
        /// </summary>
        private async void Back(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick())
            {
                return;
            }
            var result = await _dialogService.ShowConfirmAsync("Are you sure you want to exit?", "Warning", "OK", "Cancel", eMessage.Warning);

            if (result)
            {
                // Both subscriptions are dropped before navigating back, so later messages do not
                // act on this screen.
                MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
                MessagingCenter.Unsubscribe<object>(this, "PaymentOrdering");
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.NavigateBackAsync();
                });
            }
        }
        /// <summary>
        /// Hides the item list and returns to the category view. ListItem keeps its last value.
        /// </summary>
        private void BackItem(object obj)
        {
            ShowListItemVisible = false;
        }
        /// <summary>
        /// Opens the item list of the tapped category. A parameter that is not a CategoryViewModel
        /// is ignored.
        /// </summary>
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

        /// <summary>
        /// perform adding product to the details 
        /// </summary>
        /// <param name="obj"></param>
        private void AddItem(object obj)
        {          
            try
            {
                // The null check comes before the double-click guard, so an invalid parameter
                // returns without touching the guard.
                var item = obj as ItemViewModel;
                if (item == null)
                {
                    return;
                }
                if (AppSettings.CheckIsOpened_DoubleClick())
                {
                    return;
                }
                ItemViewModel NewItem = new ItemViewModel();
                // The new line is a shallow copy of the menu entry. The empty instance created
                // above is discarded.
                NewItem = item.ShallowCopy();
                // A fresh GUID ties the main line to its modifier lines. AddItemForceModifier
                // stamps the same value on every modifier it creates.
                NewItem.GroupItemID = System.Guid.NewGuid().ToString();
                NewItem.PriceInitial = "P";
                // Quantity 0 here is raised to 1 when AddItemForceModifier adds the line.
                NewItem.Quantity = 0;
                NewItem.SubItemForcedModifierViewModels = new List<SubItemViewModel>();
                // The modifier screen is pushed without awaiting. The result arrives through the
                // subscription registered right after.
                _navigationService.PushAsync<ForceModifierViewModel>(NewItem);

                // Adds the item only when the screen was not cancelled and returned an item. It
                // unsubscribes after the first message either way, so each AddItem call handles
                // one result.
                MessagingCenter.Subscribe<ItemViewModel, bool>(this, "OpenForceModifier", (value, cancel) =>
                {
                    if (!cancel && value != null)
                    {
                        AddItemForceModifier(value, true);
                    }
                    MessagingCenter.Unsubscribe<ItemViewModel, bool>(this, "OpenForceModifier");
                });
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("AddItem On MenuFromTableViewModel", ex); }
        }
        /// <summary>
        /// Writes one item and its forced modifiers into the receipt. With IsAddItem the main line
        /// is appended first and each modifier is appended after it. Otherwise each existing
        /// modifier line is updated in place or inserted next to its group, and the main line is
        /// rebuilt last. Both paths finish by clearing the selection and recalculating totals.
        /// </summary>
        private void AddItemForceModifier(ItemViewModel itemView, bool IsAddItem = false)
        {
            try
            {
                // Keeps only modifiers flagged as forced, ordered by LevelID, each passed through
                // ShallowCopy. This list replaces the item's own modifier list further down.
                List<SubItemViewModel> subItemForceModifiers = itemView.SubItemForcedModifierViewModels.Where(p => p.IsForceModifier == true).OrderBy(i => i.LevelID).Select(o => o.ShallowCopy()).ToList();
                Item itemDetail = null;
                string groupItemID = itemView.GroupItemID;
                if (IsAddItem)
                {
                    // An item missing from the static item list aborts the whole call: nothing is
                    // added and totals are not recalculated.
                    itemDetail = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == itemView.ItemID);
                    if (itemDetail == null)
                    {
                        return;
                    }
                    // The second name is preferred whenever it is non-empty.
                    itemView.ItemNameModify = itemView.ItemName = string.IsNullOrEmpty(itemDetail.ItemName2) ? itemDetail.ItemName : itemDetail.ItemName2;
                    itemView.DepartmentID = itemDetail.DepartmentID;
                    itemView.RegularPrice = itemView.RegularPriceModify = itemDetail.RegularPrice;
                    itemView.Taxable = itemDetail.Taxable;

                    // A quantity of 0 or less, such as the 0 set by AddItem, becomes 1.
                    itemView.Quantity = itemView.Quantity <= 0 ? 1 : itemView.Quantity;
                    itemView.VisibleImageMinus = true;
                    itemView.VisibleQuantity = true;
                    itemView.ItemDiscountRate = 0;
                    itemView.ItemDiscountValue = 0;
                    // Worked example: quantity 2 at price 5.50 with a SumDiscountAmount of 0 gives
                    // 11.00. TotalAmount has to be set before the tax line, because the tax is
                    // computed from it.
                    itemView.TotalAmount = itemView.Quantity * itemView.RegularPriceModify - itemView.SumDiscountAmount;
                    // An order with no table uses the to-go tax code. An order with a table uses
                    // the full-service code.
                    itemView.TaxCodeID = TableCurrent == null ? itemView.TaxCodeIDGoTo : itemView.TaxCodeIDFullService;
                    itemView.TotalTax = Calculator_TotalTaxForItem(itemView);
                    itemView.PriceInitial = "P";
                    itemView.Attribute = "F";
                    itemView.IsExistsReceipt = false;                
                    // A service charge template already on the item is kept. Only an empty one is
                    // filled from the item record.
                    if (string.IsNullOrEmpty(itemView.ServiceChargeTemplateID))
                    {
                        itemView.ServiceChargeTemplateID = itemDetail.ServiceChargeTemplateID;                       
                    }

                    // Computed after the template ID is settled, and before the modifier list is
                    // replaced.
                    itemView.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(itemView);
                    itemView.SubItemForcedModifierViewModels = subItemForceModifiers;

                    // The copy goes into the receipt, and the original is passed on to
                    // UpdateListItemAll.
                    var item = itemView.ShallowCopy();
                    UpdateSaleReceiptDetails(item, true);
                    UpdateListItemAll(itemView);
                }

                List<ItemViewModel> listModifier = new List<ItemViewModel>();
                foreach (var modifierInfo in subItemForceModifiers)
                {
                    // A modifier whose SubItemID is not in the static item list is skipped
                    // silently.
                    itemDetail = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == modifierInfo.SubItemID);
                    if (itemDetail != null)
                    {
                        ItemViewModel m = new ItemViewModel();
                        m.ItemID = itemDetail.ItemID;
                        m.GroupItemID = groupItemID;
                        m.ItemNameModify = m.ItemName = modifierInfo.ItemName;
                        m.DepartmentID = itemDetail.DepartmentID;
                        m.RegularPrice = m.RegularPriceModify = modifierInfo.RegularPrice;
                        m.LevelID = modifierInfo.LevelID;
                        m.QuantityForceModifier = modifierInfo.QuantityForceModifier;
                        // A per-unit modifier quantity below 1 means the modifier's own quantity
                        // is used as is. Otherwise it scales with the main item: 2 per unit with 3
                        // main items gives 6.
                        m.Quantity = (m.QuantityForceModifier < 1) ? modifierInfo.Quantity : m.QuantityForceModifier * itemView.Quantity;

                        m.VisibleImageMinus = true;
                        m.VisibleQuantity = true;
                        // Modifiers take taxability, tax code and status from the main item, so
                        // they are taxed the same way.
                        m.Taxable = itemView.Taxable;
                        m.ItemDiscountRate = 0;
                        m.ItemDiscountValue = 0;
                        m.TotalAmount = m.Quantity * m.RegularPriceModify - m.SumDiscountAmount;
                        m.TaxCodeID = itemView.TaxCodeID;
                        m.TotalTax = Calculator_TotalTaxForItem(m);
                        m.PriceInitial = modifierInfo.PriceInitial;
                        m.Attribute = modifierInfo.Attribute;
                        m.Status = itemView.Status;
                        listModifier.Add(m);
                    }
                }
                // Modifiers that end with no quantity are zeroed and hidden. Any receipt line with
                // the same group, item and level (levels compared through ParseString) is removed.
                foreach (var modifier in listModifier.Where(o => o.Quantity <= 0))
                {
                    if (modifier.Quantity <= 0)
                    {
                        modifier.Quantity = 0;
                        modifier.VisibleImageMinus = false;
                        modifier.VisibleQuantity = false;
                        var item = ListSaleReceiptDetails.Where(o => o.GroupItemID == modifier.GroupItemID && o.ItemID == modifier.ItemID && o.LevelID.ParseString() == modifier.LevelID.ParseString())?.FirstOrDefault();
                        if (item != null)
                        {
                            ListSaleReceiptDetails.Remove(item);
                        }
                    }
                }
                // ToList takes a snapshot, so adding to or inserting into ListSaleReceiptDetails
                // inside the loop does not disturb the iteration.
                foreach (var modifier in listModifier.Where(o => o.Quantity > 0).ToList())
                {
                    if (IsAddItem)
                    {
                        UpdateSaleReceiptDetails(modifier, true);
                    }
                    else
                    {
                        // When editing, a modifier that already has a line keeps that line's
                        // discount values. Its amount and tax are then recomputed and the line is
                        // updated.
                        var item = ListSaleReceiptDetails.Where(o => o.GroupItemID == modifier.GroupItemID && o.ItemID == modifier.ItemID && o.LevelID.ParseString() == modifier.LevelID.ParseString())?.FirstOrDefault();
                        if (item != null)
                        {
                            modifier.ItemDiscountRate = item.ItemDiscountRate;
                            modifier.ItemDiscountValue = item.ItemDiscountValue;
                            modifier.TotalAmount = modifier.Quantity * modifier.RegularPriceModify - modifier.SumDiscountAmount;
                            modifier.TotalTax = Calculator_TotalTaxForItem(modifier);
                            UpdateItem(modifier);
                        }
                        else
                        {
                            // Finds where a new modifier line goes. First choice is after the last
                            // line of the same group and level. Next is after the last line of the
                            // same group with a lower LevelID, compared as strings. Last is after
                            // the group's main line.
                            var itemPrevious = ListSaleReceiptDetails.LastOrDefault(o => o.GroupItemID == modifier.GroupItemID && o.LevelID.ParseString() == modifier.LevelID.ParseString());
                            int indexPrevious = -1;
                            if (itemPrevious != null)
                            {
                                indexPrevious = ListSaleReceiptDetails.IndexOf(itemPrevious);
                            }
                            else
                            {
                                itemPrevious = ListSaleReceiptDetails.LastOrDefault(o => o.GroupItemID == modifier.GroupItemID && !string.IsNullOrEmpty(o.LevelID) && !string.IsNullOrEmpty(modifier.LevelID) && o.LevelID.CompareTo(modifier.LevelID) < 0);
                                if (itemPrevious != null)
                                {
                                    indexPrevious = ListSaleReceiptDetails.IndexOf(itemPrevious);
                                }
                                else
                                {
                                    itemPrevious = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == modifier.GroupItemID && o.IsItemGroup);
                                    if (itemPrevious != null)
                                    {
                                        indexPrevious = ListSaleReceiptDetails.IndexOf(itemPrevious);
                                    }
                                }
                            }

                            // With no anchor the line is appended at the end. Otherwise it goes
                            // right after the anchor: an anchor at index 4 puts it at 5.
                            if (indexPrevious == -1)
                            {
                                ListSaleReceiptDetails.Add(modifier);
                            }
                            else
                            {
                                ListSaleReceiptDetails.Insert(++indexPrevious, modifier);
                            }
                        }
                    }
                }
                // In the edit path the main line is rebuilt after its modifiers. The same lookup
                // failure returns here, leaving the modifier changes applied but totals not
                // recalculated.
                if (!IsAddItem)
                {
                    itemDetail = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == itemView.ItemID);
                    if (itemDetail == null)
                    {
                        return;
                    }
                    itemView.ItemNameModify = itemView.ItemName = string.IsNullOrEmpty(itemDetail.ItemName2) ? itemDetail.ItemName : itemDetail.ItemName2;
                    itemView.DepartmentID = itemDetail.DepartmentID;
                    itemView.RegularPrice = itemView.RegularPriceModify = itemDetail.RegularPrice;
                    itemView.Taxable = itemDetail.Taxable;

                    // Here any quantity below 1 becomes 1.
                    itemView.Quantity = itemView.Quantity < 1 ? 1 : itemView.Quantity;
                    itemView.VisibleImageMinus = true;
                    itemView.VisibleQuantity = true;
                    itemView.ItemDiscountRate = 0;
                    itemView.ItemDiscountValue = 0;
                    itemView.TotalAmount = itemView.Quantity * itemView.RegularPriceModify - itemView.SumDiscountAmount;
                    itemView.TaxCodeID = TableCurrent == null ? itemView.TaxCodeIDGoTo : itemView.TaxCodeIDFullService;
                    itemView.TotalTax = Calculator_TotalTaxForItem(itemView);
                    itemView.PriceInitial = "P";
                    itemView.Attribute = "F";
                    itemView.IsExistsReceipt = false;
                    if (string.IsNullOrEmpty(itemView.ServiceChargeTemplateID))
                    {
                        itemView.ServiceChargeTemplateID = itemDetail.ServiceChargeTemplateID;
                    }
                    itemView.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(itemView);
                    itemView.SubItemForcedModifierViewModels = subItemForceModifiers;

                    var item = itemView.ShallowCopy();
                    UpdateSaleReceiptDetails(item, true);
                    UpdateListItemAll(itemView);
                }

                // Clears the selection before the totals are recomputed from the updated receipt
                // lines.
                SaleReceiptSelectedItem = null;
                UpdateTotaldetail();
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("AddItemForceModifier on SalesViewModel", ex); }
        }

        /// <summary>
        /// Returns one line's tax from its TotalAmount. It also stores the applied rate on the item
        /// as a side effect. Only the first tax code detail matching the TaxCodeID is used.
        /// </summary>
        private decimal Calculator_TotalTaxForItem(ItemViewModel item)
        {
            decimal result = 0;
            var taxCodeDetail = QOrderDBStatic.ListAllTaxCodeDetail.FirstOrDefault(o => o.TaxCodeID == item.TaxCodeID);
            // If either the detail or the tax authority is missing, the result stays 0 and the
            // item's TaxRate is left unchanged.
            if (taxCodeDetail != null)
            {
                var tax = QOrderDBStatic.ListAllTaxAuthority.FirstOrDefault(o => o.TaxAuthorityID == taxCodeDetail.TaxAuthorityID);
                if (tax != null)
                {
                    // Worked example: 11.00 at a rate of 8.875 gives 0.97625, which rounds away
                    // from zero at two decimals to 0.98.
                    decimal Tax = (item.TotalAmount * tax.SingleTaxRatePercentage) / 100;
                    result += Math.Round(Tax, 2, MidpointRounding.AwayFromZero);
                    item.TaxRate = tax.SingleTaxRatePercentage;
                }
            }
            return result;
        }
        #endregion

    }
}
