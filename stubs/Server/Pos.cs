// Stands in for the store's POS server: the facades/actions of its three ASMX services (QOrderConnectorService, BraroLioService, BraroLioPaymentService).
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using static Db;

static class Pos
{
    /// <summary>Menu tables served whole by "Facade/findFacadeAll" for the menu download.</summary>
    static readonly string[] MenuTables = ["Category", "Employee", "TaxCode", "TaxCodeDetail", "TaxAuthority", "ItemDepartmentModifiers", "ForceModifierTemplates", "TimeCategoryAndDetail", "StoreTimeOpenAndDetail", "StoreTimeDeliveryAndDetail", "ServiceCharge"];

    static string Now => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

    /// <summary>/QOrderConnectorService/Service.asmx NewProcessRequest.</summary>
    public static string? Connector(string f, string a, JsonObject? p)
    {
        switch (f + "/" + a)
        {
            case "Security/login": return Login(p);
            case "Configuration/findConfigurationAll": return Obj("Configuration", T("Configuration"));
            case "Store/getInfoStoreAndOpenTime":
                return new JsonObject { ["Stores"] = Arr([StoreOf(p)]), ["Tables"] = Arr(T("Table")), ["StoreTimeOpenAndDetails"] = Arr(T("StoreTimeOpenAndDetail")) }.ToJsonString();
            case "Store/findStoreAll": return Obj("Stores", T("Stores"));
            case "Table/findTableAll": return Obj("Tables", T("Table"));
            case "Table/findTableByAreaId": return Obj("Tables", Rows("Table").Where(r => Eq(r["AreaID"], P(p, "Areas", "AreaID"))));
            case "Area/findAreaAll": return Obj("Area", T("Area"));
            case "Item/findItemAllBeginEnd":
                var page = (p ?? new()).Select(kv => (kv.Value as JsonArray)?.OfType<JsonObject>().FirstOrDefault()).FirstOrDefault(r => r?["Begin"] != null);
                int begin = (int)Dec(page?["Begin"]), end = page == null ? int.MaxValue - 1 : (int)Dec(page["End"]);
                return Obj("Item", T("Item").Skip(begin).Take(end - begin + 1));
            case "AutoSendMesssage/findAutoSendMesssageAll": return Obj("AutoSendMesssage", T("AutoSendMesssage"));
            case "Global/getDateTimeServer": return Now;
            case "Global/sayHello": return Obj("Version", [new JsonObject { ["Version"] = D["AppVersion"]?.DeepClone() }]);
            case "Receipt/newReceipt": return SaveReceipt(p, null);
            case "Receipt/updateReceipt":
                return Receipt(P(p, "SaleReceipts", "SaleReceiptID")) is JsonObject stored ? SaveReceipt(p, stored) : Error("SER0097", false, "Receipt not found");
            case "Receipt/findReceiptById": return Full(Receipt(P(p, "Receipt", "id")));
            case "Receipt/GetSaleReceiptsByID": return Full(Receipt(P(p, "Receipt", "ID")));
            case "Receipt/checkExistTableByID": return Obj("SaleReceipts", Open().Where(r => Eq(r["TableID"], P(p, "Table", "ID"))));
            case "Receipt/findOpenReceiptAll": return Obj("SaleReceipts", Open());
            case "Receipt/GetSalesByRefSaleReceiptID": return Obj("SaleReceipts", Rows("SaleReceipts").Where(r => Eq(r["RefSaleReceiptID"], P(p, "Receipt", "RefSaleReceiptID"))));
            case "Receipt/CheckLockTicketPayment": return Obj("SaleReceipts", Rows("SaleReceipts").Where(r => Eq(r["SaleReceiptID"], P(p, "SaleReceipts", "SaleReceiptID"))));
            case "Receipt/UpdateLockTicket": return Lock(Row(p, "dtSaleReceipts"), true);
            case "Receipt/updateIsOpenTicket": return Lock(Row(p, "ReleaseTable"), false);
            case "PrinterService/PhoneApp_Printer_SaleReceipt":
                return Printed(Convert.ToBase64String(Encoding.UTF8.GetBytes(Render(p))));
            case "PrinterService/Printer_SaleReceipt":
            case "PrinterService/Printer_StoreReceipt":
            case "PrinterService/Printer_CustomerReceipt":
                Write("print", "txt", Render(p));
                return Printed("");
        }
        if (a == "find" + f + "All" && MenuTables.Contains(f)) return Obj(f, T(f));
        return null;
    }

