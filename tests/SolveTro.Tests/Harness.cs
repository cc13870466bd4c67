// Runs the replacement server and the app (through the launcher) as their own processes, as a user does.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolveTro.Tests
{
    static class Paths
    {
        public static readonly string Root = FindRoot();
        static readonly string Relative = Path.GetRelativePath(Path.Combine(Root, "tests", "SolveTro.Tests"), AppContext.BaseDirectory);

        public static string Output(string project, string dll) => Path.Combine(Root, "stubs", project, Relative, dll);

        /// <summary>The server's own seed file, which a test's seed extends.</summary>
        public static string Seed => Path.Combine(Path.GetDirectoryName(Output("Server", "Server.dll")), "seed.json");

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "solvetro-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "SolveTro.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>The replacement servers on a free port of this machine, with their own outbox.</summary>
    public sealed class Server : IDisposable
    {
        readonly Process process;
        public readonly int Port = Paths.FreePort();
        public readonly string Outbox = Paths.NewFolder();
        public string Address => "http://127.0.0.1:" + Port;
        public string StoreServiceAddress => Address + "/BraroLioLicenseAPI/api/";

        public Server(string seed = null)
        {
            var info = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in new[] { Paths.Output("Server", "Server.dll"), "--urls", Address, "--outbox", Outbox })
            {
                info.ArgumentList.Add(arg);
            }
            if (seed != null)
            {
                info.ArgumentList.Add("--seed");
                info.ArgumentList.Add(Path.Combine(Path.GetDirectoryName(Paths.Output("Server", "Server.dll")), seed));
            }
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            var until = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                    {
                        return;
                    }
                }
                catch (SocketException) when (DateTime.Now < until && !process.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>The servers with the seed's data, where the named POS calls answer "ERROR" (the seed's "Failing" list).</summary>
        public static Server Failing(params string[] calls)
        {
            string seed = Path.Combine(Paths.NewFolder(), "seed-failing.json");
            File.WriteAllText(seed, System.Text.Json.JsonSerializer.Serialize(new { Extends = Paths.Seed, Failing = calls }));
            return new Server(seed);
        }

        public string[] Mails => Directory.GetFiles(Outbox, "*-mail.eml").OrderBy(f => f).Select(File.ReadAllText).ToArray();

        public void Dispose()
        {
            try { process.Kill(true); } catch (InvalidOperationException) { }
            process.Dispose();
        }
    }

    /// <summary>The phone: the launcher started with a data folder and settings, driven through the text screen.</summary>
    public sealed class Phone : IDisposable
    {
        const string End = "--- end of screen ---";
        readonly Process process;
        readonly BlockingCollection<string> screens = new BlockingCollection<string>();
        readonly StringBuilder current = new StringBuilder();
        public readonly string Data;
        public string Screen { get; private set; } = "";
        int sent;
        int taken;

        public Phone(Server server, string data = null, params string[] settings)
        {
            Data = data ?? Paths.NewFolder();
            var info = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Paths.Output("Launcher", "Launcher.dll"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(Data);
            var all = server == null ? settings : settings.Prepend("StoreServiceAddress=" + server.StoreServiceAddress);
            foreach (string setting in all)
            {
                info.ArgumentList.Add("--set");
                info.ArgumentList.Add(setting);
            }
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) =>
            {
                if (e.Data == null)
                {
                    screens.CompleteAdding();
                }
                else if (e.Data == End)
                {
                    screens.Add(current.ToString());
                    current.Clear();
                }
                else
                {
                    current.AppendLine(e.Data);
                }
            };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>Types one command and returns the screen printed after it (the screen prints once at start, then once a command).</summary>
        public string Do(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            sent++;
            while (taken < sent + 1)
            {
                Assert.True(screens.TryTake(out string screen, TimeSpan.FromSeconds(90)), "no screen after: " + command + "\n" + Screen);
                Screen = screen;
                taken++;
            }
            return Screen;
        }

        /// <summary>Waits (the screen's own `wait`) until the screen shows the text.</summary>
        public string WaitFor(string text, int seconds = 60)
        {
            WaitUntil(() => Screen.Contains(text), seconds);
            Assert.True(Screen.Contains(text), "never showed \"" + text + "\":\n" + Screen);
            return Screen;
        }

        /// <summary>Waits (the screen's own `wait`) until the condition holds or the time is up.</summary>
        public void WaitUntil(Func<bool> done, int seconds = 60)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < until)
            {
                Do("wait 300");
            }
        }

        /// <summary>The number of the usable element on the first line holding the text, or of the usable element that holds that line.</summary>
        public string Number(string text)
        {
            var lines = Screen.Split('\n');
            int at = Array.FindIndex(lines, l => l.Contains(text));
            Assert.True(at >= 0, "no \"" + text + "\" on:\n" + Screen);
            int indent = lines[at].Length - lines[at].TrimStart().Length + 1;
            for (int i = at; i >= 0; i--)
            {
                int own = lines[i].Length - lines[i].TrimStart().Length;
                var number = Regex.Match(lines[i], @"\[(\d+)\]");
                if (own < indent && number.Success)
                {
                    return number.Groups[1].Value;
                }
                indent = Math.Min(indent, own);
            }
            Assert.Fail("nothing usable holds \"" + text + "\" on:\n" + Screen);
            return null;
        }

        public string Tap(string text) => Do("tap " + Number(text));

        public string Type(string text, string value) => Do("type " + Number(text) + " " + value);

        public void Dispose()
        {
            try
            {
                process.StandardInput.Close();
                if (!process.WaitForExit(5000))
                {
                    process.Kill(true);
                }
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
        }
    }

    /// <summary>Steps of the app's jobs that several test classes take.</summary>
    static class Steps
    {
        /// <summary>A phone on which Jane signed in before: the app signs her in again at start.</summary>
        public static Phone JanesPhone(Server server)
        {
            var phone = new Phone(server, null, "RememberMe=True", "User_Email=jane@example.com", "User_Password=Passw0rd!");
            phone.WaitFor("\"Log Out\"");
            return phone;
        }

        /// <summary>The transaction errors the servers hold for Jane at the store (what the Order Errors list shows).</summary>
        public static string JanesTransactionErrors(Server server)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                return client.GetStringAsync(server.StoreServiceAddress + "transactions/getByUserAndStoreID/jane@example.com/20201/5d1e7c2a-6b1f-4c1e-9a51-3f2f0d7a0001").Result;
            }
        }

        /// <summary>Types into the entry under the label.</summary>
        public static string TypeUnder(Phone phone, string label, string text)
        {
            var lines = phone.Screen.Split('\n');
            int at = Array.FindIndex(lines, l => l.Trim() == "Label \"" + label + "\"");
            Assert.True(at >= 0, "no label " + label + " on:\n" + phone.Screen);
            return phone.Do("type " + Regex.Match(lines[at + 1], @"\[(\d+)\] Entry").Groups[1].Value + " " + text);
        }

        /// <summary>On the sign-in page: the e-mail, the password, Log In.</summary>
        public static void LogIn(Phone phone, string email, string password)
        {
            TypeUnder(phone, "Email", email);
            TypeUnder(phone, "Password", password);
            phone.Tap("\"Log In\"");
        }

        /// <summary>Opens the side menu and taps the item.</summary>
        public static void Menu(Phone phone, string item)
        {
            phone.Tap("icons_menu_Expand.png");
            phone.WaitFor(item);
            phone.Tap(item);
        }

        /// <summary>On a menu: taps the category and its dish, ticks the options and taps Add to bag.</summary>
        public static void ChooseDish(Phone phone, string category, string dish, params string[] options)
        {
            phone.WaitFor("Label \"" + category + "\"");
            phone.Tap("Label \"" + category + "\"");
            phone.WaitFor("Label \"" + dish + "\"");
            phone.Tap("Label \"" + dish + "\"");
            phone.WaitFor("== Page ForceModifierView ==");
            foreach (string option in options)
            {
                phone.Tap("Label \"" + option + "\"");
            }
            phone.Tap("\"Add to bag\"");
        }

        /// <summary>Taps the "Ready to …" time and picks tomorrow at noon.</summary>
        public static void TomorrowAtNoon(Phone phone, string ready)
        {
            phone.Tap(ready);
            string tomorrow = Regex.Match(phone.WaitFor("Picker \"Date\""), @"options=\[[^|]*\|([^|]*)\|").Groups[1].Value;
            phone.Do("select " + phone.Number("Picker \"Date\"") + " " + tomorrow);
            phone.Do("select " + phone.Number("Picker \"Time\"") + " 12:00 PM");
            phone.Tap("Button \"OK\"");
            phone.WaitFor("\"" + ready + " tomorrow at 12:00PM\"");
        }

        /// <summary>On the payment page: the credit card, Continue, then the card form.</summary>
        public static void OpenCardForm(Phone phone)
        {
            phone.WaitFor("CREDIT_CARD");
            phone.Tap("CREDIT_CARD");
            phone.Tap("\"Continue\"");
            phone.WaitFor("\"Name on card\"");
        }

        /// <summary>Fills the card form (the phone number where given) and taps Pay.</summary>
        public static void PayByCard(Phone phone, string number, string phoneNumber = null)
        {
            phone.Type("\"Name on card\"", "Jane Doe");
            phone.Type("\"Card number\"", number);
            phone.Type("\"MMYY\"", "1230");
            phone.Type("\"CVV\"", "123");
            if (phoneNumber != null)
            {
                phone.Type("\"Phone\"", phoneNumber);
            }
            phone.Tap("Button \"Pay\"");
        }
    }
}
