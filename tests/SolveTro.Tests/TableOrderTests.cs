/*
 * Covers ordering from a table: the scanner opened from the order type page, and a table code fed
 * to it with the scan command. It also covers sending dishes and notes to the table's ticket,
 * reloading changes made elsewhere, and paying the ticket. Scanner and TableMenu reach the scanner
 * or the table's menu. Add builds items and opens the ticket view, and Send presses a ticket
 * button and dismisses the reply. TicketsSeed writes a seed file with ready-made tickets and a
 * list of POS calls to fail, which the conflict and failure tests load instead of the default
 * seed.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static SolveTro.Tests.Steps;

namespace SolveTro.Tests
{
    public class TableOrderTests
    {
        static Phone Scanner(Server server, bool signedIn)
        {
            // signedIn picks a phone with a customer already signed in; the guest case lets the
            // first test route its send through sign-in.
            var phone = signedIn ? JanesPhone(server) : new Phone(server);
            phone.WaitFor("== Page MainView ==");
            phone.Tap("\"New Order\"");
            phone.WaitFor("\"Order From My Table\"");
            phone.Tap("\"Order From My Table\"");
            phone.WaitFor("ZXingScannerView");
            return phone;
        }

        /// <summary>Scans the table's QR code: the table's menu.</summary>
        static Phone TableMenu(Server server, string table, bool signedIn = true)
        {
            var phone = Scanner(server, signedIn);
            // The scan command feeds the code as if read by the camera; the Burgers label marks
            // the table's menu as loaded.
            phone.Do("scan " + table);
            phone.WaitFor("Label \"Burgers\"");
            return phone;
        }

        /// <summary>Adds the dish with its options and shows the ticket.</summary>
        static void Add(Phone phone, string category, string dish, params string[] options)
        {
            ChooseDish(phone, category, dish, options);
            phone.WaitFor("== Page MenuFromTableView ==");
            // The ticket view may already be open after the dish is added. If its marker text is
            // missing, the button whose caption starts with a dollar sign is tapped to open it,
            // and the wait below covers both branches.
            if (!phone.Screen.Contains("Quay lại"))
            {
                phone.Tap("SfButton \"$");
            }
            phone.WaitFor("Quay lại");
        }

        /// <summary>Taps the ticket's button and waits for the message.</summary>
        static void Send(Phone phone, string button, string message)
        {
            // Every reply comes as a dialog; OK closes it, and the table menu must be back before
            // the next step.
            phone.Tap("\"" + button + "\"");
            phone.WaitFor(message);
            phone.Tap("OK");
            phone.WaitFor("== Page MenuFromTableView ==");
        }

        /// <summary>T02's open ticket is locked by the Bar station; P01 holds two open tickets; the named POS calls fail.</summary>
        static string TicketsSeed(params string[] failing)
        {
            // Ticket builds a receipt for a table whose SaleReceiptNumber is the id minus its
            // first letter, so R901 becomes 901, the number in the locked-ticket message. A
            // station name makes it open at POS-1 under that name; null leaves it not open with no
            // workstation.
            JsonObject Ticket(string id, string table, string station) => new JsonObject
            {
                ["SaleReceiptID"] = id, ["SaleReceiptNumber"] = id.Substring(1), ["TableID"] = table, ["TransactionStatusID"] = "OPER", ["Version"] = 1,
                ["IsOpen"] = station != null, ["WorkstationID"] = station == null ? null : "POS-1", ["WorkstationName"] = station, ["TotalAmount"] = 3.80, ["TaxAmount"] = 0.30,
            };
            // Each ticket gets one fries line whose detail and group IDs are built from the
            // receipt id, for example DR901 and GR901.
            JsonObject Line(string id) => new JsonObject
            {
                ["SaleReceiptDetailID"] = "D" + id, ["SaleReceiptID"] = id, ["GroupID"] = "G" + id, ["ItemID"] = "I200", ["Description"] = "French Fries", ["Quantity"] = 1,
                ["Price"] = 3.50, ["ExtendedPrice"] = 3.50, ["TaxAmount"] = 0.30, ["TaxCodeID"] = "TX1", ["Taxable"] = true, ["PriceInitial"] = "P",
            };
            // Extends points at the default seed, so only these tickets and the Failing list are
            // added on top; each failing call name is cast to JsonNode to fill the array.
            var seed = new JsonObject
            {
                ["Extends"] = Paths.Seed,
                ["SaleReceipts"] = new JsonArray(Ticket("R901", "T02", "Bar"), Ticket("R902", "P01", null), Ticket("R903", "P01", null)),
                ["SaleReceiptDetails"] = new JsonArray(Line("R901"), Line("R902"), Line("R903")),
                ["Failing"] = new JsonArray(failing.Select(f => (JsonNode)f).ToArray()),
            };
            string file = Path.Combine(Paths.NewFolder(), "tickets.json");
            File.WriteAllText(file, seed.ToJsonString());
            return file;
        }

        [Fact]
        public void AnOrderSentFromTheTableSignsInFirstAndASecondSendUpdatesTheTicket()
        {
            // Scanning t01 in lower case still opens Table 1.
            using (var server = new Server())
            using (var phone = TableMenu(server, "t01", false))
            {
                Assert.Contains("Label \"Table 1\"", phone.Screen);
                Add(phone, "Burgers", "Veggie Burger");
                // A guest's first send goes through sign-in and goes out once the login succeeds.
                // The ticket then offers Pay, and a second send adds the fries to the same ticket.
                phone.Tap("\"Send order\"");
                phone.WaitFor("== Page SignInView ==");
                LogIn(phone, "jane@example.com", "Passw0rd!");
                phone.WaitFor("Your order has been sent.");
                phone.Tap("OK");
                Assert.Contains("\"Pay\"", phone.WaitFor("\"Refresh\""));
                Add(phone, "Sides", "French Fries");
                Send(phone, "Send order", "Your order has been sent.");
                Assert.Contains("Label \"French Fries\"", phone.WaitFor("\"Pay\""));
            }
        }

        [Fact]
        public void ANoteChangedOnTheTicketIsSentAndKept()
        {
            using (var server = new Server())
            using (var phone = TableMenu(server, "T03"))
            {
                Add(phone, "Burgers", "Veggie Burger");
                Send(phone, "Send order", "Your order has been sent.");
                // Types into the note field found by its placeholder text; the note must still be
                // there after Refresh reloads the ticket.
                phone.Type("Ghi chú hóa đơn", "No onions");
                Send(phone, "Send notes", "Your note has been sent.");
                phone.Tap("\"Refresh\"");
                Assert.Contains("= \"No onions\"", phone.WaitFor("\"Pay\""));
            }
        }

        [Fact]
        public void RefreshShowsWhatTheTableOrderedFromAnotherPhone()
        {
            using (var server = new Server())
            using (var first = TableMenu(server, "T01"))
            {
                Add(first, "Burgers", "Veggie Burger");
                Send(first, "Send order", "Your order has been sent.");
                using (var second = TableMenu(server, "T01"))
                {
                    // The second phone's first send is refused as changed from another workstation
                    // and the ticket reloads with the burger. The tea then has to be added again
                    // and sent.
                    Add(second, "Drinks", "Iced Tea");
                    Send(second, "Send order", "changed from other workstation");
                    second.WaitFor("Label \"Veggie Burger\"");
                    Add(second, "Drinks", "Iced Tea");
                    Send(second, "Send order", "Your order has been sent.");
                }
                // Refresh on the first phone loads the tea sent from the second.
                first.Tap("\"Refresh\"");
                first.WaitFor("Label \"Iced Tea\"");
            }
        }

        [Fact]
        public void TheTicketIsPaidByCardAndMailed()
        {
            using (var server = new Server())
            using (var phone = TableMenu(server, "T02"))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium", "Add Cheese");
                Send(phone, "Send order", "Your order has been sent.");
                phone.Tap("\"Pay\"");
                // The balance due equals the pick-up cart total for the same dish and options,
                // 11.41.
                phone.WaitFor("Balance due $11.41");
                OpenCardForm(phone);
                PayByCard(phone, "4111111111111111", "415-555-0123");
                phone.WaitFor("Thank you, your payment was successful");
                phone.Tap("\"Continue\"");
                phone.WaitFor("== Page MainView ==");
                // The ticket paid here is numbered 1001 in the single mail sent.
                Assert.Contains("Ticket #1001", server.Mails.Single());
            }
        }

        [Fact]
        public void AnUnknownTableCodeIsRefusedAndTheScannerStaysOn()
        {
            using (var server = new Server())
            using (var phone = Scanner(server, false))
            {
                // X99 matches no table, so a message appears and the scanner page stays; the valid
                // code P02 then opens Patio 2.
                phone.Do("scan X99");
                phone.WaitFor("Order from your table not exist.");
                phone.Tap("OK");
                phone.WaitFor("== Page ScanQRCodeView ==");
                phone.Do("scan P02");
                phone.WaitFor("Label \"Patio 2\"");
            }
        }

        [Fact]
        public void AnOccupiedTableTakesNoOrder()
        {
            // With TicketsSeed, table P01 already holds two tickets, so the send is refused as
            // occupied.
            using (var server = new Server(TicketsSeed()))
            using (var phone = TableMenu(server, "P01"))
            {
                Add(phone, "Burgers", "Veggie Burger");
                Send(phone, "Send order", "Table is occupied.");
            }
        }

        [Fact]
        public void AFailedTableCheckLeavesSendOrderToTryAgain()
        {
            // The table check call fails, so sending reports it cannot order now and Send order
            // remains for another try.
            using (var server = Server.Failing("Receipt/checkExistTableByID"))
            using (var phone = TableMenu(server, "T03"))
            {
                Add(phone, "Burgers", "Veggie Burger");
                Send(phone, "Send order", "Unable to place an order now.");
                Assert.Contains("\"Send order\"", phone.Screen);
            }
        }

        [Fact]
        public void AFailedTicketReloadIsReportedAndSendOrderStays()
        {
            // T02 already has R901 from the seed, so the send first meets the change message.
            // Reloading that ticket then fails, shown as SYS0097, and Send order stays.
            using (var server = new Server(TicketsSeed("Receipt/findReceiptById")))
            using (var phone = TableMenu(server, "T02"))
            {
                Add(phone, "Burgers", "Veggie Burger");
                phone.Tap("\"Send order\"");
                phone.WaitFor("changed from other workstation");
                phone.Tap("OK");
                phone.WaitFor("SYS0097");
                phone.Tap("OK");
                Assert.Contains("\"Send order\"", phone.WaitFor("== Page MenuFromTableView =="));
            }
        }

        [Fact]
        public void ATicketLockedByAnotherStationCannotBePaid()
        {
            using (var server = new Server(TicketsSeed()))
            using (var phone = TableMenu(server, "T02"))
            {
                Add(phone, "Burgers", "Veggie Burger");
                Send(phone, "Send order", "changed from other workstation");
                phone.WaitFor("Label \"French Fries\"");
                phone.WaitFor("\"Pay\"");
                phone.Tap("\"Pay\"");
                // After the change message the ticket reloads with R901's fries, and paying is
                // refused because R901 is open at the Bar station.
                phone.WaitFor("Ticket 901 is locked by station Bar.");
            }
        }
    }
}
