/*
 * Opens one SQLite connection kept in a static field, creates the app's tables, then copies every
 * table into static lists on QOrderDBStatic. From those lists it builds sales item view models,
 * self-order category view models and, for each sales item, a list of forced-modifier sub-items
 * parsed from the item's JSON. The connection must be opened, through the constructor or
 * OpenSQLiteConnection, before InitAllDataFromDatabase runs, because every query reads the static
 * field. Items must be loaded before the forced-modifier step, because sub-items are looked up in
 * ListAllItem. Parse and load failures are logged and swallowed rather than thrown.
 */
namespace SolveTro.Database.Helpers
{
    using SolveTro.Model.Class.UseImageByItemViewModel;
    using SolveTro.Model.Class;
    using SolveTro.Model.Class.ForceModifier;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using SolveTro.Model.CustomObject;
    using SolveTro.Utility;
    using SolveTro.Utility.Logs;
    using SolveTro.ObjectStatic;
    using SolveTro.Model;
    using SQLite;
    using Xamarin.Forms;
    using Newtonsoft.Json;

    public class DatabaseHelper
    {
        /// <summary>
        /// Static, so every DatabaseHelper instance and every static method shares one connection;
        /// OpenSQLiteConnection assigns it.
        /// </summary>
        public static SQLiteConnection sqliteconnection;

        public DatabaseHelper()
        {
            // Only the first instance opens the connection; later instances reuse the one already
            // stored.
            if (sqliteconnection == null)
            {
                sqliteconnection = OpenSQLiteConnection();
            }
        }

        /// <summary>
        /// Mở kết nối
        /// </summary>
        /// <returns></returns>
        public static SQLiteConnection OpenSQLiteConnection()
        {
            // The connection comes from the platform's ISqlConnection implementation through
            // DependencyService; if none is registered, Get returns null and CreateLocaldbTables
            // fails on its first call.
            sqliteconnection = DependencyService.Get<ISqlConnection>().GetConnection();
            // Tables are created before the connection is returned, so any Table<T>() query in
            // InitAllDataFromDatabase finds its table even on a fresh database file.
            CreateLocaldbTables();
            return sqliteconnection;
        }

        /// <summary>
        /// Tạo các bảng
        /// </summary>
        private static void CreateLocaldbTables()
        {
            // Each sqlite-net CreateTable call creates the table if it is missing and adds new
            // mapped columns to an existing one; a model type queried in InitAllDataFromDatabase
            // needs a matching line here.
            sqliteconnection.CreateTable<Category>();
            sqliteconnection.CreateTable<Area>();
            sqliteconnection.CreateTable<Item>();
            sqliteconnection.CreateTable<Table>();
            sqliteconnection.CreateTable<Employee>();
            sqliteconnection.CreateTable<TaxCode>();
            sqliteconnection.CreateTable<TaxCodeDetail>();
            sqliteconnection.CreateTable<TaxAuthority>();
            sqliteconnection.CreateTable<ItemDepartmentModifiers>();
            sqliteconnection.CreateTable<ForceModifierTemplates>();
            sqliteconnection.CreateTable<AutoSendMesssage>();
            sqliteconnection.CreateTable<TimeCategoryAndDetail>();
            sqliteconnection.CreateTable<StoreTimeOpenAndDetail>();
            sqliteconnection.CreateTable<StoreTimeDeliveryAndDetail>();
            sqliteconnection.CreateTable<ServiceCharge>();
        }

