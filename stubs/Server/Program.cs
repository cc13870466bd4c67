// Stands in for the servers the app talks to: the account/store server, the store's POS (three ASMX services, item images), the SMS service and the mail server.
using System.Xml.Linq;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
var app = builder.Build();
Db.D = Db.Load(app.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
Db.Outbox = Path.GetFullPath(app.Configuration["outbox"] ?? "outbox");

app.MapPost("/QOrderConnectorService/Service.asmx", ctx => Soap(ctx, (m, f, a, json) => m == "NewProcessRequest" ? Pos.Connector(f, a, Db.Ds(json)) : null));
app.MapPost("/BraroLioService/Service.asmx", ctx => Soap(ctx, (m, f, a, json) =>
    m == "ProcessPhoneRequest" ? Pos.Phone(a, json) : m == "NewProcessRequest" ? Pos.PosService(f, a, Db.Ds(json)) : null));
app.MapPost("/BraroLioPaymentService/PaymentService.asmx", ctx => Soap(ctx, (m, f, a, json) => m == "ProcessRequestForQOrder" ? Pos.Payment(f, a, Db.Ds(json)) : null));
app.MapGet("/BrarolioService/ItemImages/{file}", (string file) =>
{
    var path = Path.Combine(AppContext.BaseDirectory, "ItemImages", Path.GetFileName(file));
    return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
});
Account.Map(app);
app.Run();

/// <summary>SOAP 1.1, document/literal wrapped, namespace http://tempuri.org/: the method's parameters in, its string result out ("ERROR" when nothing answers).</summary>
static async Task Soap(HttpContext ctx, Func<string, string, string, string, string?> handle)
{
    XNamespace tns = "http://tempuri.org/", soap = "http://schemas.xmlsoap.org/soap/envelope/";
    var doc = await XDocument.LoadAsync(ctx.Request.Body, LoadOptions.None, ctx.RequestAborted);
    var call = doc.Root!.Element(soap + "Body")!.Elements().First();
    string V(string name) => call.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value ?? "";
    string method = call.Name.LocalName, result;
    lock (Db.Lock)
    {
        // The seed's "Failing" list names calls ("Facade/Action", or the action alone for ProcessPhoneRequest) that answer "ERROR", as a failing POS does.
        if (Db.T("Failing").Any(n => Db.S(n) == V("sTargetFacade") + "/" + V("sTargetAction") || Db.S(n) == V("sTargetAction"))) result = "ERROR";
        else try { result = handle(method, V("sTargetFacade"), V("sTargetAction"), V("dsParamsNew")) ?? "ERROR"; }
        catch (Exception ex) { Console.WriteLine(ex); result = "ERROR"; }
    }
    Console.WriteLine($"{ctx.Request.Path} {method} {V("sTargetFacade")}/{V("sTargetAction")} -> {(result.Length > 60 ? result[..60] + "..." : result)}");
    var reply = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
        new XElement(soap + "Body", new XElement(tns + (method + "Response"), new XElement(tns + (method + "Result"), result))));
    ctx.Response.ContentType = "text/xml; charset=utf-8";
    await ctx.Response.WriteAsync("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + reply.ToString(SaveOptions.DisableFormatting));
}