    /// <summary>/BraroLioService/Service.asmx NewProcessRequest.</summary>
    public static string? PosService(string f, string a, JsonObject? p)
    {
        if (f + "/" + a != "SaleReceiptFacade/CheckCurrentItemInventory") return null;
        // Stock is kept per item in the seed's "Stock" table; items not listed there are not counted.
        var wanted = RowsOf(p, "SaleReceiptDetails").Where(r => S(r["SaleReceiptDetailID"]) == "").GroupBy(r => S(r["ItemID"]).ToUpperInvariant());
        var shortItems = wanted.Select(g => (g, stock: Rows("Stock").FirstOrDefault(s => Eq(s["ItemID"], g.Key))))
            .Where(x => x.stock != null && Dec(x.stock["Quantity"]) < x.g.Sum(r => Dec(r["Quantity"])))
            .Select(x => new JsonObject { ["ItemID"] = S(x.g.First()["ItemID"]), ["Quantity"] = Dec(x.stock!["Quantity"]) });
        return new JsonObject { ["Success"] = new JsonArray(new JsonObject { ["IsSuccess"] = true }), ["Inventory"] = Arr(shortItems), ["ERROR"] = new JsonArray(), ["ERROR_TABLE"] = new JsonArray() }.ToJsonString();
    }

    /// <summary>/BraroLioService/Service.asmx ProcessPhoneRequest.</summary>
    public static string? Phone(string a, string json)
    {
        var p = Ds(json);
        switch (a)
        {
            case "SaveSaleReceiptsPhoneAndDetail":
            case "UpdateSaleReceiptsPhoneAndDetail":
                var h = Row(p, "SaleReceiptsPhone")?.DeepClone().AsObject();
                if (h == null) return null;
                if (S(h["ID"]) == "") h["ID"] = Guid.NewGuid().ToString();
                string id = S(h["ID"]);
                Remove("SaleReceiptsPhone", r => Eq(r["ID"], id));
                Remove("SaleReceiptDetailsPhone", r => Eq(r["SaleReceiptID"], id));
                T("SaleReceiptsPhone").Add(h);
                foreach (var d in RowsOf(p, "SaleReceiptDetailsPhone")) { var c = d.DeepClone(); c["SaleReceiptID"] = id; T("SaleReceiptDetailsPhone").Add(c); }
                return Arr([h]).ToJsonString();
            case "AwaitAcceptFromStores":
                // The store accepts every phone order it holds; the three callers name the ID differently.
                string pid = S(p?["SaleReceiptsPhonesID"] ?? p?["SaleReceiptsPhoneID"] ?? p?["id"]);
                var ph = Rows("SaleReceiptsPhone").FirstOrDefault(r => Eq(r["ID"], pid));
                if (ph != null) ph["StatusProcess"] = "Accepted";
                return ph != null ? "true" : "false";
            case "CheckValidTimeOrderForPhone":
                var o = Row(p, "SaleReceiptsPhone");
                return IsOpen(DateTime.TryParse(S(o?["PickUpDateTime"] ?? o?["DeliveryDateTime"]), out var t) ? t : DateTime.Now) ? "true" : "false";
            case "GetSaleReceiptByEmail":
                // One row per receipt line: the line's columns, overlaid by its receipt's.
                var rows = new JsonArray();
                foreach (var r in ByEmail(json.Trim().Trim('"'), ""))
                {
                    var lines = Lines(r).ToList();
                    if (lines.Count == 0) rows.Add(r.DeepClone());
                    foreach (var l in lines)
                    {
                        var j = l.DeepClone().AsObject();
                        foreach (var kv in r) j[kv.Key] = kv.Value?.DeepClone();
                        j["ItemID"] = l["ItemID"]?.DeepClone();
                        rows.Add(j);
                    }
                }
                return rows.ToJsonString();
            case "GetSaleReceiptByEmailAndStatus":
                var found = ByEmail(S(p?["email"]), S(p?["status"])).ToList();
                return new JsonObject { ["SaleReceipts"] = Arr(found), ["SaleReceiptDetails"] = Arr(found.SelectMany(Lines)) }.ToJsonString();
            case "SendMailSaleReceiptForPhone":
                var prm = Row(p, "Params");
                if (prm != null)
                    Write("mail", "eml", Mail(string.Join(", ", RowsOf(p, "EmailInfosTable").Select(r => S(r["EmailAddress"]))), S(prm["Subject"]), S(prm["Body"])));
                else
                    Write("mail", "eml", Mail(S(p?["MailTo"]), S(p?["Subject"]), S(p?["Body"])));
                return "true";
            case "DeleteSaleReceiptDetailBySaleReceiptID":
                Remove("SaleReceiptDetails", r => Eq(r["SaleReceiptID"], S(p?["SaleReceiptID"])));
                return "true";
        }
        return null;
    }