        /// <summary>
        /// Load data từ SQLite lên
        /// </summary>
        /// <returns></returns>
        public async Task InitAllDataFromDatabase()
        {
            // Lists are assigned one by one, so an exception leaves the lists before the failing
            // step replaced and the later ones holding their previous values.
            try
            {
                #region Setup Data
                //-----------------------------------------------------------------------
                // Mục đích:
                // Lưu Tất cả dữ liệu cho app
                //------------------------------------------------------------------------
                ObjectStatic.QOrderDBStatic.ListArea = sqliteconnection.Table<Area>().Select(data => data).ToList();
                // Categories are ordered by range and items by CategoryRange then ItemOrder; the
                // view model lists below keep this order because Where and Select preserve it.
                ObjectStatic.QOrderDBStatic.ListAllCategory = sqliteconnection.Table<Category>().OrderBy(data => data.range).ToList();
                ObjectStatic.QOrderDBStatic.ListAllItem = sqliteconnection.Table<Item>().OrderBy(data => data.CategoryRange).ThenBy(data => data.ItemOrder).ToList(); ;
                ObjectStatic.QOrderDBStatic.ListAllTaxCode = sqliteconnection.Table<TaxCode>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListAllTaxCodeDetail = sqliteconnection.Table<TaxCodeDetail>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListAllTaxAuthority = sqliteconnection.Table<TaxAuthority>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListAllTable = sqliteconnection.Table<Table>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListAllItemDepartmentModifiers = sqliteconnection.Table<ItemDepartmentModifiers>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListAllForceModifierTemplates = sqliteconnection.Table<ForceModifierTemplates>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListAllEmployee = sqliteconnection.Table<Employee>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListAutoSendMesssage = sqliteconnection.Table<AutoSendMesssage>().Select(data => data).ToList();
                // This list has no table here and always starts empty after a load.
                ObjectStatic.QOrderDBStatic.ListTimeItemsAndDetail = new List<TimeItemsAndDetail>();
                ObjectStatic.QOrderDBStatic.ListTimeCategoryAndDetail = sqliteconnection.Table<TimeCategoryAndDetail>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListStoreTimeOpenAndDetail = sqliteconnection.Table<StoreTimeOpenAndDetail>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListStoreTimeDeliveryAndDetail = sqliteconnection.Table<StoreTimeDeliveryAndDetail>().Select(data => data).ToList();
                ObjectStatic.QOrderDBStatic.ListServiceCharges = sqliteconnection.Table<ServiceCharge>().Select(data => data).ToList();
                // Only items whose IsVisible is true are kept; a null IsVisible counts as false.
                // The display name prefers ItemName2. For example, ItemName "Beef" with an empty
                // ItemName2 gives "Beef", and with ItemName2 "Bo" gives "Bo". Image names get the
                // item-image folder prefixed, and an empty name stays empty. Description1 and
                // Description2 come from Description4 and Description5.
                ObjectStatic.QOrderDBStatic.ListAllItemViewModelForSales = ObjectStatic.QOrderDBStatic.ListAllItem?.Where(o=>o.IsVisible.GetValueOrDefault())?.Select(item => new ItemViewModel
                {
                    DepartmentID = item.DepartmentID,
                    DeptDeptID = item.DeptDeptID,
                    ItemID = item.ItemID,
                    ItemName = string.IsNullOrEmpty(item.ItemName2) ? item.ItemName : item.ItemName2,// lấy từ native
                    ItemNameModify = string.IsNullOrEmpty(item.ItemName2) ? item.ItemName : item.ItemName2,
                    RegularPrice = item.RegularPrice,
                    RegularPriceModify = item.RegularPrice,// lấy từ native
                    ForceModifierTemplateID = item.ForceModifierTemplateID,
                    ForcedModifierTypeJson = item.ForcedModifier,
                    Quantity = 0,
                    ChangePrice = item.ChangePrice,
                    Taxable = item.Taxable,
                    TaxCodeIDGoTo = item.TaxCodeID,
                    TaxCodeIDFullService = item.TaxCodeIDFullService,
                    UrlImage = string.IsNullOrEmpty(item.Image) ? string.Empty : AppSettings.Path_Folder_ItemImages + item.Image,
                    UrlDetailImage = string.IsNullOrEmpty(item.DetailImage) ? string.Empty : AppSettings.Path_Folder_ItemImages + item.DetailImage,
                    DetailDescription = item.DetailDescription,
                    Description1 = item.Description4,
                    Description2 = item.Description5,
                    ServiceChargeTemplateID = item.ServiceChargeTemplateID,
                    InfoExpand = UseImageByTypeFromJsom(item.UseImageByType)
                })?.ToList();
                // A category is kept when at least one of the phone, POS, phone delivery, full
                // service or phone pickup flags is true, visible is 1, range is not 0 and id is 0
                // or more. A category flagged only IsShowOnSelfOrder or IsShowOnQuickService is
                // dropped.
                ObjectStatic.QOrderDBStatic.ListAllCategoryViewModelForSelfOrder =
                    ObjectStatic.QOrderDBStatic.ListAllCategory?.Where(o => o.IsShowOnPhone.GetValueOrDefault() ||
                    o.IsShowOnPOS.GetValueOrDefault() ||
                    o.IsShowOnPhoneDelivery.GetValueOrDefault() ||
                    o.IsShowOnFullService.GetValueOrDefault() ||
                    o.IsShowOnPhonePickup.GetValueOrDefault()).Where(o => o.visible == 1 && o.range != 0 && o.id > -1)?.Select(item => new CategoryViewModel
                    {
                        ButtonHeight = item.ButtonHeight,
                        ButtonWidth = item.ButtonWidth,
                        ChildDeptID = item.ChildDeptID,
                        Code = item.Code,
                        Description = item.Description,
                        Font = item.Font,
                        id = item.id,
                        KitchenID = item.KitchenID,
                        Level = item.Level,
                        Margin = item.Margin,
                        BackgroundColor = item.BackgroundColor,
                        Markup = item.Markup,
                        name = item.name,
                        ParentDeptID = item.ParentDeptID,
                        range = item.range,
                        TaxCode = item.TaxCode,
                        TaxCodeID = item.TaxCodeID,
                        TextColor = item.TextColor,
                        visible = item.visible,
                        IsShowOnPhone = item.IsShowOnPhone,
                        IsShowOnPOS = item.IsShowOnPOS,
                        IsShowOnSelfOrder = item.IsShowOnSelfOrder,
                        IsShowOnFullService = item.IsShowOnFullService,
                        IsShowOnPhonePickup = item.IsShowOnPhonePickup,
                        IsShowOnPhoneDelivery = item.IsShowOnPhoneDelivery,
                        IsShowOnQuickService = item.IsShowOnQuickService,
                        IsShowQRCodeOnPhoneApp = item.IsShowQRCodeOnPhoneApp
                    })?.ToList();
                // One entry for every visible sales item, including items without forced
                // modifiers, which get an empty list. If the sales list is null, the whole chain
                // yields null.
                ObjectStatic.QOrderDBStatic.ListItemIncludeForceModifier = ObjectStatic.QOrderDBStatic.ListAllItemViewModelForSales
                    ?.Select(o => new ClsForceModifierFromJson
                    {
                        ItemID = o.ItemID,
                        ListForceModifier = ConvertForcedModifierToListSubItem(o.ForcedModifierTypeJson, o)
                    }).ToList();
                // Runs only after every list above has been reassigned.
                ObjectStatic.QOrderDBStatic.GetAgainDataForDateTimePicker();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller's await completes
                // normally even if the data is only partly loaded.
                BraroLioQOderLogger.Error("InitAllDataFromDatabase on DatabaseHelper",ex);
            }
            #endregion
        }

