/*
 * Delivery-order tests: DeliveryPayment starts a signed-in phone, orders one dish for delivery and
 * opens the payment page. Each test then sets the time, pays by card and checks what follows: the
 * messages on screen, the mail and SMS files written to the server's outbox, and the store's
 * transaction-error list. Server.Failing makes the named server calls answer with errors, so the
 * tests can see how a paid order behaves when later steps fail.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static SolveTro.Tests.Steps;

namespace SolveTro.Tests
{
    public class DeliveryOrderTests
    {
        /// <summary>Jane (signed in before) orders the dish with its options for delivery and opens the payment page.</summary>
        static Phone DeliveryPayment(Server server, string category, string dish, params string[] options)
        {
            // The phone is returned open; the calling test's using block disposes it.
            var phone = JanesPhone(server);
            phone.Tap("\"New Order\"");
            phone.WaitFor("\"Delivery\"");
            phone.Tap("\"Delivery\"");
            ChooseDish(phone, category, dish, options);
            // Waits for the Pay button to appear before tapping it, since ChooseDish ends on Add
            // to bag without waiting.
            phone.WaitFor("Button \"Pay\"");
            phone.Tap("Button \"Pay\"");
            phone.WaitFor("== Page PaymentDeliveryView ==");
            return phone;
        }

        [Fact]
        public void ADeliveryOrderIsPaidToTheProfileAddressMailedAndTextedALink()
        {
            using (var server = new Server())
            using (var phone = DeliveryPayment(server, "Burgers", "Classic Burger", "Medium", "Add Cheese"))
            {
                // The address fields are filled in from the seeded profile before the user types
                // anything.
                Assert.Contains("Entry \"Street\" = \"100 Pine St\"", phone.Screen);
                Assert.Contains("Entry \"Zip code\" = \"94111\"", phone.Screen);
                Assert.Contains("Total before tip $11.41", phone.Screen);
                TomorrowAtNoon(phone, "Ready to delivery");
                PayByCard(phone, "4111111111111111");
                phone.WaitFor("Thank you, your payment was successful");
                // The SMS file can be written after the success screen, so the test keeps sending
                // wait 300 until a *-sms.txt file appears or 60 seconds pass.
                phone.WaitUntil(() => Directory.GetFiles(server.Outbox, "*-sms.txt").Length > 0);
                string mail = server.Mails.Single();
                Assert.Contains("To: jane@example.com", mail);
                Assert.Matches(@"Subject: Harbor Grill - Ticket #\d+ confirmed", mail);
                // The expected time is tomorrow from DateTime.Today, in invariant MM/dd/yyyy, plus
                // the 12:00 PM that TomorrowAtNoon picked.
                Assert.Contains("Delivery Time: " + DateTime.Today.AddDays(1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " 12:00 PM", mail);
                string sms = File.ReadAllText(Directory.GetFiles(server.Outbox, "*-sms.txt").Single());
                Assert.Contains("To: 4155550199", sms);
                Assert.Contains("Add Cheese", sms);
                phone.Tap("\"Continue\"");
                // Continue leads back to the delivery menu, which prompts for dishes again.
                Assert.Contains("== Page MenuDeliveryView ==", phone.WaitFor("Please select dishes"));
            }
        }

        [Fact]
        public void FailedTicketUpdatesOfTheCardRecordStillCompleteThePaidOrder()
        {
            using (var server = Server.Failing("Merchant/UpdateTicketNumberTransactionDetail", "Merchant/UpdateTicketOrderTransactionDetail"))
            using (var phone = DeliveryPayment(server, "Burgers", "Classic Burger", "Medium"))
            {
                TomorrowAtNoon(phone, "Ready to delivery");
                PayByCard(phone, "4111111111111111");
                phone.WaitFor("Thank you, your payment was successful");
                // A confirmation mail appearing shows the order was completed even though both
                // ticket-update calls failed.
                phone.WaitUntil(() => server.Mails.Length > 0);
                Assert.Matches(@"Subject: Harbor Grill - Ticket #\d+ confirmed", server.Mails.Single());
                // The masked card number is absent from the error list, so these failures are not
                // recorded as transaction errors.
                Assert.DoesNotContain("xxxx1111", JanesTransactionErrors(server));
            }
        }

        [Fact]
        public void AChargedOrderWhoseReceiptCannotBeFinishedIsReportedAndRecorded()
        {
            using (var server = Server.Failing("Receipt/updateReceipt"))
            using (var phone = DeliveryPayment(server, "Burgers", "Classic Burger", "Medium"))
            {
                TomorrowAtNoon(phone, "Ready to delivery");
                PayByCard(phone, "4111111111111111");
                // Allows 120 seconds instead of the default 60 before the critical-error message
                // must show.
                phone.WaitFor("Critical Error: Your payment was successful", 120);
                // WaitUntil returns quietly when its time runs out, so the Assert on the next line
                // is the one that fails if the error is never recorded.
                phone.WaitUntil(() => JanesTransactionErrors(server).Contains("xxxx1111"));
                Assert.Contains("xxxx1111", JanesTransactionErrors(server));
            }
        }

        [Fact]
        public void AZipOutsideTheDeliveryZoneIsRefused()
        {
            using (var server = new Server())
            using (var phone = DeliveryPayment(server, "Burgers", "Classic Burger", "Medium"))
            {
                TomorrowAtNoon(phone, "Ready to delivery");
                // Replaces the profile zip with one that is not in the allowed list.
                phone.Type("\"Zip code\"", "94110");
                PayByCard(phone, "4111111111111111");
                phone.WaitFor("Unable to deliver to zipcode 94110. Only delivery to: 94105, 94107, 94103, 94111");
                // No mail in the outbox means no order was confirmed.
                Assert.Empty(server.Mails);
            }
        }

        [Fact]
        public void AnOrderUnderTheDeliveryMinimumIsRefused()
        {
            using (var server = new Server())
            using (var phone = DeliveryPayment(server, "Sides", "French Fries"))
            {
                TomorrowAtNoon(phone, "Ready to delivery");
                PayByCard(phone, "4111111111111111");
                phone.WaitFor("Unable to delivery. Total amount $3.80 doesn’t meet minimum requirement for delivery  (Minimum $10.00 or more)");
                Assert.Empty(server.Mails);
            }
        }

        [Fact]
        public void TheDeliveryTimeOfferedIsTheDeliveryLeadTimeAhead()
        {
            using (var server = new Server())
            using (var phone = DeliveryPayment(server, "Sides", "French Fries"))
            {
                // Reads the offered time from the screen, e.g. "Ready to delivery tomorrow at
                // 1:05PM".
                var time = Regex.Match(phone.Screen, "Ready to delivery (today|tomorrow) at (\\d+:\\d\\d[AP]M)");
                Assert.True(time.Success, phone.Screen);
                // For that example the result is DateTime.Today plus one day plus 13:05, parsed as
                // h:mmtt with the invariant culture.
                DateTime at = DateTime.Today.AddDays(time.Groups[1].Value == "today" ? 0 : 1) + DateTime.ParseExact(time.Groups[2].Value, "h:mmtt", CultureInfo.InvariantCulture).TimeOfDay;
                double minutes = (at - DateTime.Now).TotalMinutes;
                // The offered time must lie 43 to 50 minutes from now.
                Assert.InRange(minutes, 43, 50);
            }
        }
    }
}
