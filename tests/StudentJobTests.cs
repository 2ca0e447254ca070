/*
 * Exercises the student-side pages after sign-in: the home tiles, academics, results, registration
 * history, enquiry, directory, fees statement, payment and offline caching. Each test signs in one
 * fixed student on the shared Server and runs a script of taps, picks and answers. After is used
 * to isolate the output of one step, and InOrder checks that texts appear in a given order on
 * screen. The offline test replays the same script with the connection off and expects each page
 * to show its cached data.
 */
using System;
using System.Threading;
using Xunit;
using static teldera.Tests.Phone;

namespace teldera.Tests
{
    public class StudentJobTests : IClassFixture<Server>
    {
        const string Reg = "21/U/1001", Password = "pass1001";
        readonly Server server;

        public StudentJobTests(Server server)
        {
            this.server = server;
        }

        /// <summary>
        /// Each text is searched for starting one character past the previous match, so every text
        /// must start strictly later than the one before. For example, on "ABAC" with texts A then
        /// C, A is found at 0 and C is found at 3. A missing text gives -1, which fails the check
        /// because it is never greater than the previous position.
        /// </summary>
        static void InOrder(string screen, params string[] texts)
        {
            var at = -1;
            foreach (var text in texts)
            {
                var next = screen.IndexOf(text, at + 1, StringComparison.Ordinal);
                Assert.True(next > at, $"'{text}' not after the text before it in:\n{screen}");
                at = next;
            }
        }

        [Fact]
        public void Student_home_shows_the_profile_and_summary_and_its_tiles_open_their_pages()
        {
            using var phone = new Phone();
            var screen = phone.SignIn(server, Reg, Password, "item dashBoardList 2", "answer Cancel",
                "item dashBoardList 1", "back", "item dashBoardList 3", "back", "item dashBoardList 4");
            var home = After(screen, "tap cmdLogin");
            // The photo URL is built from the server address and the registration number with its
            // slashes removed, so 21/U/1001 becomes 21U1001.
            Assert.Contains($"image img_photo: {server.Address}/COOPERP/StudentInfo/Photos/21U1001.jpg", home);
            Assert.Contains("label txt_myname: AMINA NAKATO", home);
            Assert.Contains("label txt_summary: YEAR 2, SEM 1 2022/2023", home);
            Assert.Contains("label txt_registration: PROVISIONAL", home);
            Assert.Contains("label txt_cgpa: 3.39", home);
            Assert.Contains("label txtbalance: 450,000", home);
            // Finance is the only tile checked here that opens an action sheet rather than a page,
            // which is why the script answers Cancel instead of going back.
            Assert.Contains("[action sheet] Finance Options: [View Statement][Make Payment][Cancel]", After(screen, "item dashBoardList 2"));
            Assert.Contains("(AcademicsCentre)", After(screen, "item dashBoardList 1"));
            Assert.Contains("(Enquiry)", After(screen, "item dashBoardList 3"));
            Assert.Contains("(CampusDirectory)", After(screen, "item dashBoardList 4"));
        }

        [Fact]
        public void Academics_centre_tiles_open_results_registration_enquiry_coming_soon_programmes_and_e_learning()
        {
            using var phone = new Phone();
            var screen = phone.SignIn(server, Reg, Password, "item dashBoardList 1",
                "item dashBoardList 2", "back", "item dashBoardList 1", "back", "item dashBoardList 3", "back",
                "item dashBoardList 4", "answer Ok", "item dashBoardList 5", "back", "item dashBoardList 6");
            // Tiles 2, 1, 3, 5 and 6 open pages in that order. Tile 4 only shows a Coming Soon
            // dialog. Tile 6 hands its URL to the launcher instead of opening a page.
            InOrder(screen, "(ResultsData)", "(RegistrationHistory)", "(Enquiry)", "[dialog] Coming Soon [Ok]",
                "== Programmes (WebsiteViewer) ==\nwebview webView: https://www.northgatecollege.example/programs",
                "> item dashBoardList 6\n[launcher] https://vclass.example/login");
        }

