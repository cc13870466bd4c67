/*
 * Restores a recalled ticket into the table-ordering screen, decides whether the send button or
 * the pay button shows, and builds the requests and tip suggestions for ordering from a table.
 * SetAgainSaleReceipt copies the header and line data of findReceiptFromRecall into view-model
 * properties and ListSaleReceiptDetails. It then reapplies configuration, totals and button state,
 * in that order. Outgoing orders become a SaleReceiptsPhone header and SaleReceiptDetailsPhone
 * lines, packed as named DataTables in a DataSet, serialized to JSON and sent through
 * IRequestService, with sTargetAction and dsParamsNew holding the last action and payload. Tip
 * suggestions come from a comma-separated percentage list in AppSettings, and the Suggest handlers
 * toggle which one is chosen.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using SolveTro.Contracts.Base;
using SolveTro.Model;
using SolveTro.Model.CustomObject;
using SolveTro.Model.Class;
using SolveTro.Models;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Point = System.Drawing.Point;

#endregion

namespace SolveTro.ViewModels
{
    public partial class MenuFromTableViewModel : ViewModelBase
    {
        #region GET SaleReceipt From Recall

        /// <summary>
        /// Set again cho Cart
        /// </summary>
        private void SetAgainSaleReceipt()
        {
            // Any exception is logged and swallowed, so a failure part way through leaves the view
            // model with whatever was copied up to that point.
            try
            {
                // With no detail lines nothing is restored and only the button state is
                // recomputed, so ListSaleReceiptDetails keeps its previous contents.
                if (findReceiptFromRecall.SaleReceiptDetails != null)
                {
                    ItemViewModel itemView;
                    #region SaleReceipts

                    // Only the first header is read; any further entries in SaleReceipts are
                    // ignored.
                    if (findReceiptFromRecall.SaleReceipts != null && findReceiptFromRecall.SaleReceipts.Count > 0)
                    {
                        SaleReceipts saleReceiptsCurrent = findReceiptFromRecall.SaleReceipts[0];
                        if (saleReceiptsCurrent != null)
                        {
                            ServiceFee = saleReceiptsCurrent.ServiceFee;
                            ServiceFeePercent = saleReceiptsCurrent.ServiceFeePercent;

                            ServiceFeeTax = saleReceiptsCurrent.ServiceFeeTaxAmount;
                            // Percent mode is chosen when a percent is stored or when no fee
                            // amount is stored: percent 10 with fee 5 gives true, percent 0 with
                            // fee 0 gives true, and percent 0 with fee 5 gives false.
                            IsServiceFeePercent = ServiceFeePercent != 0 || ServiceFee == 0;
                          
                                
                            // The receipt's AreaFee goes to AreaFeePercent and its AreaFeeAmount
                            // goes to AreaFee.
                            AreaFeePercent = saleReceiptsCurrent.AreaFee;
                            AreaFee = saleReceiptsCurrent.AreaFeeAmount;
                            AreaFeeTax = saleReceiptsCurrent.AreaFeeTaxAmount;

                            // AreaFeePercent and Party_GratuityPercent set here are replaced by
                            // InitAgainConfig further down. ServiceChargeTaxRate is replaced there
                            // as well, unless a tax code detail is found without a matching tax
                            // authority.
                            Party_GratuityPercent = saleReceiptsCurrent.PartyServiceFee;
                            Party_Gratuity = saleReceiptsCurrent.PartyServiceFeeAmount;
                            Party_GratuityTax = saleReceiptsCurrent.PartyServiceFeeTaxAmount;
                            ServiceChargeTaxRate = saleReceiptsCurrent.ServiceChargeTaxRate;

                            // Null auto-gratuity values become 0.
                            AutoGratuityTax = saleReceiptsCurrent.AutoGratuityTaxAmount.GetValueOrDefault();
                            AutoGratuityAmount = saleReceiptsCurrent.AutoGratuityAmount.GetValueOrDefault();

                            TotalSVCFee = saleReceiptsCurrent.SVCFeeAmount;

                            TotalPAID = saleReceiptsCurrent.PaidAmount;
                            // TotalPAID holds the paid amount alone, while PAID adds the SVC fee
                            // paid: PaidAmount 50 and SVCFeePaidAmount 1.5 give TotalPAID 50 and
                            // PAID 51.5.
                            PAID = saleReceiptsCurrent.PaidAmount + saleReceiptsCurrent.SVCFeePaidAmount;

                            // The note set here is assigned again from the same field after the
                            // lines are loaded.
                            TicketNote = saleReceiptsCurrent.Comments;
                            TableID = saleReceiptsCurrent.TableID;

                            // One chained assignment gives both the numeric and the string guest
                            // count the value of GuestsNum.
                            NumberOfGuestsValue = NumberOfGuestsString = saleReceiptsCurrent.GuestsNum;
                        }
                    }

                    #endregion

                    #region SaleReceiptDetails

                    // The list is rebuilt from scratch, so lines shown before the recall are
                    // dropped.
                    ListSaleReceiptDetails = new ObservableCollection<ItemViewModel>();

                    // Items is made non-null here, so it is never null after this point.
                    if (findReceiptFromRecall.Items == null)
                    {
                        findReceiptFromRecall.Items = new List<Item>();
                    }

                    foreach (SaleReceiptDetails itemDetail in findReceiptFromRecall.SaleReceiptDetails)
                    {
                        #region fill view

                        // The line is matched to the catalog by ItemID. When there is no match,
                        // both department IDs become -9, the name falls back to the line
                        // description and ChangePrice is false.
                        Item item =
                            ObjectStatic.QOrderDBStatic.ListAllItem.FirstOrDefault(o =>
                                o.ItemID == itemDetail.ItemID);
                        itemView = new ItemViewModel();
                        itemView.SaleReceiptDetailID = itemDetail.SaleReceiptDetailID;
                        itemView.DepartmentID = item == null ? -9 : item.DepartmentID;
                        itemView.DeptDeptID = item == null ? -9 : item.DeptDeptID;
                        itemView.ItemID = itemDetail.ItemID;
                        itemView.GroupItemID = itemDetail.GroupID;
                        // ItemName prefers the catalog name, while ItemNameModify always keeps the
                        // description stored on the receipt line.
                        itemView.ItemName = item == null ? itemDetail.Description : item.ItemName;
                        itemView.ItemNameModify = itemDetail.Description;
                        // The base price and the modified price both start from the stored price;
                        // null nullable values on the line become 0 or false throughout.
                        itemView.RegularPrice = itemDetail.Price.GetValueOrDefault();
                        itemView.RegularPriceModify = itemDetail.Price.GetValueOrDefault();
                        itemView.Quantity = itemDetail.Quantity.GetValueOrDefault();
                        itemView.TaxRate = itemDetail.TaxRate.GetValueOrDefault();
                        itemView.Taxable = itemDetail.Taxable.GetValueOrDefault();
                        itemView.TaxCodeID = itemDetail.TaxCodeID;

                        itemView.ItemDiscountRate = itemDetail.ItemDiscountRate.GetValueOrDefault();
                        itemView.ItemDiscountValue = itemDetail.ItemDiscountValue.GetValueOrDefault();
                        itemView.TotalSaleDiscountPercent = itemDetail.TotalSaleDiscountPercent.GetValueOrDefault();
                        itemView.TotalSaleDiscountAmount = itemDetail.TotalSaleDiscountAmount.GetValueOrDefault();

                        // Line totals and tax are copied as stored on the receipt, not recomputed
                        // here.
                        itemView.TotalAmount = itemDetail.ExtendedPrice.GetValueOrDefault();
                        itemView.TotalTax = itemDetail.TaxAmount.GetValueOrDefault();

                        itemView.VisibleImageMinus = true;
                        itemView.VisibleQuantity = true;
                        itemView.ChangePrice = item != null && item.ChangePrice;
                        itemView.Status = itemDetail.Status.GetValueOrDefault();
                        itemView.IsCompItem = itemDetail.IsCompItem.GetValueOrDefault();

                        itemView.ReturnCode = itemDetail.ReturnCode;

                        itemView.EmployeeIDComp = itemDetail.EmployeeIDComp;
                        itemView.EmployeeNameCOMP = itemDetail.EmployeeNameCOMP;
                        itemView.PriceInitial = itemDetail.PriceInitial;
                        itemView.Attribute = itemDetail.Attribute;
                        // QuantityExistsReceipt stores the loaded quantity as a second copy next
                        // to Quantity.
                        itemView.QuantityExistsReceipt = itemDetail.Quantity.GetValueOrDefault();

                        #region Force modifier

                        //P : is modifier
                        //M|P : Required Modifier
                        var force = findReceiptFromRecall.SaleReceiptDetails.Where(o =>
                                o.GroupID == itemView.GroupItemID && o.PriceInitial == "P")
                            .FirstOrDefault();
                        // The first line in the same group marked "P" gives the divisor. An item
                        // line with quantity 4 whose group holds a "P" line of quantity 2 gets
                        // QuantityForceModifier 2, and a "P" line that is itself the first match
                        // gets 1. With no "P" line in the group, the value is left unset.
                        if (force != null)
                        {
                            itemView.QuantityForceModifier = itemView.Quantity / force.Quantity.GetValueOrDefault();
                        }

                        #endregion

                        // The sales view-model list supplies the image and detail description for
                        // the item.
                        var itemViewModel =
                            ObjectStatic.QOrderDBStatic.ListAllItemViewModelForSales.FirstOrDefault(o =>
                                o.ItemID == itemView.ItemID);

                        // Lines with a negative stored price get an empty image and description
                        // instead of the catalog values.
                        if (itemView.RegularPriceModify < 0)
                        {
                            itemView.UrlImage = string.Empty;
                            itemView.DetailDescription = string.Empty;
                        }
                        else
                        {
                            itemView.UrlImage = itemViewModel != null ? itemViewModel.UrlImage : null;
                            itemView.DetailDescription = itemViewModel != null ? itemViewModel.DetailDescription : null;
                        }

                        // IsExistsReceipt marks the line as already on the stored ticket;
                        // SetVisibleButtonSend treats any line without it as unsent.
                        itemView.IsExistsReceipt = true;
                        itemView.Comments = itemDetail.Comments;

                        // The template ID comes from the catalog item when it is empty, and stays
                        // null when the item was not found.
                        if (string.IsNullOrEmpty(itemView.ServiceChargeTemplateID))
                        {
                            itemView.ServiceChargeTemplateID = item?.ServiceChargeTemplateID;
                        }

                        //Cultulate ExtraFee For item
                        itemView.ExtraFeeAmountForItem = Calculate_ExtraFeeForItem(itemView);

                        // Lines are appended in the order of SaleReceiptDetails, after the extra
                        // fee above has been computed from the completed line.
                        ListSaleReceiptDetails.Add(itemView);

                        #endregion

                        // UpdateListItemAll is called once per loaded line, with the finished
                        // ItemViewModel.
                        UpdateListItemAll(itemView);
                    }

                    #endregion


                    // The table is looked up by the first header's TableID. If the table list is
                    // null or has no match, the ticket name falls back to the header comments.
                    if (findReceiptFromRecall.SaleReceipts != null && findReceiptFromRecall.SaleReceipts.Count > 0)
                    {
                        var dt = ObjectStatic.QOrderDBStatic.ListAllTable?.FirstOrDefault(o =>
                            o.TableID == findReceiptFromRecall.SaleReceipts[0]
                                .TableID);
                        if (dt != null)
                        {
                            // TableCurrent and TableOld are built as two separate TableModel
                            // instances from the same table row.
                            TableCurrent = new TableModel(dt);
                            TicketName = dt.TableName;
                            TableOld = new TableModel(dt);
                        }
                        else
                        {
                            TicketName = findReceiptFromRecall.SaleReceipts[0].Comments;
                        }

                        // TicketNote is set from the header comments in both branches.
                        TicketNote = findReceiptFromRecall.SaleReceipts[0].Comments;
                    }

                    // InitAgainConfig runs after the restore, so the settings-based labels, rates
                    // and area fee percent take over from the values read above.
                    InitAgainConfig();

                    // ChangeTicketNote is cleared before SetVisibleButtonSend runs, so the
                    // just-loaded note does not count as an unsent change.
                    ChangeTicketNote = false;

                    // UpdateTotaldetail runs before SetVisibleButtonSend, which may build tip
                    // suggestions from TotalAmount, TotalDiscount, TotalServiceCharge and
                    // TotalTax.
                    UpdateTotaldetail();

                    SetVisibleButtonSend();

                }
                else
                {
                    SetVisibleButtonSend();
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SetAgainSaleReceipt on SalesViewModel", ex);
            }
        }

        public void SetVisibleButtonSend()
        {
            // A null or empty cart hides both the send and the pay button.
            if (ListSaleReceiptDetails == null || ListSaleReceiptDetails.Count == 0)
            {
                ButtonSendVisible = false;
                ButtonPAYVisible = false;
            }
            else
            {
                // Send shows when any line is unsent or the note has changed, and pay shows
                // otherwise. One new line gives the Send Order label. All lines stored with a
                // changed note gives Send Notes. All lines stored with no note change shows Pay
                // instead.
                var check = ListSaleReceiptDetails.Any(o => !o.IsExistsReceipt);
                ButtonSendVisible = check || ChangeTicketNote;
                ButtonPAYVisible = !ButtonSendVisible;

                NameButtonSend = check ? _SendOrder : ChangeTicketNote ? _SendNotes : _SendOrder;
            }

            //check Button Tip
            if (ButtonPAYVisible && AppSettings.ShowSuggestTipPhoneApp)
            {
                //Show Tip phone
                TipSuggestsPercentVisible = true;
                // Suggestions are built only when the pay button shows and the setting is on;
                // otherwise they are hidden.
                InitDataForTIPSuggestion();
            }
            else
            {
                TipSuggestsPercentVisible = false;
                // Resetting to None drops any chosen suggestion whenever suggestions are hidden,
                // before CaculatorTipAmount runs.
                eTipSuggestionCurrent = eTipSuggestionType.None;
            }

            //Calculator Tip if exists
            CaculatorTipAmount();
        }

        /// <summary>
        /// Init lại Label, config for phone
        /// </summary>
        public void InitAgainConfig()
        {
            // Labels are read from AppSettings on every call; the SVC fee label falls back to "SVC
            // Fee" when its setting is empty.
            PartyGratuityLable = AppSettings.ServiceChargeName;
            AreaGratuityLable = AppSettings.GratuityName;
            SVCFeeLable = string.IsNullOrEmpty(AppSettings.SVCFeeLable) ? "SVC Fee" : AppSettings.SVCFeeLable;
            AutoGratuityLable = AppSettings.AutoGratuityName;

            // The service charge tax rate takes two lookups: the tax code detail for the
            // configured code, then the single rate of that detail's tax authority. No detail
            // gives 0, and a detail without a matching authority leaves the rate unchanged.
            var taxCodeDetail =
                ObjectStatic.QOrderDBStatic.ListAllTaxCodeDetail.FirstOrDefault(o =>
                    o.TaxCodeID == AppSettings.TaxCodeIDForServiceCharge);
            if (taxCodeDetail != null)
            {
                var taxAuthority = ObjectStatic.QOrderDBStatic.ListAllTaxAuthority.FirstOrDefault(o =>
                    o.TaxAuthorityID == taxCodeDetail.TaxAuthorityID);
                if (taxAuthority != null)
                {
                    ServiceChargeTaxRate = taxAuthority.SingleTaxRatePercentage;
                }
            }
            else
            {
                ServiceChargeTaxRate = 0;
            }


            // With no table, both the area fee percent and the amount are zero. With a table, only
            // the percent is set, taken from the table's area, or 0 when that area is not found.
            if (TableCurrent == null)
            {
                AreaFeePercent = AreaFee = 0;
            }
            else
            {
                var area = ObjectStatic.QOrderDBStatic.ListArea.Where(o => o.AreaID == TableCurrent.AreaID)
                    .FirstOrDefault();
                AreaFeePercent = area == null ? 0 : area.AreaFeePercent;
            }

            // The party gratuity percent always comes from settings, whatever the receipt held.
            Party_GratuityPercent = AppSettings.PartyServiceFee;
        }


        /// <summary>
        /// Function refresh form
        /// </summary>
        /// <param name="obj"></param>
        private void RefreshTicket(object obj)
        {
            try
            {
                // Nothing happens when no table is selected.
                if (TableCurrent == null)
                {
                    return;
                }

                // The inventory error is hidden before GetAgainTableID reloads the ticket for the
                // current table.
                ErrorInventoryVisible = false;
                GetAgainTableID(TableCurrent.TableID);
            }
            catch (Exception e)
            {
                // Only the exception message is logged here, not the exception itself.
                BraroLioQOderLogger.Error("RefreshTicket on MenuFromTableViewModel", e.Message);
            }
        }

        #endregion


        #region Function

        /// <summary>
        /// Both tables come from a single GetSaleReceiptDetails call, so the header sums and the
        /// detail rows describe the same set of lines. Each table is named after its type, and
        /// those names become the keys when the DataSet is serialized to JSON.
        /// </summary>
        private void InitDatasetForSaveOrUpdateForQConnect(DataSet dataSet)
        {
            List<SaleReceiptDetails> listSaleReceiptDetails = GetSaleReceiptDetails();
            DataTable table =
                ConvertObjectVsDataTable.ObjectToDataTable(GetSaleReceiptsPhone_Partial(listSaleReceiptDetails));
            table.TableName = nameof(SaleReceiptsPhone);
            dataSet.Tables.Add(table);

            table = new DataTable();
            table = ConvertObjectVsDataTable.ListObjectToDataTable(
                GetSaleReceiptDetailsPhone_Partial(listSaleReceiptDetails));
            table.TableName = nameof(SaleReceiptDetailsPhone);
            dataSet.Tables.Add(table);
        }

        /// <summary>
        /// Serializes the DataSet with Json.NET, which writes each table as a named array of rows.
        /// It then stores the action and payload in sTargetAction and dsParamsNew and sends them
        /// with NewProcessPhoneRequest. SaveNew picks the save action, otherwise the update action.
        /// Any failure is logged and returns an empty string, so callers get "" rather than an
        /// exception.
        /// </summary>
        private async Task<string> ResultSaveOrUpdateForQConnect(DataSet dataSet, bool SaveNew)
        {
            try
            {
                var _params = JsonConvert.SerializeObject(dataSet);

                sTargetAction = SaveNew ? $"SaveSaleReceiptsPhoneAndDetail" : "UpdateSaleReceiptsPhoneAndDetail";
                dsParamsNew = _params;


                return await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultSaveOrUpdateForQConnect on MenuFromTableViewModel", ex.Message);
                return string.Empty;
            }
        }

        #endregion

        #region Submit SaleReceipts (SaleReceiptsPhone)

        /// <summary>
        /// Builds the order header. Amounts count only lines with an empty SaleReceiptDetailID: new
        /// lines with extended prices 10 and 5 and tax 0.80 and 0.40 give TaxAmount 1.20 and
        /// TotalAmount 16.20. Any exception is swallowed and the partly filled header is returned.
        /// </summary>
        private SaleReceiptsPhone GetSaleReceiptsPhone_Partial(List<SaleReceiptDetails> receiptDetails)
        {
            var o = new SaleReceiptsPhone();
            try
            {
                o.TaxAmount = receiptDetails.Where(i => String.IsNullOrEmpty(i.SaleReceiptDetailID))
                    .Sum(p => p.TaxAmount);
                o.TotalAmount = receiptDetails.Where(i => String.IsNullOrEmpty(i.SaleReceiptDetailID))
                    .Sum(p => p.ExtendedPrice);
                o.TotalAmount = o.TotalAmount + o.TaxAmount;
                o.DateCreated = DateTime.Now;
                o.PickUpDateTime = DateTime.Now;
                o.StatusProcess = eStatusProcess.Pending;

                //for inforamtion
                string name = TableCurrent != null ? TableCurrent.TableName : string.Empty;
                // Comments join the table name and the note with " - ": table "T5" with note "No
                // ice" gives "T5 - No ice". Either part alone is used as it is, and with neither
                // the result is an empty string.
                if (!String.IsNullOrEmpty(TicketNote))
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        name += " - ";
                    }

                    name += TicketNote;
                }

                o.Comments = name;

                //Customer info
                o.CustomerName = $"{AppSettings.UserInfo?.FirstName} {AppSettings.UserInfo?.LastName}";
                // When UserInfo is null, the customer name becomes a single space and the address,
                // email and phone become null.
                o.CustomerAddress = AppSettings.UserInfo?.AddressFull;
                o.CustomerEmail = AppSettings.UserInfo?.Email;
                o.CustomerPhone = AppSettings.UserInfo?.PhoneNumber;
                o.StatusProcess = eStatusProcess.Pending;

                //for from table
                o.OrderType = eOrderType.Order_From_My_Table.ToString();
                // The header ID is not generated here; it is read from
                // Utility_Config.SaleReceiptPhoneIDCurrent_Table.
                o.ID = Utility_Config.SaleReceiptPhoneIDCurrent_Table;

                //for from table
                ClsInfoExpand_SaleReceiptsPhone expand = new ClsInfoExpand_SaleReceiptsPhone();
                // Table ID and name are carried as a JSON string in Expand; both are null when no
                // table is selected.
                expand.TableID = TableCurrent?.TableID;
                expand.TableName = TableCurrent?.TableName;
                o.Expand = JsonConvert.SerializeObject(expand);
            }
            catch (Exception e)
            {
            }

            return o;
        }


        /// <summary>
        /// Converts only the lines whose SaleReceiptID is empty into phone detail rows, each with
        /// SaleReceiptID set to an empty string. If an exception is thrown, the loop stops and the
        /// rows built so far are returned.
        /// </summary>
        private List<SaleReceiptDetailsPhone> GetSaleReceiptDetailsPhone_Partial(
            List<SaleReceiptDetails> ListSaleReceiptDetails)
        {
            List<SaleReceiptDetailsPhone> o = new List<SaleReceiptDetailsPhone>();
            try
            {
                SaleReceiptDetailsPhone item = null;
                foreach (var saleReceiptDetail in ListSaleReceiptDetails)
                {
                    if (String.IsNullOrEmpty(saleReceiptDetail.SaleReceiptID))
                    {
                        item = new SaleReceiptDetailsPhone();

                        item.ItemID = saleReceiptDetail.ItemID;
                        item.TaxAmount = saleReceiptDetail.TaxAmount;
                        item.Range = saleReceiptDetail.Range;
                        item.SaleReceiptID = String.Empty;
                        item.Price = saleReceiptDetail.Price;
                        item.ExtendedPrice = saleReceiptDetail.ExtendedPrice;
                        item.GroupID = saleReceiptDetail.GroupID;
                        item.Description = saleReceiptDetail.Description;
                        item.Description2 = saleReceiptDetail.Description2;
                        item.Quantity = saleReceiptDetail.Quantity;

                        item.PriceInitial = saleReceiptDetail.PriceInitial;
                        item.Attribute = saleReceiptDetail.Attribute;
                        item.Comments = saleReceiptDetail.Comments;
                        item.PriceInitial = saleReceiptDetail.PriceInitial;
                        item.Attribute = saleReceiptDetail.Attribute;

                        o.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
            }

            return o;
        }

        #endregion

        #region Check Available Time Deliver 

        /// <summary>
        /// Unlike the other request helpers, this one takes an already serialized payload and sends
        /// it as AwaitAcceptFromStores. Failures are logged and give an empty string.
        /// </summary>
        private async Task<string> ResultAwaitAcceptFromServer(string _params)
        {
            try
            {
                sTargetAction = "AwaitAcceptFromStores";
                dsParamsNew = _params;

                return await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultAwaitAcceptFromServer on MenuFromTableViewModel", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Only the header table is added; detail rows are not part of the time check payload.
        /// </summary>
        private void InitDatasetCheckTimeServer(DataSet dataSet)
        {
            DataTable table =
                ConvertObjectVsDataTable.ObjectToDataTable(GetSaleReceiptsPhone_Partial(GetSaleReceiptDetails()));
            table.TableName = nameof(SaleReceiptsPhone);
            dataSet.Tables.Add(table);
        }

        /// <summary>
        /// Sends the DataSet JSON as CheckValidTimeOrderForPhone. It shares sTargetAction and
        /// dsParamsNew with the other requests, so those fields hold whichever request ran last.
        /// </summary>
        private async Task<string> ResultCheckTimeServer(DataSet dataSet)
        {
            try
            {
                var _params = JsonConvert.SerializeObject(dataSet);
                sTargetAction = "CheckValidTimeOrderForPhone";
                dsParamsNew = _params;


                return await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultCheckTimeServer on MenuFromTableViewModel", ex.Message);
                return string.Empty;
            }
        }

        #endregion

        #region TIP Suggestion

        /// <summary>
        /// Fills up to four suggestion slots, each with a percentage, a displayed value of tip plus
        /// any SVC fee, the SVC fee kept on its own, and a visibility flag. Any exception is logged
        /// and swallowed.
        /// </summary>
        private void InitDataForTIPSuggestion()
        {
            try
            {
                // Nothing is recomputed when suggestions are off or the percentage list is empty,
                // so the earlier suggestion values stay.
                if (AppSettings.ShowSuggestTipPhoneApp && !string.IsNullOrEmpty(AppSettings.CCSuggestedTipsPhoneApp))
                {
                    // TipSuggestionCalculate picks the base. With TotalAmount 100, TotalDiscount
                    // 10, TotalServiceCharge 5 and TotalTax 8, the base is 103 when the setting is
                    // true and 87 when it is false.
                    decimal totalBeforeTax = AppSettings.TipSuggestionCalculate
                        ? TotalAmount - TotalDiscount + TotalServiceCharge + TotalTax
                        : TotalAmount - TotalDiscount + TotalServiceCharge - TotalTax;


                    decimal tipCalculator = 0;
                    decimal svcFee = 0;

                    // The setting holds up to four comma-separated percentages. Entries after the
                    // fourth are ignored, and a slot with no entry keeps its previous visibility.
                    var tips = AppSettings.CCSuggestedTipsPhoneApp.Split(',').ToList();
                    if (tips != null)
                    {
                        decimal value = 0;
                        if (tips.Count > 0)
                        {
                            // A failed parse leaves value at 0. A value of 0 or below hides the
                            // slot but keeps its earlier TipSuggest1 and TipSuggest1Value.
                            decimal.TryParse(tips[0], out value);
                            if (value > 0)
                            {
                                TipSuggest1 = value;
                                //----Calculator TIP ---------------

                                tipCalculator = Math.Round(totalBeforeTax * TipSuggest1 / 100, 2,
                                    MidpointRounding.AwayFromZero);

                                //----Calculator SVC fee if exists ---------------

                                if (AppSettings.UsingTipInLine)
                                {
                                    // An SVC fee is added only when tip-in-line is on,
                                    // MaxAmountPhone is nonzero and at or above the base, and
                                    // SVCFeeModePhone is not 1. For example, a base of 87 at 18%
                                    // gives a tip of 15.66; with SVCFee 3 the fee is 0.47 and
                                    // TipSuggest1Value is 16.13.
                                    if (AppSettings.MaxAmountPhone == 0 ||
                                        totalBeforeTax > AppSettings.MaxAmountPhone)
                                    {
                                        svcFee = 0;
                                    }
                                    else
                                    {
                                        svcFee = AppSettings.SVCFeeModePhone == 1
                                            ? 0
                                            : Math.Round(
                                                tipCalculator * AppSettings.SVCFee / 100, 2,
                                                MidpointRounding.AwayFromZero);
                                    }
                                }
                                else
                                {
                                    svcFee = 0;
                                }

                                // _SVCFeeTip1 keeps the fee on its own, so Suggest1 can copy it
                                // into _SVCTipCurrent.
                                _SVCFeeTip1 = svcFee;
                                TipSuggest1Value = tipCalculator + svcFee;
                            }

                            TipSuggest1Visible = value > 0;
                        }

                        // Slots two to four repeat the same steps, each with its own list entry,
                        // fee field and value.
                        if (tips.Count > 1)
                        {
                            decimal.TryParse(tips[1], out value);
                            if (value > 0)
                            {
                                TipSuggest2 = value;
                                //----Calculator TIP ---------------

                                tipCalculator = Math.Round(totalBeforeTax * TipSuggest2 / 100, 2,
                                    MidpointRounding.AwayFromZero);

                                //----Calculator SVC fee if exists ---------------

                                if (AppSettings.UsingTipInLine)
                                {
                                    if (AppSettings.MaxAmountPhone == 0 ||
                                        totalBeforeTax > AppSettings.MaxAmountPhone)
                                    {
                                        svcFee = 0;
                                    }
                                    else
                                    {
                                        svcFee = AppSettings.SVCFeeModePhone == 1
                                            ? 0
                                            : Math.Round(
                                                tipCalculator * AppSettings.SVCFee / 100, 2,
                                                MidpointRounding.AwayFromZero);
                                    }
                                }
                                else
                                {
                                    svcFee = 0;
                                }

                                _SVCFeeTip2 = svcFee;
                                TipSuggest2Value = tipCalculator + svcFee;
                            }

                            TipSuggest2Visible = value > 0;
                        }

                        if (tips.Count > 2)
                        {
                            decimal.TryParse(tips[2], out value);
                            if (value > 0)
                            {
                                TipSuggest3 = value;
                                //----Calculator TIP ---------------

                                tipCalculator = Math.Round(totalBeforeTax * TipSuggest3 / 100, 2,
                                    MidpointRounding.AwayFromZero);

                                //----Calculator SVC fee if exists ---------------

                                if (AppSettings.UsingTipInLine)
                                {
                                    if (AppSettings.MaxAmountPhone == 0 ||
                                        totalBeforeTax > AppSettings.MaxAmountPhone)
                                    {
                                        svcFee = 0;
                                    }
                                    else
                                    {
                                        svcFee = AppSettings.SVCFeeModePhone == 1
                                            ? 0
                                            : Math.Round(
                                                tipCalculator * AppSettings.SVCFee / 100, 2,
                                                MidpointRounding.AwayFromZero);
                                    }
                                }
                                else
                                {
                                    svcFee = 0;
                                }

                                _SVCFeeTip3 = svcFee;
                                TipSuggest3Value = tipCalculator + svcFee;
                            }

                            TipSuggest3Visible = value > 0;
                        }

                        if (tips.Count > 3)
                        {
                            decimal.TryParse(tips[3], out value);
                            if (value > 0)
                            {
                                TipSuggest4 = value;

                                //----Calculator TIP ---------------

                                tipCalculator = Math.Round(totalBeforeTax * TipSuggest4 / 100, 2,
                                    MidpointRounding.AwayFromZero);

                                //----Calculator SVC fee if exists ---------------

                                if (AppSettings.UsingTipInLine)
                                {
                                    if (AppSettings.MaxAmountPhone == 0 ||
                                        totalBeforeTax > AppSettings.MaxAmountPhone)
                                    {
                                        svcFee = 0;
                                    }
                                    else
                                    {
                                        svcFee = AppSettings.SVCFeeModePhone == 1
                                            ? 0
                                            : Math.Round(
                                                tipCalculator * AppSettings.SVCFee / 100, 2,
                                                MidpointRounding.AwayFromZero);
                                    }
                                }
                                else
                                {
                                    svcFee = 0;
                                }

                                _SVCFeeTip4 = svcFee;
                                TipSuggest4Value = tipCalculator + svcFee;
                            }

                            TipSuggest4Visible = value > 0;
                        }
                    }

                    // A typed-in other amount is cleared unless the other option is the current
                    // choice.
                    if (eTipSuggestionCurrent != eTipSuggestionType.SuggestionOther)
                    {
                        TipSuggestOtherValue = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SolveTro.Utility.Logs.BraroLioQOderLogger.Error("InitDataForTIPSuggestion On MenuDeliveryViewModel", ex);
            }
        }

        #region Funtion Suggestion 

        /// <summary>
        /// Tapping the chosen suggestion again clears it to None, and tapping another one selects
        /// that one. The tap is ignored when AppSettings.CheckIsOpened_DoubleClick() returns true.
        /// </summary>
        private void Suggest1(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick())
            {
                return;
            }

            eTipSuggestionCurrent = eTipSuggestionCurrent == eTipSuggestionType.Suggestion1
                ? eTipSuggestionType.None
                : eTipSuggestionType.Suggestion1;

            CaculatorTipAmount();

            // _SVCTipCurrent is set after CaculatorTipAmount runs and takes _SVCFeeTip1 even when
            // the tap cleared the choice; _IsCustomTip is turned off either way.
            _SVCTipCurrent = _SVCFeeTip1;
            _IsCustomTip = false;
        }

        /// <summary>
        /// Works the same toggle as Suggest1 for the second suggestion, using _SVCFeeTip2.
        /// </summary>
        void Suggest2(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick())
            {
                return;
            }

            eTipSuggestionCurrent = eTipSuggestionCurrent == eTipSuggestionType.Suggestion2
                ? eTipSuggestionType.None
                : eTipSuggestionType.Suggestion2;

            CaculatorTipAmount();

            _SVCTipCurrent = _SVCFeeTip2;
            _IsCustomTip = false;
        }

        /// <summary>
        /// Works the same toggle as Suggest1 for the third suggestion, using _SVCFeeTip3.
        /// </summary>
        void Suggest3(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick())
            {
                return;
            }

            eTipSuggestionCurrent = eTipSuggestionCurrent == eTipSuggestionType.Suggestion3
                ? eTipSuggestionType.None
                : eTipSuggestionType.Suggestion3;

            CaculatorTipAmount();

            _SVCTipCurrent = _SVCFeeTip3;
            _IsCustomTip = false;
        }

        /// <summary>
        /// Works the same toggle as Suggest1 for the fourth suggestion, using _SVCFeeTip4.
        /// </summary>
        void Suggest4(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick())
            {
                return;
            }

            eTipSuggestionCurrent = eTipSuggestionCurrent == eTipSuggestionType.Suggestion4
                ? eTipSuggestionType.None
                : eTipSuggestionType.Suggestion4;

            CaculatorTipAmount();

            _SVCTipCurrent = _SVCFeeTip4;
            _IsCustomTip = false;
        }

        #endregion

        #endregion
    }
}
