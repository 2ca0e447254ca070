/*
 * Shows the signed-in student's profile and offers sharing, a password change and logout. Each
 * time the page appears, ProfileDataLoader fetches the profile as JSON for the username stored in
 * Preferences and caches it under "userprofile_data". RefreshScreen then fills the labels from
 * that cache, so offline visits show the last stored copy. The password change posts the stored
 * username and both prompted passwords to the same endpoint and shows the server's reply text.
 * Logout wipes all Preferences and ends the process.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using teldera.Libraries;
using teldera.Models;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace teldera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccount : ContentPage
    {
        private HttpClient _client = new HttpClient();
        public MyAccount()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            // The loading dialog is disposed only after the profile load and screen refresh
            // finish.
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                await ProfileDataLoader();
            }
            base.OnAppearing();
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {
            var link = "";

            // On any platform other than Android the link stays empty, so only the text is shared.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                link = "https://play.google.com/store/apps/details?id=com.example.lakesidemobile";
            }

            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = link,
                Title = "Share Lakeside College App",
                Text =
                    "Download the latest latest Lakeside College App and experience next generation digital campus"
            });
        }

        private async void cmdChangePassword_Clicked(object sender, EventArgs e)
        {
            // A cancelled prompt returns null and ends the change.
            var oldPassword = await DisplayPromptAsync(MobileConfig.AppName, "Current password");
            if (oldPassword == null) return;
            var newPassword = await DisplayPromptAsync(MobileConfig.AppName, "New password");
            // Without internet access the change ends silently, with no message to the user.
            if (newPassword == null || Connectivity.NetworkAccess != NetworkAccess.Internet) return;
            try
            {
                using (UserDialogs.Instance.Loading("Loading..."))
                {
                    // The passwords go in the POST body, so no URL that is logged holds them.
                    var form = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { "reg", Preferences.Get("username", "-") ?? "" }, { "oldpass", oldPassword }, { "newpass", newPassword }
                    });
                    // A non-success status throws here and is reported by the catch below.
                    // Otherwise the raw response body is shown as the result.
                    var response = await (await _client.PostAsync(MobileConfig.AppLink + "?act=changepass", form)).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                    await DisplayAlert(MobileConfig.AppName, response, "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("General Error!  ", ex.Message, "Ok");
            }
        }

        private async void cmdLogout_Clicked(object sender, EventArgs e)
        {
            var confirmed = await UserDialogs.Instance.ConfirmAsync(
                "You will loose all saved info. Proceed?", "Warning",
                "Yes", "No");
            if (confirmed)
            {
                // Clearing all Preferences also drops the cached profile and stored username. The
                // process exit then forces the next launch to start without them.
                Preferences.Clear();
                Environment.Exit(0);
            }
        }

        protected async Task ProfileDataLoader()
        {
            // Without internet the screen shows the profile cached from an earlier visit.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                RefreshScreen();
                return;
            }

            try
            {
                var uri = MobileConfig.AppLink + String.Format("?act=studdata&reg={0}", Preferences.Get("username", "-"));

                var response = await _client.GetStringAsync(uri);

                // A reply of "[]" is an empty list, which is treated as a refusal. In that case
                // the earlier cached profile is kept and not overwritten.
                if (response != "[]")
                {
                    Preferences.Set("userprofile_data", response);
                }
                else
                {
                    await DisplayAlert(MobileConfig.AppName, "Permission Denied. Check and Try Again ", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("General Error!  ", ex.Message, "Ok");
            }

            // This runs after a successful fetch, a refusal or an error alike, so the labels show
            // whatever is cached.
            RefreshScreen();
        }

        private void RefreshScreen()
        {
            try
            {
                // If no profile is cached, the "[]" default yields an empty list, and the labels
                // keep their current text.
                var mydata = Preferences.Get("userprofile_data", "[]");
                var userprofile_data = JsonConvert.DeserializeObject<List<StudentModel>>(mydata);
                var temp = new List<StudentModel>(userprofile_data);
                // With several records each one overwrites the labels, so the last record in the
                // list is what stays on screen.
                foreach (StudentModel k in temp)
                {
                    txt_stud_no.Text = k.entryno;
                    txt_regno.Text = k.regno;
                    txt_name.Text = k.firstname + " " + k.othername;
                    txt_phone.Text = k.studPhone;
                    txt_email.Text = k.email;
                }
            }
            catch (Exception ce)
            {
                DisplayAlert("Display Error! ", ce.Message + "Data Problem", "Ok");
            }
        }
    }
}