        /// <summary>
        /// Chuyển từ json sang list sub item để check các force modifier
        /// </summary>
        /// <param name="strforcedModifier"></param>
        /// <returns></returns>
        private List<SubItemViewModel> ConvertForcedModifierToListSubItem(string strforcedModifier, ItemViewModel ItemParent)
        {
            // Null or empty JSON returns an empty list without parsing.
            if(string.IsNullOrEmpty(strforcedModifier)) return new List<SubItemViewModel>();
            var lstResult = new List<SubItemViewModel>();
            try
            {
                // check xử lí force modifier
                var listforceModifier = JsonConvert.DeserializeObject<List<ForcedModifier>>(strforcedModifier);
                // The JSON text "null" or "[]" also ends here with an empty list.
                if (listforceModifier == null || listforceModifier.Count == 0) return new List<SubItemViewModel>();
                Item item;
                // The counter advances only for sub-items that are actually added. For example,
                // with three entries where the second has an unknown SubItemID, the kept sub-items
                // get Order 1 and 2.
                int count = 1;
                foreach (var modifier in listforceModifier)
                {
                    if(string.IsNullOrEmpty(modifier.SubItemID)) continue;
                    // The lookup searches ListAllItem, which includes hidden items, and takes the
                    // first exact ItemID match in sorted order. An entry whose sub-item is not in
                    // the database is skipped.
                    item = ObjectStatic.QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == modifier.SubItemID);
                    if (item != null)
                    {
                        // ItemID holds the parent item and SubItemID holds the modifier item. Name
                        // and price come from the database item, while quantity limits come from
                        // the JSON entry. QuantityForceModifier starts at MinQty. AllowSkip is
                        // false when empty, and a string other than true or false throws
                        // FormatException, which the catch below handles.
                        var objItem = new SubItemViewModel
                        {
                            GroupItemID = ItemParent.GroupItemID,
                            ItemID = ItemParent.ItemID,
                            SubItemID = item.ItemID,
                            ItemName = string.IsNullOrEmpty(item.ItemName2) ? item.ItemName : item.ItemName2,// lấy từ native
                            LevelID = modifier.LevelID,
                            MaxQty = Convert.ToInt32(modifier.MaxQty),
                            MinQty = Convert.ToInt32(modifier.MinQty),
                            LevelMaxQty = Convert.ToInt32(modifier.LevelMaxQty),
                            LevelMinQty = Convert.ToInt32(modifier.LevelMinQty),
                            JumpWhenMax = Convert.ToBoolean(modifier.JumpWhenMax),
                            QuantityForceModifier = Convert.ToInt32(modifier.MinQty),// Lúc đầu chọn cho nó số bằng với số yêu cầu. VD : 1 Bò của Group Order
                            LevelDescription = modifier.LevelDescription,
                            AllowSkip = !string.IsNullOrEmpty(modifier.AllowSkip) && Convert.ToBoolean(modifier.AllowSkip),
                            Quantity = 0,
                            RegularPrice = item.RegularPrice, //lấy từ native,
                            ChangePrice = item.ChangePrice,
                            VisibleQuantity = false,
                            PriceInitial = "p",
                            Attribute = "F",
                            ShowRequiredNotice = modifier.ShowRequiredNotice.GetValueOrDefault(),
                            ShowMaxModifierNotice = modifier.ShowMaxModifierNotice.GetValueOrDefault(),
                            Order = count++
                        };
                        lstResult.Add(objItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception, the sub-items added before the failing entry are still
                // returned.
                BraroLioQOderLogger.Error("ConvertForcedModifierToListSubItem on DatabaseHelper", ex);
            }
            return lstResult;
        }

        private UseImageByType UseImageByTypeFromJsom(string json)
        {
            try
            {
                // Missing or unparsable JSON yields a default UseImageByType instead of an
                // exception, but the JSON text "null" deserializes to null.
                if (string.IsNullOrEmpty(json)) return new UseImageByType();
                return JsonConvert.DeserializeObject<UseImageByType>(json);
            }
            catch (Exception)
            {
                return new UseImageByType();
            }

        }
    }
}
