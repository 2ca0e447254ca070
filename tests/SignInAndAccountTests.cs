/*
 * Drives a simulated phone app against a test server through sign-in, account, password-change and
 * share flows, and checks the rendered screen text and the server log. All tests in the class
 * share one Server fixture, so any test that changes server state uses its own Server. Each test
 * makes a fresh Phone, runs a script of UI steps, and slices the transcript with After to check
 * what one step showed.
 */
using System.Threading;
using Xunit;
using static teldera.Tests.Phone;

namespace teldera.Tests
{
    public class SignInAndAccountTests : IClassFixture<Server>
    {
        readonly Server server;

        public SignInAndAccountTests(Server server)
        {
            this.server = server;
        }

        [Fact]
        public void Start_shows_sign_in_without_a_saved_user_and_the_student_home_with_one()
        {
            // A fresh Phone has no saved user, so the first run lands on the login page; after
            // SignIn saves a user, the next plain Run skips login entirely.
            using var phone = new Phone();
            var first = phone.Run(server);
            Assert.Contains("[activity] splashscreen\n[activity] MainActivity\n== Login (MainPage) ==", first);
            Assert.Contains("entry txtUserName: (Reg No | Staff No)", first);
            Assert.Contains("entry txtPassword: (Password)", first);
            Assert.Contains("button cmdLogin: Login", first);

            phone.SignIn(server, "21/U/1001", "pass1001");
            var second = phone.Run(server);
            Assert.Contains("== LU Mobile (StudentHome) ==", second);
            Assert.DoesNotContain("(MainPage)", second);
        }

        [Fact]
        public void Sign_in_is_refused_for_a_wrong_or_empty_password_needs_a_connection_and_accepts_the_right_one()
        {
            using var phone = new Phone();
            // Passing true as the second Run argument must produce the connection-error dialog
            // even though the credentials are right.
            var offline = phone.Run(server, true, "type txtUserName 21/U/1001", "type txtPassword pass1001", "tap cmdLogin", "answer Ok");
            Assert.Contains("[dialog] OK: Internet Connection Error! Please check [Ok]", offline);

            // The script answers the first denial, clears the password and taps Login again, so a
            // wrong password and an empty one are each refused.
            var refused = phone.SignIn(server, "21/U/1001", "wrong", "answer Ok", "type txtPassword", "tap cmdLogin", "answer Ok");
            var denial = "Access Denied. Please try again [Invalid registration number or password]";
            Assert.Contains(denial, After(refused, "tap cmdLogin"));
            // Split yields one more piece than there are matches, so two denial messages give
            // three pieces and a count of 2.
            Assert.Equal(2, refused.Split(denial).Length - 1);
            Assert.DoesNotContain("(StudentHome)", refused);

            var accepted = phone.SignIn(server, "21/U/1001", "pass1001");
            Assert.Contains("== LU Mobile (StudentHome) ==", accepted);
            Assert.Contains("label txt_myname: AMINA NAKATO", accepted);
            // The studdata request is logged asynchronously, so the check polls for up to 5000 ms;
            // the next assert requires that the password never appears in the log.
            Assert.True(SpinWait.SpinUntil(() => server.Log.Contains("act=studdata"), 5000), server.Log);
            Assert.DoesNotContain("pass1001", server.Log);
        }

        [Fact]
        public void My_account_shows_the_profile_and_logout_clears_everything_and_closes_the_app()
        {
            using var phone = new Phone();
            // The first logout is cancelled with No, and the menu logout is confirmed with Yes;
            // the trailing show step must never run because the app has closed.
            var screen = phone.SignIn(server, "22/U/2002", "pass2002", "tap cmdMyAccount", "tap cmdLogout", "answer No", "tap cmdMenuLogout", "answer Yes", "show");
            var account = After(screen, "tap cmdMyAccount");
            Assert.Contains("label txt_stud_no: E22-2002", account);
            Assert.Contains("label txt_regno: 22/U/2002", account);
            Assert.Contains("label txt_name: Brian Okello", account);
            Assert.Contains("label txt_phone: +256772200200", account);
            Assert.Contains("label txt_email: brian.okello@students.example", account);
            Assert.Contains("[dialog] Warning: You will loose all saved info. Proceed? [Yes][No]", After(screen, "tap cmdLogout"));
            Assert.DoesNotContain("> show", screen);
            // Logout must leave the saved preferences as an empty object, so the next run starts
            // again at the login page.
            Assert.Equal("{}", phone.Preferences);
            Assert.Contains("(MainPage)", phone.Run(server));
        }

        [Fact]
        public void Change_password_takes_the_new_one_only_with_the_right_current_one()
        {
            // Uses its own Server because the xUnit class fixture is shared, and changing this
            // user's password there would break the other tests that sign in with pass2002.
            using var ownServer = new Server();
            using var phone = new Phone();
            // The script makes three attempts: a wrong current password, a Cancel at the first
            // prompt, then the right current password with a new one containing spaces and an
            // ampersand.
            var screen = phone.SignIn(ownServer, "22/U/2002", "pass2002", "tap cmdMyAccount",
                "tap cmdChangePassword", "answer wrong", "answer other", "answer OK",
                "tap cmdChangePassword", "answer Cancel",
                "tap cmdChangePassword", "answer pass2002", "answer n3w & pass", "answer OK",
                "tap cmdLogout", "answer Yes");
            Assert.Contains("[prompt] Campus Mobile: Current password [OK][Cancel]", screen);
            Assert.Contains("[dialog] Campus Mobile: Password not changed: the current password is wrong. [OK]", After(screen, "answer other"));
            Assert.DoesNotContain("New password", After(screen, "answer Cancel"));
            Assert.Contains("[dialog] Campus Mobile: Password changed successfully. [OK]", After(screen, "answer n3w & pass"));

            // After the change the old password is refused and the new one signs in, so the server
            // really stored the new password.
            Assert.Contains("Access Denied", phone.SignIn(ownServer, "22/U/2002", "pass2002", "answer Ok"));
            Assert.Contains("(StudentHome)", phone.SignIn(ownServer, "22/U/2002", "n3w & pass"));
            Assert.True(SpinWait.SpinUntil(() => ownServer.Log.Contains("act=changepass"), 5000), ownServer.Log);
            Assert.DoesNotContain("n3w", ownServer.Log);
        }

        [Fact]
        public void Every_page_menu_shares_the_app_and_opens_my_account()
        {
            using var phone = new Phone();
            // Share is tapped on three pages, and each page's share text names a different
            // institution, so the share text is per page.
            var screen = phone.SignIn(server, "21/U/1001", "pass1001", "tap cmdShare",
                "item dashBoardList 2", "answer View Statement", "tap cmdShare", "tap cmdMyAccount", "tap cmdShare");
            Assert.Contains("[share] Share Lakeside University App: Download the latest latest Lakeside University App and experience next generation digital campus https://play.google.com/store/apps/details?id=com.example.campusmobile", screen);
            Assert.Contains("[share] Share Victoria University App:", screen);
            Assert.Contains("(MyAccount)", After(screen, "tap cmdMyAccount"));
            Assert.Contains("[share] Share Lakeside College App:", screen);
        }
    }
}
