/*
 * Covers the pick-up ordering path end to end against the local test server. It spans choosing the
 * order type, browsing categories, building the cart with dish options, and the quantity and
 * removal dialogs. It also checks totals with fee, tax and tip, choosing a pick-up time, and
 * paying by card with success, server failure and decline. Every test starts from PickupMenu,
 * which walks from home to the pick-up menu either signed in or as a guest, and fills the cart
 * with Add. Cart and Line cut the screen dump down so that assertions look only at the cart or at
 * one widget's line.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static SolveTro.Tests.Steps;

namespace SolveTro.Tests
{
    public class PickupOrderTests
    {
        /// <summary>The pick-up menu, on a phone where Jane signed in before (or nobody is signed in).</summary>
        static Phone PickupMenu(Server server, bool signedIn = true)
        {
            // signedIn chooses the phone with a customer already signed in; otherwise nobody is
            // signed in, which the card-payment test needs so that Pay leads to the sign-in page.
            var phone = signedIn ? JanesPhone(server) : new Phone(server);
            phone.WaitFor("== Page MainView ==");
            phone.Tap("\"New Order\"");
            phone.WaitFor("\"Pick-Up\"");
            phone.Tap("\"Pick-Up\"");
            // The Burgers category label marks the menu as loaded, so callers get a phone ready to
            // tap dishes.
            phone.WaitFor("Label \"Burgers\"");
            return phone;
        }

        /// <summary>Taps the dish of the category, ticks the options and confirms.</summary>
        static void Add(Phone phone, string category, string dish, params string[] options)
        {
            // ChooseDish picks the category, dish and options and confirms. Waiting for Pay makes
            // sure the cart has been redrawn before callers read it through Cart, whose IndexOf
            // would give -1 and make Substring throw if no cart were shown.
            ChooseDish(phone, category, dish, options);
            phone.WaitFor("\"Pay\"");
        }

        /// <summary>The cart: what the menu shows from "Remove all" on.</summary>
        static string Cart(Phone phone) => phone.Screen.Substring(phone.Screen.IndexOf("\"Remove all\""));

        /// <summary>
        /// Returns the first screen line containing the text, such as the whole Time picker line
        /// with its options list; First throws when no line matches, failing the test.
        /// </summary>
        static string Line(Phone phone, string text) => phone.Screen.Split('\n').First(l => l.Contains(text));

        [Fact]
        public void NewOrderOffersOnlyTheOrderTypesTheStoreAllowsAndBackGoesHome()
        {
            // The pick-up-only seed lets the store allow a single order type, so the type page
            // must hide Delivery and table ordering; its back icon then returns home.
            using (var server = new Server("seed-pickup-only.json"))
            using (var phone = new Phone(server))
            {
                phone.WaitFor("== Page MainView ==");
                phone.Tap("\"New Order\"");
                string types = phone.WaitFor("== Page TypeOrderView ==");
                Assert.Contains("\"Pick-Up\"", types);
                Assert.DoesNotContain("\"Delivery\"", types);
                Assert.DoesNotContain("\"Order From My Table\"", types);
                phone.Tap("ic_back.png");
                phone.WaitFor("== Page MainView ==");
            }
        }

        [Fact]
        public void TheMenuListsTheCategoriesWithTheirDishesAndPrices()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                Assert.Contains("Label \"Sides\"", phone.Screen);
                // The category list must not contain Modifiers, while ordinary categories such as
                // Sides are listed.
                Assert.DoesNotContain("Modifiers", phone.Screen);
                phone.Tap("Label \"Drinks\"");
                // Switching category replaces the listed dishes: Drinks shows the lemonade with
                // its price and item image, and the burgers are gone.
                string drinks = phone.WaitFor("Label \"Lemonade\"");
                Assert.Contains("Label \"$2.75\"", drinks);
                Assert.Contains("ItemImages/I300.png", drinks);
                Assert.DoesNotContain("Classic Burger", drinks);
            }
        }

        [Fact]
        public void BackClosesAnOpenPopupAndLeavesThePageOpen()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                phone.Tap("\"Pick-up instructions\"");
                phone.WaitFor("== Popup PopupShowDialogView ==");
                // Do("back") sends the device back key and returns the new screen dump, which must
                // be the menu page again without the popup's instruction text.
                string menu = phone.Do("back");
                Assert.Contains("== Page MenuView ==", menu);
                Assert.DoesNotContain("Pick up at the front counter.", menu);
            }
        }

        [Fact]
        public void ADishWithItsOptionsBecomesCartLinesWithPriceAndTax()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                // Burger 9.50, the free Medium size and Add Cheese at 1.00 make 10.50 in line
                // prices; the 11.41 total is that plus 0.91 in charges the store adds.
                Add(phone, "Burgers", "Classic Burger", "Medium", "Add Cheese");
                string cart = Cart(phone);
                Assert.Matches("Classic Burger\"\\s+Label \"\\$9.50\"", cart);
                Assert.Contains("Label \"Medium\"", cart);
                Assert.Matches("Add Cheese\"\\s+Label \"\\$1.00\"", cart);
                Assert.Contains("Label \"$11.41\"", cart);
            }
        }

        [Fact]
        public void ARequiredOptionMissingCannotBeConfirmed()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                // Ticks only Add Cheese, so the required Doneness group stays empty and Add to bag
                // is refused with a message naming that group.
                phone.Tap("Label \"Burgers\"");
                phone.WaitFor("Label \"Classic Burger\"");
                phone.Tap("Label \"Classic Burger\"");
                phone.WaitFor("Label \"Doneness\"");
                phone.Tap("Label \"Add Cheese\"");
                phone.Tap("\"Add to bag\"");
                phone.WaitFor("Please choose 1 of Doneness.");
                phone.Tap("\"OK\"");
                // Dismissing the message leaves the options page open; backing out from there adds
                // nothing, so the menu shows its empty-cart text.
                phone.WaitFor("== Page ForceModifierView ==");
                phone.Tap("\"Back\"");
                phone.WaitFor("Please select dishes");
            }
        }

        [Fact]
        public void ChangingADishsOptionsInTheCartRewritesItsLines()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium", "Add Cheese");
                // Taps the burger's row inside the cart by its element number; matching within
                // Cart keeps the same dish on the menu list from being picked.
                phone.Do("tap " + Regex.Match(Cart(phone), @"\[(\d+)\] Tap Grid\s+Label ""Classic Burger""").Groups[1].Value);
                phone.WaitFor("== Page ForceModifierView ==");
                // The options page reopens with the dish's current choices ticked.
                Assert.Matches("IsChecked=True\\s+Label \"Medium\"", phone.Screen);
                // Tapping an already ticked option unticks it, so cheese goes out and bacon comes
                // in.
                phone.Tap("Label \"Add Cheese\"");
                phone.Tap("Label \"Add Bacon\"");
                phone.Tap("\"Add to bag\"");
                // The cart is rewritten in place. With the cheese line gone, bacon at 1.50 brings
                // the line prices to 11.00, shown as 11.95 once the added charges are counted.
                phone.WaitFor("Add Bacon");
                string cart = Cart(phone);
                Assert.DoesNotContain("Add Cheese", cart);
                Assert.Matches("Add Bacon\"\\s+Label \"\\$1.50\"", cart);
                Assert.Contains("Label \"$11.95\"", cart);
            }
        }

        [Fact]
        public void PlusRaisesTheQuantityAndRemoveAllAsksFirst()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                Add(phone, "Sides", "French Fries");
                // Plus makes the single fries line two: 2 × 3.50 = 7.00.
                phone.Tap("Label \"+\"");
                phone.WaitFor("Label \"$7.00\"");
                phone.Tap("\"Remove all\"");
                phone.WaitFor("Delete all items?");
                // Cancel keeps the cart unchanged; only OK on the second try empties it, after
                // which Remove all is gone and the empty-cart text shows.
                phone.Tap("\"Cancel\"");
                Assert.Contains("Label \"$7.00\"", phone.WaitFor("== Page MenuView =="));
                phone.Tap("\"Remove all\"");
                phone.WaitFor("Delete all items?");
                phone.Tap("\"OK\"");
                Assert.DoesNotContain("\"Remove all\"", phone.WaitFor("Please select dishes"));
            }
        }

        [Fact]
        public void MinusBelowOneAsksBeforeDeletingTheLine()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                Add(phone, "Sides", "French Fries");
                // At quantity 1, minus would reach zero, so the app asks before deleting. Cancel
                // keeps the line at 3.50, and OK deletes it, leaving the cart empty.
                phone.Tap("Label \"-\"");
                phone.WaitFor("Are you sure you want to delete this item (French Fries)?");
                phone.Tap("\"Cancel\"");
                Assert.Contains("Label \"$3.50\"", Cart(phone));
                phone.Tap("Label \"-\"");
                phone.WaitFor("Are you sure you want to delete this item (French Fries)?");
                phone.Tap("\"OK\"");
                phone.WaitFor("Please select dishes");
            }
        }

        [Fact]
        public void TheTotalsAddTheItemFeeAndTheTaxes()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server))
            {
                // Lemonade 2.75 plus 0.25 tax is 3.00, so the 3.10 total carries a 0.10 item fee;
                // the payment page shows the same split.
                Add(phone, "Drinks", "Lemonade");
                Assert.Contains("Label \"$3.10\"", Cart(phone));
                phone.Tap("\"Pay\"");
                string payment = phone.WaitFor("== Page PaymentView ==");
                Assert.Contains("Subtotal $2.75", payment);
                Assert.Contains("Tax $0.25", payment);
                Assert.Contains("Total before tip $3.10", payment);
            }
        }

        [Fact]
        public void APercentOrAnOtherTipIsAddedToTheTotal()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium");
                // 15% switches the label to Final Total at 11.62. The tip keypad then takes 2 and
                // 00 as 2.00, and 10.32 + 2.00 = 12.32.
                phone.Tap("\"15%\"");
                phone.WaitFor("Label \"$11.62\"");
                Assert.Contains("Label \"Final Total\"", phone.Screen);
                phone.Tap("\"Other\"");
                phone.WaitFor("Input Tip");
                phone.Tap("\"2\"");
                phone.Tap("\"00\"");
                phone.Tap("\"OK\"");
                phone.WaitFor("Label \"$12.32\"");
            }
        }

        [Fact]
        public void TappingTheSelectedTipAgainClearsIt()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium");
                phone.Tap("\"18%\"");
                phone.WaitFor("Label \"Final Total\"");
                // Tapping the selected 18% again drops the tip, so the plain Total label returns
                // and 10.32 is shown twice, with no tip added.
                phone.Tap("\"18%\"");
                phone.WaitFor("Label \"Total\"");
                Assert.Equal(2, Regex.Matches(phone.Screen, "Label \"\\$10.32\"").Count);
            }
        }

        [Fact]
        public void APickupTimeOnALaterDayIsKept()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium");
                phone.Tap("\"Pay\"");
                // Signed in, Pay leads to the payment page, whose pick-up label starts on today;
                // TomorrowAtNoon then does the later-day choice and its check.
                phone.WaitFor("\"Ready to pickup today at");
                TomorrowAtNoon(phone, "Ready to pickup");
            }
        }

        [Fact]
        public void ASlotTooEarlyMovesToTheFirstValidOne()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium");
                phone.Tap("\"Pay\"");
                phone.WaitFor("\"Ready to pickup today at");
                phone.Tap("Ready to pickup");
                // Captures the first two entries of the Date picker's options list. The pattern
                // needs a separator after the second entry, so at least three dates must be
                // offered.
                var days = Regex.Match(phone.WaitFor("Picker \"Date\""), @"options=\[([^|]*)\|([^|]*)\|");
                // Choosing the second date first lets 12:00 AM be selected as a time. Switching
                // back to the first date must then replace it, since that slot is earlier than any
                // valid one for that day.
                phone.Do("select " + phone.Number("Picker \"Date\"") + " " + days.Groups[2].Value);
                phone.Do("select " + phone.Number("Picker \"Time\"") + " 12:00 AM");
                phone.Do("select " + phone.Number("Picker \"Date\"") + " " + days.Groups[1].Value);
                // Reads the first Time option; the capture stops at a separator or the closing
                // bracket, so a single-option list works too.
                string first = Regex.Match(Line(phone, "Picker \"Time\""), @"options=\[([^|\]]*)").Groups[1].Value;
                Assert.NotEqual("12:00 AM", first);
                phone.Tap("Button \"OK\"");
                // The label writes the time without its space, so an option such as 1:30 PM is
                // expected as 1:30PM.
                phone.WaitFor("\"Ready to pickup today at " + first.Replace(" ", "") + "\"");
            }
        }

        [Fact]
        public void TheInstructionsAndTheStoreOnTheMapAreShown()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server))
            {
                phone.Tap("\"Pick-up instructions\"");
                phone.WaitFor("Pick up at the front counter.");
                phone.Tap("\"OK\"");
                phone.WaitFor("== Page MenuView ==");
                Add(phone, "Burgers", "Classic Burger", "Medium");
                phone.Tap("\"Pay\"");
                string payment = phone.WaitFor("== Page PaymentView ==");
                // The payment page shows the store's name, address and phone from the seed, and
                // the Map popup repeats the same address.
                Assert.Contains("Label \"Harbor Grill - 1 Market St, San Francisco, CA 94105\"", payment);
                Assert.Contains("Label \"(415) 555-0100\"", payment);
                phone.Tap("\"Map\"");
                phone.WaitFor("== Popup PopupShowMapView ==");
                Assert.Contains("Label \"Harbor Grill - 1 Market St, San Francisco, CA 94105\"", phone.Screen);
            }
        }

        [Fact]
        public void APickupOrderPaidByCardIsNumberedAndItsReceiptMailed()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server, false))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium", "Add Cheese");
                phone.Tap("\"Pay\"");
                // A guest who pays is sent to sign in first; after logging in, the flow continues
                // to the card form.
                phone.WaitFor("== Page SignInView ==");
                LogIn(phone, "jane@example.com", "Passw0rd!");
                OpenCardForm(phone);
                PayByCard(phone, "4111111111111111", "415-555-0123");
                phone.WaitFor("Thank you, your payment was successful");
                // The mail arrives after the success message, so the test polls until the server
                // has captured one; Single also fails if more than one was sent.
                phone.WaitUntil(() => server.Mails.Length > 0);
                string mail = server.Mails.Single();
                Assert.Contains("To: jane@example.com", mail);
                Assert.Matches(@"Subject: Harbor Grill - Ticket #\d+ confirmed", mail);
                Assert.Contains("Add Cheese", mail);
                // The mail shows the card masked to its last four digits, taken from the number
                // entered above.
                Assert.Contains("xxxx1111", mail);
                phone.Tap("\"Continue\"");
                // Continue after a successful payment leaves an empty cart.
                Assert.DoesNotContain("\"Remove all\"", phone.WaitFor("Please select dishes"));
            }
        }

        [Fact]
        public void AChargedOrderThatGetsNoTicketIsReportedAndRecorded()
        {
            // The server is built to fail Receipt/newReceipt, so the card payment goes through but
            // no ticket is created.
            using (var server = Server.Failing("Receipt/newReceipt"))
            using (var phone = PickupMenu(server))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium");
                phone.Tap("\"Pay\"");
                phone.WaitFor("\"Ready to pickup");
                TomorrowAtNoon(phone, "Ready to pickup");
                OpenCardForm(phone);
                PayByCard(phone, "4111111111111111", "415-555-0123");
                // The critical error can take long to appear, hence the longer wait.
                phone.WaitFor("Critical Error: Your payment was successful", 120);
                // The charged order is recorded among the customer's transaction errors; the check
                // polls because the record may be stored after the message shows.
                phone.WaitUntil(() => JanesTransactionErrors(server).Contains("xxxx1111"));
                Assert.Contains("xxxx1111", JanesTransactionErrors(server));
            }
        }

        [Fact]
        public void ADeclinedCardShowsTheReasonAndMakesNoReceipt()
        {
            using (var server = new Server())
            using (var phone = PickupMenu(server))
            {
                Add(phone, "Burgers", "Classic Burger", "Medium");
                phone.Tap("\"Pay\"");
                OpenCardForm(phone);
                // The number differs from the accepted card only in its last digit. The decline
                // reason is shown, Close returns to payment, and no mail is sent.
                PayByCard(phone, "4111111111111112", "415-555-0123");
                phone.WaitFor("Declined - Invalid card number");
                phone.Tap("\"Close\"");
                phone.WaitFor("== Page PaymentView ==");
                Assert.Empty(server.Mails);
            }
        }
    }
}