    /// <summary>/BraroLioPaymentService/PaymentService.asmx ProcessRequestForQOrder: a gateway that checks the card itself and reaches no card network.</summary>
    public static string? Payment(string f, string a, JsonObject? p)
    {
        switch (f + "/" + a)
        {
            case "Authorize/sale":
            case "USAePay/sale":
                var q = Row(p, "Params");
                if (q == null) return null;
                decimal amount = Dec(q["Amount"]) > 0 ? Dec(q["Amount"]) : Dec(q["AmountPurchase"]);
                string card = Digits(S(q["CardNumber"]));
                string err = !Luhn(card) ? "Invalid card number" : Expired(Digits(S(q["CardExp"]))) ? "Card expired" : amount <= 0 ? "Invalid amount" : "";
                var td = new JsonObject
                {
                    ["ID"] = Guid.NewGuid().ToString(), ["ReturnCode"] = err == "" ? "00000" : "100011", ["Result"] = err == "" ? "Approved" : "Declined",
                    ["TextResponse"] = err, ["TranType"] = "Sale", ["Amount"] = amount, ["TipAmount"] = Dec(q["TipAmount"]),
                    ["CardNumber"] = "xxxx" + (card.Length >= 4 ? card[^4..] : card), ["CardType"] = CardType(card), ["ZipCode"] = S(q["AvsZip"]), ["InvoiceNo"] = S(q["InvNum"])
                };
                if (err == "")
                {
                    int n = Next("GatewayRef");
                    td["RefNo"] = (3100000 + n).ToString();
                    td["AuthCode"] = (100000 + n * 7919 % 900000).ToString();
                    T("Charges").Add(td.DeepClone());
                }
                return Obj("TransactionDetail", [td]);
            case "USAePay/void":
                var ch = Rows("Charges").FirstOrDefault(r => Eq(r["RefNo"], P(p, "Params", "RefNo")) && !Eq(r["TranType"], "VoidSale"));
                if (ch != null) ch["TranType"] = "VoidSale";
                return Obj("TransactionDetail", [new JsonObject { ["ReturnCode"] = ch != null ? "00000" : "100011", ["Result"] = ch != null ? "Approved" : "Declined", ["TextResponse"] = ch != null ? "" : "Transaction not found", ["RefNo"] = P(p, "Params", "RefNo"), ["TranType"] = "VoidSale" }]);
            case "Merchant/AddTransactionDetail":
            case "Merchant/VOIDTransactionDetail":
                var added = new List<JsonNode>();
                foreach (var r in RowsOf(p, "TransactionDetail"))
                {
                    var c = r.DeepClone().AsObject();
                    if (S(c["ID"]) == "") c["ID"] = Guid.NewGuid().ToString();
                    if (Dec(c["Number"]) == 0) c["Number"] = Next("TransactionNumber");
                    T("TransactionDetail").Add(c);
                    added.Add(c);
                }
                var old = TransactionDetail(P(p, "TransactionDetailForUpdate", "ID"));
                if (old != null) old["TranStatus"] = "VOID";
                return Obj("TransactionDetails", added);
            case "Merchant/UpdateTicketNumberTransactionDetail":
            case "Merchant/UpdateTicketOrderTransactionDetail":
                string col = a == "UpdateTicketNumberTransactionDetail" ? "TicketNumber" : "TicketOrder";
                var t = TransactionDetail(P(p, "TransactionDetail", "ID"));
                if (t != null) t[col] = Row(p, "TransactionDetail")![col]?.DeepClone();
                return Obj("TransactionDetails", t == null ? [] : [t]);
        }
        return null;
    }

