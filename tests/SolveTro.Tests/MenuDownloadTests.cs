/*
 * Runs the app twice on one data folder. The first run uses the default seed and checks that the
 * pick-up menu shows its categories and that the local database file exists. The second run uses a
 * seed that extends the default one, with the Burgers category renamed and the Departments version
 * raised, and checks that the menu now shows the new name, so the stored copy has been replaced.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace SolveTro.Tests
{
    public class MenuDownloadTests
    {
        static string OpenPickUpMenu(Phone phone)
        {
            phone.WaitFor("ImageMain.png");
            phone.Tap("New Order");
            phone.Tap("Pick-Up");
            return phone.WaitFor("== Page MenuView ==");
        }

        [Fact]
        public void TheMenuIsDownloadedAndAChangedVersionIsFetchedAgain()
        {
            // Both phones share this folder, so the second run starts with the first run's stored
            // menu database.
            string data = Paths.NewFolder();
            using (var server = new Server())
            using (var phone = new Phone(server, data))
            {
                string menu = OpenPickUpMenu(phone);
                Assert.Contains("Label \"Burgers\"", menu);
                Assert.Contains("Label \"Drinks\"", menu);
                Assert.True(File.Exists(Path.Combine(data, "QOderDB.db")));
            }

            string seedFile = Paths.Seed;
            var seed = JsonNode.Parse(File.ReadAllText(seedFile)).AsObject();
            var changed = new JsonObject { ["Extends"] = seedFile };
            // DeepClone is needed because a node that already belongs to the parsed seed cannot be
            // attached to the new object.
            var categories = seed["Category"].DeepClone().AsArray();
            categories.OfType<JsonObject>().First(c => c["name"]?.ToString() == "Burgers")["name"] = "Grill";
            changed["Category"] = categories;
            var versions = seed["AutoSendMesssage"].DeepClone().AsArray();
            // Raises the Departments version to 2 in the copied list so the second run sees a
            // changed menu version.
            versions.OfType<JsonObject>().First(v => v["TableName"].ToString() == "Departments")["Version"] = 2;
            changed["AutoSendMesssage"] = versions;
            string changedFile = Path.Combine(Paths.NewFolder(), "changed.json");
            File.WriteAllText(changedFile, changed.ToJsonString());

            using (var server = new Server(changedFile))
            using (var phone = new Phone(server, data))
            {
                string menu = OpenPickUpMenu(phone);
                Assert.Contains("Label \"Grill\"", menu);
                // Burgers being gone shows the old stored categories were replaced, not just added
                // to.
                Assert.DoesNotContain("Label \"Burgers\"", menu);
            }
        }
    }
}
