/*
 * Handles tip selection, item quantity changes, per-item service charges and the dataset used for
 * an inventory check in the ordering view model. SuggestOther asks for a custom tip and records
 * which tip is selected, then CaculatorTipAmount restores all five tip buttons to default colours,
 * highlights the selected one and recomputes the final total from the sale amount, service fee,
 * tip and amount already paid. PlusItem and MinusItem change an item's quantity and pass it to
 * UpdateQuantityForItemAndGroup, which picks the update path from Edit_From_AddToBag.
 * Calculate_ExtraFeeForItem prices a group item's service charge from a matching template, and
 * InitDatasetForCheckInventory packs the unsaved bag lines into a DataSet.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SolveTro.Utility;
using System.Linq;
using System.Globalization;
using SolveTro.Utility.Logs;
using Syncfusion.SfNumericTextBox.XForms;
using SolveTro.Services.Data;
using System.Net.Http;
using Newtonsoft.Json;
using SolveTro.Model.RootObject;
using Prism.Navigation;
using SolveTro.ObjectStatic;
using SolveTro.Model.Class;
using SolveTro.Utility.Enum;
using Syncfusion.SfListView.XForms;
using SolveTro.ViewModels.Base;
using Syncfusion.Data;
using SolveTro.Model;
using SolveTro.Model.CustomObject;
using System.Collections.Concurrent;
using Syncfusion.SfDataGrid.XForms;
using System.Data;

namespace SolveTro.ViewModels
{
    public partial class MenuFromTableViewModel : ViewModelBase
    {
        #region Tip Suggest
        private async void SuggestOther(object obj)
        {
            // Returns early when the double-click guard reports the popup is already open, so a
            // second tap can't stack a second dialog.
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            decimal valTip = await _dialogService.ShowPopupInputAmount("Input Tip", TipSuggestOtherValue, "OK", "Cancel");
            // NumberInValid marks a cancelled popup, and the current tip state is then left
            // exactly as it was.
            if (valTip == Utility.Const.constMain.NumberInValid) return;
            TipSuggestOtherValue = valTip;
            // A zero entry maps to None, so the recalculation gives a zero tip and highlights no
            // button.
            eTipSuggestionCurrent = (valTip == 0) ? eTipSuggestionType.None : eTipSuggestionType.SuggestionOther;
            CaculatorTipAmount();
            // The custom-tip flag is set after the recalculation, and it is set even when the
            // entered value is zero.
            _IsCustomTip = true;
        }

        private void CaculatorTipAmount()
        {
            try
            {
                //set default background color
                TipSuggest1BackgroundColor = UtilityResource.TipBackgroundColorDefault;
                TipSuggest2BackgroundColor = UtilityResource.TipBackgroundColorDefault;
                TipSuggest3BackgroundColor = UtilityResource.TipBackgroundColorDefault;
                TipSuggest4BackgroundColor = UtilityResource.TipBackgroundColorDefault;
                TipSuggestOtherBackgroundColor = UtilityResource.TipBackgroundColorDefault;

                //set default Font color
                TipSuggest1FontColor = UtilityResource.TipFontColorDefault;
                TipSuggest2FontColor = UtilityResource.TipFontColorDefault;
                TipSuggest3FontColor = UtilityResource.TipFontColorDefault;
                TipSuggest4FontColor = UtilityResource.TipFontColorDefault;
                TipSuggestOtherFontColor = UtilityResource.TipFontColorDefault;

                // Each case copies its suggestion's value into TipAmount and marks only that
                // button as selected, because every button was reset above; None and any unlisted
                // value give a zero tip.
                var test = eTipSuggestionCurrent;
                switch (test)
                {
                    case eTipSuggestionType.None:
                        TipAmount = decimal.Zero;
                        break;
                    case eTipSuggestionType.Suggestion1:
                        TipAmount = TipSuggest1Value;
                        TipSuggest1BackgroundColor = UtilityResource.TipBackgroundColorSelected;
                        TipSuggest1FontColor = UtilityResource.TipFontColorSelected;
                        break;
                    case eTipSuggestionType.Suggestion2:
                        TipAmount = TipSuggest2Value;
                        TipSuggest2BackgroundColor = UtilityResource.TipBackgroundColorSelected;
                        TipSuggest2FontColor = UtilityResource.TipFontColorSelected;
                        break;
                    case eTipSuggestionType.Suggestion3:
                        TipAmount = TipSuggest3Value;
                        TipSuggest3BackgroundColor = UtilityResource.TipBackgroundColorSelected;
                        TipSuggest3FontColor = UtilityResource.TipFontColorSelected;
                        break;
                    case eTipSuggestionType.Suggestion4:
                        TipAmount = TipSuggest4Value;
                        TipSuggest4BackgroundColor = UtilityResource.TipBackgroundColorSelected;
                        TipSuggest4FontColor = UtilityResource.TipFontColorSelected;
                        break;
                    case eTipSuggestionType.SuggestionOther:
                        TipAmount = TipSuggestOtherValue;
                        TipSuggestOtherBackgroundColor = UtilityResource.TipBackgroundColorSelected;
                        TipSuggestOtherFontColor = UtilityResource.TipFontColorSelected;
                        break;
                    default:
                        TipAmount = decimal.Zero;
                        break;
                }

                // The service fee is recomputed only when a positive tip is chosen; with no tip,
                // whatever TotalSVCFee already holds is reused below.
                if (TipAmount > decimal.Zero)
                {
                    var SaleAmt = TotalMoneyAmount;
                    var MaxAmount = AppSettings.MaxAmountPhone;
                    // A MaxAmountPhone of zero turns the fee off, and a sale above the cap also
                    // gets no fee.
                    if (MaxAmount == decimal.Zero || SaleAmt > MaxAmount)
                    {
                        TotalSVCFee = decimal.Zero;
                    }
                    else
                    {
                        // Mode 1 charges a flat amount; any other mode charges a percentage, for
                        // example a sale of 50.00 with SVCFee 3 gives 50.00 × 0.03 = 1.50, rounded
                        // to cents with halves away from zero.
                        TotalSVCFee = AppSettings.SVCFeeModePhone == 1 ? AppSettings.SVCFlatAmountPhone : Math.Round((SaleAmt
                        * (AppSettings.SVCFee / 100)), 2, MidpointRounding.AwayFromZero);
                    }
                    // Example: sale 50.00, fee 1.50, tip 5.00 and 20.00 already paid give 50.00 +
                    // 1.50 + 5.00 − 20.00 = 36.50.
                    FinalTotal = Math.Round(SaleAmt + TotalSVCFee + TipAmount - TotalPAID, 2, MidpointRounding.AwayFromZero);
                    FinalTotalText = FinalTotal.ToString("C", CultureInfo.CurrentCulture);
                    FinalTotal_Label = "Final Total";
                }
                else
                {
                    // TipAmount is zero or less here, so the total is the sale plus the previously
                    // held fee minus payments, and the label reads "Final Total" only when a fee
                    // is present.
                    FinalTotal = Math.Round(TotalMoneyAmount + TotalSVCFee + TipAmount - TotalPAID, 2, MidpointRounding.AwayFromZero);
                    FinalTotalText = FinalTotal.ToString("C", CultureInfo.CurrentCulture);
                    if (TotalSVCFee > decimal.Zero)
                    {
                        FinalTotal_Label = "Final Total";
                    }
                    else
                    {
                        FinalTotal_Label = "Total";
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the colours may already have been reset
                // while the totals keep their old values.
                BraroLioQOderLogger.Error("CaculatorTipAmount On MenuDeliveryViewModel", ex);
            }

        }
        #endregion



        private void LabelQuantity(object obj)
        {

        }

        private void PlusItem(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;
            var item = (obj as ItemViewModel);
            if (item == null) return;
            item.Quantity += 1;
            UpdateQuantityForItemAndGroup(item);
        }

        private void MinusItem(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;
            var item = (obj as ItemViewModel);
            if (item == null) return;
            // Going from 1 to 0 fails this test, so the whole line is deleted rather than kept
            // with a zero quantity.
            if ((item.Quantity - 1) < 1)
            {
                DeleteSaleReceipt(item);
                return;
            }

            item.Quantity -= 1;
            UpdateQuantityForItemAndGroup(item);

        }

        void UpdateQuantityForItemAndGroup(ItemViewModel item)
        {
            try
            {
                // Items opened from the bag update their receipt details directly; all other items
                // go through AddItemForceModifier with false.
                if (item.Edit_From_AddToBag)
                {
                    UpdateSaleReceiptDetails(item, true);
                    return;
                }

                AddItemForceModifier(item, false);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("UpdateQuantityForItemAndGroup On MenuDeliveryViewModel", ex);
            }
        }

        private decimal Calculate_ExtraFeeForItem(ItemViewModel itemViewModel)
        {
            try
            {
                // Only group items can carry an extra fee; a null or non-group item yields zero.
                if (itemViewModel == null || !itemViewModel.IsItemGroup)
                    return decimal.Zero;

                // Matches the item's template ID against the service-charge list without regard to
                // case; a missing list or no match yields zero.
                var serviceChargeConfig = QOrderDBStatic.ListServiceCharges?.Find(o => o.ServiceChargeID?.ToLower() == itemViewModel.ServiceChargeTemplateID?.ToLower());
                if (serviceChargeConfig == null)
                    return decimal.Zero;

                // Type 1 is a flat charge per unit, for example quantity 3 at 2.00 gives 6.00; any
                // other type is a percentage of the modified regular price, for example 10.00 × 2
                // × 5% gives 1.00.
                if (serviceChargeConfig.ServiceChargeType == 1)
                    return itemViewModel.Quantity * serviceChargeConfig.ServiceChargeValue.GetValueOrDefault();

                return itemViewModel.RegularPriceModify * itemViewModel.Quantity * (serviceChargeConfig.ServiceChargeValue.GetValueOrDefault() / 100);
            }
            catch (Exception ex)
            {
                // Any failure is logged and treated as no fee.
                BraroLioQOderLogger.Error("Calculate_ExtraFeeForItem On MenuDeliveryViewModel", ex);
                return decimal.Zero;
            }
        }


        private void InitDatasetForCheckInventory(DataSet dataSet)
        {
            try
            {
                // Tables are added in this order: an empty SessionFull table, then
                // SaleReceiptDetails, then an empty IsPhoneApp table.
                var itemsBag = GetSaleReceiptDetails();
                dataSet.Tables.Add(new DataTable("SessionFull"));
                var tblDetail = new DataTable();
                // Only bag lines whose SaleReceiptDetailID is null or empty are included, so lines
                // that already have an ID are left out of the check.
                tblDetail = Utility.ConvertObjectVsDataTable.ListObjectToDataTable<SaleReceiptDetails>(itemsBag.Where(o => string.IsNullOrEmpty(o.SaleReceiptDetailID)).ToList());
                tblDetail.TableName = "SaleReceiptDetails";
                dataSet.Tables.Add(tblDetail);
                tblDetail = new DataTable();
                tblDetail.TableName = "IsPhoneApp";
                dataSet.Tables.Add(tblDetail);

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the dataset may be left with some of
                // its tables added.
                BraroLioQOderLogger.Error("InitDatasetForCheckInventory On PaymentDeliveryViewModel", ex.Message);
            }
        }
    }
}
