// Stands in for the chain's account/store server (REST under /BraroLioLicenseAPI/api/) and the BraroLio SMS service (/SMSAPI/).
using System.Text;
using System.Text.Json.Nodes;
using static Db;

static class Account
{
    static readonly Dictionary<string, byte[]> Avatars = new(StringComparer.OrdinalIgnoreCase);

    public static void Map(WebApplication app)
    {
        var api = app.MapGroup("/BraroLioLicenseAPI/api");
        api.MapGet("stores/getByID/{key}", (HttpContext ctx, string key) => Reply(() =>
        {
            var stores = Arr(((D["Brands"] as JsonObject)?[key] as JsonArray) ?? []);
            foreach (var s in stores.OfType<JsonObject>().Where(s => S(s["StoreIpAddress"]) == ""))
            {
                // The POS of a seeded store is this server.
                s["StoreIpAddress"] = ctx.Request.Host.Host;
                s["ExternalPortNumber"] = ctx.Request.Host.Port ?? 80;
            }
            return stores.ToJsonString();
        }));
        api.MapGet("configurations", (HttpContext ctx) => Reply(() =>
            new JsonArray(Rows("Configurations").Select(c => (JsonNode)new JsonObject { ["Name"] = S(c["Name"]), ["Value"] = S(c["Value"]).Replace("{server}", Self(ctx)) }).ToArray()).ToJsonString()));
        api.MapPost("users/{action}", async (HttpContext ctx, string action) =>
        {
            var u = await Body(ctx);
            return Reply(() => Users(action, u ?? new JsonObject()));
        });
        api.MapPost("transactions/addTransaction", async (HttpContext ctx) =>
        {
            var t = await Body(ctx);
            return Reply(() => { T("Transactions").Add(t?.DeepClone()); return t?.ToJsonString(); });
        });
        api.MapGet("transactions/getByUserAndStoreEmail/{email}/{storeEmail}", (string email, string storeEmail) =>
            Reply(() => Arr(Rows("Transactions").Where(t => Eq(t["Email"], email) && Eq(t["StoreEmail"], storeEmail))).ToJsonString()));
        api.MapGet("transactions/getByUserAndStoreID/{email}/{storeID}/{subStoreID}", (string email, string storeID, string subStoreID) =>
            Reply(() => Arr(Rows("Transactions").Where(t => Eq(t["Email"], email) && Eq(t["StoreID"], storeID) && Eq(t["SubStoreID"], subStoreID))).ToJsonString()));
        app.MapGet("/BraroLioLicenseAPI/Images/Avatar/{file}", (string file) =>
        {
            lock (Db.Lock) return Avatars.TryGetValue(file, out var b) ? Results.Bytes(b, "image/png") : Results.NotFound();
        });
        app.MapPost("/SMSAPI/sms/{action}", async (HttpContext ctx, string action) =>
        {
            var p = await Body(ctx);
            return Reply(() => Sms(action, p));
        });
    }

    static string Self(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}";

    static async Task<JsonObject?> Body(HttpContext ctx)
    {
        using var r = new StreamReader(ctx.Request.Body, Encoding.UTF8);
        return Ds(await r.ReadToEndAsync());
    }

    /// <summary>JSON from the data, or an empty body (the callers read no status code) when there is none.</summary>
    static IResult Reply(Func<string?> f)
    {
        string? json;
        lock (Db.Lock) json = f();
        return json == null ? Results.StatusCode(400) : Results.Text(json, "application/json");
    }

    static JsonObject Public(JsonObject user) => Without(user, "Password", "NewPassword", "VerifyCode");

    static string? Users(string action, JsonObject u)
    {
        string email = S(u["Email"] ?? u["email"]);
        var user = Rows("Users").FirstOrDefault(x => Eq(x["Email"], email)) ?? Rows("Users").FirstOrDefault(x => S(u["UserID"]) != "" && Eq(x["UserID"], S(u["UserID"])));
        bool passwordOk = user != null && S(user["Password"]) != "" && S(user["Password"]) == S(u["Password"] ?? u["password"]);
        switch (action.ToLowerInvariant())
        {
            case "login":
            case "loginextend":
                return passwordOk ? Public(user!).ToJsonString() : null;
            case "register":
                if (user != null || email == "" || S(u["Password"]) == "") return null;
                user = Without(u, "NewPassword", "VerifyCode");
                user["UserID"] = Guid.NewGuid().ToString();
                user["Status"] = 1;
                T("Users").Add(user);
                return Public(user).ToJsonString();
            case "update":
                if (user == null) return null;
                foreach (var kv in u.Where(kv => kv.Key is not ("UserID" or "Email" or "Password" or "NewPassword" or "VerifyCode" or "Status")).ToList())
                    user[kv.Key] = kv.Value?.DeepClone();
                return Public(user).ToJsonString();
            case "delete":
                if (!passwordOk) return null;
                T("Users").Remove(user);
                return Public(user!).ToJsonString();
            case "changepassword":
                if (!passwordOk || S(u["NewPassword"]) == "") return null;
                user!["Password"] = S(u["NewPassword"]);
                return Public(user).ToJsonString();
            case "resetpassword":
                if (user == null) return null;
                user["VerifyCode"] = Random.Shared.Next(100000, 1000000).ToString();
                Write("mail", "eml", Pos.Mail(S(user["Email"]), "Your password reset code", $"Your verification code is {S(user["VerifyCode"])}"));
                return Public(user).ToJsonString();
            case "updatepassword":
                if (user == null || S(user["VerifyCode"]) == "" || S(user["VerifyCode"]) != S(u["VerifyCode"]) || S(u["NewPassword"]) == "") return null;
                user["Password"] = S(u["NewPassword"]);
                user.Remove("VerifyCode");
                return Public(user).ToJsonString();
            case "uploadavatar":
                if (user == null || S(u["Avatar"]) == "") return null;
                string file = S(user["UserID"]) + ".png";
                Avatars[file] = Convert.FromBase64String(S(u["Avatar"]));
                user["Avatar"] = file;
                return file;
        }
        return null;
    }

    /// <summary>Writes the text message into the outbox; StatusCode 0 = accepted.</summary>
    static string Sms(string action, JsonObject? p)
    {
        string phone, text;
        if (action.Equals("sendWithLink", StringComparison.OrdinalIgnoreCase))
        {
            var m = Row(p, "SMSWithLink");
            phone = P(p, "Params", "CurrentCustomerPhone");
            text = $"{S(m?["StoreName"])}: thank you {S(m?["CustomerName"])}, ticket #{S(m?["TicketNumber"])}.\n" + Encoding.UTF8.GetString(Convert.FromBase64String(S(m?["Base64String"])));
        }
        else
        {
            phone = P(p, "SaleReceipts", "CurrentCustomerPhone");
            text = P(p, "Params", "Content");
        }
        if (phone == "" || text == "") return new JsonObject { ["StatusCode"] = 1, ["Message"] = "No phone number or text" }.ToJsonString();
        Write("sms", "txt", $"To: {phone}\n\n{text}\n");
        return new JsonObject { ["StatusCode"] = 0, ["Message"] = "Sent" }.ToJsonString();
    }
}
