using Xunit;

namespace SolveTro.Tests
{
    public class StartTests
    {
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