        [Fact]
        public void Results_are_filtered_by_the_year_and_semester_pickers_with_their_gpa()
        {
            using var phone = new Phone();
            var screen = phone.SignIn(server, Reg, Password, "item dashBoardList 1", "item dashBoardList 2",
                "pick txtSemester 2", "pick txtStudyYear 2", "pick txtSemester 1", "pick txtStudyYear 3");
            // Each slice is checked as the output of a single step. The first semester of year 1
            // must not list CSC1201, which the very next pick shows.
            var firstSemester = After(screen, "item dashBoardList 2");
            InOrder(firstSemester, "CSC1101: Introduction to Programming", "MTH1101: Discrete Mathematics", "label lbl_gpa: 4.36");
            Assert.DoesNotContain("CSC1201", firstSemester);
            var secondSemester = After(screen, "pick txtSemester 2");
            // Each row shows its mark and then its grade, so a mark of 45 appears directly before
            // F.
            InOrder(secondSemester, "CSC1201: Data Structures", "label: 45\n  label: F", "label lbl_gpa: 2.29");
            Assert.DoesNotContain("CSC1101", secondSemester);
            // At this point year 2 and semester 1 are picked, because the year pick came before
            // this semester pick.
            var secondYear = After(screen, "pick txtSemester 1");
            InOrder(secondYear, "CSC2101: Databases", "CSC2102: Operating Systems", "label lbl_gpa: 3.5");
            Assert.DoesNotContain("CSC12", secondYear);
            // Year 3 has no results, so the GPA label shows *** instead of a number.
            Assert.Contains("label lbl_gpa: ***", After(screen, "pick txtStudyYear 3"));
        }

        [Fact]
        public void Registration_history_lists_every_semester()
        {
            using var phone = new Phone();
            // The second tap is on tile 1 of the Academics Centre, which opens the registration
            // history.
            var screen = After(phone.SignIn(server, Reg, Password, "item dashBoardList 1", "item dashBoardList 1"), "item dashBoardList 1");
            InOrder(screen, "label: 2021/2022, SEM 1", "label: 2021/2022, SEM 2",
                "label: 2022/2023, SEM 1\n  label: YEAR: 2\n  label: PROVISIONAL\n  label: EXAMS: NOT CLEARED");
        }

        [Fact]
        public void Enquiry_sends_the_message_from_the_profile_email_and_shows_the_reply()
        {
            using var phone = new Phone();
            // The comment text contains & and =, and it must reach the server log unchanged.
            var screen = phone.SignIn(server, Reg, Password, "item dashBoardList 3",
                "type txtComments When & where = exams?", "tap cmdSubmit", "answer OK");
            // The email field is filled in from the signed-in student's profile before anything is
            // typed.
            Assert.Contains("entry txtEmail: amina.nakato@students.example", After(screen, "item dashBoardList 3"));
            Assert.Contains("[dialog] Campus Mobile: Thank you AMINA NAKATO, your enquiry has been received", After(screen, "tap cmdSubmit"));
            Assert.True(SpinWait.SpinUntil(() => server.Log.Contains("from AMINA NAKATO <amina.nakato@students.example>: When & where = exams?"), 5000), server.Log);
        }

