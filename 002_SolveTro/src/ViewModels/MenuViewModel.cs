/*
 * Runs the pickup-order menu screen. It lists the categories that can be shown, keeps a cart in
 * ListSaleReceiptDetails, recomputes totals after every change, and on Pay builds the RootPayment
 * that the payment page receives. A dish line and its option lines share one GroupItemID. Picking
 * or editing a dish opens ForceModifierViewModel, whose one-shot "OpenForceModifier" reply runs
 * AddItemForceModifier, then UpdateSaleReceiptDetails, then UpdateTotaldetail. The constructor
 * loads categories, checks login and server messages on a background task, and subscribes to
 * MessagingCenter messages that empty the cart; Back and ButtonInforBackHome remove those
 * subscriptions. The DataSet, request, error and mail helpers read rootCurrent, so
 * InitDataForPayment must have run first.
 */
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
using SolveTro.Models;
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
        /// <summary>
        /// When the ticket note is empty, GetSaleReceipts writes this text into the receipt
        /// Comments. It is protected so a subtype can use its own label.
        /// </summary>
        protected string _TicketName = "Pick-Up";
        private string _TicketNote = string.Empty;
        /// <summary>
        /// Default pickup time is two minutes after the view model is created. GetSaleReceipts
        /// sends it as PickUpDateTime, and SetPickupTimeCustom shows it in the picker.
        /// </summary>
        private DateTime _ReceivedDate = DateTime.Now.AddMinutes(2);
        public DateTime ReceivedMinDate { get; set; } = DateTime.Now; //MinStart Time 
        public DateTime ReceivedMaxDate { get; set; } = DateTime.Now.AddYears(5); //add 5 year (max time)
        private string _ReceivedDateString = string.Empty;
        /// <summary>
        /// Each of the four tip suggestions and the Other tip start with the default background and
        /// font colours.
        /// </summary>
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
        /// Placeholder shown while the cart is empty. NavigateToPaymentSale parses this text after
        /// removing "$". The placeholder does not parse, so it yields 0 and payment is refused.
        /// </summary>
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
        /// <summary>
        /// Set by InitDataForPayment each time Pay is pressed. The DataSet builders,
        /// SaveTransactionError and SendMailOrder read it and would fail with a null reference
        /// before it is set.
        /// </summary>
        private RootPayment rootCurrent;
        /// <summary>
        /// Passed to the email template in SendMailOrder. SendMailOrder stops early only when both
        /// this and rootCurrent.saleReceipts are null.
        /// </summary>
        private TransactionDetailEntity transactionDetailCurrent;
        #endregion

        /// <summary>
        /// Becomes true once an "AutoGetMenu" message has reset the configuration and emptied the
        /// cart.
        /// </summary>
        public bool AlReady_AutoGetMenu { get; set; }
        public bool CurbsideInstructionsVisible { get; set; }
        public string CurbsideInstructionsLabel { get { return _CurbsideInstructionsLabel; } set { _CurbsideInstructionsLabel = value; OnPropertyChanged(); } }
        public bool TipSuggestsPercentVisible { get; set; }
        /// <summary>
        /// Text of the latest "SendErrorInventory" message. RemoveAll, InitDataEmpty and an emptied
        /// cart hide it again through ErrorInventoryVisible.
        /// </summary>
        public string ErrorInventory { get; set; }
        public bool ErrorInventoryVisible { get; set; }
        public bool ShowListItemVisible { get; set; }
        public string CategoryNameSelected { get; set; }
        public List<CategoryViewModel> ListCategory { get; set; }
        public List<ItemViewModel> ListItem { get; set; }
        public ObservableCollection<ItemViewModel> ListSaleReceiptDetails { get { return _ListSaleReceiptDetails; } set { _ListSaleReceiptDetails = value; OnPropertyChanged(); } }
        /// <summary>
        /// Two strings, the date and then the time, in the picker formats from constFormat;
        /// SetPickupTimeCustom fills them from ReceivedDate.
        /// </summary>
        public ObservableCollection<object> StartDate { get; set; }
        public bool ConfirmTheDishesVisible { get; set; }
        /// <summary>
        /// Counts dish lines (IsItemGroup) only, so option lines do not add to the item count.
        /// </summary>
        public decimal TotalQuantity { get; set; }
        /// <summary>
        /// Sum of TotalAmount over lines that are not comp items and have a positive amount; it is
        /// the base for the extra fee and auto gratuity.
        /// </summary>
        public decimal TotalAmountForServiceCharge { get; set; }
        public decimal AutoGratuityAmount { get; set; }
        public decimal AutoGratuityTax { get; set; }
        public decimal ExtraFeeAmount { get; set; }
        public decimal ExtraFeeTaxAmount { get; set; }

        /// <summary>
        /// These expression-bodied properties create a new Command each time a binding reads them.
        /// Each handler takes the bound parameter as an object and casts it itself.
        /// </summary>
        public ICommand BackCommand => new Command(Back);
        public ICommand BackItemCommand => new Command(BackItem);
        public ICommand SelectedCategoryCommand => new Command(SelectedCategory);
        public ICommand SelectedItemCommand => new Command(SelectedItem);
        public ICommand EditSubForceModifierCommand => new Command(EditSubForceModifier);
        public ICommand RemoveAllCommand => new Command(RemoveAll);
        public ICommand NavigateToPaymentSaleCommand => new Command(NavigateToPaymentSale);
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
        /// Choosing Delivery here switches the category filter to IsShowOnPhoneDelivery and sets
        /// SaleReceiptType to 66 instead of 65.
        /// </summary>
        protected virtual Enum.eOrderType OrderType => Enum.eOrderType.PickUp;
        /// <summary>
        /// Page type that Pay navigates to; it can be overridden so another payment view model
        /// receives the RootPayment.
        /// </summary>
        protected virtual Type PaymentViewModelType => typeof(PaymentViewModel);

        /// <summary>
        /// Menu model.
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="dialogService"></param>
        public MenuViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
            try
            {
                // The curbside button shows only when pickup instruction text is set.
                CurbsideInstructionsVisible = !string.IsNullOrEmpty(AppSettings.PickUpInstructions);
                CurbsideInstructionsLabel = AppSettings.PickUpInstructionsLable;
                // Tip percentage suggestions show only when the setting allows them and payment is
                // not taken at pickup.
                TipSuggestsPercentVisible = AppSettings.ShowSuggestTipPhoneApp && !AppSettings.PaymentOnPickupForPhoneApp;
                // Categories load synchronously so the list is filled before the background check
                // starts.
                InitDataCategory();

                // The login and server check runs on a thread-pool task. For that reason, the
                // navigation calls inside it are sent to the UI thread with
                // BeginInvokeOnMainThread.
                Task.Run(() =>
                {
                    try
                    {
                        // An empty token triggers one AutoLogin attempt. If the token is still
                        // empty afterwards, the connection error is shown and the task stops.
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
                        // The raw JSON answer is kept in AppSettings.DataFirstVersionGetMenu
                        // before it is parsed.
                        AppSettings.DataFirstVersionGetMenu = autoSendMesssageService.findAutoSendMesssageAll();
                        var RootAutoSend_Menu = JsonConvert.DeserializeObject<RootResultAutoSendMesssage>(AppSettings.DataFirstVersionGetMenu);
                        // A non-empty message list counts as a live server. If CheckIsAutoGetMenu
                        // accepts the list, the GetMenuViewModel page opens with table None. A
                        // null or empty result shows the server error and returns to the root
                        // page.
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
                        // Exceptions from the background check are only logged; the menu stays
                        // open.
                        BraroLioQOderLogger.Error("MenuFromTableViewModel On MenuViewModel", ex);
                    }
                });

                // An "AutoGetMenu" message with a non-null value reloads the configuration,
                // empties the cart and sets AlReady_AutoGetMenu.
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

                // The value goes through Convert.ToBoolean. Only true empties the cart and clears
                // the tip choice and the custom tip value. A value that cannot convert throws, and
                // the catch logs it.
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

                // Only a non-empty string is shown as the inventory error; an empty or null
                // message leaves the current error as it is.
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

        /// <summary>
        /// Refreshes the store, reloads config, optionally restores an earlier cart, sets the
        /// default pickup time and resets tip state. The base InitializeAsync is awaited after the
        /// try block, so it runs even when a step above threw and was logged.
        /// </summary>
        public async override Task InitializeAsync(object data)
        {
            try
            {
                // Update Store Default to device
                if (AppSettings.StoreCurrent != null)
                {
                    // The token is read before ListStores is replaced, so the same store can be
                    // selected again from the fresh list. If no store has that token,
                    // FirstOrDefault passes null to InitListStores.
                    var Token = AppSettings.StoreCurrent?.Token;
                    AppSettings.ListStores = StoreAPIService.GetByID(AppSettings.KeyStoreID);
                    AppSettings.InitListStores(AppSettings.ListStores.FirstOrDefault(l => l.Token == Token));
                }

                InitAgainConfig();

                // Get SaleReceiptID 
                var SaleReceiptCurrent = data as List<SaleReceiptDetails>;
                // With "as", any data that is not a List<SaleReceiptDetails> (including null)
                // leaves the cart untouched.
                if (SaleReceiptCurrent != null)
                {
                    SetAgainSaleReceipt(SaleReceiptCurrent);
                }

                SetPickupTimeDefault();

                #region Init Data
                // Tip state restarts as a custom tip with all suggestion amounts set to zero.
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
            // CheckIsOpened_DoubleClick returns early on a repeated tap, so only one confirm
            // dialog opens.
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            if (await _dialogService.ShowConfirmAsync("Are you sure you want to exit?", "Warning", "OK", "Cancel", Enum.eMessage.Warning))
            {
                // The three subscriptions from the constructor are removed before leaving, so this
                // instance no longer reacts to those messages.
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

        /// <summary>
        /// A parameter that is not a CategoryViewModel is ignored. Otherwise the category's items
        /// replace ListItem and the item list becomes visible.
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

        private void SelectedItem(object obj)
        {
            try
            {
                var item = obj as ItemViewModel;
                if (item != null)
                {
                    AddItem(item);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SelectedItem On MenuViewModel", ex);
            }
        }

        /// <summary>
        /// Opens the options page for a copy of the dish with its own GroupItemID; the reply
        /// "OpenForceModifier" adds it once.
        /// </summary>
        private void AddItem(ItemViewModel item)
        {
            if (AppSettings.CheckIsOpened_DoubleClick())
            {
                return;
            }
            // The copy keeps the menu entry in ListItem unchanged. A fresh GroupItemID makes each
            // pick of the same dish a separate cart group. Quantity starts at 0, and
            // AddItemForceModifier raises it to 1.
            ItemViewModel NewItem = item.ShallowCopy();
            NewItem.GroupItemID = Guid.NewGuid().ToString();
            NewItem.PriceInitial = "P";
            NewItem.Quantity = 0;
            NewItem.SubItemForcedModifierViewModels = new List<SubItemViewModel>();
            _navigationService.PushAsync<ForceModifierViewModel>(NewItem);

            // The handler is registered after the page push and unsubscribes itself after the
            // first reply. A cancelled reply or a null value adds nothing.
            MessagingCenter.Subscribe<ItemViewModel, bool>(this, "OpenForceModifier", (value, cancel) =>
            {
                if (!cancel && value != null)
                {
                    AddItemForceModifier(value, true);
                }
                MessagingCenter.Unsubscribe<ItemViewModel, bool>(this, "OpenForceModifier");
            });
        }

        void EditSubForceModifier(object obj)
        {
            try
            {
                ItemViewModel item = obj as ItemViewModel;
                // Only dish lines open the editor; tapping an option line does nothing.
                if (item == null || item.IsItemGroup == false)
                {
                    return;
                }
                // The editor receives the chosen dish line and a list copy of the current cart.
                EditForceMoidifierModel editForceModifierModel = new EditForceMoidifierModel
                {
                    SalesReceiptDetail = item,
                    ListSalesReceiptDetails = ListSaleReceiptDetails.ToList(),
                };
                _navigationService.PushAsync<ForceModifierViewModel>(editForceModifierModel);
                MessagingCenter.Subscribe<ItemViewModel, bool>(this, "OpenForceModifier", (value, cancel) =>
                {
                    if (!cancel && value != null)
                    {
                        // Without IsAddItem, AddItemForceModifier rewrites the group's option
                        // lines first and updates the dish line afterwards.
                        AddItemForceModifier(value);
                        // Replacing the collection raises OnPropertyChanged for
                        // ListSaleReceiptDetails as a whole, not only CollectionChanged events for
                        // single lines.
                        ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>(ListSaleReceiptDetails);
                    }
                    MessagingCenter.Unsubscribe<ItemViewModel, bool>(this, "OpenForceModifier");
                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("EditSubForceModifier On MenuViewModel", ex);
            }
        }

        private async void RemoveAll(object obj)
        {
            // An empty cart skips both the double-tap check and the confirm dialog.
            if (ListSaleReceiptDetails == null || ListSaleReceiptDetails.Count == 0) return;

            if (AppSettings.CheckIsOpened_DoubleClick())
            {
                return;
            }

            var isYes = await _dialogService.ShowConfirmAsync("Delete all items?", "Warning", "OK", "Cancel", Enum.eMessage.Warning);
            if (!isYes)
            {
                return;
            }

            ErrorInventoryVisible = false;
            // After Clear, UpdateTotaldetail takes its empty-cart branch, which zeroes every total
            // and resets the tip choice.
            ListSaleReceiptDetails.Clear();
            UpdateTotaldetail();
        }

        void InitDataCategory()
        {
            try
            {
                // The server date and time are loaded before the filter below runs its day/hour
                // visibility check.
                Utility_Common.InitDateTimeFromServer();
                // A category is kept when it is shown on phone in general, or for the current
                // order type, and has at least one item, and passes the day/hour check. Example:
                // IsShowOnPhone null, IsShowOnPhonePickup true, CountItem 3 keeps it for pickup. A
                // null source list leaves ListCategory null.
                ListCategory = QOrderDBStatic.ListAllCategoryViewModelForSelfOrder?
                    .Where(o => (o.IsShowOnPhone.GetValueOrDefault() || (OrderType == Enum.eOrderType.Delivery ? o.IsShowOnPhoneDelivery : o.IsShowOnPhonePickup).GetValueOrDefault()) && o.CountItem > 0 && Utility_Common.CheckCategoryVisibleWithDayHour(o))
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
                // A new empty collection replaces the cart and raises OnPropertyChanged;
                // UpdateTotaldetail then zeroes the totals.
                ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>();
                UpdateTotaldetail();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error($"InitDataEmpty On MenuViewModel", ex);
            }
        }

        /// <summary>
        /// Puts the lines of an earlier order ("Add to bag") into the cart; they keep their group and
        /// change in place (Edit_From_AddToBag).
        /// </summary>
        private void SetAgainSaleReceipt(List<SaleReceiptDetails> saleReceiptDetails)
        {
            try
            {
                // The restored lines replace the whole cart, in the order of the given list.
                ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>();
                foreach (SaleReceiptDetails itemDetail in saleReceiptDetails)
                {
                    Item item = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == itemDetail.ItemID);
                    var itemViewModel = QOrderDBStatic.ListAllItemViewModelForSales.FirstOrDefault(o => o.ItemID == itemDetail.ItemID);
                    ItemViewModel itemView = new ItemViewModel();
                    // When the item is not in the local catalog, the department fields get -9 and
                    // the name comes from the receipt description.
                    itemView.DepartmentID = item == null ? -9 : item.DepartmentID;
                    itemView.DeptDeptID = item == null ? -9 : item.DeptDeptID;
                    itemView.ItemID = itemDetail.ItemID;
                    itemView.GroupItemID = itemDetail.GroupID;
                    itemView.ItemName = item == null ? itemDetail.Description : item.ItemName;
                    itemView.ItemNameModify = itemDetail.Description;
                    // Price and quantity come from the receipt line, not from the current catalog.
                    itemView.RegularPrice = itemView.RegularPriceModify = itemDetail.Price.GetValueOrDefault();
                    itemView.Quantity = itemDetail.Quantity.GetValueOrDefault();
                    itemView.Taxable = itemDetail.Taxable.GetValueOrDefault();
                    itemView.TaxCodeIDGoTo = itemViewModel?.TaxCodeIDGoTo;
                    itemView.TaxCodeID = itemDetail.TaxCodeID;
                    itemView.PriceInitial = itemDetail.PriceInitial;
                    itemView.Attribute = itemDetail.Attribute;
                    itemView.Comments = itemDetail.Comments;
                    itemView.VisibleImageMinus = true;
                    itemView.VisibleQuantity = true;
                    itemView.Edit_From_AddToBag = true;
                    itemView.UrlImage = itemViewModel?.UrlImage;
                    itemView.SubItemForcedModifierViewModels = new List<SubItemViewModel>();
                    // The first line of the same group marked "P" is the dish line, as
                    // AddItemForceModifier marks it. For the other lines, the per-dish multiplier
                    // is line quantity divided by dish quantity. Example: an option with 4 under a
                    // dish with 2 gets 2. A null dish quantity counts as 1.
                    var force = saleReceiptDetails.FirstOrDefault(o => o.GroupID == itemView.GroupItemID && o.PriceInitial == "P");
                    if (force != null && !itemView.IsItemGroup)
                    {
                        itemView.QuantityForceModifier = itemView.Quantity / force.Quantity.GetValueOrDefault(1);
                    }
                    // Restored lines carry no discount, so their amount is quantity times price.
                    // Tax and extra fee are then computed from that amount.
                    itemView.TotalAmount = itemView.Quantity * itemView.RegularPriceModify;
                    itemView.TotalTax = Calculator_TotalTaxForItem(itemView);
                    itemView.ServiceChargeTemplateID = item?.ServiceChargeTemplateID;
                    itemView.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(itemView);
                    ListSaleReceiptDetails.Add(itemView);
                }
                // Totals are computed once, after all lines are in.
                UpdateTotaldetail();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SetAgainSaleReceipt On MenuViewModel", ex);
            }
        }

        /// <summary>
        /// Writing the line back at its index raises a Replace change, so a bound list redraws that
        /// row.
        /// </summary>
        private void UpdateItem(ItemViewModel item)
        {
            try
            {
                var index = ListSaleReceiptDetails.IndexOf(item);
                // The line is found first by IndexOf. With only one line in the cart, nothing is
                // written back.
                if (index != -1 && ListSaleReceiptDetails.Count > 1)
                {
                    ListSaleReceiptDetails[index] = item;
                }
                else
                {
                    // Fallback search by group, item and level. An object that is not in the list
                    // itself is still matched to the line it stands for.
                    var itemFind = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == item.GroupItemID && o.ItemID == item.ItemID && UtilityParseObject.ParseString(o.LevelID) == UtilityParseObject.ParseString(item.LevelID));
                    index = ListSaleReceiptDetails.IndexOf(itemFind);
                    if (index != -1 && ListSaleReceiptDetails.Count > 1)
                    {
                        ListSaleReceiptDetails[index] = item;
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("UpdateItem On MenuViewModel", ex);
            }
        }

        /// <summary>
        /// Adds, changes or (quantity 0) removes the cart line of the same group, item and level; a
        /// modifier line takes the tax code of its dish.
        /// </summary>
        private void UpdateSaleReceiptDetails(ItemViewModel item, bool PlusQuantity)
        {
            // A line is identified by group, item and level together. tax is the dish line of the
            // same group, whose tax code the options take.
            var detail = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == item.GroupItemID && o.ItemID == item.ItemID && UtilityParseObject.ParseString(o.LevelID) == UtilityParseObject.ParseString(item.LevelID));
            var tax = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == item.GroupItemID && o.IsItemGroup == true);

            if (PlusQuantity)
            {
                if (detail == null)
                {
                    detail = item;
                    // A new option line takes the tax code of its dish. A dish line, or an option
                    // with no dish found yet, uses TaxCodeIDGoTo.
                    detail.TaxCodeID = tax != null && !detail.IsItemGroup ? tax.TaxCodeID : detail.TaxCodeIDGoTo;
                    detail.TotalTax = Calculator_TotalTaxForItem(detail);
                    detail.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(detail);

                    ListSaleReceiptDetails.Add(detail);
                    // When the first line goes into an empty cart, the collection is replaced so
                    // that OnPropertyChanged fires for ListSaleReceiptDetails.
                    if (ListSaleReceiptDetails.Count == 1)
                    {
                        ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>(ListSaleReceiptDetails);
                    }
                }
                else
                {
                    detail.Quantity = item.Quantity;
                    // Item discount is price × quantity × rate / 100. Example: 10.00 × 2 × 10/100
                    // = 2.00. Sale-level discounts are cleared, and the amount is price × quantity
                    // minus SumDiscountAmount.
                    detail.ItemDiscountValue = item.RegularPriceModify * item.Quantity * (item.ItemDiscountRate / 100);
                    detail.TotalSaleDiscountPercent = 0;
                    detail.TotalSaleDiscountAmount = 0;
                    detail.TotalAmount = detail.RegularPriceModify * detail.Quantity - detail.SumDiscountAmount;
                    // When TaxCodeIDGoTo is null, the line keeps its current tax code.
                    detail.TaxCodeID = tax != null && !detail.IsItemGroup ? tax.TaxCodeID : detail.TaxCodeIDGoTo ?? detail.TaxCodeID;
                    detail.TotalTax = Calculator_TotalTaxForItem(detail);
                    detail.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(detail);
                    UpdateItem(detail);
                }
            }
            else if (detail != null)
            {
                // Quantity 0 removes the matched line and then every other line of its group.
                // Deleting a dish therefore removes its options, and deleting an option removes
                // its dish too.
                if (item.Quantity == 0)
                {
                    ListSaleReceiptDetails.Remove(detail);
                    foreach (var subitem in ListSaleReceiptDetails.Where(o => o.GroupItemID == item.GroupItemID).ToList())
                    {
                        ListSaleReceiptDetails.Remove(subitem);
                    }
                }
                else
                {
                    detail.Quantity = item.Quantity;
                    detail.TotalAmount = detail.RegularPriceModify * detail.Quantity - detail.SumDiscountAmount;
                    detail.TotalTax = Calculator_TotalTaxForItem(detail);
                    detail.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(detail);
                    UpdateItem(detail);
                }
            }
            // After a dish line changes, its option lines are rescaled to its new quantity.
            if (detail != null && detail.IsItemGroup)
            {
                UpdateAll_Quantity_Force_Modifier_FromItem(detail);
            }
            // The totals are recomputed even when no line matched and nothing changed.
            UpdateTotaldetail();
        }

        private void UpdateAll_Quantity_Force_Modifier_FromItem(ItemViewModel item)
        {
            // Visits every other line in the dish's group. The IsItemGroup test is on the dish
            // passed in, so a non-dish argument visits nothing.
            foreach (var itemViewModel in ListSaleReceiptDetails.Where(o => o.GroupItemID == item.GroupItemID && o.ItemID != item.ItemID && item.IsItemGroup).ToList())
            {
                // A multiplier below 1 makes the option follow the dish quantity; otherwise it is
                // dish quantity × multiplier. Example: dish 3 with multiplier 2 gives 6, and with
                // multiplier 0 gives 3.
                itemViewModel.Quantity = itemViewModel.QuantityForceModifier < 1 ? item.Quantity : item.Quantity * itemViewModel.QuantityForceModifier;
                itemViewModel.TotalAmount = itemViewModel.RegularPriceModify * itemViewModel.Quantity - itemViewModel.SumDiscountAmount;
                itemViewModel.TotalTax = Calculator_TotalTaxForItem(itemViewModel);
                UpdateItem(itemViewModel);

                // The matching option in the dish's SubItemForcedModifierViewModels gets the same
                // quantity, so a later edit opens with the current numbers.
                var subItem = item.SubItemForcedModifierViewModels?.FirstOrDefault(o => o.SubItemID == itemViewModel.ItemID && UtilityParseObject.ParseString(o.LevelID) == UtilityParseObject.ParseString(itemViewModel.LevelID));
                if (subItem != null)
                {
                    subItem.Quantity = itemViewModel.Quantity;
                }
            }
        }

        /// <summary>
        /// Writes a dish and its chosen options into the cart (IsAddItem), or rewrites the options of a
        /// dish already there; an option with no quantity loses its line.
        /// </summary>
        private void AddItemForceModifier(ItemViewModel itemView, bool IsAddItem = false)
        {
            try
            {
                // Only options flagged IsForceModifier are kept, ordered by LevelID. They are
                // copied, so later edits here do not touch the objects that came back from the
                // options page.
                List<SubItemViewModel> subItemForceModifiers = itemView.SubItemForcedModifierViewModels.Where(p => p.IsForceModifier == true).OrderBy(i => i.LevelID).Select(o => o.ShallowCopy()).ToList();
                string groupItemID = itemView.GroupItemID;
                Item itemDetail = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == itemView.ItemID);
                // A dish missing from the local catalog changes nothing in the cart.
                if (itemDetail == null)
                {
                    return;
                }
                // The name is ItemName2 when it is set, else ItemName; price, department and
                // taxable flag come from the catalog.
                itemView.ItemNameModify = itemView.ItemName = string.IsNullOrEmpty(itemDetail.ItemName2) ? itemDetail.ItemName : itemDetail.ItemName2;
                itemView.DepartmentID = itemDetail.DepartmentID;
                itemView.RegularPrice = itemView.RegularPriceModify = itemDetail.RegularPrice;
                itemView.Taxable = itemDetail.Taxable;
                // A dish is never added with a quantity below 1, and any earlier item discount is
                // dropped.
                itemView.Quantity = itemView.Quantity < 1 ? 1 : itemView.Quantity;
                itemView.VisibleImageMinus = true;
                itemView.VisibleQuantity = true;
                itemView.ItemDiscountRate = 0;
                itemView.ItemDiscountValue = 0;
                itemView.TotalAmount = itemView.Quantity * itemView.RegularPriceModify - itemView.SumDiscountAmount;
                itemView.TaxCodeID = itemView.TaxCodeIDGoTo;
                itemView.TotalTax = Calculator_TotalTaxForItem(itemView);
                // "P" and "F" mark the dish line. SetAgainSaleReceipt finds a group's dish through
                // "P", and GetSaleReceiptDetails clears both marks on a dish that has no options.
                itemView.PriceInitial = "P";
                itemView.Attribute = "F";
                if (string.IsNullOrEmpty(itemView.ServiceChargeTemplateID))
                {
                    itemView.ServiceChargeTemplateID = itemDetail.ServiceChargeTemplateID;
                }
                itemView.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(itemView);
                itemView.SubItemForcedModifierViewModels = subItemForceModifiers;
                // When adding, the dish line is written before its options, so an option inserted
                // below finds its dish in the group. When editing, the dish line is written after
                // the options instead.
                if (IsAddItem)
                {
                    UpdateSaleReceiptDetails(itemView.ShallowCopy(), true);
                }

                List<ItemViewModel> listModifier = new List<ItemViewModel>();
                foreach (var modifierInfo in subItemForceModifiers)
                {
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
                        // Option quantity: a multiplier below 1 keeps the quantity chosen on the
                        // options page; otherwise it is multiplier × dish quantity. Example:
                        // multiplier 2 on a dish of 3 gives 6. Options take the dish's taxable
                        // flag and tax code.
                        m.Quantity = (m.QuantityForceModifier < 1) ? modifierInfo.Quantity : m.QuantityForceModifier * itemView.Quantity;
                        m.VisibleImageMinus = true;
                        m.VisibleQuantity = true;
                        m.Taxable = itemView.Taxable;
                        m.TotalAmount = m.Quantity * m.RegularPriceModify - m.SumDiscountAmount;
                        m.TaxCodeID = itemView.TaxCodeID;
                        m.TotalTax = Calculator_TotalTaxForItem(m);
                        m.PriceInitial = modifierInfo.PriceInitial;
                        m.Attribute = modifierInfo.Attribute;
                        m.Status = itemView.Status;
                        listModifier.Add(m);
                    }
                }
                // An option whose quantity is 0 or less loses its existing cart line and is not
                // added.
                foreach (var modifier in listModifier.Where(o => o.Quantity <= 0))
                {
                    var item = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == modifier.GroupItemID && o.ItemID == modifier.ItemID && o.LevelID.ParseString() == modifier.LevelID.ParseString());
                    if (item != null)
                    {
                        ListSaleReceiptDetails.Remove(item);
                    }
                }
                foreach (var modifier in listModifier.Where(o => o.Quantity > 0).ToList())
                {
                    var item = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == modifier.GroupItemID && o.ItemID == modifier.ItemID && o.LevelID.ParseString() == modifier.LevelID.ParseString());
                    if (item != null)
                    {
                        // The modifier is a new object, so UpdateItem finds the existing line by
                        // group, item and level and writes the new one in its place.
                        UpdateItem(modifier);
                    }
                    else
                    {
                        // A new option goes after the last line of its group, so options stay under
                        // their dish in level order.
                        var itemPrevious = ListSaleReceiptDetails.LastOrDefault(o => o.GroupItemID == modifier.GroupItemID && (o.IsItemGroup || string.Compare(o.LevelID, modifier.LevelID) <= 0));
                        // itemPrevious is the last group line that is the dish or has a level not
                        // after the new one. Example: with dish, level "1" and level "3", a new
                        // level "2" goes right after "1". With no such line, the option is
                        // appended at the end.
                        ListSaleReceiptDetails.Insert(itemPrevious == null ? ListSaleReceiptDetails.Count : ListSaleReceiptDetails.IndexOf(itemPrevious) + 1, modifier);
                    }
                }
                if (!IsAddItem)
                {
                    // When editing, the dish line is refreshed through UpdateSaleReceiptDetails
                    // last. That call also rescales option quantities to the dish.
                    UpdateSaleReceiptDetails(itemView.ShallowCopy(), true);
                }
                UpdateTotaldetail();
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("AddItemForceModifier On MenuViewModel", ex); }
        }

        /// <summary>
        /// Uses the first tax code detail found for the line's TaxCodeID, then that detail's
        /// authority rate. The result is round(TotalAmount × rate / 100, 2), with midpoints rounded
        /// away from zero. Example: 12.50 at 8.875% = 1.109375, giving 1.11. As a side effect,
        /// TaxRate is set on the line. With no match, the result is 0 and TaxRate is left
        /// unchanged.
        /// </summary>
        private decimal Calculator_TotalTaxForItem(ItemViewModel item)
        {
            decimal result = 0;
            var taxCodeDetail = QOrderDBStatic.ListAllTaxCodeDetail.FirstOrDefault(o => o.TaxCodeID == item.TaxCodeID);
            if (taxCodeDetail != null)
            {
                var tax = QOrderDBStatic.ListAllTaxAuthority.FirstOrDefault(o => o.TaxAuthorityID == taxCodeDetail.TaxAuthorityID);
                if (tax != null)
                {
                    result += Math.Round((item.TotalAmount * tax.SingleTaxRatePercentage) / 100, 2, MidpointRounding.AwayFromZero);
                    item.TaxRate = tax.SingleTaxRatePercentage;
                }
            }
            return result;
        }

        /// <summary>
        /// Cart totals: lines, discounts, per-item extra fees, auto gratuity, taxes (lines and service
        /// charges), the phone SVC fee and the tip.
        /// </summary>
        private void UpdateTotaldetail()
        {
            // An empty or null cart resets every total, the tip choice, labels and the inventory
            // error, and hides the confirm button.
            if (ListSaleReceiptDetails == null || ListSaleReceiptDetails.Count == 0)
            {
                ConfirmTheDishesVisible = false;
                TotalMoney = "Please select dishes";
                TotalAmount = 0;
                TotalTax = 0;
                TotalServiceCharge = 0;
                TotalDiscount = 0;
                TotalAmountForServiceCharge = 0;
                TotalPAID = 0;
                TotalQuantity = 0;
                TotalSVCFee = 0;
                FinalTotalText = string.Empty;
                eTipSuggestionCurrent = Enum.eTipSuggestionType.None;
                ExtraFeeAmount = 0;
                ExtraFeeTaxAmount = 0;
                AutoGratuityAmount = 0;
                AutoGratuityTax = 0;
                TotalMoneyAmount = 0;
                TipAmount = 0;
                FinalTotal_Label = string.Empty;
                ErrorInventoryVisible = false;
            }
            else
            {
                decimal calc;
                ConfirmTheDishesVisible = true;
                // Comp items are left out of every sum below. Each line amount is rounded to cents
                // before summing.
                decimal totalAmount = ListSaleReceiptDetails.Where(o => !o.IsCompItem).Sum(o => Math.Round(o.TotalAmount, 2, MidpointRounding.AwayFromZero));
                TotalDiscount = Math.Round(ListSaleReceiptDetails.Where(o => !o.IsCompItem).Sum(o => o.SumDiscountAmount), 2, MidpointRounding.AwayFromZero);
                TotalAmountForServiceCharge = ListSaleReceiptDetails.Where(o => !o.IsCompItem && o.TotalAmount > 0).Sum(o => o.TotalAmount);
                // With CalculateExtraFeeBeforeDiscount, the discount is added back so fees use the
                // pre-discount amount.
                decimal amountForExtraFee = AppSettings.CalculateExtraFeeBeforeDiscount ? TotalAmountForServiceCharge + TotalDiscount : TotalAmountForServiceCharge;

                // The extra fee is the sum of per-line fees, taxed at ServiceChargeTaxRate.
                ExtraFeeAmount = Math.Round(ListSaleReceiptDetails.Where(o => !o.IsCompItem).Sum(o => o.ExtraFeeAmountForItem), 2, MidpointRounding.AwayFromZero);
                ExtraFeeTaxAmount = Math.Round(ExtraFeeAmount * ServiceChargeTaxRate / 100, 2, MidpointRounding.AwayFromZero);

                if (AppSettings.AutoGratuityPercent > 0)
                {
                    // Auto gratuity applies to the fee base plus extra fees. Example: base 40.00,
                    // extra fees 2.00, 18% gives 7.56; at an 8% service tax, its tax is 0.6048,
                    // shown as 0.60.
                    AutoGratuityAmount = Math.Round((amountForExtraFee + ExtraFeeAmount) * AppSettings.AutoGratuityPercent / 100, 2, MidpointRounding.AwayFromZero);
                    AutoGratuityTax = Math.Round(AutoGratuityAmount * ServiceChargeTaxRate / 100, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    AutoGratuityAmount = 0;
                    AutoGratuityTax = 0;
                }

                TotalServiceCharge = ExtraFeeAmount + AutoGratuityAmount;
                // Total tax is the rounded sum of line taxes plus the tax on extra fees and
                // gratuity, each rounded separately.
                calc = Math.Round(ListSaleReceiptDetails.Where(o => !o.IsCompItem).Sum(o => o.TotalTaxDetail), 2, MidpointRounding.AwayFromZero);
                calc += Math.Round(TotalServiceCharge * ServiceChargeTaxRate / 100, 2, MidpointRounding.AwayFromZero);
                TotalTax = calc;

                TotalAmount = totalAmount + TotalDiscount;
                TotalMoneyAmount = TotalAmount - TotalDiscount + TotalServiceCharge + TotalTax;
                TotalMoney = TotalMoneyAmount.ToString("C");

                // No SVC fee when MaxAmountPhone is 0 or the total is above it. Otherwise mode 1
                // uses the flat amount and any other mode a percentage. Example: 3% of 53.56 is
                // 1.6068, giving 1.61.
                if (AppSettings.MaxAmountPhone == 0 || TotalMoneyAmount > AppSettings.MaxAmountPhone)
                {
                    TotalSVCFee = 0;
                }
                else
                {
                    calc = AppSettings.SVCFeeModePhone == 1 ? AppSettings.SVCFlatAmountPhone : Math.Round((TotalMoneyAmount * AppSettings.SVCFee) / 100, 2, MidpointRounding.AwayFromZero);
                    TotalSVCFee = Math.Round(calc, 2, MidpointRounding.AwayFromZero);
                }
                // Tip suggestions and the tip amount are recalculated only after every total above
                // is set.
                TotalQuantity = ListSaleReceiptDetails.Where(o => o.IsItemGroup).Sum(o => o.Quantity);
                InitDataForTIPSuggestion();
                CaculatorTipAmount();
            }
        }

        /// <summary>
        /// Asks for confirmation and then sets quantity to 0, so UpdateSaleReceiptDetails removes
        /// the line together with the rest of its group.
        /// </summary>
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
                // The first call creates the two-element list. Later calls replace both elements
                // in place and raise the StartDate change by hand.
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

        /// <summary>
        /// Leaves the order for the home page, as Back does without asking.
        /// </summary>
        private void ButtonInforBackHome()
        {
            MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
            MessagingCenter.Unsubscribe<object>(this, "PaymentOrdering");
            MessagingCenter.Unsubscribe<string>(this, "SendErrorInventory");
            // The three constructor subscriptions are removed first, so the page left behind no
            // longer reacts to messages.
            _navigationService.PopToRootAsync();
        }

        /// <summary>
        /// Pay: a total above $0 and a signed-in customer (the sign-in page first if needed), then the
        /// payment page with the order.
        /// </summary>
        private async void NavigateToPaymentSale(object obj)
        {
            try
            {
                // IsBusy and the double-tap guard stop a second payment from starting while one is
                // underway.
                if (AppSettings.CheckIsOpened_DoubleClick() || IsBusy)
                {
                    return;
                }
                decimal _totalMoney = 0;
                // TotalMoney holds currency text, so "$" is stripped before parsing. If parsing
                // fails, _totalMoney stays 0 and the zero-total dialog blocks payment.
                decimal.TryParse(TotalMoney.Replace("$", string.Empty), out _totalMoney);
                if (_totalMoney < 0)
                {
                    await _dialogService.ShowDialog("Unable to make payment for transactions with a negative total amount", "Warning", "OK", Enum.eMessage.Warning);
                    return;
                }
                if (_totalMoney == 0)
                {
                    await _dialogService.ShowDialog("Unable to make payment for transactions with total amount = $0.00", "Warning", "OK", Enum.eMessage.Warning);
                    return;
                }

                // A signed-in customer goes straight to the payment page with a freshly built
                // RootPayment.
                if (AppSettings.CheckUserIsLogin)
                {
                    rootCurrent = InitDataForPayment();
                    await _navigationService.NavigateToAsync(PaymentViewModelType, rootCurrent);
                }
                else
                {
                    // Otherwise a one-shot "IsUserLogin" handler is registered from any sender
                    // before the sign-in page opens. Only a true value with a logged-in user
                    // continues to payment on the UI thread. The handler unsubscribes after the
                    // first message either way.
                    MessagingCenter.Subscribe<object>(this, "IsUserLogin", (value) =>
                    {
                        if (value != null && Convert.ToBoolean(value) && AppSettings.CheckUserIsLogin)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                rootCurrent = InitDataForPayment();
                                await _navigationService.NavigateToAsync(PaymentViewModelType, rootCurrent);
                            });
                        }
                        MessagingCenter.Unsubscribe<object>(this, "IsUserLogin");
                    }, null);
                    await _navigationService.PushAsync<SignInViewModel>();
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("NavigateToPaymentSale On MenuViewModel", ex);
            }
        }

        private RootPayment InitDataForPayment()
        {
            // The order is attributed to the logged-in employee, or to the self-order employee
            // when no employee is logged in.
            Waiters waiters = new Waiters
            {
                EmployeeID = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee.EmployeeID,
            };
            Workstation workstation = new Workstation
            {
                WorkstationID = AppSettings.WorkStation?.WorkstationID,
                IsSaleReceiptFromOrder = false,
                StoreID = AppSettings.StoreServerCurrent?.StoreID,
                IsRemoteStore = "2"
            };
            // The phone copies below are built from these two results, so they must be created
            // first.
            SaleReceipts saleReceipts = GetSaleReceipts();
            List<SaleReceiptDetails> saleReceiptDetails = GetSaleReceiptDetails();

            RootPayment payment = new RootPayment
            {
                waiters = waiters,
                sessionModel = AppSettings.GetSession(),
                workstation = workstation,
                saleReceipts = saleReceipts,
                saleReceiptDetails = saleReceiptDetails,
                saleReceiptsPhones = GetSaleReceiptsPhone(saleReceipts),
                saleReceiptDetailsPhones = GetSaleReceiptDetailsPhone(saleReceiptDetails),
                ListItemViewModel = ListSaleReceiptDetails.ToList(),
                PaymentMethodDetails = new List<PaymentMethodDetail>(),
                SaleReceiptPaymentDetails = new List<SaleReceiptPaymentDetail>(),
                TicketNotes = _TicketNote,
                TipAmount = TipAmount,
                IsCustomeTip = _IsCustomTip,
                IsUseTipInline = AppSettings.UsingTipInLine,
                DividePercent_SVC = AppSettings.SVCFee / 100,
                DividePercent_Merchant = AppSettings.MerchantFee / 100,
            };
            // The current SVC tip is sent only when tips are entered inline; otherwise it is 0.
            payment.SVCTipCurrent = payment.IsUseTipInline ? _SVCTipCurrent : 0;
            return payment;
        }

        private SaleReceipts GetSaleReceipts()
        {
            SaleReceipts saleReceipts = new SaleReceipts();
            saleReceipts.SalesOrderShipDate = "";
            saleReceipts.TaxAmount = TotalTax;
            // Same formula as TotalMoneyAmount in UpdateTotaldetail, rounded to cents.
            saleReceipts.TotalAmount = Math.Round(TotalAmount - TotalDiscount + TotalServiceCharge + TotalTax, 2, MidpointRounding.AwayFromZero);
            saleReceipts.ServiceChargeTaxRate = ServiceChargeTaxRate;
            saleReceipts.ServiceChargeTaxCodeID = AppSettings.TaxCodeIDForServiceCharge;
            saleReceipts.ExtraFeeAmount = ExtraFeeAmount;
            saleReceipts.ExtraFeeTaxAmount = ExtraFeeTaxAmount;
            saleReceipts.AutoGratuityPercent = AppSettings.AutoGratuityPercent;
            saleReceipts.AutoGratuityAmount = AutoGratuityAmount;
            saleReceipts.AutoGratuityTaxAmount = AutoGratuityTax;
            // Tax on extra fees plus auto gratuity, computed the same way as in the total tax.
            saleReceipts.ServiceChargeTaxAmount = Math.Round((TotalServiceCharge * ServiceChargeTaxRate) / 100, 2, MidpointRounding.AwayFromZero);
            saleReceipts.SalesOrderFee = TotalServiceCharge;
            saleReceipts.DeliveryFee = 0;
            saleReceipts.TotalDiscountAmount = TotalDiscount;
            saleReceipts.TransactionStatusName = "Open";
            saleReceipts.PriceLevelName = "Default";
            saleReceipts.Comments = string.IsNullOrEmpty(_TicketNote) ? _TicketName : _TicketNote;
            // A leading ";" followed by one "id;" per cart line. Example: three lines for employee
            // 7 give ";7;7;7;".
            saleReceipts.EmployeeList = ";" + string.Concat(ListSaleReceiptDetails.Select(o => (AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee.EmployeeID) + ";"));
            saleReceipts.StartDate = saleReceipts.DateCreated = DateTime.Now.ToString();
            saleReceipts.TransactionStatusID = Enum.eTransactionStatus.OPER;
            saleReceipts.ShippingID = "";
            saleReceipts.CustomerInfo = "";
            // Delivery orders get type 66; every other order type gets 65.
            saleReceipts.SaleReceiptType = OrderType == Enum.eOrderType.Delivery ? 66 : 65;
            saleReceipts.SalesOrderCancelDate = "";
            saleReceipts.TicketType = 1;
            // Cashier fields come from the logged-in employee, else from the self-order employee,
            // else from the self-order constants in constMain.
            if (AppSettings.Employee == null)
            {
                if (AppSettings.SelfOrder == null)
                {
                    saleReceipts.CashierID = int.Parse(Const.constMain.EmployeeID_SelfOrder);
                    saleReceipts.EmployeePaidID = Const.constMain.EmployeeID_SelfOrder;
                    saleReceipts.LoginName = Const.constMain.EmployeeName_SelfOrder;
                    saleReceipts.EmployeeName = Const.constMain.EmployeeName_SelfOrder;
                }
                else
                {
                    saleReceipts.CashierID = Convert.ToInt32(AppSettings.SelfOrder?.EmployeeID);
                    saleReceipts.EmployeePaidID = AppSettings.SelfOrder?.EmployeeID;
                    saleReceipts.LoginName = AppSettings.SelfOrder?.EmployeeFirstName;
                    saleReceipts.EmployeeName = AppSettings.SelfOrder?.FullName;
                }
            }
            else
            {
                saleReceipts.CashierID = Convert.ToInt32(AppSettings.Employee.EmployeeID);
                saleReceipts.EmployeePaidID = AppSettings.Employee?.EmployeeID;
                saleReceipts.LoginName = AppSettings.Employee?.EmployeeFirstName;
                saleReceipts.EmployeeName = AppSettings.Employee?.FullName;
            }
            saleReceipts.StoreID = AppSettings.StoreServerCurrent?.StoreID;
            saleReceipts.WorkstationID = AppSettings.WorkStation?.WorkstationID;
            saleReceipts.WorkstationCode = AppSettings.WorkStation?.WorkstationCode;
            saleReceipts.WorkstationName = AppSettings.WorkStation?.WorkstationName;
            // Invoice number is the local time as 13 digits, down to milliseconds.
            saleReceipts.InvoiceNum = DateTime.Now.ToString("MMddHHmmssfff");
            saleReceipts.SVCFeePercent = AppSettings.SVCFee;
            saleReceipts.SVCFeeAmount = TotalSVCFee;
            saleReceipts.CashDiscountPercent = AppSettings.TerminalInfo == null ? 0 : AppSettings.TerminalInfo.CashDiscount;
            // Cash discount is the rounded receipt total × the terminal's percentage / 100.
            // Example: 53.56 at 4% gives 2.1424, which rounds to 2.14. It is 0 without terminal
            // info.
            saleReceipts.CashDiscountAmount = Math.Round((saleReceipts.TotalAmount * saleReceipts.CashDiscountPercent) / 100, 2, MidpointRounding.AwayFromZero);
            saleReceipts.SaleTypeID = 4;
            saleReceipts.SaleTypeName = AppSettings.GetAppName;
            // With no user info, the customer name is a single space and the phone, address and
            // email are null.
            saleReceipts.PhoneAppCustomerName = AppSettings.UserInfo?.FirstName + " " + AppSettings.UserInfo?.LastName;
            saleReceipts.CurrentCustomerPhone = AppSettings.UserInfo?.PhoneNumber;
            saleReceipts.CurrentCustomerAddress = AppSettings.UserInfo?.AddressFull;
            saleReceipts.CurrentCustomerEmail = AppSettings.UserInfo?.Email;
            saleReceipts.PickUpDateTime = ReceivedDate;
            saleReceipts.SaleReceiptOrder = string.Empty;
            saleReceipts.ReceiptNumberByWorkstation = string.Empty;
            return saleReceipts;
        }

        /// <summary>
        /// One receipt line per cart line, in cart order; the basket tax is handed out line by line so
        /// the lines add up to the rounded total.
        /// </summary>
        private List<SaleReceiptDetails> GetSaleReceiptDetails()
        {
            List<SaleReceiptDetails> listSaleItems = new List<SaleReceiptDetails>();
            // Range numbers the lines from 0 in cart order.
            int range = 0;
            string dateTime = DateTime.Now.ToString();
            // The tax to hand out is the rounded sum of line taxes for non-comp lines, the same
            // figure UpdateTotaldetail uses for line tax.
            decimal TotalTaxAmountCal = Math.Round(ListSaleReceiptDetails.Where(o => o.IsCompItem == false).Sum(o => o.TotalTaxDetail), 2, MidpointRounding.AwayFromZero);
            foreach (var x in ListSaleReceiptDetails)
            {
                Item item = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == x.ItemID);
                SaleReceiptDetails saleReceiptDetails = new SaleReceiptDetails
                {
                    ItemID = x.ItemID,
                    LastModifyTime = dateTime,
                    OldIsToGo = true,
                    isToGo = true,
                    SaleReceiptDetailID = string.Empty,
                    Taxable = x.Taxable,
                    DiscountCode = 1,
                    TaxRate = x.TaxRate,
                    Size = string.Empty,
                    Range = range++,
                    SaleReceiptID = string.Empty,
                    Price = x.RegularPriceModify,
                    SalePersonID = string.Empty,
                    TaxCodeIDFullService = item == null ? string.Empty : item.TaxCodeIDFullService,
                    ItemUnitCost = item == null ? 0 : item.ItemCost,
                    ExtendedPrice = Math.Round(x.TotalAmount, 2, MidpointRounding.AwayFromZero),
                    GroupID = x.GroupItemID,
                    EmployeeID = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee.EmployeeID,
                    EmployeeName = AppSettings.Employee == null ? AppSettings.SelfOrder?.FullName : AppSettings.Employee.FullName,
                    Lookup_Code = item == null ? string.Empty : item.LookupCode,
                    Description = x.ItemNameModify.Trim(),
                    Description2 = item != null ? item.Description2 : string.Empty,
                    Description3 = item != null ? item.Description3 : string.Empty,
                    TaxCodeID = x.TaxCodeID,
                    Quantity = x.Quantity,
                    TaxMethod = 2,
                    RefeSale = string.Empty,
                    PriceInitial = x.PriceInitial,
                    Attribute = x.Attribute,
                    IsCompItem = x.IsCompItem,
                    ItemDiscountRate = x.ItemDiscountRate,
                    ItemDiscountValue = x.ItemDiscountValue,
                    TotalSaleDiscountPercent = x.TotalSaleDiscountPercent,
                    TotalSaleDiscountAmount = x.TotalSaleDiscountAmount,
                    Indent = item == null ? 0 : item.Indent,
                    Status = x.Status,
                    ModifyStatus = x.Status == 1 ? 2 : 10,
                    Comments = x.Comments
                };
                // Each line takes its own tax while more than that is left. Otherwise it takes the
                // whole remainder, and later lines get 0. Example: with 2.21 to give and lines of
                // 1.10, 1.10 and 0.01, they get 1.10, 1.10 and 0.01.
                if (TotalTaxAmountCal > x.TotalTax)
                {
                    TotalTaxAmountCal -= x.TotalTax;
                    saleReceiptDetails.TaxAmount = x.TotalTax;
                }
                else
                {
                    saleReceiptDetails.TaxAmount = TotalTaxAmountCal;
                    TotalTaxAmountCal = 0;
                }
                if (x.IsItemGroup)
                {
                    // A dish with no option lines in its group is sent with empty price and
                    // attribute markers. Every dish line gets QtyPerItem 1.
                    if (!ListSaleReceiptDetails.Any(o => o.GroupItemID == x.GroupItemID && !o.IsItemGroup))
                    {
                        saleReceiptDetails.PriceInitial = string.Empty;
                        saleReceiptDetails.Attribute = string.Empty;
                    }
                    saleReceiptDetails.QtyPerItem = 1;
                }
                else
                {
                    var itemParent = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == x.GroupItemID && o.IsItemGroup);
                    // An option with IsForceModifier and a dish in its group gets its quantity per
                    // dish, for example 6 / 3 = 2. Every other line gets 1.
                    saleReceiptDetails.QtyPerItem = itemParent == null || !x.IsForceModifier ? 1 : x.Quantity / itemParent.Quantity;
                }
                listSaleItems.Add(saleReceiptDetails);
            }
            // Tax left over after the loop goes onto the last line that received any tax.
            var lastTaxItem = listSaleItems.FindLast(o => o.TaxAmount > 0);
            if (TotalTaxAmountCal > 0 && lastTaxItem != null)
            {
                lastTaxItem.TaxAmount = lastTaxItem.TaxAmount + TotalTaxAmountCal;
            }
            return listSaleItems;
        }

        private SaleReceiptsPhone GetSaleReceiptsPhone(SaleReceipts receipts)
        {
            // Phone summary of the receipt: amounts and comments are copied, DateCreated is now,
            // and processing starts as Pending.
            return new SaleReceiptsPhone()
            {
                TaxAmount = receipts.TaxAmount,
                TotalAmount = receipts.TotalAmount,
                DateCreated = DateTime.Now,
                PickUpDateTime = receipts.PickUpDateTime,
                StatusProcess = Enum.eStatusProcess.Pending,
                Comments = receipts.Comments,
            };
        }

        private List<SaleReceiptDetailsPhone> GetSaleReceiptDetailsPhone(List<SaleReceiptDetails> saleReceiptDetails)
        {
            // One phone detail per receipt detail, in the same order, with the receipt ID left
            // empty.
            return saleReceiptDetails.Select(x => new SaleReceiptDetailsPhone
            {
                ItemID = x.ItemID,
                TaxAmount = x.TaxAmount,
                Range = x.Range,
                SaleReceiptID = string.Empty,
                Price = x.Price,
                ExtendedPrice = x.ExtendedPrice,
                GroupID = x.GroupID,
                Description = x.Description,
                Description2 = x.Description2,
                Description3 = x.Description3,
                Quantity = x.Quantity,
                PriceInitial = x.PriceInitial,
                Attribute = x.Attribute,
                Comments = x.Comments
            }).ToList();
        }
        /// <summary>
        /// Needs rootCurrent. Stamps the customer email and Pending status, then adds the header
        /// table "SaleReceiptsPhone" and the lines table "SaleReceiptDetailsPhone".
        /// </summary>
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
                // Json.NET writes the DataSet as one JSON object keyed by table name. SaveNew
                // picks the save action, and false picks the update action.
                string jsonStringTo = JsonConvert.SerializeObject(dataSet);
                sTargetAction = SaveNew == true ? "SaveSaleReceiptsPhoneAndDetail" : "UpdateSaleReceiptsPhoneAndDetail";
                dsParamsNew = jsonStringTo;
                string kq = await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);

                // Returns the raw server reply. On an exception it returns an empty string, so
                // callers cannot tell a failure from an empty reply.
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
            // The time check sends only the phone header, which carries PickUpDateTime.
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

        /// <summary>
        /// The parameters are sent as given, without a DataSet. An exception is logged and yields
        /// an empty string.
        /// </summary>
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
                // Builds three tables in order: an empty "SessionFull", the receipt lines from
                // rootCurrent as "SaleReceiptDetails", and an empty "IsPhoneApp" that carries only
                // its name.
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
                // Copies the transaction into a new error record, then overwrites the ID, time,
                // expiry text, customer, store and invoice fields. Being async void, callers
                // cannot await it; failures are only logged.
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
                    // The failure mail is started on a background task before the dialog, so the
                    // dialog does not wait for it. The user is then sent to the home page.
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
            // Fire and forget: the bool result of SendMailOrder is not observed, and exceptions
            // inside it are caught and logged there.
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
                    // The subject ends in "confirmed" or "failed" by Success. Both forms read
                    // StoreCurrent.Name and the receipt number from rootCurrent.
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

                // One "Params" row carries the subject, body and SMTP settings from AppSettings;
                // "EmailInfosTable" holds the customer's address as the single recipient.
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

                // The reply is parsed as a bool; an unparsable reply counts as false.
                bool.TryParse(ReceiptService.SendMailSaleReceipt(JsonConvert.SerializeObject(dataSet)), out Value_Result);

                // A failed order also sends the same mail to the support address from
                // configuration, with a fixed default when none is set. The result is true only if
                // both sends succeed.
                if (!Success)
                {
                    string EmailSupport = ConfigurationAPIService.GetValueConfigurationAPI(Enum.eConfigurationAPI.EmailSupport);
                    if (string.IsNullOrEmpty(EmailSupport))
                    {
                        EmailSupport = "support.team@mail.example";
                    }
                    bool.TryParse(ReceiptService.SendMailSaleReceipt(JsonConvert.SerializeObject(GetInfoSendMail(EmailSupport, mailSubject, messageBody.ToString(), true))), out bool supportResult);
                    Value_Result = Value_Result && supportResult;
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
            // Anonymous object that SendMailOrder serializes for the support mail; it carries the
            // store and company mail settings. Status holds the store name.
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
