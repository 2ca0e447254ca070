/*
 * Picks the start screen from a stored username: StudentHome if one is saved, otherwise MainPage,
 * each inside a NavigationPage.
 */
using Xamarin.Forms;

namespace teldera
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Returns "-" when no username has been saved, which the check below treats as not
            // logged in.
            var username = Xamarin.Essentials.Preferences.Get("username", "-");
            
            if (username == "-")
            {
                MainPage = new NavigationPage(new MainPage());
            }
            else
            {
                MainPage = new NavigationPage(new Views.StudentHome());
            }

        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