    static string Login(JsonObject? p)
    {
        var emp = Rows("Employee").FirstOrDefault(e => S(e["LoginPassword"]) != "" && Eq(e["LoginPassword"], P(p, "Employee", "LoginPassword")) && S(e["Enable"]) != "false");
        if (emp == null) return "ERROR";
        string token = Guid.NewGuid().ToString("N");
        T("Sessions").Add(new JsonObject { ["SessionID"] = token, ["EmployeeID"] = emp["EmployeeID"]?.DeepClone() });
        return new JsonObject { ["ERROR_TABLE"] = new JsonArray(), ["Employees"] = Arr([Without(emp, "LoginPassword")]), ["Session"] = Arr([T("Sessions")[^1]]) }.ToJsonString();
    }

    static JsonObject? StoreOf(JsonObject? p) => Rows("Stores").FirstOrDefault(s => Eq(s["StoreID"], P(p, "Store", "StoreID"))) ?? Rows("Stores").FirstOrDefault();

    static JsonObject? Receipt(string id) => id == "" ? null : Rows("SaleReceipts").FirstOrDefault(r => Eq(r["SaleReceiptID"], id));
    static IEnumerable<JsonObject> Open() => Rows("SaleReceipts").Where(r => Eq(r["TransactionStatusID"], "OPER"));
    static IEnumerable<JsonObject> Lines(JsonObject r) => Rows("SaleReceiptDetails").Where(d => Eq(d["SaleReceiptID"], S(r["SaleReceiptID"])));
    static JsonObject? TransactionDetail(string id) => id == "" ? null : Rows("TransactionDetail").FirstOrDefault(r => Eq(r["ID"], id));

    static void Remove(string table, Func<JsonObject, bool> match)
    {
        foreach (var r in Rows(table).Where(match).ToList()) T(table).Remove(r);
    }

    static string Error(string code, bool retry, string message) =>
        new JsonObject { ["ERROR_TABLE"] = new JsonArray(new JsonObject { ["ErrorCode"] = code, ["Retry"] = retry, ["ErrorMessage"] = message }) }.ToJsonString();

    /// <summary>The receipt with its lines, payments and items (RootFindReceipt).</summary>
    static string Full(JsonObject? r) => Complete(r).ToJsonString();

    static JsonObject Complete(JsonObject? r)
    {
        var lines = r == null ? [] : Lines(r).ToList();
        return new JsonObject
        {
            ["SaleReceipts"] = Arr(r == null ? [] : [r]),
            ["SaleReceiptDetails"] = Arr(lines),
            ["SaleReceiptPaymentDetails"] = Arr(r == null ? [] : Rows("SaleReceiptPaymentDetails").Where(d => Eq(d["SaleReceiptID"], S(r["SaleReceiptID"])))),
            ["PaymentMethodDetails"] = new JsonArray(),
            ["Items"] = Arr(Rows("Item").Where(i => lines.Any(l => Eq(l["ItemID"], S(i["ItemID"]))))),
        };
    }

