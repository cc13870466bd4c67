/*
 * Handles pickup-time selection, tip suggestions and order totals for the menu screen.
 * SetPickupTimeDefault reads the server clock and passes it through GetPickupTimeValid. That
 * method moves the time onto a five-minute mark inside the store's hours for that weekday. For
 * today, it also keeps the time no earlier than now plus AppSettings.TimeForPickUpFromCurrentTime
 * minutes. RefreshPickupTime then turns ReceivedDate into a status sentence.
 * InitDataForTIPSuggestion turns the configured percentage list into up to four tip amounts; the
 * Suggest handlers record the choice in eTipSuggestionCurrent, and CaculatorTipAmount highlights
 * it and recomputes the SVC fee and final total.
 */
using SolveTro.Model;
using SolveTro.Model.CustomObject;
using SolveTro.ObjectStatic;
using SolveTro.Services;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using SolveTro.Views;
using Prism.Commands;
using Prism.Services;
using Syncfusion.ListView.XForms;
using Syncfusion.SfDataGrid.XForms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public partial class MenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to false by each preset tip handler and to true by SuggestOther, even when the
        /// entered amount is zero.
        /// </summary>
        bool _IsCustomTip = false;
        /// <summary>
        /// Receives the SVC fee of the preset tapped last. It is copied on every tap, including a
        /// tap that clears the selection.
        /// </summary>
        decimal _SVCTipCurrent = 0;
        /// <summary>
        /// Per-preset SVC fee portions filled by InitDataForTIPSuggestion. Each TipSuggestNValue
        /// already includes its fee, and these keep the fee part separately.
        /// </summary>
        decimal _SVCFeeTip1 = 0;
        decimal _SVCFeeTip2 = 0;
        decimal _SVCFeeTip3 = 0;
        decimal _SVCFeeTip4 = 0;

        #region Properties Item default when load App

        /// <summary>
        /// Currency text of TotalMoneyAmount, rebuilt in the current culture each time
        /// CaculatorTipAmount runs.
        /// </summary>
        public string TotalMoney { get { return _TotalMoney; } set { _TotalMoney = value; OnPropertyChanged(); } }
        /// <summary>
        /// Numeric order total that CaculatorTipAmount uses as the base for the SVC fee and the
        /// final total.
        /// </summary>
        decimal TotalMoneyAmount = 0;
        /// <summary>
        /// These auto-properties raise no OnPropertyChanged, unlike the string properties with
        /// backing fields around them.
        /// </summary>
        public decimal TotalPAID { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalServiceCharge { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalTax { get; set; }
        /// <summary>
        /// Set by InitAgainConfig, which falls back to "SVC Fee" when the configured label is
        /// empty.
        /// </summary>
        public string SVCFeeLable { get { return _SVCFeeLable; } set { _SVCFeeLable = value; OnPropertyChanged(); } }
        public decimal TotalSVCFee { get; set; }
        /// <summary>
        /// Becomes "Final Total" when a tip or an SVC fee is part of the total, and "Total"
        /// otherwise.
        /// </summary>
        public string FinalTotal_Label { get { return _FinalTotal_Label; } set { _FinalTotal_Label = value; OnPropertyChanged(); } }
        public decimal FinalTotal { get; set; }
        public string FinalTotalText { get { return _FinalTotalText; } set { _FinalTotalText = value; OnPropertyChanged(); } }
        public string PartyGratuityLable { get; set; }
        /// <summary>
        /// Tax rate of the service-charge tax code, looked up in InitAgainConfig. It is 0 when that
        /// code has no TaxCodeDetail.
        /// </summary>
        public decimal ServiceChargeTaxRate { get; set; }
        public decimal Party_GratuityPercent { get; set; }
        public string AutoGratuityLable { get; set; }

        #endregion Properties Item default when load App

        #region Properties config for AboutMeApp

        /// <summary>
        /// Pickup status sentence built by RefreshPickupTime, or "Closed".
        /// </summary>
        public string ReceivedDateString { get { return _ReceivedDateString; } set { _ReceivedDateString = value; OnPropertyChanged(); } }
        /// <summary>
        /// Raised to true by every adjustment GetPickupTimeValid makes to a requested time. That
        /// method never clears it.
        /// </summary>
        public bool ReloadDataSourcePickupTime = false;
        public DateTime ReceivedDate { get { return _ReceivedDate; } set { _ReceivedDate = value; OnPropertyChanged(); } }
        public decimal TipAmount { get; set; }
        public bool TipSuggest1Visible { get; set; }
        public bool TipSuggest2Visible { get; set; }
        public bool TipSuggest3Visible { get; set; }
        public bool TipSuggest4Visible { get; set; }
        /// <summary>
        /// Percentages parsed from AppSettings.CCSuggestedTipsPhoneApp. An entry that is missing or
        /// not positive leaves the old number here and only hides its button.
        /// </summary>
        public decimal TipSuggest1 { get; set; }
        public decimal TipSuggest2 { get; set; }
        public decimal TipSuggest3 { get; set; }
        public decimal TipSuggest4 { get; set; }
        /// <summary>
        /// Tip amounts in money, each already including its SVC fee portion, which
        /// CaculatorTipAmount copies into TipAmount when selected.
        /// </summary>
        public decimal TipSuggest1Value { get; set; }
        public decimal TipSuggest2Value { get; set; }
        public decimal TipSuggest3Value { get; set; }
        public decimal TipSuggest4Value { get; set; }
        /// <summary>
        /// Amount entered through SuggestOther. It is zeroed whenever suggestions are rebuilt while
        /// the custom choice is not active.
        /// </summary>
        public decimal TipSuggestOtherValue { get; set; }
        /// <summary>
        /// Colour strings reset to defaults by CaculatorTipAmount, which then marks only the
        /// selected choice with the selected colours.
        /// </summary>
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
        /// Returns the requested pickup time moved onto an allowed five-minute mark. Times before
        /// opening round up to the opening mark, and times at or after closing round down to the
        /// closing mark. When the date is today, times earlier than server time plus the lead
        /// minutes round up to that point. On an exception it logs the error and returns the value
        /// as far as it was adjusted.
        /// </summary>
        private DateTime GetPickupTimeValid(DateTime value)
        {
            try
            {
                int _MinuteFromSection = 0;
                int _MinuteFromMod = 0;
                DateTime _CurrentTimeServer = Utility_Common.DateTimeServer;
                DateTime timetmp;

                // First lead-time pass, applied before store hours are read. When no hours are
                // configured for the weekday, this is the only adjustment.
                if (value.Date == Utility_Common.DateTimeServer.Date)
                {
                    // Earliest allowed time today is server time plus the configured lead minutes.
                    _CurrentTimeServer = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime);

                    if (value.TimeOfDay < _CurrentTimeServer.TimeOfDay)
                    {
                        // Rounds up to the next five-minute mark. Example: 10:27 gives section 5
                        // and remainder 2, so 10:00 plus 25 plus 5 is 10:30. At 10:58 the sum is
                        // 60 minutes, and AddMinutes carries it to 11:00.
                        _MinuteFromSection = _CurrentTimeServer.Minute / 5;
                        _MinuteFromMod = _CurrentTimeServer.Minute % 5;

                        timetmp = new DateTime(_CurrentTimeServer.Year, _CurrentTimeServer.Month, _CurrentTimeServer.Day, _CurrentTimeServer.Hour, 0, 0);
                        value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                        ReloadDataSourcePickupTime = true;
                    }
                }

                // Opening ranges for the weekday of the possibly shifted value. Their hours and
                // minutes are laid onto value.Date, with a null part counting as zero.
                List<StoreTimeOpenAndDetail> list_storeTime = Utility_Common.GetList_OpenTime_ByDayOfWeek(value.DayOfWeek);
                if (list_storeTime != null && list_storeTime.Count > 0)
                {
                    if (list_storeTime.Count == 1)
                    {
                        StoreTimeOpenAndDetail storeTime = list_storeTime[0];
                        DateTime timeFrom = (value.Date.AddHours(storeTime.FromHour.GetValueOrDefault())).AddMinutes(storeTime.FromMinute.GetValueOrDefault());
                        DateTime timeTo = (value.Date.AddHours(storeTime.ToHour.GetValueOrDefault())).AddMinutes(storeTime.ToMinute.GetValueOrDefault());

                        // A time equal to opening also passes through here, so an opening such as
                        // 9:03 moves any time up to 9:05.
                        if (value.TimeOfDay <= timeFrom.TimeOfDay)
                        {
                            _MinuteFromSection = timeFrom.Minute / 5;
                            _MinuteFromMod = timeFrom.Minute % 5;

                            timetmp = new DateTime(timeFrom.Year, timeFrom.Month, timeFrom.Day, timeFrom.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                        else if (value.TimeOfDay >= timeTo.TimeOfDay)
                        {
                            // The remainder is forced to zero, so closing rounds down. Example: a
                            // close at 21:47 gives 45 minutes, so 21:45.
                            _MinuteFromSection = timeTo.Minute / 5;
                            _MinuteFromMod = 0;

                            timetmp = new DateTime(timeTo.Year, timeTo.Month, timeTo.Day, timeTo.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                    }
                    else
                    {
                        // With several ranges, only their outer envelope is used: the earliest
                        // start and the latest end. A time lying between two ranges is left as it
                        // is.
                        DateTime timeFrom = DateTime.MinValue;
                        DateTime timeTo = DateTime.MinValue;
                        DateTime timeFrom_Final = DateTime.MinValue;
                        DateTime timeTo_Final = DateTime.MinValue;

                        foreach (StoreTimeOpenAndDetail storeTime in list_storeTime)
                        {
                            timeFrom = (value.Date.AddHours(storeTime.FromHour.GetValueOrDefault())).AddMinutes(storeTime.FromMinute.GetValueOrDefault());
                            timeTo = (value.Date.AddHours(storeTime.ToHour.GetValueOrDefault())).AddMinutes(storeTime.ToMinute.GetValueOrDefault());

                            // MinValue marks "not yet set", so the first range always initialises
                            // both bounds.
                            if (timeFrom_Final == DateTime.MinValue || timeFrom_Final > timeFrom)
                            {
                                timeFrom_Final = timeFrom;
                            }

                            if (timeTo_Final == DateTime.MinValue || timeTo_Final < timeTo)
                            {
                                timeTo_Final = timeTo;
                            }
                        }

                        // Lead-time floor applied before the envelope clamp, so the clamp below
                        // sees a time that is already past now plus the lead minutes.
                        if (value.Date == Utility_Common.DateTimeServer.Date)
                        {
                            _CurrentTimeServer = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime);

                            if (value.TimeOfDay < _CurrentTimeServer.TimeOfDay)
                            {
                                _MinuteFromSection = _CurrentTimeServer.Minute / 5;
                                _MinuteFromMod = _CurrentTimeServer.Minute % 5;

                                timetmp = new DateTime(_CurrentTimeServer.Year, _CurrentTimeServer.Month, _CurrentTimeServer.Day, _CurrentTimeServer.Hour, 0, 0);
                                value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                                ReloadDataSourcePickupTime = true;
                            }
                        }

                        if (value.TimeOfDay <= timeFrom_Final.TimeOfDay)
                        {
                            _MinuteFromSection = timeFrom_Final.Minute / 5;
                            _MinuteFromMod = timeFrom_Final.Minute % 5;

                            timetmp = new DateTime(timeFrom_Final.Year, timeFrom_Final.Month, timeFrom_Final.Day, timeFrom_Final.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                        else if (value.TimeOfDay >= timeTo_Final.TimeOfDay)
                        {
                            _MinuteFromSection = timeTo_Final.Minute / 5;
                            _MinuteFromMod = 0;

                            timetmp = new DateTime(timeTo_Final.Year, timeTo_Final.Month, timeTo_Final.Day, timeTo_Final.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                    }

                    // Final lead-time pass after any clamp to store hours. Because it runs last,
                    // the lead time wins. If closing is earlier than now plus the lead minutes,
                    // the result lands after closing.
                    if (value.Date == Utility_Common.DateTimeServer.Date)
                    {
                        _CurrentTimeServer = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime);

                        if (value.TimeOfDay < _CurrentTimeServer.TimeOfDay)
                        {
                            _MinuteFromSection = _CurrentTimeServer.Minute / 5;
                            _MinuteFromMod = _CurrentTimeServer.Minute % 5;

                            timetmp = new DateTime(_CurrentTimeServer.Year, _CurrentTimeServer.Month, _CurrentTimeServer.Day, _CurrentTimeServer.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ReceivedDate On MenuViewModel", ex);
            }

            return value;
        }

        /// <summary>
        /// Reloads the server clock, sets ReceivedDate to the earliest valid pickup from now, and
        /// then builds its text. GetPickupTimeValid reads Utility_Common.DateTimeServer, so
        /// InitDateTimeFromServer has to run first.
        /// </summary>
        public void SetPickupTimeDefault()
        {
            Utility_Common.InitDateTimeFromServer();
            ReceivedDate = GetPickupTimeValid(Utility_Common.DateTimeServer);
            RefreshPickupTime();
        }

        /// <summary>
        /// Builds ReceivedDateString from ReceivedDate and then calls SetPickupTimeCustom. Any
        /// exception is logged, and in that case the string may stay unchanged.
        /// </summary>
        public void RefreshPickupTime()
        {
            try
            {
                Utility_Common.InitDateTimeFromServer();

                // A weekday reported as closed gets "Closed" without checking the hours.
                if (!Utility_Common.CheckOpenCloseWithDay(ReceivedDate.DayOfWeek))
                {
                    ReceivedDateString = "Closed";
                }
                else
                {
                    List<StoreTimeOpenAndDetail> listStoreTime = Utility_Common.GetList_OpenTime_ByDayOfWeek(ReceivedDate.DayOfWeek);
                    if (listStoreTime != null)
                    {
                        // Ranges are ordered by SortStoreOpenTime (null counts as 0) before the
                        // hour check. A null list is passed on unchanged.
                        listStoreTime = listStoreTime.OrderBy(o => o.SortStoreOpenTime.GetValueOrDefault()).ToList();
                    }

                    if (!Utility_Common.CheckOpenCloseWithHour(listStoreTime, ReceivedDate, true))
                    {
                        ReceivedDateString = "Closed";
                    }
                    else if (ReceivedDate.Date == Utility_Common.DateTimeServer.Date)
                    {
                        ReceivedDateString = "Ready to pickup today at " + ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace());
                    }
                    else if (ReceivedDate.Date == Utility_Common.DateTimeServer.Date.AddDays(1).Date)
                    {
                        ReceivedDateString = "Ready to pickup tomorrow at " + ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace());
                    }
                    else
                    {
                        ReceivedDateString = "Ready to pickup " + ReceivedDate.ToString(constFormat.GetFormatDatePicker()) + " at " + ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace());
                    }
                }

                SetPickupTimeCustom();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("RefreshPickupTime On MenuViewModel", ex);
            }
        }

        private void CurbsideInstructions(object obj)
        {
            // Ignored while IsBusy is set; otherwise the configured pickup instructions are shown
            // in an information dialog titled with their label.
            if (IsBusy) return;

            string Instructions = AppSettings.PickUpInstructions;
            _dialogService.ShowDialog(Instructions, AppSettings.PickUpInstructionsLable, "OK", eMessage.Information);
        }

        #endregion Properties config for AboutMeApp

        #region TIP Suggestion

        /// <summary>
        /// Builds up to four preset tip buttons from the comma-separated percentage list. It runs
        /// only when suggestions are enabled and the list is not empty. A failure is logged, and
        /// any presets already filled stay in place.
        /// </summary>
        private void InitDataForTIPSuggestion()
        {
            try
            {
                if (AppSettings.ShowSuggestTipPhoneApp && !string.IsNullOrEmpty(AppSettings.CCSuggestedTipsPhoneApp))
                {
                    // The tip base includes tax when TipSuggestionCalculate is on and subtracts it
                    // otherwise. Example: amount 50, discount 5, service charge 0 and tax 4 give
                    // 49 or 41.
                    decimal totalConfirm = AppSettings.TipSuggestionCalculate ? (TotalAmount - TotalDiscount + TotalServiceCharge + TotalTax) : (TotalAmount - TotalDiscount + TotalServiceCharge - TotalTax);
                    decimal tipvalue = 0;
                    decimal svcFee = 0;

                    // Entries after the fourth are ignored. decimal.TryParse accepts surrounding
                    // spaces in the default number style, and it sets value to 0 on failure, so a
                    // bad entry cannot inherit the previous entry's number.
                    List<string> list_suggest = AppSettings.CCSuggestedTipsPhoneApp.Split(',').ToList();
                    if (list_suggest != null)
                    {
                        decimal value = 0;

                        if (list_suggest.Count > 0)
                        {
                            decimal.TryParse(list_suggest[0], out value);

                            if (value > 0)
                            {
                                TipSuggest1 = value;
                                // Tip rounded to cents, with halves rounded away from zero.
                                // Example: 18% of 49 is 8.82.
                                tipvalue = Math.Round((totalConfirm * TipSuggest1) / 100, 2, MidpointRounding.AwayFromZero);

                                if (AppSettings.UsingTipInLine)
                                {
                                    // An SVC fee is added to the tip only with in-line tips and a
                                    // non-zero MaxAmountPhone the base does not exceed, and not in
                                    // mode 1. Example: an SVCFee of 3 on 8.82 gives 0.2646, which
                                    // rounds to 0.26, so the button value is 9.08.
                                    if (AppSettings.MaxAmountPhone == 0 || totalConfirm > AppSettings.MaxAmountPhone)
                                        svcFee = 0;
                                    else
                                        svcFee = AppSettings.SVCFeeModePhone == 1 ? 0 : Math.Round((tipvalue * AppSettings.SVCFee) / 100, 2, MidpointRounding.AwayFromZero);
                                }
                                else
                                    svcFee = 0;

                                _SVCFeeTip1 = svcFee;
                                TipSuggest1Value = tipvalue + svcFee;
                            }

                            // Visibility follows the parsed number even when the earlier branch
                            // left old amounts in place.
                            TipSuggest1Visible = value > 0;
                        }

                        if (list_suggest.Count > 1)
                        {
                            decimal.TryParse(list_suggest[1], out value);

                            if (value > 0)
                            {
                                TipSuggest2 = value;
                                tipvalue = Math.Round((totalConfirm * TipSuggest2) / 100, 2, MidpointRounding.AwayFromZero);

                                if (AppSettings.UsingTipInLine)
                                {
                                    if (AppSettings.MaxAmountPhone == 0 || totalConfirm > AppSettings.MaxAmountPhone)
                                        svcFee = 0;
                                    else
                                        svcFee = AppSettings.SVCFeeModePhone == 1 ? 0 : Math.Round((tipvalue * AppSettings.SVCFee) / 100, 2, MidpointRounding.AwayFromZero);
                                }
                                else
                                    svcFee = 0;

                                _SVCFeeTip2 = svcFee;
                                TipSuggest2Value = tipvalue + svcFee;
                            }

                            TipSuggest2Visible = value > 0;
                        }

                        if (list_suggest.Count > 2)
                        {
                            decimal.TryParse(list_suggest[2], out value);

                            if (value > 0)
                            {
                                TipSuggest3 = value;
                                tipvalue = Math.Round((totalConfirm * TipSuggest3) / 100, 2, MidpointRounding.AwayFromZero);

                                if (AppSettings.UsingTipInLine)
                                {
                                    if (AppSettings.MaxAmountPhone == 0 || totalConfirm > AppSettings.MaxAmountPhone)
                                        svcFee = 0;
                                    else
                                        svcFee = AppSettings.SVCFeeModePhone == 1 ? 0 : Math.Round((tipvalue * AppSettings.SVCFee) / 100, 2, MidpointRounding.AwayFromZero);
                                }
                                else
                                    svcFee = 0;

                                _SVCFeeTip3 = svcFee;
                                TipSuggest3Value = tipvalue + svcFee;
                            }

                            TipSuggest3Visible = value > 0;
                        }

                        if (list_suggest.Count > 3)
                        {
                            decimal.TryParse(list_suggest[3], out value);

                            if (value > 0)
                            {
                                TipSuggest4 = value;
                                tipvalue = Math.Round((totalConfirm * TipSuggest4) / 100, 2, MidpointRounding.AwayFromZero);

                                if (AppSettings.UsingTipInLine)
                                {
                                    if (AppSettings.MaxAmountPhone == 0 || totalConfirm > AppSettings.MaxAmountPhone)
                                        svcFee = 0;
                                    else
                                        svcFee = AppSettings.SVCFeeModePhone == 1 ? 0 : Math.Round((tipvalue * AppSettings.SVCFee) / 100, 2, MidpointRounding.AwayFromZero);
                                }
                                else
                                    svcFee = 0;

                                _SVCFeeTip4 = svcFee;
                                TipSuggest4Value = tipvalue + svcFee;
                            }

                            TipSuggest4Visible = value > 0;
                        }
                    }

                    // Keeps a custom tip across a rebuild only while it is the active choice.
                    if (eTipSuggestionCurrent != eTipSuggestionType.SuggestionOther)
                        TipSuggestOtherValue = 0;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataForTIPSuggestion() On MenuViewModel", ex);
            }
        }

        /// <summary>
        /// Current tip choice; None means no tip is applied.
        /// </summary>
        eTipSuggestionType eTipSuggestionCurrent = eTipSuggestionType.None;
        /// <summary>
        /// Tapping the selected preset again toggles it back to None; any other tap selects it.
        /// Returns early when CheckIsOpened_DoubleClick reports true. The totals are recomputed
        /// before the SVC share is recorded.
        /// </summary>
        private void Suggest1(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            eTipSuggestionCurrent = eTipSuggestionCurrent == eTipSuggestionType.Suggestion1 ? eTipSuggestionType.None : eTipSuggestionType.Suggestion1;
            CaculatorTipAmount();

            _SVCTipCurrent = _SVCFeeTip1;
            _IsCustomTip = false;
        }

        private void Suggest2(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            eTipSuggestionCurrent = eTipSuggestionCurrent == eTipSuggestionType.Suggestion2 ? eTipSuggestionType.None : eTipSuggestionType.Suggestion2;
            CaculatorTipAmount();

            _SVCTipCurrent = _SVCFeeTip2;
            _IsCustomTip = false;
        }

        private void Suggest3(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            eTipSuggestionCurrent = eTipSuggestionCurrent == eTipSuggestionType.Suggestion3 ? eTipSuggestionType.None : eTipSuggestionType.Suggestion3;
            CaculatorTipAmount();

            _SVCTipCurrent = _SVCFeeTip3;
            _IsCustomTip = false;
        }

        private void Suggest4(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            eTipSuggestionCurrent = eTipSuggestionCurrent == eTipSuggestionType.Suggestion4 ? eTipSuggestionType.None : eTipSuggestionType.Suggestion4;
            CaculatorTipAmount();

            _SVCTipCurrent = _SVCFeeTip4;
            _IsCustomTip = false;
        }

        /// <summary>
        /// Asks for a custom tip, offering the current value. A result equal to
        /// constMain.NumberInValid leaves everything unchanged. An entered 0 clears the selection,
        /// and any other amount selects the custom choice.
        /// </summary>
        private async void SuggestOther(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            decimal value = await _dialogService.ShowPopupInputAmount("Input Tip", TipSuggestOtherValue, "OK", "Cancel");
            if (value == constMain.NumberInValid) return;

            TipSuggestOtherValue = value;

            eTipSuggestionCurrent = value == 0 ? eTipSuggestionType.None : eTipSuggestionType.SuggestionOther;
            CaculatorTipAmount();

            _IsCustomTip = true;
        }

        /// <summary>
        /// Repaints every tip button, takes TipAmount from the current choice, and recomputes
        /// TotalSVCFee and FinalTotal. Each Suggest handler calls it after changing
        /// eTipSuggestionCurrent.
        /// </summary>
        private void CaculatorTipAmount()
        {
            try
            {
                TipSuggest1BackgroundColor = UtilityResource.TipBackgroundColorDefault;
                TipSuggest2BackgroundColor = UtilityResource.TipBackgroundColorDefault;
                TipSuggest3BackgroundColor = UtilityResource.TipBackgroundColorDefault;
                TipSuggest4BackgroundColor = UtilityResource.TipBackgroundColorDefault;
                TipSuggestOtherBackgroundColor = UtilityResource.TipBackgroundColorDefault;

                TipSuggest1FontColor = UtilityResource.TipFontColorDefault;
                TipSuggest2FontColor = UtilityResource.TipFontColorDefault;
                TipSuggest3FontColor = UtilityResource.TipFontColorDefault;
                TipSuggest4FontColor = UtilityResource.TipFontColorDefault;
                TipSuggestOtherFontColor = UtilityResource.TipFontColorDefault;

                switch (eTipSuggestionCurrent)
                {
                    case eTipSuggestionType.None:
                        TipAmount = 0;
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
                        TipAmount = 0;
                        break;
                }

                TotalMoney = TotalMoneyAmount.ToString("C", CultureInfo.CurrentCulture);

                if (TipAmount > 0)
                {
                    // With a tip, the order SVC fee is recomputed. It is zero when MaxAmountPhone
                    // is 0 or the total exceeds it; it is a flat amount in mode 1 and otherwise a
                    // percentage. Example: total 41 and SVCFee 3 give 1.23, and with a 9.08 tip
                    // and nothing paid the result is 51.31.
                    decimal totalConfirm = TotalMoneyAmount;

                    if (AppSettings.MaxAmountPhone == 0 || totalConfirm > AppSettings.MaxAmountPhone)
                        TotalSVCFee = 0;
                    else
                        TotalSVCFee = AppSettings.SVCFeeModePhone == 1 ? AppSettings.SVCFlatAmountPhone : Math.Round((totalConfirm * (AppSettings.SVCFee / 100)), 2, MidpointRounding.AwayFromZero);

                    FinalTotal = Math.Round((totalConfirm + TotalSVCFee + TipAmount - TotalPAID), 2, MidpointRounding.AwayFromZero);
                    FinalTotalText = FinalTotal.ToString("C", CultureInfo.CurrentCulture);
                    FinalTotal_Label = "Final Total";
                }
                else
                {
                    // Without a tip, TotalSVCFee is not recomputed and keeps the value it had. Its
                    // label still depends on whether that value is above zero.
                    FinalTotal = Math.Round((TotalMoneyAmount + TotalSVCFee + TipAmount - TotalPAID), 2, MidpointRounding.AwayFromZero);
                    FinalTotalText = FinalTotal.ToString("C", CultureInfo.CurrentCulture);
                    FinalTotal_Label = TotalSVCFee > 0 ? "Final Total" : "Total";
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CaculatorTipAmount On MenuViewModel", ex);
            }
        }

        #endregion TIP Suggestion

        #region Set Item Quantity

        private void LabelQuantity(object obj)
        {
        }

        /// <summary>
        /// Reads the tapped ItemViewModel from the command parameter, ignores other objects, adds
        /// one and pushes the change on. Returns early when CheckIsOpened_DoubleClick reports true.
        /// </summary>
        private void PlusItem(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            ItemViewModel item = obj as ItemViewModel;
            if (item == null)
                return;

            item.Quantity++;

            UpdateQuantityForItemAndGroup(item);
        }

        private void MinusItem(object obj)
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            ItemViewModel item = obj as ItemViewModel;
            if (item == null)
                return;

            // A quantity of 1 would fall to 0, so the line is passed to DeleteSaleReceipt instead
            // of being decremented.
            if ((item.Quantity - 1) < 1)
            {
                DeleteSaleReceipt(item);
                return;
            }

            item.Quantity--;

            UpdateQuantityForItemAndGroup(item);
        }

        /// <summary>
        /// An item opened from the bag updates its existing sale receipt details. Any other item is
        /// passed to AddItemForceModifier with false. Errors are logged and not rethrown.
        /// </summary>
        private void UpdateQuantityForItemAndGroup(ItemViewModel item)
        {
            try
            {
                if (item.Edit_From_AddToBag)
                    UpdateSaleReceiptDetails(item, true);
                else
                    AddItemForceModifier(item, false);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("UpdateQuantityForItemAndGroup On MenuViewModel", ex);
            }
        }

        /// <summary>
        /// Reloads labels and rates from AppSettings.
        /// </summary>
        public void InitAgainConfig()
        {
            PartyGratuityLable = AppSettings.ServiceChargeName;
            SVCFeeLable = string.IsNullOrEmpty(AppSettings.SVCFeeLable) ? "SVC Fee" : AppSettings.SVCFeeLable;
            AutoGratuityLable = AppSettings.AutoGratuityName;

            // Service-charge tax rate is resolved in two steps: the configured tax code leads to
            // its detail and then to the authority's single rate. If the detail exists but no
            // authority matches, the previous rate is kept.
            TaxCodeDetail taxCodeDetail = QOrderDBStatic.ListAllTaxCodeDetail.FirstOrDefault(o => o.TaxCodeID == AppSettings.TaxCodeIDForServiceCharge);
            if (taxCodeDetail != null)
            {
                TaxAuthority taxAuthority = QOrderDBStatic.ListAllTaxAuthority.FirstOrDefault(o => o.TaxAuthorityID == taxCodeDetail.TaxAuthorityID);
                if (taxAuthority != null)
                {
                    ServiceChargeTaxRate = taxAuthority.SingleTaxRatePercentage;
                }
            }
            else
                ServiceChargeTaxRate = 0;

            Party_GratuityPercent = AppSettings.PartyServiceFee;
        }

        /// <summary>
        /// Extra fee for an item group from its service-charge template; any other item, no match
        /// or an error gives 0.
        /// </summary>
        private decimal Calculate_ExtraFeeForItem(ItemViewModel itemViewModel)
        {
            try
            {
                if (itemViewModel == null || !itemViewModel.IsItemGroup)
                    return 0;

                // IDs are compared in lower case through null-conditional calls. A null
                // ListServiceCharges yields no match.
                var service = QOrderDBStatic.ListServiceCharges?.Find(o => o.ServiceChargeID?.ToLower() == itemViewModel.ServiceChargeTemplateID?.ToLower());
                if (service == null)
                    return 0;

                // Type 1 charges a flat value per unit. Example: 2 × 3 units is 6. Any other type
                // is a percentage of the modified price times quantity. Example: 10% of 12 × 3 is
                // 3.6.
                if (service.ServiceChargeType == 1) // Flat Rate based on quantity
                    return itemViewModel.Quantity * service.ServiceChargeValue.GetValueOrDefault();
                else
                    return itemViewModel.RegularPriceModify * itemViewModel.Quantity * (service.ServiceChargeValue.GetValueOrDefault() / 100);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Calculate_ExtraFeeForItem On MenuViewModel", ex);

                return 0;
            }
        }

        #endregion Set Item Quantity
    }
}
