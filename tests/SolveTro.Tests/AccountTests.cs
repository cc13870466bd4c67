/*
 * Exercises the account flows end to end by driving the app's text screen through a Phone against
 * its own local Server process: sign-in, sign-up, password reset, profile edit, password change,
 * photo upload, log out, account removal and the About page. Each test opens the server and then
 * the phone in nested using blocks, so both processes are disposed even when an assertion throws.
 * Some tests start at MainView and sign in through the UI, while others start from JanesPhone,
 * which is already signed in. Every step waits for screen text before it acts, because Tap and
 * TypeUnder only search the screen that was last printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static SolveTro.Tests.Steps;

namespace SolveTro.Tests
{
    public class AccountTests
    {
        /// <summary>Taps the last usable element holding the text (the change-password panel's Save lies over the form's).</summary>
        static string TapLast(Phone phone, string text)
        {
            // Splits the last printed screen into lines, takes the last line containing the text
            // and taps the first bracketed number on it. Unlike Phone.Number it never climbs to an
            // enclosing element, so the matching line must carry the [n] itself. Last throws
            // InvalidOperationException when no line matches.
            return phone.Do("tap " + Regex.Match(phone.Screen.Split('\n').Last(l => l.Contains(text)), @"\[(\d+)\]").Groups[1].Value);
        }

        static void SignIn(Phone phone, string email, string password)
        {
            phone.Tap("\"Log In\"");
            // LogIn types into the Email and Password labels of the current screen, so the sign-in
            // page must be showing first or TypeUnder fails to find them.
            phone.WaitFor("== Page SignInView ==");
            LogIn(phone, email, password);
        }

        [Fact]
        public void SignInWithAWrongPasswordFailsThenWithTheRightOneSucceeds()
        {
            using (var server = new Server())
            using (var phone = new Phone(server))
            {
                // The first screen comes up while the app is still starting, so the test waits for
                // MainView before it looks for Log In.
                phone.WaitFor("== Page MainView ==");
                SignIn(phone, "jane@example.com", "wrong");
                phone.WaitFor("Email or password is incorrect");
                Assert.Contains("== Page SignInView ==", phone.Screen);
                // The failed attempt leaves the sign-in page open, and only the password is
                // retyped; the email entry is expected to still hold its value.
                TypeUnder(phone, "Password", "Passw0rd!");
                phone.Tap("\"Log In\"");
                phone.WaitFor("\"Log Out\"");
                // Sign Up disappearing from the main page is the check that the session is now
                // signed in.
                Assert.DoesNotContain("\"Sign Up\"", phone.Screen);
                phone.Tap("icons_menu_Expand.png");
                phone.WaitFor("Label \"Jane Doe\"");
            }
        }

        [Fact]
        public void SignUpNeedsMatchingPasswordsThenSignsTheNewUserIn()
        {
            using (var server = new Server())
            using (var phone = new Phone(server))
            {
                phone.WaitFor("== Page MainView ==");
                phone.Tap("\"Sign Up\"");
                phone.WaitFor("Label \"First Name\"");
                TypeUnder(phone, "First Name", "Sam");
                TypeUnder(phone, "Last Name", "Lee");
                TypeUnder(phone, "Email", "sam@example.com");
                TypeUnder(phone, "Password", "Secret12");
                // Differs from Password by one character (Secret13 vs Secret12) to trigger the
                // mismatch message; only this field is corrected further down.
                TypeUnder(phone, "Confirm Password", "Secret13");
                TypeUnder(phone, "Phone", "415-555-0123");
                TypeUnder(phone, "Address", "1 Main St");
                TypeUnder(phone, "City", "San Francisco");
                TypeUnder(phone, "State/Province", "CA");
                TypeUnder(phone, "Zip/Postal code", "94105");
                phone.Tap("\"Sign Up\"");
                phone.WaitFor("Please make sure your passwords match");
                TypeUnder(phone, "Confirm Password", "Secret12");
                phone.Tap("\"Sign Up\"");
                phone.WaitFor("\"Log Out\"");
                phone.Tap("icons_menu_Expand.png");
                phone.WaitFor("Label \"Sam Lee\"");
            }
        }

        [Fact]
        public void ResetPasswordWithTheMailedCodeOnly()
        {
            using (var server = new Server())
            using (var phone = new Phone(server))
            {
                phone.WaitFor("== Page MainView ==");
                phone.Tap("\"Log In\"");
                phone.WaitFor("Forgot password?");
                phone.Tap("Forgot password?");
                phone.WaitFor("== Page ResetPasswordView ==");
                TypeUnder(phone, "Email", "jane@example.com");
                phone.Tap("\"Reset Password\"");
                phone.WaitFor("Label \"Verification code\"");
                // Single throws unless exactly one mail is in the outbox. The code is read before
                // the wrong attempt, so a later mail cannot change it.
                string code = Regex.Match(server.Mails.Single(), @"verification code is (\d{6})").Groups[1].Value;
                // Has five digits, so it can never equal the six-digit mailed code and is always
                // rejected.
                TypeUnder(phone, "Verification code", "12345");
                TypeUnder(phone, "New Password", "Reset1234");
                TypeUnder(phone, "Confirm Password", "Reset1234");
                phone.Tap("\"Update\"");
                phone.WaitFor("Invalid verification code");
                TypeUnder(phone, "Verification code", code);
                phone.Tap("\"Update\"");
                phone.WaitFor("Your password has been updated.");
                phone.Tap("OK");
                phone.WaitFor("== Page SignInView ==");
                // Tapping OK lands on the sign-in page itself, so LogIn is used directly rather
                // than SignIn, which starts with the main page's Log In.
                LogIn(phone, "jane@example.com", "Reset1234");
                phone.WaitFor("\"Log Out\"");
            }
        }

        [Fact]
        public void ProfileSaveNeedsTheFirstNameAndKeepsTheChange()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                Menu(phone, "My Account");
                phone.WaitFor("== Page UpdateUserView ==");
                // An empty value clears the field, which makes Save show the first-name validation
                // message.
                TypeUnder(phone, "First Name", "");
                phone.Tap("\"Save\"");
                phone.WaitFor("Enter your first name");
                TypeUnder(phone, "First Name", "Janet");
                phone.Tap("\"Save\"");
                phone.WaitFor("Your profile has been saved.");
                phone.Tap("OK");
                phone.WaitFor("== Page UpdateUserView ==");
                // Going back and reopening the side menu shows the name read back outside the
                // profile page, so the change must have been kept.
                phone.Tap("ic_back.png");
                phone.WaitFor("== Page MainView ==");
                phone.Tap("icons_menu_Expand.png");
                phone.WaitFor("Label \"Janet Doe\"");
            }
        }

        [Fact]
        public void ChangePasswordNeedsTheCurrentOneThenTheNewOneSignsIn()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                Menu(phone, "My Account");
                phone.WaitFor("== Page UpdateUserView ==");
                phone.Tap("Change password");
                phone.WaitFor("Current password");
                TypeUnder(phone, "Current password", "wrong");
                TypeUnder(phone, "New password", "Changed12");
                TypeUnder(phone, "Confirm new password", "Changed12");
                // The panel and the form both show a Save button; TapLast picks the later one.
                TapLast(phone, "\"Save\"");
                phone.WaitFor("Incorrect password");
                TypeUnder(phone, "Current password", "Passw0rd!");
                TapLast(phone, "\"Save\"");
                phone.WaitFor("Your password has been changed.");
                phone.Tap("OK");
                phone.WaitFor("== Page UpdateUserView ==");
                phone.Tap("ic_back.png");
                phone.WaitFor("== Page MainView ==");
                // Logging out and signing in with the new password proves the change reached the
                // server, not just the screen.
                phone.Tap("\"Log Out\"");
                phone.WaitFor("\"Log In\"");
                SignIn(phone, "jane@example.com", "Changed12");
                phone.WaitFor("\"Log Out\"");
            }
        }

        [Fact]
        public void PhotoChosenOnThePhoneIsUploaded()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                string picture = Path.Combine(phone.Data, "me.png");
                // Writes a fixed image into the phone's data folder so the picker can be given its
                // path with the choose command.
                File.WriteAllBytes(picture, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
                Menu(phone, "My Account");
                phone.WaitFor("== Page UpdateUserView ==");
                // Taps the element numbered on the line directly after the ic_back.png line, which
                // must read "[n] Tap SfButton"; Tap cannot be used because it matches text rather
                // than position.
                phone.Do("tap " + Regex.Match(phone.Screen, @"ic_back\.png\s*\n\[(\d+)\] Tap SfButton").Groups[1].Value);
                phone.WaitFor("Picture picker");
                phone.Do("choose " + picture);
                // WaitFor returns the screen once an avatar path appears; the regex captures the
                // whole Source URL up to the next whitespace.
                string source = Regex.Match(phone.WaitFor("/Images/Avatar/"), @"Source=(\S+/Images/Avatar/\S+)").Groups[1].Value;
                using (var client = new HttpClient())
                {
                    // Downloads the uploaded picture and compares it byte for byte with the file
                    // that was chosen.
                    Assert.Equal(File.ReadAllBytes(picture), client.GetByteArrayAsync(source).Result);
                }
            }
        }

        [Fact]
        public void LogOutShowsLogInAndForgetsTheUser()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                phone.Tap("\"Log Out\"");
                phone.WaitFor("\"Log In\"");
                Assert.Contains("\"Sign Up\"", phone.Screen);
                // JanesPhone passes RememberMe=True so the app signs in at start; after logging
                // out, the settings.json file in the data folder must hold False.
                Assert.Contains("\"RememberMe\": \"False\"", File.ReadAllText(Path.Combine(phone.Data, "settings.json")));
            }
        }

        [Fact]
        public void RemoveAccountNeedsTheRightPasswordThenTheAccountIsGone()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                Menu(phone, "Remove Account");
                phone.WaitFor("Continue");
                TypeUnder(phone, "Password", "wrong");
                phone.Tap("Continue");
                phone.WaitFor("Password is wrong");
                TypeUnder(phone, "Password", "Passw0rd!");
                phone.Tap("Continue");
                phone.WaitFor("Your account has been removed.");
                phone.Tap("OK");
                phone.WaitFor("\"Log In\"");
                SignIn(phone, "jane@example.com", "Passw0rd!");
                // The password that was correct before is now refused, which shows the account
                // itself was deleted and not just signed out.
                phone.WaitFor("Email or password is incorrect");
            }
        }

        [Fact]
        public void AboutShowsTheAppsNameVersionAndBuild()
        {
            using (var server = new Server())
            using (var phone = JanesPhone(server))
            {
                Menu(phone, "About");
                string about = phone.WaitFor("== Page AboutView ==");
                Assert.Contains("Label \"MelmeZa Seafood\"", about);
                // Only checks that a digit follows "Version " and "Build ", so any version or
                // build number passes.
                Assert.Matches("Label \"Version \\d", about);
                Assert.Matches("Label \"Build \\d", about);
            }
        }
    }
}
