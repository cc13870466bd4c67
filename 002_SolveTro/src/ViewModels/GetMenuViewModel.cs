/*
 * Refreshes the stored menu from the POS server in the background. InitializeAsync starts GetMenu
 * on a worker thread and returns at once. GetMenu fetches the version list and every table first,
 * replaces all tables in one SQLite transaction and reloads the in-memory data. On the main thread
 * it then sends the first version entry and pops the page. Any failure along the way is logged and
 * ends with an error dialog and a pop to the root page, while FindAll and GetRows build most
 * requests and unpack every reply.
 */
using SolveTro.Contracts.General;
using SolveTro.Database.Helpers;
using SolveTro.Database.Servcies;
using SolveTro.Model;
using SolveTro.Model.RootObject;
using SolveTro.Services.Data;
using SolveTro.Utility;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    /// <summary>
    /// Downloads the menu tables from the POS into SQLite, stores their versions, reloads the lists
    /// in memory, tells the menu pages (message "AutoGetMenu") and goes back.
    /// </summary>
    public class GetMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Bound status line; SetStatus changes it from the worker thread.
        /// </summary>
        public string StatusText { get; set; } = "Updating the menu...";

        public GetMenuViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public override Task InitializeAsync(object navigationData)
        {
            // IsBusy stays true until GetMenu clears it on the main thread, whether the update
            // succeeds or fails.
            IsBusy = true;
            // Not awaited, so the page appears while the download runs; GetMenu catches its own
            // exceptions.
            Task.Run(() => GetMenu());
            return Task.FromResult(true);
        }

        private async Task GetMenu()
        {
            try
            {
                // The versions come first: a missing or empty list stops the update before any
                // table is requested.
                var rootAutoSend = JsonConvert.DeserializeObject<RootResultAutoSendMesssage>(new AutoSendMesssageService().findAutoSendMesssageAll());
                if (rootAutoSend == null || rootAutoSend.AutoSendMesssage == null || rootAutoSend.AutoSendMesssage.Count == 0)
                {
                    throw new InvalidOperationException("No menu versions");
                }

                SetStatus("Downloading the menu...");
                // All fourteen tables are fetched and parsed before the first write. Areas, items
                // and tables come from their own services, and the rest come from FindAll.
                List<Category> categories = GetRows<Category>(FindAll("Category"));
                List<Area> areas = GetRows<Area>(new FullService().GetAreaListDataPDA(AppSettings.StoreServerCurrent?.StoreID));
                List<Item> items = GetRows<Item>(new ItemService().FindItemAllBeginEnd());
                List<Table> tables = GetRows<Table>(new TableService().findTableAll());
                List<Employee> employees = GetRows<Employee>(FindAll("Employee"));
                List<TaxCode> taxCodes = GetRows<TaxCode>(FindAll("TaxCode"));
                List<TaxCodeDetail> taxCodeDetails = GetRows<TaxCodeDetail>(FindAll("TaxCodeDetail"));
                List<TaxAuthority> taxAuthorities = GetRows<TaxAuthority>(FindAll("TaxAuthority"));
                List<ItemDepartmentModifiers> itemDepartmentModifiers = GetRows<ItemDepartmentModifiers>(FindAll("ItemDepartmentModifiers"));
                List<ForceModifierTemplates> forceModifierTemplates = GetRows<ForceModifierTemplates>(FindAll("ForceModifierTemplates"));
                List<TimeCategoryAndDetail> timeCategories = GetRows<TimeCategoryAndDetail>(FindAll("TimeCategoryAndDetail"));
                List<StoreTimeOpenAndDetail> storeTimeOpens = GetRows<StoreTimeOpenAndDetail>(FindAll("StoreTimeOpenAndDetail"));
                List<StoreTimeDeliveryAndDetail> storeTimeDeliveries = GetRows<StoreTimeDeliveryAndDetail>(FindAll("StoreTimeDeliveryAndDetail"));
                List<ServiceCharge> serviceCharges = GetRows<ServiceCharge>(FindAll("ServiceCharge"));

                SetStatus("Saving the menu...");
                new DatabaseHelper();
                // The versions are stored with the tables, so a failed download keeps the old menu
                // and asks again next time.
                DatabaseHelper.sqliteconnection.RunInTransaction(() =>
                {
                    // Each repository clears its table and then inserts the downloaded rows; an
                    // exception inside RunInTransaction rolls back every table written so far.
                    using (var repository = new CategoryRepository()) { repository.DeleteAllCategorys(); categories.ForEach(repository.InsertCategory); }
                    using (var repository = new AreaRepository()) { repository.DeleteAllAreas(); areas.ForEach(repository.InsertArea); }
                    using (var repository = new ItemRepository()) { repository.DeleteAllItems(); items.ForEach(repository.InsertItem); }
                    using (var repository = new TableRepository()) { repository.DeleteAllTables(); tables.ForEach(repository.InsertTable); }
                    using (var repository = new EmployeeRepository()) { repository.DeleteAllEmployees(); employees.ForEach(repository.InsertEmployee); }
                    using (var repository = new TaxCodeRepository()) { repository.DeleteAllTaxCodes(); taxCodes.ForEach(repository.InsertTaxCode); }
                    using (var repository = new TaxCodeDetailRepository()) { repository.DeleteAllTaxCodeDetails(); taxCodeDetails.ForEach(repository.InsertTaxCodeDetail); }
                    using (var repository = new TaxAuthorityRepository()) { repository.DeleteAllTaxAuthoritys(); taxAuthorities.ForEach(repository.InsertTaxAuthority); }
                    using (var repository = new ItemDepartmentModifiersRepository()) { repository.DeleteAllItemDepartmentModifierss(); itemDepartmentModifiers.ForEach(repository.InsertItemDepartmentModifiers); }
                    using (var repository = new ForceModifierTemplatesRepository()) { repository.DeleteAllForceModifierTemplatess(); forceModifierTemplates.ForEach(repository.InsertForceModifierTemplates); }
                    using (var repository = new TimeCategoryAndDetailRepository()) { repository.DeleteAllTimeCategoryAndDetails(); timeCategories.ForEach(repository.InsertTimeCategoryAndDetail); }
                    using (var repository = new StoreTimeOpenAndDetailRepository()) { repository.DeleteAllStoreTimeOpenAndDetail(); storeTimeOpens.ForEach(repository.InsertStoreTimeOpenAndDetail); }
                    using (var repository = new StoreTimeDeliveryAndDetailRepository()) { repository.DeleteAllStoreTimeDeliveryAndDetail(); storeTimeDeliveries.ForEach(repository.InsertStoreTimeDeliveryAndDetail); }
                    using (var repository = new ServiceChargeRepository()) { repository.DeleteAllServiceCharges(); serviceCharges.ForEach(repository.InsertServiceCharge); }
                    // The version rows are replaced last, inside the same transaction as the
                    // tables they describe.
                    using (var repository = new AutoSendMesssageRepository()) { repository.DeleteAllAutoSendMesssages(); rootAutoSend.AutoSendMesssage.ForEach(repository.InsertAutoSendMesssage); }
                });

                // Reloads the in-memory lists from the newly written tables before any page is
                // notified.
                await new DatabaseHelper().InitAllDataFromDatabase();

                // UI work is sent back to the main thread because GetMenu runs on a worker.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = false;
                    // Only the first version entry goes out with the "AutoGetMenu" message.
                    MessagingCenter.Send(rootAutoSend.AutoSendMesssage[0], "AutoGetMenu");
                    await _navigationService.PopAsync();
                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetMenu On GetMenuViewModel", ex);
                // Any failure, including a missing version list or table, shows the server-check
                // message and returns to the root page rather than the previous one.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog(constConnection.CheckServer, "Error", "OK", eMessage.Error);
                    await _navigationService.PopToRootAsync();
                });
            }
        }

        /// <summary>
        /// Marshals the status text to the main thread, because its callers run on the worker.
        /// </summary>
        private void SetStatus(string text)
        {
            Device.BeginInvokeOnMainThread(() => StatusText = text);
        }

        /// <summary>
        /// Asks the POS for every row of one menu table (facade = table name, action "find" + table + "All").
        /// </summary>
        private string FindAll(string table)
        {
            // The request payload is a DataSet of two tables: SessionID, holding the OAuth token
            // in one row, and Store, built from the current store server.
            DataSet dsParams = new DataSet();

            DataTable dtArgsSessionID = new DataTable("SessionID");
            dtArgsSessionID.Columns.Add("SessionID", typeof(string));
            DataRow drArgsRow = dtArgsSessionID.NewRow();
            drArgsRow["SessionID"] = AppSettings.OAuth_Token;
            dtArgsSessionID.Rows.Add(drArgsRow);
            dsParams.Tables.Add(dtArgsSessionID);

            // Add Remote Store
            DataTable dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
            dtRemoteStore.TableName = "Store";
            dsParams.Tables.Add(dtRemoteStore);

            // Blocks on the request's Result. For example, FindAll("Employee") calls
            // NewProcessRequest("Employee", "findEmployeeAll", json) and returns the reply text.
            return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(table, "find" + table + "All", JsonConvert.SerializeObject(dsParams)).Result;
        }

        /// <summary>
        /// The rows of the one table in a reply such as {"Item":[...]}; a reply without it fails the download.
        /// </summary>
        private List<T> GetRows<T>(string result)
        {
            // Only the first value the dictionary yields is used, whatever its key. A table whose
            // value is null gives an empty list, while a null or empty reply throws.
            var root = JsonConvert.DeserializeObject<Dictionary<string, List<T>>>(result);
            if (root == null || root.Count == 0)
            {
                throw new InvalidOperationException("No data in " + typeof(T).Name);
            }
            return root.Values.First() ?? new List<T>();
        }
    }
}
