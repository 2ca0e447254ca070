/*
 * Shows a student's fees ledger. When the page appears, it shows a loading dialog and, if there is
 * internet, fetches ledger JSON for the stored username from the app's server. A non-empty reply
 * is cached in preferences. The list is always rebuilt from that cache, with the last entry's
 * current balance shown in a label. Buttons also open the account page and share the app.
 */
using DLToolkit.Forms.Controls;
using Xamarin.Forms;
using System.Net.Http;
using System.Net;
using teldera.Libraries;
using System.Collections.Generic;
using teldera.Models;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using teldera.Views;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace teldera.Views
{
    public partial class FeesLedger : ContentPage
    {


        public FeesLedger()
        {
            InitializeComponent();
        }

        #region Commands

        async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }
        #endregion
        #region Functions
        async void cmdShare_Clicked(object sender, EventArgs e)
        {
              string app_page = "";
        // The store link is set only on Android, so on other platforms the share request carries
        // an empty URI.
        if (DeviceInfo.Platform.ToString() == "Android")
        {
            app_page = "https://play.google.com/store/apps/details?id=ug.co.talvonia.jalriza";
        }
        var shared = new ShareTextRequest()
        {
            Uri = app_page
        };
        shared.Title = "Share Victoria University App";
        shared.Text = "Download the latest latest Victoria University App and experience next generation digital campus";
        await Share.RequestAsync(shared);
        }
        
        protected override async void OnAppearing()
        {
            // Disposing the dialog at the end of the block hides it only after both the fetch and
            // the refresh finish.
            using (UserDialogs.Instance.Loading("Loading...", null, null, true))
            {
                
                await FeesDataLoader();
                // This runs even when the fetch was skipped or failed, so the last cached ledger
                // is still shown offline.
                RefreshList();
                
              
               

            }
            base.OnAppearing();
        }
        /// <summary>
        /// Feed data from server
        /// </summary>
        /// <returns></returns>
        protected async Task FeesDataLoader()
        {
            using HttpClient client = new HttpClient();
            /////// Check internet Connection
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    
                    // The username falls back to "-" when none has been stored.
                    var url = MobileConfig.AppLink + string.Format("?act=feesledger&reg={0}",Preferences.Get("username","-"));
                    var response = await client.GetStringAsync(url);

                    // An empty JSON array is treated as a problem, and the previously cached
                    // ledger is kept.
                    if (response != "[]")
                    {
                        Preferences.Set("fees_data", response);
                        RefreshList();
                    }
                    else
                    {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");

                    }
                }
                catch (Exception e)
                {
                    await DisplayAlert("General Error!  ", e.Message ?? "", "Ok");
                }
            }


        }

        void RefreshList()
        {
            try
            {
                // With nothing cached, the default "[]" gives an empty list.
                List<StudentLedgerModel> ledger = new List<StudentLedgerModel>(JsonConvert.DeserializeObject<List<StudentLedgerModel>>(Preferences.Get("fees_data", "[]")));
                lv_resultsList.FlowItemsSource = ledger;
               
               
                 // With three entries lastItem is 2 and the balance comes from ledger[2]; with
                 // none it is -1 and the label keeps its previous text.
                 int lastItem = ledger.Count-1;
                if (lastItem >= 0)
                {
                    lbl_balance.Text = ledger[lastItem].curr_balance;
                }
            }
            catch (Exception er)
            {
                // The alert is not awaited; malformed cached JSON ends up here.
                DisplayAlert("Display Error! ", "[" + er.Message + "Data Problem]", "Ok");
            }
        }
        #endregion


    }
}
