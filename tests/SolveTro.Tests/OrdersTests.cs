/*
 * Exercises the order history screens against a local test server: Recent Orders with its QR
 * ticket view and re-ordering into the pick-up cart, the separation of that history between users,
 * and the Order Errors list. SaveReceipt and AddTransaction post data straight to the server's POS
 * and store-service endpoints. That lets a test make an order or a failed payment appear between
 * two screen states, then use the app's refresh icon to load it.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;
using static SolveTro.Tests.Steps;

namespace SolveTro.Tests
{
    public class OrdersTests
    {
        /// <summary>Taps the last usable element the pattern's group names.</summary>
        static string Tap(Phone phone, string pattern) => phone.Do("tap " + Regex.Matches(phone.Screen, pattern).Last().Groups[1].Value);

        /// <summary>Jane's paid pick-up order in the store's POS, saved as the payment page saves it (Receipt/newReceipt).</summary>
        static void SaveReceipt(Server server)
        {
            // The burger and its free Medium size share GroupID G1, and the fries sit alone in G2.
            // The first test ticks only the burger row and expects Medium to follow it into the
            // cart without the fries.
            var lines = new JsonArray(
                new JsonObject { ["ItemID"] = "I100", ["Description"] = "Classic Burger", ["Quantity"] = 1, ["Price"] = 9.5, ["ExtendedPrice"] = 9.5, ["GroupID"] = "G1", ["PriceInitial"] = "P" },
                new JsonObject { ["ItemID"] = "I902", ["Description"] = "Medium", ["Quantity"] = 1, ["Price"] = 0, ["ExtendedPrice"] = 0, ["GroupID"] = "G1", ["PriceInitial"] = "F" },
                new JsonObject { ["ItemID"] = "I200", ["Description"] = "French Fries", ["Quantity"] = 1, ["Price"] = 3.5, ["ExtendedPrice"] = 3.5, ["GroupID"] = "G2", ["PriceInitial"] = "P" });
            // TotalAmount is given directly rather than summed from the lines (9.5 + 0 + 3.5 =
            // 13.0), so 14.12 is the figure Recent Orders must show.
            var receipt = new JsonObject { ["TransactionStatusID"] = "FIN", ["CurrentCustomerEmail"] = "jane@example.com", ["PhoneAppCustomerName"] = "Jane Doe", ["TotalAmount"] = 14.12, ["Version"] = 0 };
            var ds = new JsonObject { ["SaleReceipts"] = new JsonArray(receipt), ["SaleReceiptDetails"] = lines };
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", tns = "http://tempuri.org/";
            // A SOAP 1.1 call whose body names the facade and action and carries the whole dataset
            // as one JSON string; the quoted SOAPAction header below names the same operation.
            var call = new XElement(soap + "Envelope", new XElement(soap + "Body", new XElement(tns + "NewProcessRequest",
                new XElement(tns + "sTargetFacade", "Receipt"), new XElement(tns + "sTargetAction", "newReceipt"), new XElement(tns + "dsParamsNew", ds.ToJsonString()))));
            var content = new StringContent(call.ToString(), Encoding.UTF8, "text/xml");
            content.Headers.Add("SOAPAction", "\"http://tempuri.org/NewProcessRequest\"");
            using (var client = new HttpClient())
            {
                // Blocking on Result stores the receipt before the test refreshes the screen;
                // EnsureSuccessStatusCode throws on a non-2xx reply, so a rejected save fails the
                // test here.
                client.PostAsync(server.Address + "/QOrderConnectorService/Service.asmx", content).Result.EnsureSuccessStatusCode();
            }
        }

        /// <summary>A card charged but no order placed, recorded as the payment pages record it (transactions/addTransaction).</summary>
        static void AddTransaction(Server server, string email, string card)
        {
            // Each call gets a new GUID as its ID; the email decides whose Order Errors list shows
            // the record, and the card number is stored already masked.
            var record = new JsonObject
            {
                ["ID"] = System.Guid.NewGuid().ToString(), ["DateTime"] = "2026-01-10T12:30:00", ["CardNumber"] = card, ["ExpDate"] = "XXXX", ["Email"] = email,
                ["CustomerName"] = "Jane Doe", ["TotalAmount"] = 12.5, ["Status"] = "Open", ["StoreID"] = "20201", ["SubStoreID"] = "5d1e7c2a-6b1f-4c1e-9a51-3f2f0d7a0001"
            };
            using (var client = new HttpClient())
            {
                client.PostAsync(server.StoreServiceAddress + "transactions/addTransaction", new StringContent(record.ToJsonString(), Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// Visits the pick-up menu and leaves it through the exit confirmation, then opens Recent
        /// Orders while the server still holds no receipt.
        /// </summary>
        [Fact]
        public void RecentOrdersShowMyOrderItsQRCodeAndAddToBagFillsThePickUpCart()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                phone.Tap("\"New Order\"");
                phone.WaitFor("\"Pick-Up\"");
                phone.Tap("\"Pick-Up\"");
                phone.WaitFor("Label \"Burgers\"");
                phone.Tap("\"Back\"");
                phone.WaitFor("Are you sure you want to exit?");
                phone.Tap("\"OK\"");
                phone.WaitFor("== Page TypeOrderView ==");
                phone.Tap("ic_back.png");
                phone.WaitFor("\"Log Out\"");
                Menu(phone, "\"Recent Orders\"");
                Assert.DoesNotContain("Completed", phone.WaitFor("== Page RecentOrdersView =="));
                SaveReceipt(server);
                // The list does not reload by itself; the refresh icon is what brings in the
                // receipt just saved.
                phone.Tap("ic_refresh_blue.png");
                phone.WaitFor("Label \"French Fries\"");
                Assert.Contains("Label \"$14.12\"", phone.Screen);
                phone.Tap("Label \"Completed");
                phone.Tap("\"View QR Code\"");
                phone.WaitFor("Ticket #: 1001");
                Assert.Contains("Label \"Jane Doe\"", phone.Screen);
                // Tap takes the last match of the pattern and sends its captured bracketed element
                // number as a tap; Last throws when nothing matches. Here it closes the QR view,
                // then ticks the unchecked Classic Burger row.
                Tap(phone, @"\[(\d+)\] Tap SfButton\s+CachedImage Source=ic_back.png");
                Tap(phone, @"\[(\d+)\] Tap Grid\s+\[\d+\] Tap SfCheckBox IsChecked=False\s+Label ""Classic Burger""");
                phone.Tap("\"Add to bag\"");
                string cart = phone.WaitFor("\"Remove all\"");
                Assert.Contains("== Page MenuView ==", cart);
                Assert.Matches("Classic Burger\"\\s+Label \"\\$9.50\"", cart);
                Assert.Contains("Label \"Medium\"", cart);
                // Only the text from Remove all on is the cart, so a mention of fries elsewhere on
                // the page does not count.
                Assert.DoesNotContain("French Fries", cart.Substring(cart.IndexOf("\"Remove all\"")));
            }
        }

        [Fact]
        public void RecentOrdersOfTheNextUserNeverShowThePreviousUsersOrders()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                SaveReceipt(server);
                var john = new JsonObject { ["Email"] = "john@example.com", ["Password"] = "Passw0rd!", ["FirstName"] = "John", ["LastName"] = "Roe" };
                using (var client = new HttpClient())
                {
                    client.PostAsync(server.StoreServiceAddress + "users/register", new StringContent(john.ToJsonString(), Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
                }
                Menu(phone, "\"Recent Orders\"");
                phone.WaitFor("Label \"French Fries\"");
                phone.Tap("ic_back.png");
                phone.Tap("\"Log Out\"");
                phone.Tap("\"Log In\"");
                phone.WaitFor("== Page SignInView ==");
                LogIn(phone, "john@example.com", "Passw0rd!");
                phone.WaitFor("\"Log Out\"");
                // With the server gone, anything the second user's list shows can only come from
                // state the app kept on the phone.
                server.Dispose();
                Menu(phone, "\"Recent Orders\"");
                phone.WaitFor("== Page RecentOrdersView ==");
                // A bounded wait gives the fries a chance to appear, so previous-user orders that
                // load late still fail the assertion below.
                phone.WaitUntil(() => phone.Screen.Contains("French Fries"), 5);
                Assert.DoesNotContain("French Fries", phone.Screen);
            }
        }

        [Fact]
        public void OrderErrorsListMyFailedPaidOrdersAfterRefresh()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                Menu(phone, "\"Order Errors\"");
                Assert.DoesNotContain("xxxx", phone.WaitFor("Label \"Card Number\""));
                AddTransaction(server, "jane@example.com", "xxxx1111");
                AddTransaction(server, "john@example.com", "xxxx2222");
                phone.Tap("ic_refresh_blue.png");
                // Only the signed-in user's card is listed, with its stored timestamp shown on a
                // 12-hour clock and the amount with two decimals; the other user's card must stay
                // out.
                string errors = phone.WaitFor("Label \"xxxx1111\"");
                Assert.Contains("Label \"1/10/2026 12:30 PM\"", errors);
                Assert.Contains("Label \"$12.50\"", errors);
                Assert.DoesNotContain("xxxx2222", errors);
            }
        }
    }
}