    /// <summary>newReceipt (stored == null) and updateReceipt: the header, its lines as sent, and payments.</summary>
    static string SaveReceipt(JsonObject? p, JsonObject? stored)
    {
        var h = Row(p, "SaleReceipts");
        if (h == null) return Error("SER0001", false, "No receipt sent");
        if (stored == null)
        {
            if (S(h["TableID"]) != "" && Open().Any(r => Eq(r["TableID"], S(h["TableID"]))))
                return new JsonObject { ["TableExists"] = new JsonArray(new JsonObject { ["Result"] = "TableExists" }) }.ToJsonString();
            stored = h.DeepClone().AsObject();
            stored["SaleReceiptID"] = Guid.NewGuid().ToString();
            stored["SaleReceiptNumber"] = Next("ReceiptNumber").ToString();
            stored["SaleReceiptOrder"] = Next("ReceiptOrder").ToString();
            if (S(stored["DateCreated"]) == "") stored["DateCreated"] = Now;
            T("SaleReceipts").Add(stored);
        }
        else
        {
            if (Dec(h["Version"]) != Dec(stored["Version"])) return Error("SER0008", true, "The ticket was changed by another workstation");
            foreach (var kv in h.Where(kv => kv.Key is not ("SaleReceiptID" or "SaleReceiptNumber" or "SaleReceiptOrder" or "DateCreated")).ToList())
                stored[kv.Key] = kv.Value?.DeepClone();
        }
        string id = S(stored["SaleReceiptID"]);
        stored["Version"] = Dec(h["Version"]) + 1;
        stored["IsOpen"] = false;
        if (p!["SaleReceiptDetails"] is JsonArray)
        {
            Remove("SaleReceiptDetails", r => Eq(r["SaleReceiptID"], id));
            foreach (var d in RowsOf(p, "SaleReceiptDetails"))
            {
                var c = d.DeepClone().AsObject();
                if (S(c["SaleReceiptDetailID"]) == "")
                {
                    c["SaleReceiptDetailID"] = Guid.NewGuid().ToString();
                    var stock = Rows("Stock").FirstOrDefault(s => Eq(s["ItemID"], S(c["ItemID"])));
                    if (stock != null) stock["Quantity"] = Dec(stock["Quantity"]) - Dec(c["Quantity"]);
                }
                c["SaleReceiptID"] = id;
                T("SaleReceiptDetails").Add(c);
            }
        }
        foreach (var d in RowsOf(p, "SaleReceiptPaymentDetails"))
        {
            var c = d.DeepClone();
            c["SaleReceiptID"] = id;
            T("SaleReceiptPaymentDetails").Add(c);
        }
        var reply = Complete(stored);
        reply["ID"] = new JsonArray(new JsonObject { ["saleID"] = id, ["ReceiptNum"] = S(stored["SaleReceiptNumber"]), ["SaleReceiptOrder"] = S(stored["SaleReceiptOrder"]) });
        reply["ERROR_TABLE"] = new JsonArray();
        return reply.ToJsonString();
    }

    static string Lock(JsonObject? row, bool open)
    {
        var r = Receipt(S(row?["SaleReceiptID"]));
        if (r == null) return Obj("SaleReceipts", []);
        r["IsOpen"] = open;
        if (open)
        {
            r["WorkstationID"] = row!["WorkstationID"]?.DeepClone();
            r["WorkstationName"] = row["WorkstationName"]?.DeepClone();
        }
        return Obj("SaleReceipts", [r]);
    }

