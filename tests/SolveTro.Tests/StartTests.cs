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
        public void WithoutServerTheAppReachesHomeAndSaysItCannotOrderNow()
        {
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
