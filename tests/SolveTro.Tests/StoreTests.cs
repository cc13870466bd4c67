/*
 * Covers the store picker shown when the seed holds several stores: choosing one makes it the home
 * store, and a refresh with the server gone keeps the loaded list.
 */
using Xunit;

namespace SolveTro.Tests
{
    public class StoreTests
    {
        [Fact]
        public void ChoosingOneOfTheBrandsStoresMakesItTheStore()
        {
            using (var server = new Server("seed-stores.json"))
            using (var phone = new Phone(server))
            {
                phone.WaitFor("Harbor Grill San Jose");
                Assert.Contains("Address: 500 Broadway, Oakland, CA 94607", phone.Screen);
                phone.Tap("Harbor Grill Oakland");
                string home = phone.WaitFor("ImageMain.png");
                Assert.Contains("Label \"Harbor Grill Oakland\"", home);
                Assert.DoesNotContain("Harbor Grill San Jose", home);
                Assert.Contains("\"New Order\"", home);
            }
        }

        [Fact]
        public void RefreshWithTheServerDownKeepsTheList()
        {
            // Not in a using block, since the server is disposed halfway through. The refresh then
            // has nothing to load, and after the pause both stores must still be listed.
            var server = new Server("seed-stores.json");
            using (var phone = new Phone(server))
            {
                phone.WaitFor("Harbor Grill San Jose");
                server.Dispose();
                phone.Tap("ic_refresh_blue.png");
                phone.Do("wait 1000");
                Assert.Contains("Harbor Grill Oakland", phone.Screen);
                Assert.Contains("Harbor Grill San Jose", phone.Screen);
            }
        }
    }
}