        [Fact]
        public void Directory_switches_staff_and_students_searches_and_calls_or_emails_a_contact()
        {
            using var phone = new Phone();
            // The staff list is checked first. The script switches to students, leaves to My
            // Account and comes back, then returns to staff and searches. It emails the first
            // match, which has no valid address, searches again and emails a second contact, then
            // calls that contact.
            var screen = phone.SignIn(server, Reg, Password, "item dashBoardList 4", "tap chk_student", "tap cmdMyAccount", "back", "tap chk_staff",
                "type txtSearch wass", "item lv_directory 1", "answer Send Email", "answer OK",
                "type txtSearch sarah", "item lv_directory 1", "answer Send Email", "item lv_directory 1", "answer Initiate Call");
            var staff = After(screen, "item dashBoardList 4");
            InOrder(staff, "checkbox chk_staff: [x]", "DR. SARAH NAMUTEBI", "MR. PETER WASSWA", "PROF. JANE ACHENG");
            var students = After(screen, "tap chk_student");
            InOrder(students, "checkbox chk_staff: [ ]", "checkbox chk_student: [x]", "AMINA NAKATO", "BRIAN OKELLO");
            Assert.DoesNotContain("SARAH", students);
            // The return from My Account must keep the student filter, not reset to staff.
            var studentsAgain = After(screen, "back");
            InOrder(studentsAgain, "checkbox chk_student: [x]", "AMINA NAKATO");
            Assert.DoesNotContain("SARAH", studentsAgain);
            Assert.Contains("DR. SARAH NAMUTEBI", After(screen, "tap chk_staff"));
            var found = After(screen, "type txtSearch wass");
            Assert.Contains("MR. PETER WASSWA", found);
            Assert.DoesNotContain("SARAH", found);
            Assert.Contains("[dialog] Email Error!: Sorry! no valid Email [OK]", screen);
            Assert.Contains("[launcher] mailto:s.namutebi@university.example", screen);
            Assert.Contains("[launcher] tel:+256700300301", After(screen, "answer Initiate Call"));
        }

        [Fact]
        public void Fees_statement_lists_the_ledger_in_date_order_with_the_last_balance()
        {
            using var phone = new Phone();
            var screen = After(phone.SignIn(server, Reg, Password, "item dashBoardList 2", "answer View Statement"), "answer View Statement");
            // The ledger rows run in date order, from the brought-forward balance to the credits,
            // and the closing balance label matches the home page balance.
            InOrder(screen, "Balance brought forward", "label: 150,000\n  label: DEBIT", "Tuition 2022/2023 SEM 1",
                "Bank payment - Stanbic", "Mobile money payment", "label: 300,000\n  label: CREDIT", "label lbl_balance: 450,000");
        }

        [Fact]
        public void Payment_dials_mobile_money_for_ugx_and_opens_the_card_page_for_usd()
        {
            using var phone = new Phone();
            // The first Submit, with the default UGX currency, leads to the mobile money options.
            // The second Submit, in USD, goes to the card page.
            var screen = phone.SignIn(server, Reg, Password, "item dashBoardList 2", "answer Make Payment",
                "tap cmdSubmit", "answer MTN Mobile money",
                "type txtAmount 250", "pick txtCurrency USD", "type txtComments Fees & Books", "tap cmdSubmit");
            Assert.Contains("picker txtCurrency (Currency): UGX of USD|EUR|UGX", After(screen, "answer Make Payment"));
            Assert.Contains("[action sheet] Mobile Money: [MTN Mobile money][Airtel Money][Cancel]", screen);
            Assert.Contains("[launcher] tel:*237*100*1*1%23", After(screen, "answer MTN Mobile money"));
            // Query values are percent-encoded: slashes as %2F, spaces as %20 and the ampersand as
            // %26, so the comment cannot split the query.
            Assert.Contains("[launcher] https://eportal.campus.example/COOPERP/mobile/mobile_cardpay.aspx?regno=21%2FU%2F1001&name=AMINA%20NAKATO&amount=250&currency=USD&comments=Fees%20%26%20Books",
                After(screen, "tap cmdSubmit"));
        }

        [Fact]
        public void Offline_each_page_shows_what_it_cached()
        {
            using var phone = new Phone();
            // The same visit script is run online to fill each page's cache and then offline, so
            // every page opened offline was opened before.
            var visits = new[] { "item dashBoardList 1", "item dashBoardList 2", "back", "item dashBoardList 1", "back", "back",
                "item dashBoardList 2", "answer View Statement", "back", "item dashBoardList 4", "tap cmdMyAccount" };
            phone.SignIn(server, Reg, Password, visits);
            var offline = phone.Run(server, true, visits);
            // No dialog may appear offline, so no page fell back to a connection error.
            Assert.DoesNotContain("[dialog]", offline);
            InOrder(offline, "label txt_myname: AMINA NAKATO", "label txtbalance: 450,000", "CSC1101: Introduction to Programming",
                "label: PROVISIONAL", "label lbl_balance: 450,000", "DR. SARAH NAMUTEBI", "label txt_regno: 21/U/1001");
        }
    }
}
