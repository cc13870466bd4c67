/*
 * Turns the current cart into order data and handles cart actions on this menu.
 * GetSaleReceiptDetails turns each ItemViewModel in ListSaleReceiptDetails into a
 * SaleReceiptDetails row. It spreads the rounded receipt tax over those rows, and when
 * findReceiptFromRecall holds a recalled receipt it keeps that receipt's IDs and employee data.
 * GetSaleReceiptDetailsPhone and GetSaleReceiptsPhone copy those rows and the receipt totals into
 * the phone-side objects. InitDataEmpty clears the cart and reloads the visible categories, which
 * also drops any recalled receipt. DeleteSaleReceipt, EditSubForceModifier and SendOrders confirm,
 * navigate, or wait for a MessagingCenter reply before changing or submitting the cart.
 */
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.CustomObject;
using SolveTro.Model.RootObject;
using SolveTro.Models;
using SolveTro.ObjectStatic;
using SolveTro.Utility;
using Const = SolveTro.Utility.Const;
using SolveTro.Utility.Common;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace SolveTro.ViewModels
{
    public partial class MenuFromTableViewModel : ViewModelBase
    {
        /// <summary>
        /// Builds one detail row per cart line, in cart order, and returns them as a new list. The
        /// ItemViewModel entries themselves are not changed.
        /// </summary>
        private List<SaleReceiptDetails> GetSaleReceiptDetails()
        {
            // Used below as the QtyPerItem value for group lines and plain lines, and also stored
            // as DiscountCode.
            int discountCode = 1;
            List<SaleReceiptDetails> listSaleItems = new List<SaleReceiptDetails>();
            SaleReceiptDetails saleReceiptDetails = null;
            Item item = null;
            int range = 0;
            // One timestamp string is shared by every row built in this call. A row matched to a
            // recalled receipt replaces it with that row's old LastModifyTime.
            string dateTime = DateTime.Now.ToString();
            // The tax pool is the TotalTaxDetail sum of non-comp lines, rounded to 2 places away
            // from zero, so 1.005 becomes 1.01. The loop then hands it out line by line, and any
            // leftover goes to the last taxed row.
            decimal TotalTaxAmountCal = Math.Round(ListSaleReceiptDetails.Where(o=>o.IsCompItem==false).Sum(o => o.TotalTaxDetail), 2, MidpointRounding.AwayFromZero);
            foreach (var x in ListSaleReceiptDetails)
            {
                item = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == x.ItemID);
                saleReceiptDetails = new SaleReceiptDetails
                {
                    ItemID = x.ItemID,
                    LastModifyTime= dateTime,
                    OldIsToGo =  (TableCurrent == null) ?(bool?)true :(bool?)(false),//2.0.45
                    isToGo =(TableCurrent == null) ?(bool)true :(bool)false,//2.0.41
                    QuantitySold = 0,
                    TotalSaleDiscountAmountBySystem = 0,//2.0.38
                    TotalSaleDiscountAmountByCustomer = 0,//2.0.38
                    TaxAmount =0//2.0.43
                };
                // Each line takes its TotalTax from the pool while the pool is strictly larger.
                // Otherwise the line takes the whole remainder and the pool drops to 0, so all
                // later lines get 0. Comp lines are excluded from the pool but still draw from it
                // here.
                if(TotalTaxAmountCal > 0)
                {
                    // Example with a pool of 1.01 and two lines taxed 0.50 each. The first line
                    // leaves 0.51, the second leaves 0.01, and that 0.01 is added after the loop.
                    if (TotalTaxAmountCal > x.TotalTax)
                    {
                        TotalTaxAmountCal -= x.TotalTax;
                        saleReceiptDetails.TaxAmount = x.TotalTax;//2.0.43
                    }
                    else
                    {
                        saleReceiptDetails.TaxAmount = TotalTaxAmountCal;//2.0.43
                        TotalTaxAmountCal = 0;
                    }
                }
                else
                {
                    saleReceiptDetails.TaxAmount = 0;
                }
                saleReceiptDetails.CommissionValue = 0;//2.0.38
                saleReceiptDetails.SaleReceiptDetailID = string.Empty;
                saleReceiptDetails.OldItemDiscountAmount = 0;
                saleReceiptDetails.CommissionValue = 0;
                saleReceiptDetails.Taxable = x.Taxable;
                saleReceiptDetails.DiscountCode = discountCode;
                saleReceiptDetails.TaxRate = x.TaxRate;
                saleReceiptDetails.Size = string.Empty;
                // Range numbers the rows 0, 1, 2, ... in cart order.
                saleReceiptDetails.Range = range++;
                saleReceiptDetails.SaleReceiptID = string.Empty;
                saleReceiptDetails.ServiceFeeAmount = 0;
                saleReceiptDetails.Price = x.RegularPriceModify;
                saleReceiptDetails.SalePersonID = string.Empty;
                // If the item is not in QOrderDBStatic.ListAllItem, the catalog fields fall back
                // to empty or zero instead of failing.
                saleReceiptDetails.TaxCodeIDFullService = item == null ? string.Empty : item.TaxCodeIDFullService;
                saleReceiptDetails.ItemUnitCost = item == null ? 0 : item.ItemCost;
                saleReceiptDetails.ExtendedPrice = Math.Round(x.TotalAmount, 2, MidpointRounding.AwayFromZero);
                saleReceiptDetails.TotalSaleDiscountPercentByCustomer = 0;
                saleReceiptDetails.ServiceFeePercent = 0;
                saleReceiptDetails.GroupID = x.GroupItemID;
                // With no logged-in employee, the row is credited to the self-order employee from
                // AppSettings.SelfOrder. If that is null, EmployeeID and EmployeeName stay null.
                if (AppSettings.Employee == null)
                {
                    var employee = QOrderDBStatic.ListAllEmployee.FirstOrDefault(o => o.EmployeeID == int.Parse(Const.constMain.EmployeeID_SelfOrder));
                    saleReceiptDetails.EmployeeID = AppSettings.SelfOrder?.EmployeeID;
                    saleReceiptDetails.EmployeeName = AppSettings.SelfOrder?.FullName;
                }
                else
                {
                    saleReceiptDetails.EmployeeID = AppSettings.Employee.EmployeeID;
                    saleReceiptDetails.EmployeeName = AppSettings.Employee.FullName;
                }
                saleReceiptDetails.Lookup_Code = item == null ? string.Empty : item.LookupCode;
                saleReceiptDetails.TotalSaleDiscountAmountBySystem = 0;
                saleReceiptDetails.DiscountAmount = 0;
                // Trim throws if ItemNameModify is null; the exception propagates to the caller.
                saleReceiptDetails.Description = x.ItemNameModify.Trim();
                saleReceiptDetails.Description2 = item != null ? item.Description2 : string.Empty;
                saleReceiptDetails.Description3 = item != null ? item.Description3 : string.Empty;
                saleReceiptDetails.IsDeleted = false;
                saleReceiptDetails.TaxCodeID = x.TaxCodeID;
                saleReceiptDetails.PartIndex = 0;
                saleReceiptDetails.InventoryUpdatable = false;
                saleReceiptDetails.MarkDown = 0;
                saleReceiptDetails.Quantity = x.Quantity;
                saleReceiptDetails.TaxMethod = 2;
                saleReceiptDetails.RefeSale = string.Empty;
                saleReceiptDetails.DiscountPercent = 0;
                saleReceiptDetails.PriceInitial = x.PriceInitial;
                saleReceiptDetails.Attribute = x.Attribute;
                saleReceiptDetails.IsCompItem = x.IsCompItem;
                saleReceiptDetails.ReturnCode = x.ReturnCode;
                saleReceiptDetails.EmployeeIDComp = x.EmployeeIDComp;
                saleReceiptDetails.EmployeeNameCOMP = x.EmployeeNameCOMP;
                saleReceiptDetails.ItemDiscountRate = x.ItemDiscountRate;
                saleReceiptDetails.ItemDiscountValue = x.ItemDiscountValue;
                saleReceiptDetails.TotalSaleDiscountPercent = x.TotalSaleDiscountPercent;
                saleReceiptDetails.TotalSaleDiscountAmount = x.TotalSaleDiscountAmount;
                saleReceiptDetails.Indent = item == null ? 0 : item.Indent;
                saleReceiptDetails.Status = x.Status;
                // Starting ModifyStatus depends only on Status. A matching recalled row can
                // override it further down.
                saleReceiptDetails.ModifyStatus = (saleReceiptDetails.Status == 1) ? 2 : 10;
                saleReceiptDetails.Comments = x.Comments;
                // Group (parent) lines get their PriceInitial and Attribute from the other lines
                // that share their GroupItemID.
                if (x.IsItemGroup)
                {
                    // A parent with no child lines in its group has PriceInitial and Attribute
                    // cleared.
                    if (ListSaleReceiptDetails.Where(o => o.GroupItemID == x.GroupItemID && !o.IsItemGroup).Count() == 0)
                    {
                        saleReceiptDetails.PriceInitial = string.Empty;
                        saleReceiptDetails.Attribute = string.Empty;
                    }
                    else
                    {
                        var aa = ListSaleReceiptDetails.Where(o => o.GroupItemID == x.GroupItemID && o.IsForceModifier).Count();
                        // A parent whose group holds at least one force-modifier line is tagged
                        // "F"; otherwise Attribute is emptied.
                        saleReceiptDetails.Attribute = (aa == 0) ? string.Empty : "F";
                    }
                    saleReceiptDetails.QtyPerItem = discountCode;
                }
                else
                {
                    // A force-modifier line's QtyPerItem is its quantity relative to its parent.
                    // With modifier quantity 4 and parent quantity 2 it is 4 / 2 = 2. Without a
                    // parent in the group it is 1.
                    if (!x.IsForceModifier)
                    {
                        saleReceiptDetails.QtyPerItem = discountCode;
                    }
                    else
                    {
                        var itemParent = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == x.GroupItemID && o.IsItemGroup);
                        saleReceiptDetails.QtyPerItem = itemParent == null ? 1 : x.Quantity / itemParent.Quantity;
                    }
                }


                //kiểm tra lại phiếu recall có thay đổi gì không
                if (findReceiptFromRecall != null && findReceiptFromRecall.SaleReceiptDetails != null)
                {
                    var oldSalesReceiptDetail = findReceiptFromRecall.SaleReceiptDetails.Find(o => o.SaleReceiptDetailID == x.SaleReceiptDetailID);
                    if (oldSalesReceiptDetail != null)
                    {
                        // Empty stored IDs are not copied, so the row keeps the string.Empty set
                        // earlier.
                        if (!string.IsNullOrEmpty(oldSalesReceiptDetail.SaleReceiptID))
                        {
                            saleReceiptDetails.SaleReceiptID = oldSalesReceiptDetail.SaleReceiptID;
                        }
                        if (!string.IsNullOrEmpty(oldSalesReceiptDetail.SaleReceiptDetailID))
                        {
                            saleReceiptDetails.SaleReceiptDetailID = oldSalesReceiptDetail.SaleReceiptDetailID;
                        }
                        saleReceiptDetails.LastModifyTime = oldSalesReceiptDetail.LastModifyTime;
                        // A line that was active (Status 1) and is now 0 gets ModifyStatus 6.
                        if (oldSalesReceiptDetail.Status == 1 && saleReceiptDetails.Status == 0)
                        {
                            saleReceiptDetails.ModifyStatus = 6;//xóa món
                        }
                        // This runs after the status check, so a quantity change sets 5 even when
                        // 6 was just set.
                        if (oldSalesReceiptDetail.Quantity != saleReceiptDetails.Quantity)
                        {
                            saleReceiptDetails.ModifyStatus = 5;//Modify
                        }
                        //2.0.40
                        saleReceiptDetails.Description2 = oldSalesReceiptDetail.Description2;
                        saleReceiptDetails.Description3 = oldSalesReceiptDetail.Description3;
                        saleReceiptDetails.ReturnCode = oldSalesReceiptDetail.ReturnCode;
                        saleReceiptDetails.EmployeeID = oldSalesReceiptDetail.EmployeeID;
                        saleReceiptDetails.EmployeeName = oldSalesReceiptDetail.EmployeeName;
                        saleReceiptDetails.EmployeeIDComp = oldSalesReceiptDetail.EmployeeIDComp;
                        saleReceiptDetails.EmployeeNameCOMP = oldSalesReceiptDetail.EmployeeNameCOMP;
                    }
                }
                listSaleItems.Add(saleReceiptDetails);
            }
            //tổng tiền tax được tính tư tiền tax của từng item,so sánh với tổng tiền tax được tính của phiếu
            //có thể 2 gía trị này có sự chênh lệch nhỏ, cộng thêm chênh lệch này vào 1 item tax
            if (TotalTaxAmountCal > 0)
            {
                // The rounding leftover goes to the last row that received tax. If no row has tax
                // above 0, the leftover is dropped.
                var lastTaxItem = listSaleItems.FindLast(o => o.TaxAmount > 0);
                if(lastTaxItem!=null)
                {
                    lastTaxItem.TaxAmount = lastTaxItem.TaxAmount + TotalTaxAmountCal; 
                }
            }
            return listSaleItems;
        }
        /// <summary>
        /// Builds a new phone receipt header from the receipt totals, stamped with the current time
        /// and Pending status.
        /// </summary>
        private SaleReceiptsPhone GetSaleReceiptsPhone(SaleReceipts receipts)
        {
            SaleReceiptsPhone saleReceiptsPOL = new SaleReceiptsPhone()
            {
                TaxAmount=receipts.TaxAmount,//2.0.43
                TotalAmount = receipts.TotalAmount,//2.0.43
                DateCreated=DateTime.Now,
                PickUpDateTime = receipts.PickUpDateTime,
                StatusProcess = Utility.Enum.eStatusProcess.Pending,
                Comments=receipts.Comments,
            };
            // When rootCurrent already has a phone receipt with a non-empty ID, that ID is carried
            // over. Otherwise ID keeps its default value.
            if (rootCurrent != null && rootCurrent.saleReceiptsPhones != null && !string.IsNullOrEmpty(rootCurrent.saleReceiptsPhones.ID))
            {
                var data = rootCurrent.saleReceiptsPhones;
                saleReceiptsPOL.ID = data.ID;
            }
            return saleReceiptsPOL;
        }
        /// <summary>
        /// The parameter shadows the ListSaleReceiptDetails property, so this maps the rows passed
        /// in, not the cart. Each phone row copies a subset of fields, and SaleReceiptID is always
        /// left empty.
        /// </summary>
        private List<SaleReceiptDetailsPhone> GetSaleReceiptDetailsPhone(List<SaleReceiptDetails> ListSaleReceiptDetails)
        {
            List<SaleReceiptDetailsPhone> listSaleItems = new List<SaleReceiptDetailsPhone>();
            SaleReceiptDetailsPhone saleReceiptDetailsPhone = null;
            foreach (var x in ListSaleReceiptDetails)
            {
                saleReceiptDetailsPhone = new SaleReceiptDetailsPhone
                {
                    ItemID=x.ItemID,
                    TaxAmount=x.TaxAmount,//2.0.43
                    Range= x.Range,
                    SaleReceiptID = string.Empty,
                    Price=x.Price,
                    ExtendedPrice=x.ExtendedPrice,
                    GroupID=x.GroupID,
                    Description=x.Description,
                    Description2=x.Description2,
                    Description3=x.Description3,
                    Quantity=x.Quantity,
                    PriceInitial=x.PriceInitial,
                    Attribute=x.Attribute,
                    Comments=x.Comments
                };
                listSaleItems.Add(saleReceiptDetailsPhone);
            }
            return listSaleItems;
        }
        void InitDataCategory()
        {
            try
            {
                // The server time is refreshed before the category filter runs its day/hour
                // visibility check.
                Utility_Common.InitDateTimeFromServer();
                // A category is kept only if it is flagged for the phone app (null counts as
                // false), has items, and passes the day/hour check. If the source list is null,
                // ListCategory becomes null.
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
                TicketNote = string.Empty;
                // Clearing the recalled receipt means the next GetSaleReceiptDetails builds only
                // fresh rows, with no IDs carried over.
                findReceiptFromRecall = null;
                ChangeTicketNote = false;
                ServiceFeePercent = 0;
                ServiceFee = 0;
                NumberOfGuestsValue = NumberOfGuestsString = 0;
                ErrorInventoryVisible = false;
                // The cart is replaced with an empty collection before UpdateTotaldetail
                // recomputes the totals from it.
                ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>();
                UpdateTotaldetail();

            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error($"InitDataEmpty On MenuFromTableViewModel", ex);
            }

        }
        /// <summary>
        /// Does nothing if the argument is not an ItemViewModel or the user cancels the
        /// confirmation.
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
                var isConfirm = await _dialogService.ShowConfirmAsync($"Are you sure you want to delete this item ({item.ItemName})?", "Warning", "OK", "Cancel", Utility.Enum.eMessage.Warning);
                if (!isConfirm)
                {
                    return;
                }
                // Deleting sets the quantity to 0, hides the quantity controls and clears
                // sub-items. The line then goes through UpdateSaleReceiptDetails and
                // UpdateListItemAll like any other change.
                item.Quantity = 0;
                item.VisibleImageMinus = false;
                item.VisibleQuantity = false;
                item.SubItemViewModels = new ObservableCollection<Model.CustomObject.SubItemViewModel>();
                UpdateSaleReceiptDetails(item, false);
                UpdateListItemAll(item);

            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error($"DeleteSaleReceipt On MenuFromTableViewModel", ex);
            }
        }
        void EditSubForceModifier(object obj)
        {
            try
            {
                ItemViewModel item = obj as ItemViewModel;
                // Only group lines can be edited here, and only when IsExistsReceipt is false.
                if (item == null || item.IsItemGroup == false || item.IsExistsReceipt)
                {
                    return;
                }
           
                EditForceMoidifierModel editForceModifierModel = new EditForceMoidifierModel
                {
                    SalesReceiptDetail = item,
                    ListSalesReceiptDetails=ListSaleReceiptDetails.ToList(),
                };
               
                if (obj == null)
                    return;
                _navigationService.PushAsync<ForceModifierViewModel>(editForceModifierModel);
                // The reply handler is registered after the push and answers a single
                // "OpenForceModifier" message. It unsubscribes whether the edit was cancelled or
                // not.
                MessagingCenter.Subscribe<ItemViewModel, bool>(this, "OpenForceModifier", async (value, cancel) =>
                {
                    if (!cancel && value != null)
                    {
                        IsBusy = true;
                        AddItemForceModifier(value);
                        // IsBusy stays set for 500 ms after the modifiers are added.
                        await Task.Delay(500);
                        IsBusy = false;
                        // Wrapping the same items in a new ObservableCollection reassigns the
                        // property.
                        ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>(ListSaleReceiptDetails);
                    }
                    MessagingCenter.Unsubscribe<ItemViewModel, bool>(this, "OpenForceModifier");
                    return;
                }, null);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error($"EditSubForceModifier On MenuFromTableViewModel", ex);
            }
        }
        void SendOrders(object obj)
        {
            try
            {
                // Leaves early when the double-click check in AppSettings returns true.
                if (AppSettings.CheckIsOpened_DoubleClick())
                    return;
                if (AppSettings.CheckUserIsLogin)
                {
                    SubmitSaleReceipt(null);
                }
                else
                {
                    // The login reply handler is registered before the sign-in page opens. It
                    // submits the order on the main thread only if the message converts to true
                    // and the user now counts as logged in.
                    MessagingCenter.Subscribe<object>(this, "IsUserLogin", value =>
                    {
                        if (value != null)
                        {
                            try
                            {
                                // If Convert.ToBoolean cannot convert the value, the exception is
                                // caught and logged, and nothing is submitted.
                                if (Convert.ToBoolean(value) && AppSettings.CheckUserIsLogin)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        SubmitSaleReceipt(null);
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                BraroLioQOderLogger.Error($"Subscribe - IsUserLogin - on {nameof(MenuFromTableViewModel)}", ex);
                            }
                        }
                        // Unsubscribes on the first "IsUserLogin" message, even a null one, so a
                        // later login needs another SendOrders call.
                        MessagingCenter.Unsubscribe<object>(this, "IsUserLogin");
                    }, null);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _navigationService.PushAsync<SignInViewModel>();
                    });
                }
           
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error($"NavigateToPaymentSale on {nameof(MenuFromTableViewModel)}", ex);
            }
        }
    }
}
