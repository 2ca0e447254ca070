/*
 * Runs the login screen: a button tap shows a loading overlay while Verification posts the typed
 * credentials to the login endpoint. A body of exactly "Accepted" saves the username to
 * Preferences, then ProfileDataLoader reads that saved value to fetch and cache the profile before
 * the student home page replaces this one. Failures surface as alerts and leave the user on this
 * page.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace teldera
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// One client is shared by the login POST and the profile GET.
        /// </summary>
        HttpClient _client = new HttpClient();
        public MainPage()
        {
            InitializeComponent();
        }


        protected async Task Verification()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    string LinkUrl = Libraries.MobileConfig.LoginAPILink;
                    // The credentials go in the POST body, so no URL that is logged holds them.
                    var credentials = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { "Username", this.txtUserName.Text ?? string.Empty },
                        { "Password", this.txtPassword.Text ?? string.Empty }
                    });

                    // EnsureSuccessStatusCode throws on a non-2xx status, which lands in the catch
                    // below as an error alert.
                    string JsonData = await (await _client.PostAsync(LinkUrl, credentials)).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                    // The check is exact and case-sensitive; any other body, empty included, is
                    // shown inside the denial message.
                    if (JsonData == "Accepted")
                    {
                        // Must come before ProfileDataLoader, which builds its query from this
                        // stored username.
                        Preferences.Set("username", this.txtUserName.Text);
                        await this.ProfileDataLoader();
                        await Navigation.PushAsync(new Views.StudentHome());
                        // Removing the page after the push keeps Back from returning to the login
                        // screen.
                        Navigation.RemovePage(this);
                        return;

                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync("Access Denied. Please try again [" + JsonData + "]", "OK");
                    }
                   
                }
                catch (Exception ex)
                {
                    await UserDialogs.Instance.AlertAsync("Error!  " + ex.Message, "OK");
                }
            }
            else
                await UserDialogs.Instance.AlertAsync("Internet Connection Error! Please check", "OK");
        }

        protected async Task ProfileDataLoader()
        {
            // Without internet the method returns with no message, and navigation still proceeds.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    string LinkUrl = Libraries.MobileConfig.AppLink +
                        string.Format("?act=studdata&reg={0}",
                                    Uri.EscapeDataString(Preferences.Get("username","-") ?? string.Empty));

                    string JsonData = await _client.GetStringAsync(LinkUrl);
                    // An empty array leaves any previously cached profile in place.
                    if (JsonData != "[]")
                    {
                        Preferences.Set("userprofile_data",JsonData);                        
                    }
                }
                catch (Exception ex)
                {
                   // Errors stop here, so a failed profile fetch does not block the login.
                   await this.DisplayAlert("Data Error!  ", "[" + ex.Message + "]", "Ok");
                }
            }
        }

        async void cmdLogin_Clicked(object sender, EventArgs e)
        {
            // Disposing the overlay's handle hides it once Verification finishes, even if it
            // throws.
            using (UserDialogs.Instance.Loading("Authenticating...", null, null, true, null))
             { await Verification(); }
        }
    }
}
