/*
 * Keeps the order lines of a table's menu in step as dishes and their modifier rows are added,
 * changed or removed, then recomputes every money total the screen shows. UpdateSaleReceiptDetails
 * edits the shared ListSaleReceiptDetails collection, where a dish row (IsItemGroup true) and its
 * modifier rows share a GroupItemID. It hands rows to UpdateItem to be written back in place, and
 * it pushes a dish's quantity down to its modifiers. Each path ends in UpdateTotaldetail, which
 * derives discounts, fees, gratuities, tax, the SVC fee, the final total and list height from the
 * rows and AppSettings. IsChangeDataFromLicense compares cached settings with a store record.
 */
using SolveTro.Model;
using SolveTro.Model.CustomObject;
using SolveTro.Models;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolveTro.ViewModels
{
    public partial class MenuFromTableViewModel : ViewModelBase
    {
        /// <summary>
        /// Writes an edited row back into its slot so the collection reports a replace. It looks
        /// the row up by reference first; failing that, it matches by group, item and level, with
        /// LevelID compared as parsed strings. When no row matches, or the list holds a single row,
        /// the list is left as is. Errors are logged, not rethrown.
        /// </summary>
        private void UpdateItem(ItemViewModel item)
        {
            #region [Rev:30 Aug 2017]
            try
            {
                var index = ListSaleReceiptDetails.IndexOf(item);

                if (index != -1 && ListSaleReceiptDetails.Count > 1)
                {
                    ListSaleReceiptDetails[index] = item;
                }
                else
                {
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
                BraroLioQOderLogger.Error("UpdateItem in SaleViewModel", ex);
            }
            #endregion
        }

        private void UpdateListItemAll(ItemViewModel item)
        {
        }

        /// <summary>
        /// Applies one item change to the receipt list. PlusQuantity true adds a new row or updates
        /// the existing one; false lowers the quantity or removes the row at zero. Each surviving
        /// row gets its line total, tax code, tax, service charge template and extra fee recomputed
        /// before totals are refreshed.
        /// </summary>
        private void UpdateSaleReceiptDetails(ItemViewModel item, bool PlusQuantity)
        {
            #region [Rev:30 Aug 2017]

            // The modifier row (IsItemGroup false) is found by group, item and level; the dish row
            // (IsItemGroup true) by its group, and the modifier takes over its tax code.
            var detail = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == item.GroupItemID && o.ItemID == item.ItemID && UtilityParseObject.ParseString(o.LevelID) == UtilityParseObject.ParseString(item.LevelID) && o.IsItemGroup == false);

            if (_ListSaleReceiptDetails == null)
            {
                _ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>();
            }
            // The group's dish row, whose tax code a modifier row inherits.
            var tax = ListSaleReceiptDetails.FirstOrDefault(o => o.GroupItemID == item.GroupItemID && o.IsItemGroup == true);

            if (PlusQuantity)
            {
                // No matching modifier row exists, so the incoming item itself becomes the new
                // row.
                if (detail == null)
                {
                    detail = new ItemViewModel();
                    detail = item;
                    //Update Tax for item

                    if (tax != null && !detail.IsItemGroup)
                    {
                        detail.TaxCodeID = tax.TaxCodeID;
                    }
                    else if (TableCurrent == null)
                    {
                        detail.TaxCodeID = detail.TaxCodeIDGoTo;
                    }
                    else
                    {
                        detail.TaxCodeID = detail.TaxCodeIDFullService;
                    }
                    detail.TotalTax = Calculator_TotalTaxForItem(detail);

                    // A service charge template already on the row is kept; only an empty one is
                    // filled from the item.
                    if (string.IsNullOrEmpty(detail.ServiceChargeTemplateID))
                    {
                        detail.ServiceChargeTemplateID = item.ServiceChargeTemplateID;
                    }
                    detail.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(detail);

                    ListSaleReceiptDetails.Add(detail);
                    // When the added row is the first one, the property is given a fresh
                    // collection holding that single row.
                    if (ListSaleReceiptDetails.Count == 1)
                    {
                        ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>(ListSaleReceiptDetails);
                    }
                }
                else
                {
                    detail.Quantity = item.Quantity;
                    // Item discount is price × quantity × rate / 100; e.g. 10 × 3 × 20 / 100 = 6.
                    detail.ItemDiscountValue = item.RegularPriceModify * item.Quantity * (item.ItemDiscountRate / 100);

                    // An item discount and a whole-sale discount never both stay on a row: a
                    // positive item discount zeroes the sale discount percent and amount.
                    if (detail.ItemDiscountValue > 0)
                    {
                        detail.TotalSaleDiscountPercent = 0;
                        detail.TotalSaleDiscountAmount = 0;
                    }
                    else
                    {
                        detail.TotalSaleDiscountAmount = detail.RegularPriceModify * detail.Quantity * (detail.TotalSaleDiscountPercent / 100);
                    }

                    // Net line total; with price 10, quantity 3 and SumDiscountAmount 6,
                    // TotalAmount is 24.
                    detail.TotalAmount = detail.RegularPriceModify * detail.Quantity - detail.SumDiscountAmount;

                    // Item group: Form ComboMeal.
                    // Modifier: group item such as: Salad, Soup, ...
                    if (tax != null && !detail.IsItemGroup)
                    {
                        detail.TaxCodeID = tax.TaxCodeID;
                    }
                    else if (TableCurrent == null)
                    {
                        detail.TaxCodeID = detail.TaxCodeIDGoTo;
                    }
                    else
                    {
                        detail.TaxCodeID = detail.TaxCodeIDFullService;
                    }

                    detail.TotalTax = Calculator_TotalTaxForItem(detail);
                    if (string.IsNullOrEmpty(detail.ServiceChargeTemplateID))
                    {
                        detail.ServiceChargeTemplateID = item.ServiceChargeTemplateID;
                    }
                    detail.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(detail);


                    // Update item if that item exists
                    UpdateItem(detail);
                }
            }
            else
            {
                // Remove if click Next Item Button
                if (detail != null)
                {
                    // At quantity zero the row goes, along with rows whose OldLevelID contains
                    // this item's OldLevelID but whose LevelID differs. Those are the rows nested
                    // under it.
                    if (item.Quantity == 0)
                    {
                        ListSaleReceiptDetails.Remove(detail);

                        // ToList snapshots the matches so removing from the collection does not
                        // disturb the enumeration.
                        foreach (var subitem in ListSaleReceiptDetails.Where(o => o.OldLevelID.Contains(item.OldLevelID) && o.LevelID != item.LevelID).ToList())
                        {
                            ListSaleReceiptDetails.Remove(subitem);
                        }
                    }
                    else
                    {
                        detail.Quantity = item.Quantity;
                        detail.TotalAmount = detail.RegularPriceModify * detail.Quantity - detail.SumDiscountAmount;

                        // Item group: Form ComboMeal.
                        // Modifier: group item such as: Salad, Soup, ...
                        if (tax != null && !detail.IsItemGroup)
                        {
                            detail.TaxCodeID = tax.TaxCodeID;
                        }
                        else if (TableCurrent == null)
                        {
                            detail.TaxCodeID = detail.TaxCodeIDGoTo;
                        }
                        else
                        {
                            detail.TaxCodeID = detail.TaxCodeIDFullService;
                        }
                        detail.TotalTax = Calculator_TotalTaxForItem(detail);

                        if (string.IsNullOrEmpty(detail.ServiceChargeTemplateID))
                        {
                            detail.ServiceChargeTemplateID = item.ServiceChargeTemplateID;
                        }
                        detail.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(detail);

                        // Update item if that item exists
                        UpdateItem(detail);
                    }
                }
            }
            // The lookup above only returns rows with IsItemGroup false, so this runs only when a
            // new row was added from a dish item.
            if (detail != null && detail.IsItemGroup)
            {
                UpdateAll_Quantity_Force_Modifier_FromItem(detail);
            }
            UpdateTotaldetail();
            #endregion
        }

        /// <summary>
        /// Copies a dish's quantity onto the other rows of its group and recomputes their totals
        /// and tax. A row with QuantityForceModifier below 1 takes the dish quantity; otherwise it
        /// takes the product. Dish 2 with a forced modifier of 3 gives 6, and with 0 gives 2. The
        /// matching sub-item entry on the dish, matched by item, force flag and level, gets the
        /// same quantity.
        /// </summary>
        private void UpdateAll_Quantity_Force_Modifier_FromItem(ItemViewModel item)
        {
            foreach (var itemViewModel in ListSaleReceiptDetails.Where(o => o.GroupItemID == item.GroupItemID && o.ItemID != item.ItemID && item.IsItemGroup).ToList())
            {
                itemViewModel.Quantity = itemViewModel.QuantityForceModifier < 1 ? item.Quantity : item.Quantity * itemViewModel.QuantityForceModifier;
                itemViewModel.TotalAmount = itemViewModel.RegularPriceModify * itemViewModel.Quantity - itemViewModel.SumDiscountAmount;
                itemViewModel.TotalTax = Calculator_TotalTaxForItem(itemViewModel);
                UpdateItem(itemViewModel);

                var subItem = item.SubItemForcedModifierViewModels.Where(o => o.SubItemID == itemViewModel.ItemID && o.IsForceModifier == itemViewModel.IsForceModifier && UtilityParseObject.ParseString(o.LevelID) == UtilityParseObject.ParseString(itemViewModel.LevelID)).FirstOrDefault();
                if (subItem != null)
                {
                    subItem.Quantity = itemViewModel.Quantity;
                }
            }
        }

        /// <summary>
        /// Command handler: a parameter that is not an ItemViewModel is ignored, and errors from
        /// AddItem are logged.
        /// </summary>
        private void SelectedItem(object obj)
        {
            #region [Rev:30 Aug 2017]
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
                BraroLioQOderLogger.Error("PlusQuantity on SalesViewModel", ex);
            }
            #endregion
        }

        /// <summary>
        /// Recomputes every total from the rows, skipping comp items. An empty list resets all
        /// totals, hides the receipt and zeroes the list height. Fees are built from
        /// amountForExtraFee, and each fee's tax uses ServiceChargeTaxRate. Each figure is rounded
        /// to cents with midpoint away from zero. Bag visuals, the send button and tips are
        /// refreshed in both cases.
        /// </summary>
        private void UpdateTotaldetail()
        {
            if (ListSaleReceiptDetails == null || ListSaleReceiptDetails.Count == 0)
            {
                ConfirmTheDishesVisible = false;
                TotalMoney = "Please select dishes";
                TotalAmount = 0;
                TotalTax = 0;
                TotalServiceCharge = 0;
                TotalDiscount = 0;
                TotalAmountForServiceCharge = 0;
                StartOrverVisible = false;
                TotalPAID = 0;
                TotalQuantity = 0;
                TotalSVCFee = 0;
                FinalTotalText = string.Empty;

                SaleReceiptVisible = false;
                RefreshTicketVisible = false;
                HeightListViewSaleReceipt = 0;
                eTipSuggestionCurrent = Utility.Enum.eTipSuggestionType.None;
                ExtraFeeAmount = 0;
                ExtraFeeTaxAmount = 0;
                ErrorInventoryVisible = false;
            }
            else
            {
                decimal calc;
                ConfirmTheDishesVisible = true;
                // Sum of net line totals, each rounded to cents before adding.
                decimal totalAmount = ListSaleReceiptDetails.Where(o => !o.IsCompItem).Sum(o => Math.Round(o.TotalAmount, 2, MidpointRounding.AwayFromZero));
                calc = ListSaleReceiptDetails.Where(o => !o.IsCompItem).Sum(o => o.SumDiscountAmount);
                decimal totalDiscount = calc;

                TotalDiscount = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                // A flat service fee with no percent is turned into a percent of the current net
                // total. Fee 5 on 50 gives 10%, and the fee is then recomputed from that percent
                // below.
                if (ServiceFeePercent == 0 && ServiceFee > 0 && totalAmount != 0)
                {
                    ServiceFeePercent = (ServiceFee / totalAmount) * 100;
                }

                // Rows with zero or negative totals do not raise the base for service charges.
                TotalAmountForServiceCharge = ListSaleReceiptDetails.Where(o => !o.IsCompItem && o.TotalAmount > 0).Sum(o => o.TotalAmount);

                // With CalculateExtraFeeBeforeDiscount the base adds the discount back, so fees
                // are charged on the pre-discount amount.
                decimal amountForExtraFee = AppSettings.CalculateExtraFeeBeforeDiscount ? TotalAmountForServiceCharge + TotalDiscount : TotalAmountForServiceCharge;

                // Calculate Area Fee
                calc = amountForExtraFee * AreaFeePercent / 100;
                // E.g. base 100 at 3% gives AreaFee 3.00; at tax rate 10 its tax is 0.30.
                AreaFee = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                // Calculate AreaFeeTax
                calc = AreaFee * ServiceChargeTaxRate / 100;
                AreaFeeTax = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                // Calculating Service Fee
                calc = amountForExtraFee * ServiceFeePercent / 100;
                ServiceFee = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                // Calculate ServiceFeeTax
                calc = ServiceFee * ServiceChargeTaxRate / 100;
                ServiceFeeTax = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                // calculate Party size >= Min Party size
                if (NumberOfGuestsValue >= AppSettings.MinimumPartySize)
                {
                    // Party gratuity applies only when the guest count reaches the minimum party
                    // size; otherwise it is zero.
                    calc = amountForExtraFee * Party_GratuityPercent / 100;
                }
                else
                {
                    calc = 0;
                }

                Party_Gratuity = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                // Calculate Party_GratuityTax
                calc = Party_Gratuity * ServiceChargeTaxRate / 100;
                Party_GratuityTax = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                // Calculate ExtraFee
                calc = Math.Round(ListSaleReceiptDetails.Where(o => !o.IsCompItem).Sum(o => o.ExtraFeeAmountForItem), 2, MidpointRounding.AwayFromZero);
                ExtraFeeAmount = calc;

                calc = ExtraFeeAmount * ServiceChargeTaxRate / 100;
                ExtraFeeTaxAmount = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                // Calculate Auto Gratuity
                if (AppSettings.AutoGratuityPercent > 0)
                {
                    // Auto gratuity is charged on the base plus area fee, service fee, extra fee
                    // and party gratuity. E.g. (100 + 3 + 10 + 0 + 0) × 18% = 20.34.
                    calc = (amountForExtraFee + (AreaFee + ServiceFee + ExtraFeeAmount + Party_Gratuity)) * AppSettings.AutoGratuityPercent / 100;
                    AutoGratuityAmount = Math.Round(calc, 2, MidpointRounding.AwayFromZero);

                    calc = AutoGratuityAmount * ServiceChargeTaxRate / 100;
                    AutoGratuityTax = Math.Round(calc, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    AutoGratuityAmount = 0;
                    AutoGratuityTax = 0;
                }

                // ko bao gồm thuế.
                TotalServiceCharge = ServiceFee + AreaFee + Party_Gratuity + ExtraFeeAmount + AutoGratuityAmount;

                // Tax is the rounded sum of row taxes plus tax on the whole service charge, each
                // rounded on its own.
                calc = Math.Round(ListSaleReceiptDetails.Where(o => !o.IsCompItem).Sum(o => o.TotalTaxDetail), 2, MidpointRounding.AwayFromZero);
                calc += Math.Round(TotalServiceCharge * ServiceChargeTaxRate / 100, 2, MidpointRounding.AwayFromZero);
                TotalTax = calc;

                // TotalAmount is the gross before discount, so the next line subtracts the
                // discount once to reach the amount due.
                TotalAmount = totalAmount + totalDiscount;
                TotalMoneyAmount = TotalAmount - TotalDiscount + TotalServiceCharge + TotalTax; 
                TotalMoney = TotalMoneyAmount.ToString("C");

                // The SVC fee is zero when MaxAmountPhone is 0 or the order exceeds it. Otherwise
                // mode 1 charges the flat amount and any other mode a percent, e.g. 40 × 3% =
                // 1.20.
                if (AppSettings.MaxAmountPhone == 0 || TotalMoneyAmount > AppSettings.MaxAmountPhone)
                {
                    TotalSVCFee = 0;
                }
                else
                {
                    calc = AppSettings.SVCFeeModePhone == 1 ? AppSettings.SVCFlatAmountPhone :
                                                        Math.Round((TotalMoneyAmount * AppSettings.SVCFee) / 100, 2, MidpointRounding.AwayFromZero);
                    TotalSVCFee = Math.Round(calc, 2, MidpointRounding.AwayFromZero);
                }

                // The amount still owed after payments already made, with the SVC fee added on
                // top.
                var finalAmount = Math.Round((TotalAmount - TotalDiscount + TotalServiceCharge + TotalTax) - TotalPAID, 2, MidpointRounding.AwayFromZero);
                var finalSVCFee = TotalSVCFee;
                FinalTotal = finalAmount + finalSVCFee;
                FinalTotalText = FinalTotal.ToString("C");
                if (TotalSVCFee > 0 || TipAmount > 0)
                {
                    FinalTotal_Label = "Final Total";
                }
                else
                {
                    FinalTotal_Label = "Total";
                }

                // Only dish rows count towards the item count shown.
                TotalQuantity = ListSaleReceiptDetails.Where(o => o.IsItemGroup).Sum(o => o.Quantity);
                StartOrverVisible = !ListSaleReceiptDetails.Any(o => o.IsExistsReceipt);//Hien thi
                RefreshTicketVisible = !StartOrverVisible;
                // List height: 45 per new dish row, 27 per new modifier row, 25 per row already on
                // a receipt, plus 30 padding when any exist or 20 otherwise. Two dishes, three
                // modifiers and one existing row give 90 + 81 + 25 + 30 = 226.
                decimal h1 = ListSaleReceiptDetails.Where(o => o.IsItemGroup && !o.IsExistsReceipt).Count() * 45;
                decimal h2 = ListSaleReceiptDetails.Where(o => !o.IsItemGroup && !o.IsExistsReceipt).Count() * 27;
                decimal h = h1 + h2;
                decimal y = ListSaleReceiptDetails.Where(o => o.IsExistsReceipt).Count() * 25;
                HeightListViewSaleReceipt = h + y + (y > 0 ? 30 : 20);
            }
            BagColor = TotalQuantity > 0 ? _bag_white_color : _bag_black_color;
            BagImage = TotalQuantity > 0 ? _bag_white : _bag_black;
            SetVisibleButtonSend();
            // Flag set before the tip list is rebuilt and the tip amount recomputed from the new
            // totals.
            _waitRefresh = true;
            InitDataForTIPSuggestion();
            CaculatorTipAmount();
        }

        /// <summary>
        /// Toggles the receipt panel; with no rows it does nothing.
        /// </summary>
        public void ConfirmTheDishes(object obj)
        {
            #region [Rev:30 Aug 2017]
            try
            {
                if (ListSaleReceiptDetails.Count == 0) return;
                SaleReceiptVisible = !SaleReceiptVisible;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ConfirmTheDishes On MenuFromTableViewModel", ex);
            }
            #endregion
        }

        /// <summary>
        /// Clears every row after the user confirms, then resets totals. It returns early on an
        /// empty list, when the double-click guard reports the action already open, or on Cancel.
        /// </summary>
        private async void RemoveAll(object obj)
        {
            #region [Rev:02 Aug 2017]
            if (ListSaleReceiptDetails == null || ListSaleReceiptDetails.Count == 0) return;

            if (AppSettings.CheckIsOpened_DoubleClick())
            {
                return;
            }

            var isYes = await _dialogService.ShowConfirmAsync("Delete all items?", "Warning", "OK", "Cancel", Utility.Enum.eMessage.Warning);
            if (!isYes)
            {
                return;
            }

            ErrorInventoryVisible = false;
            ListSaleReceiptDetails.Clear();
            UpdateTotaldetail();
            #endregion
        }

        /// <summary>
        /// Returns true at the first phone setting that differs from the store record. Nullable
        /// store values compare as their defaults, so null matches 0 or false. A null record, or a
        /// signed-in user whose lowercased email equals the configured hard-coded user, always
        /// yields false.
        /// </summary>
        private bool IsChangeDataFromLicense(Model.Class.StoreAPI storeAPI)
        {
            if (storeAPI == null) return false;

            if (AppSettings.UserInfo?.Email.ToLower() == AppSettings.UserHardCodeForAppleReview)
            {
                return false;
            }

            if (AppSettings.SVCFeeLable != storeAPI.SvcFeeLabelPhone) return true;
            if (AppSettings.MaxAmountPhone != storeAPI.MaxAmountPhone.GetValueOrDefault()) return true;
            if (AppSettings.SVCFeeModePhone != storeAPI.SvcFeeModePhone.GetValueOrDefault()) return true;
            if (AppSettings.SVCFee != storeAPI.SvcFeePhone.GetValueOrDefault()) return true;
            if (AppSettings.SVCFlatAmountPhone != storeAPI.SvcFlatAmountPhone.GetValueOrDefault()) return true;
            if (AppSettings.UsingTipInLine != storeAPI.UseTipInlinePhone.GetValueOrDefault()) return true;
            if (AppSettings._paymentGateway_Provider != storeAPI.GatewayCompanyIDForPhoneApp.GetValueOrDefault()) return true;
            if (AppSettings.enableApplePayPhone != storeAPI.EnableApplePayPhone.GetValueOrDefault()) return true;
            if (AppSettings.enableGooglePayPhone != storeAPI.EnableGooglePayPhone.GetValueOrDefault()) return true;
            if (AppSettings.MerchantFeeLable != storeAPI.MerchantFeeLabelPhone) return true;
            if (AppSettings.MerchantFee != storeAPI.MerchantFeePhone) return true;

            return false;
        }
    }
}
