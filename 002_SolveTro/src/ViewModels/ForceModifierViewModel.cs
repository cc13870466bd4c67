/*
 * Lets the user pick forced modifiers for one dish, grouped into levels by LevelID.
 * InitializeAsync builds ListLevel from QOrderDBStatic's modifiers for the dish and checks the
 * options already on an edited cart line. The click, plus and minus commands change an option's
 * checked state and quantity within the option's and level's limits, then call Refresh on that
 * level. Confirm enforces each level's minimum, writes all options back onto the dish and pops the
 * page; Back pops without writing. Both send "OpenForceModifier" with the dish, false from Confirm
 * and true from Back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.CustomObject;
using SolveTro.Models;
using SolveTro.ObjectStatic;
using SolveTro.Utility;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class ForceModifierViewModel : ViewModelBase
    {
        /// <summary>
        /// The dish being edited, set in InitializeAsync and read by Confirm and Back; Confirm does
        /// nothing while it is null.
        /// </summary>
        private ItemViewModel itemCurrent;

        public string ItemName { get; set; }
        public List<ForceModifierLevel> ListLevel { get; set; }

        public ICommand BackCommand => new Command(Back);
        public ICommand ConfirmCommand => new Command(Confirm);
        public ICommand OnClickItemModifierCommand => new Command(OnClickItemModifier);
        public ICommand PlusQuantityForceModifierCommand => new Command(PlusQuantityForceModifier);
        public ICommand MinusQuantityForceModifierCommand => new Command(MinusQuantityForceModifier);

        public ForceModifierViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        /// <summary>
        /// A new dish comes as its ItemViewModel, a cart line to edit as EditForceMoidifierModel; the
        /// options already in the cart for that line start checked.
        /// </summary>
        public override Task InitializeAsync(object data)
        {
            try
            {
                var edit = data as EditForceMoidifierModel;
                // An edit passes the cart line's SalesReceiptDetail as the dish; any other data is
                // cast to ItemViewModel, which gives null for other types.
                itemCurrent = edit != null ? edit.SalesReceiptDetail : data as ItemViewModel;
                ItemName = itemCurrent?.ItemName;
                // A dish with no match, or no static list at all, gives an empty option list and
                // so no levels.
                var listModifier = QOrderDBStatic.ListItemIncludeForceModifier?.FirstOrDefault(o => o.ItemID == itemCurrent?.ItemID)?.ListForceModifier ?? new List<SubItemViewModel>();
                // Produces one ForceModifierLevel per distinct LevelID, keeping options in source
                // order within each level.
                ListLevel = listModifier.GroupBy(o => o.LevelID).Select(level => new ForceModifierLevel
                {
                    ListItemModifier = level.Select(o =>
                    {
                        var option = o.ShallowCopy();
                        option.GroupItemID = itemCurrent.GroupItemID;
                        // The matching cart line must share the dish's GroupItemID, have the
                        // option's SubItemID as its ItemID and have the same level, with both
                        // LevelIDs compared after ParseString.
                        var line = edit?.ListSalesReceiptDetails?.FirstOrDefault(p => p.GroupItemID == itemCurrent.GroupItemID && p.ItemID == option.SubItemID && p.LevelID.ParseString() == option.LevelID.ParseString());
                        option.VisibleQuantityForceModifier = line != null;
                        // An option already in the cart keeps its cart quantity, raised to at
                        // least 1 (a stored 0 becomes 1); any other option starts unchecked at
                        // MinQty.
                        option.QuantityForceModifier = line != null ? Math.Max(line.QuantityForceModifier, 1) : option.MinQty;
                        // Plus and minus buttons show only for a checked option whose MaxQty
                        // allows more than one.
                        option.VisibleFrameMinusPlus = line != null && option.MaxQty > 1;
                        return option;
                    }).ToList()
                }).ToList();
                // Sets each level's finished and required flags for the starting selection.
                ListLevel.ForEach(o => o.Refresh());
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitializeAsync On ForceModifierViewModel", ex);
            }
            return base.InitializeAsync(data);
        }

        /// <summary>
        /// Checks or unchecks an option. A level that allows one choice swaps it; a full level takes no
        /// more.
        /// </summary>
        private void OnClickItemModifier(object obj)
        {
            var option = obj as SubItemViewModel;
            var level = ListLevel?.FirstOrDefault(o => o.ListItemModifier.Contains(option));
            if (option == null || level == null)
            {
                return;
            }
            // Unchecking leaves the quantity as it is; QuantitySelected counts only checked
            // options, so the level total drops at once.
            if (option.VisibleQuantityForceModifier)
            {
                option.VisibleQuantityForceModifier = false;
            }
            else
            {
                // A level with a maximum of 1 acts like radio buttons: every option is unchecked
                // before this one is checked.
                if (level.LevelMaxQty == 1)
                {
                    level.ListItemModifier.ForEach(o => o.VisibleQuantityForceModifier = false);
                }
                else if (level.LevelMaxQty > 0 && level.QuantitySelected >= level.LevelMaxQty)
                {
                    // Reached only when the level has a cap above 1 and its checked quantities
                    // already reach it, e.g. cap 3 with quantities 1 and 2 checked; a cap of 0
                    // means no limit.
                    return;
                }
                option.VisibleQuantityForceModifier = true;
                // A newly checked option starts at MinQty, raised to 1 when MinQty is 0 or less.
                option.QuantityForceModifier = Math.Max(option.MinQty, 1);
            }
            // Recomputed for the whole level because the single-choice branch may have unchecked
            // other options.
            level.ListItemModifier.ForEach(o => o.VisibleFrameMinusPlus = o.VisibleQuantityForceModifier && o.MaxQty > 1);
            level.Refresh();
        }

        private void PlusQuantityForceModifier(object obj)
        {
            var option = obj as SubItemViewModel;
            var level = ListLevel?.FirstOrDefault(o => o.ListItemModifier.Contains(option));
            // Refuses to step past the option's MaxQty or, when the level has a cap, past the
            // level total; an option found in no level leaves level null and is ignored.
            if (level == null || option.QuantityForceModifier >= option.MaxQty || (level.LevelMaxQty > 0 && level.QuantitySelected >= level.LevelMaxQty))
            {
                return;
            }
            option.QuantityForceModifier++;
            level.Refresh();
        }

        private void MinusQuantityForceModifier(object obj)
        {
            var option = obj as SubItemViewModel;
            var level = ListLevel?.FirstOrDefault(o => o.ListItemModifier.Contains(option));
            // Never steps below MinQty or below 1, so minus cannot uncheck an option.
            if (level == null || option.QuantityForceModifier <= Math.Max(option.MinQty, 1))
            {
                return;
            }
            option.QuantityForceModifier--;
            level.Refresh();
        }

        /// <summary>
        /// Every option goes back marked as a forced modifier; an unchecked one has quantity 0, so the
        /// menu drops its cart line.
        /// </summary>
        private async void Confirm(object obj)
        {
            // Returns early without a dish or when AppSettings.CheckIsOpened_DoubleClick() returns
            // true.
            if (itemCurrent == null || AppSettings.CheckIsOpened_DoubleClick()) return;

            // The first level whose checked total is below its LevelMinQty blocks saving with a
            // dialog; a level with minimum 0 never blocks.
            var levelMissing = ListLevel.FirstOrDefault(o => o.QuantitySelected < o.LevelMinQty);
            if (levelMissing != null)
            {
                await _dialogService.ShowDialog($"Please choose {levelMissing.LevelMinQty} of {levelMissing.LevelDescription}.", "Required", "OK", eMessage.Warning);
                return;
            }
            // The options of all levels are flattened into one list in level order.
            itemCurrent.SubItemForcedModifierViewModels = ListLevel.SelectMany(o => o.ListItemModifier).Select(o =>
            {
                o.IsForceModifier = true;
                o.QuantityForceModifier = o.VisibleQuantityForceModifier ? o.QuantityForceModifier : 0;
                // Quantity is zeroed on every option, so only QuantityForceModifier carries the
                // chosen amount.
                o.Quantity = 0;
                return o;
            }).ToList();
            // The page is popped before the message is sent, with false as its argument.
            await _navigationService.PopAsync();
            MessagingCenter.Send(itemCurrent, "OpenForceModifier", false);
        }

        public async void Back(object obj)
        {
            await _navigationService.PopAsync();
            MessagingCenter.Send(itemCurrent, "OpenForceModifier", true);
        }

        /// <summary>
        /// Its description and limits come from the first option, so an empty level has no
        /// description and limits of 0.
        /// </summary>
        public class ForceModifierLevel : ViewModelBase
        {
            public List<SubItemViewModel> ListItemModifier { get; set; }
            public string LevelDescription => ListItemModifier.FirstOrDefault()?.LevelDescription;
            public int LevelMinQty => ListItemModifier.FirstOrDefault()?.LevelMinQty ?? 0;
            public int LevelMaxQty => ListItemModifier.FirstOrDefault()?.LevelMaxQty ?? 0;
            public bool ShowRequiredNotice => LevelMinQty > 0 && ListItemModifier.Any(o => o.ShowRequiredNotice);
            public bool ShowMaxModifierNotice => LevelMaxQty > 1 && ListItemModifier.Any(o => o.ShowMaxModifierNotice);
            /// <summary>
            /// Sums quantities over checked options only.
            /// </summary>
            public decimal QuantitySelected => ListItemModifier.Where(o => o.VisibleQuantityForceModifier).Sum(o => o.QuantityForceModifier);
            public bool VisibleLayoutFinish { get; set; }
            public bool VisibleLayoutRequired { get; set; }
            /// <summary>
            /// Allows 40 units per option row, e.g. 5 options give 200.
            /// </summary>
            public double HeightListModifier => ListItemModifier.Count * 40;

            /// <summary>
            /// Must run after every selection change because VisibleLayoutFinish and
            /// VisibleLayoutRequired are stored values, not computed ones. Finish is true only when
            /// the level has a minimum and the checked total reaches it; Required is always its
            /// opposite.
            /// </summary>
            public void Refresh()
            {
                VisibleLayoutFinish = LevelMinQty > 0 && QuantitySelected >= LevelMinQty;
                VisibleLayoutRequired = !VisibleLayoutFinish;
            }
        }
    }
}
