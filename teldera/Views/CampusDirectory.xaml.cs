/*
 * Shows a directory of students or staff fetched from the server at MobileConfig.AppLink and lets
 * the user call or email an entry. DirectoryDataLoader fetches one category and stores the raw
 * JSON in Preferences under "directory_data". RefreshList, the search handlers and the tap handler
 * all read from that cache, not from the network. The two checkboxes act as a mutually exclusive
 * category switch, and each switch triggers a reload.
 */
using teldera.Libraries;
using teldera.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
namespace teldera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CampusDirectory : ContentPage
    {
        public CampusDirectory()
        {
            InitializeComponent();
        }
        private async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {

            var link = "";
            // On any platform other than Android the link stays empty, so only the title and text
            // are shared.
            if(DeviceInfo.Platform.ToString() == "Android")
            {
                link = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";
            }
            var request = new ShareTextRequest
            {
                Uri = link,
                Title = "Share Victoria University App",
                Text = "Download the latest latest Victoria University App and experience next generation digital campus"
            };

            await Xamarin.Essentials.Share.RequestAsync(request);
        }
        /// <summary>
        /// The list is refreshed after the loader even when offline, because the loader then does
        /// nothing and the list is filled from whatever JSON an earlier run cached.
        /// </summary>
        protected override async void OnAppearing()
        {
           
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                await DirectoryDataLoader(chk_student.IsChecked ? "Student" : "Staff");
                RefreshList();
            }
            base.OnAppearing();
        }
        /// <summary>
        /// Does nothing without internet access. An empty "[]" reply is treated as an error and
        /// leaves the previous cache untouched, so a failed category switch keeps showing the old
        /// category's entries.
        /// </summary>
        protected async Task DirectoryDataLoader(string category)
        {

            using var client = new HttpClient();

            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {


                    var url = MobileConfig.AppLink + String.Format("?act=directory&cat={0}", category);
                    var response = await client.GetStringAsync(url);

                    if (response != "[]")
                    {
                        Xamarin.Essentials.Preferences.Set("directory_data", response);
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
        /// <summary>
        /// Before anything has ever been cached, the Preferences default "[]" yields an empty list.
        /// A deserialization failure is shown in an alert instead of being thrown.
        /// </summary>
        private void RefreshList()
        {
            try
            {
                var templist = JsonConvert.DeserializeObject<List<DirectoryModel>>(Xamarin.Essentials.Preferences.Get("directory_data", "[]"));
                var newlist = new List<DirectoryModel>(templist);
                lv_directory.FlowItemsSource = newlist;

            }
            catch (Exception ex)
            {
                DisplayAlert("Display Error! ", "[" + ex.Message + "Data Problem]", "Ok");

            }


        }
        /// <summary>
        /// Both search handlers re-read the full cached list on every call, so each search starts
        /// from all entries rather than narrowing the last result.
        /// </summary>
        private void txtSearch_SearchButtonPressed(object sender, EventArgs e)
        {
            try
            {
                var templist = JsonConvert.DeserializeObject<List<DirectoryModel>>(Xamarin.Essentials.Preferences.Get("directory_data", "[]"));
                // string.Contains is case-sensitive and the query is uppercased, so "ann" becomes
                // "ANN" and matches only names whose stored text contains "ANN".
                lv_directory.FlowItemsSource = templist.Where(a => a.dir_name.Contains(txtSearch.Text.ToUpper())).ToList();
            }
            catch (Exception ex)
            {
                DisplayAlert("Display Error! ", "[" + ex.Message + "Data Problem]", "Ok");

            }
        }

        private async void lv_directory_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {

           var Item = (DirectoryModel)e.Item;

            // The result is the text of the chosen button. "Cancel" matches neither branch below,
            // so nothing happens.
            string action = await UserDialogs.Instance.ActionSheetAsync("Communications", "Cancel", null, null, "Initiate Call", "Send Email");


            if (action.ToString() == "Initiate Call")
            {
                await Launcher.OpenAsync(new Uri("tel:" + Item.phone));
            }
            else if (action.ToString() == "Send Email")
            {
                // "-", an empty string and null all count as having no email address.
                if (Item.email=="-" || Item.email=="" || Item.email== null) {
                    await DisplayAlert("Email Error!", "Sorry! no valid Email", "OK");
                }
                else
                {
                    await Launcher.OpenAsync(new Uri("mailto:" + Item.email));
                }
               
            }
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var templist = JsonConvert.DeserializeObject<List<DirectoryModel>>(Xamarin.Essentials.Preferences.Get("directory_data", "[]"));
                lv_directory.FlowItemsSource = templist.Where(a => a.dir_name.Contains(txtSearch.Text.ToUpper())).ToList();
            }
            catch (Exception ex)
            {
                DisplayAlert("Display Error! ", "[" + ex.Message + "Data Problem]", "Ok");

            }
        }

        /// <summary>
        /// Unchecking the other box raises its own CheckedChanged, but that handler only acts when
        /// its box is checked. So only this category is loaded.
        /// </summary>
        private async void chk_staff_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if(chk_staff.IsChecked)
            {
                chk_student.IsChecked = false;
                using (UserDialogs.Instance.Loading("Loading Staff..."))
                {
                    await DirectoryDataLoader("Staff");
                    RefreshList();
                }
            }
        }

        /// <summary>
        /// Mirrors the staff handler: it clears the staff box and loads the "Student" category into
        /// the shared cache.
        /// </summary>
        private async void chk_student_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (chk_student.IsChecked)
            {
                chk_staff.IsChecked = false;
                using (UserDialogs.Instance.Loading("Loading Students..."))
                {
                    await DirectoryDataLoader("Student");
                    RefreshList();
                }

            }
        }
    }
}
