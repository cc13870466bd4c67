/*
 * Checks app start-up. With a server it covers the home page built from the store's data and an
 * automatic sign-in through a PIN handed to the phone at launch; without one it covers reaching a
 * usable home page with the cannot-order message.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace SolveTro.Tests
{
    public class StartTests
    {
        [Fact]
        public void HomeShowsTheStoreFromTheServer()
        {
            using (var server = new Server())
            using (var phone = new Phone(server))
            {
                string home = phone.WaitFor("== Page MainView ==");
                Assert.Contains("Label \"Harbor Grill\"", home);
                Assert.Contains("ItemImages/ImageMain.png", home);
                Assert.Contains("\"New Order\"", home);
                Assert.DoesNotContain("Unable to place an order now", home);
            }
        }

        [Fact]
        public void TheSelfOrderPinSetOnThePhoneSignsTheAppInAtTheStore()
        {
            string seedFile = Paths.Seed;
            // DeepClone is needed because the parsed array still belongs to the seed document, and
            // a JsonNode that has a parent cannot be added to another object.
            var employees = JsonNode.Parse(File.ReadAllText(seedFile))["Employee"].DeepClone().AsArray();
            // Gives the employee named SelfOrder a new LoginPassword. The phone starts with the
            // same value as AutoLoginPin, so a menu without the cannot-order message shows the
            // sign-in worked.
            employees.OfType<JsonObject>().First(e => e["FullName"].ToString() == "SelfOrder")["LoginPassword"] = "2468";
            string changedFile = Path.Combine(Paths.NewFolder(), "pin.json");
            // The new seed overrides only Employee and takes everything else from the file it
            // extends.
            File.WriteAllText(changedFile, new JsonObject { ["Extends"] = seedFile, ["Employee"] = employees }.ToJsonString());
            using (var server = new Server(changedFile))
            using (var phone = new Phone(server, null, "AutoLoginPin=2468"))
            {
                phone.WaitFor("ImageMain.png");
                phone.Tap("New Order");
                phone.Tap("Pick-Up");
                string menu = phone.WaitFor("Label \"Burgers\"", 30);
                Assert.DoesNotContain("Unable to place an order now", menu);
            }
        }

        [Fact]
        public void WithoutServerTheAppReachesHomeAndSaysItCannotOrderNow()
        {
            // No server is created, and the store service address points where nothing answers.
            // Start-up therefore fails, shows the message, and still reaches home with log-in,
            // sign-up and new-order buttons.
            using (var phone = new Phone(null, null, "StoreServiceAddress=http://127.0.0.1:9/BraroLioLicenseAPI/api/"))
            {
                phone.WaitFor("Unable to place an order now");
                phone.Tap("OK");
                string home = phone.WaitFor("== Page MainView ==");
                Assert.Contains("\"Log In\"", home);
                Assert.Contains("\"Sign Up\"", home);
                Assert.Contains("\"New Order\"", home);
            }
        }
    }
}