    static IEnumerable<JsonObject> ByEmail(string email, string status) =>
        Rows("SaleReceipts").Where(r => email != "" && Eq(r["CurrentCustomerEmail"], email) && (status == "" || status.Split(',').Any(s => Eq(r["TransactionStatusID"], s.Trim()))));

    static bool IsOpen(DateTime t) => Rows("StoreTimeOpenAndDetail").Any(o => (int)Dec(o["DateTypeID"]) == (int)t.DayOfWeek && S(o["IsClose"]) != "true"
        && t.TimeOfDay >= new TimeSpan((int)Dec(o["FromHour"]), (int)Dec(o["FromMinute"]), 0) && t.TimeOfDay <= new TimeSpan((int)Dec(o["ToHour"]), (int)Dec(o["ToMinute"]), 59));

    static string Printed(string base64) =>
        Obj("ResultPrinter", [new JsonObject { ["Result"] = "1", ["Message"] = "SUCCESS", ["StringBase64Report"] = base64 }]);

    /// <summary>A plain-text receipt from the tables of a print request.</summary>
    static string Render(JsonObject? p)
    {
        var sb = new StringBuilder();
        var store = Row(p, "Stores");
        sb.AppendLine(S(store?["StoreName"])).AppendLine(S(store?["Address"])).AppendLine(S(store?["PhoneFull"]));
        var r = Row(p, "SaleReceipts");
        if (r != null) sb.AppendLine($"Ticket #{S(r["SaleReceiptNumber"])}  {S(r["DateCreated"])}");
        foreach (var d in RowsOf(p, "SaleReceiptDetails"))
            sb.AppendLine($"{Dec(d["Quantity"]).ToString("0.##", CultureInfo.InvariantCulture),4} {S(d["Description"]),-28} {Dec(d["ExtendedPrice"]).ToString("0.00", CultureInfo.InvariantCulture),8}");
        if (r != null) sb.AppendLine($"Tax {Dec(r["TaxAmount"]).ToString("0.00", CultureInfo.InvariantCulture)}  Total {Dec(r["TotalAmount"]).ToString("0.00", CultureInfo.InvariantCulture)}");
        foreach (var t in RowsOf(p, "TransactionDetail"))
            sb.AppendLine($"{S(t["CardType"])} {S(t["CardNumber"])} Auth {S(t["AuthCode"])} Amount {Dec(t["Amount"]).ToString("0.00", CultureInfo.InvariantCulture)}");
        sb.AppendLine(S(store?["EReceiptFooter"]));
        return sb.ToString();
    }

    public static string Mail(string to, string subject, string body) =>
        $"To: {to}\r\nSubject: {subject}\r\nContent-Type: text/html; charset=utf-8\r\n\r\n{body}\r\n";

    static string Digits(string s) => new(s.Where(char.IsDigit).ToArray());

    static bool Luhn(string n)
    {
        if (n.Length < 12 || n.Length > 19) return false;
        int sum = 0;
        for (int i = 0; i < n.Length; i++)
        {
            int d = n[n.Length - 1 - i] - '0';
            if (i % 2 == 1) d = d * 2 > 9 ? d * 2 - 9 : d * 2;
            sum += d;
        }
        return sum % 10 == 0;
    }

    /// <summary>MMYY or MMYYYY; a card is good to the end of its month.</summary>
    static bool Expired(string exp)
    {
        if (exp.Length != 4 && exp.Length != 6) return true;
        int m = int.Parse(exp[..2]), y = int.Parse(exp[2..]);
        if (m < 1 || m > 12) return true;
        return new DateTime(y < 100 ? 2000 + y : y, m, 1).AddMonths(1) <= DateTime.Today;
    }

    static string CardType(string n) => n.StartsWith('4') ? "Visa" : n.StartsWith("34") || n.StartsWith("37") ? "AmEx" : n.StartsWith('5') || n.StartsWith('2') ? "MasterCard" : n.StartsWith('6') ? "Discover" : "Other";
}
