/*
 * Fetches the stored user's registration history from the app's server, caches the raw JSON in
 * preferences and binds it to a flow list, alongside account navigation and a share action. When
 * the page appears, it awaits the download and then rebuilds the list from the cache, so a skipped
 * or failed fetch still shows earlier data.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using teldera.Libraries;
using teldera.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace teldera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationHistory : ContentPage
    {
        /// <summary>
        /// One client per page instance, reused by every appearance's request.
        /// </summary>
        readonly HttpClient _client = new HttpClient();

        public RegistrationHistory()
        {
            InitializeComponent();
        }
        
        async void dashBoardList_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            
        }

        async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        async void cmdShare_Clicked(object sender, EventArgs e)
        {
            var link = "";

            // Only Android gets a store link in the shared message.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                link = "https://play.google.com/store/apps/details?id=com.example.lcmobile";
            }

            var message = new ShareTextRequest
            {
                Uri = link,
                Title = "Share Lakeside College App",
                Text = "Download the latest latest Lakeside College App and experience next generation digital campus"
            };
            await Share.RequestAsync(message);

        }

        /// <summary>
        /// The loading dialog closes when the using block ends, so it covers both the fetch and the
        /// bind.
        /// </summary>
        protected override async void OnAppearing()
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                await RegistrationDataLoader();
                RefreshList();
            }
            base.OnAppearing();
        }

        protected async System.Threading.Tasks.Task RegistrationDataLoader()
        {
            // Without internet access the fetch is skipped silently and the list shows whatever
            // was cached.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // The stored username, or "-" if none exists, is sent as the reg query value.
                    var url = MobileConfig.AppLink + string.Format("?act=reghistory&reg={0}", Preferences.Get("username", "-"));
                    var stringData = await _client.GetStringAsync(url);
                    // Only the exact text "[]" counts as empty; it keeps the old cache and raises
                    // an alert, while any other reply is cached and parsed later.
                    if(stringData != "[]")
                    {
                        Preferences.Set("reg_data", stringData);
                        RefreshList();
                    }
                    else
                    {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("General Error!  ", ex.Message ?? "", "Ok");
                }
            }
        }

        void RefreshList()
        {
            try
            {
                // Defaults to "[]" so a first run binds an empty list.
                var json = Preferences.Get("reg_data", "[]");
                var results = new List<RegistrationModel>(JsonConvert.DeserializeObject<List<RegistrationModel>>(json));
                lv_reghistory.FlowItemsSource = results;
            }
            catch (Exception ex)
            {
                // Deserialization failures land here and leave the list unchanged.
                DisplayAlert("Display Error! ", "[" + ex.Message + "Data Problem]", "Ok");
            }
        }
    }
}
