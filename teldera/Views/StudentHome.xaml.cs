/*
 * Shows a student's dashboard: a fixed grid of four menu tiles that open other pages, plus profile
 * and summary fields filled from JSON kept in Preferences. Each time the page appears, a loading
 * dialog covers a request for summary data for the stored username, made only when internet access
 * is reported. A reply other than "[]" replaces the "summary_data" preference, and the profile and
 * summary fields are then redrawn from stored JSON, so cached values still show offline or after a
 * failed request. Reading the profile also writes regno, email and the upper-cased full name back
 * to Preferences.
 */
using Acr.UserDialogs;
using teldera.Libraries;
using teldera.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace teldera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentHome : ContentPage
    {
        /// <summary>
        /// One client shared by every summary request this page instance makes.
        /// </summary>
        HttpClient _client = new HttpClient();
        public StudentHome()
        {
            InitializeComponent();
            LoadInfoMenu();
        }

        void RefreshScreen()
        {
            try
            {
                // A missing preference yields "[]", an empty list, so the loop is skipped and the
                // labels keep their current text; with several entries the last one wins for both
                // the labels and the saved preferences.
                List<StudentModel> sitems = JsonConvert.DeserializeObject<List<StudentModel>>(Preferences.Get("userprofile_data", "[]"));
                foreach (StudentModel sitem in sitems)
                {
                    txt_myname.Text = (sitem.firstname + " " + sitem.othername).ToUpper();
                    // Plain concatenation: no separator is inserted between the base address and
                    // the file name.
                    img_photo.Source = MobileConfig.PhotoLink + sitem.photofile;
                    Preferences.Set("regno", sitem.regno);
                    Preferences.Set("email", sitem.email);
                    Preferences.Set("myname",(sitem.firstname + " " + sitem.othername).ToUpper());
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Display Error! ", ex.Message + "Data Problem", "Ok");
            }
        }



        #region "STUDENT OPERATIONS"

        //Dashboard Menu
        void LoadInfoMenu()
        {
            try
            {
                // The labels below drive routing in dashBoardList_FlowItemTapped by substring
                // match, so renaming a label changes which page it opens.
                dashBoardList.FlowItemsSource = new List<MenuItemModel>() {
                    new MenuItemModel("academics.png","ACADEMICS","Results, Registration, Statements"),
                    new MenuItemModel("finance.png", "FINANCE", "Payments, Balances, Statements"),
                    new MenuItemModel("complaint.png","ENQUIRIES", "Send Enquiries to Registrar"),
                    new MenuItemModel("directory.png", "LU DIRECTORY", "Staff and Student Contacts")
                    
                    
                };
                // Runs from the constructor, so cached profile data is shown before OnAppearing
                // fetches anything; exceptions here are swallowed without a message.
                RefreshScreen();
            }
            catch (Exception)
            {

            }
        }

        private async void dashBoardList_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selected_menu = (MenuItemModel)e.Item;
            // Tests run in order with Contains, so "LU DIRECTORY" is routed by its "DIRECTORY"
            // part.
            if (selected_menu.menu_label.Contains("ACADEMICS"))
            {
                await Navigation.PushAsync(new AcademicsCentre());
            }
            else if (selected_menu.menu_label.Contains("ENQUIRIES"))
            {
                 await Navigation.PushAsync(new Enquiry());
            }
            else if (selected_menu.menu_label.Contains("DIRECTORY"))
            {
                await Navigation.PushAsync(new CampusDirectory());
            }
            else if (selected_menu.menu_label.Contains("FINANCE"))
            {
                // The sheet returns the tapped button's text or "Cancel"; any result other than
                // the two options does nothing.
                var cmd = await DisplayActionSheet("Finance Options", "Cancel", "", new string[] { "View Statement", "Make Payment" });
                if (cmd == "View Statement")
                {
                    await Navigation.PushAsync(new FeesLedger());
                }
                else if (cmd == "Make Payment")
                {
                    await Navigation.PushAsync(new CardPayment());
                }
            }
        }


        #endregion



        private async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {
            string link = "";
            // Only on Android is a store link set; on every other platform the link stays an empty
            // string.
            if(DeviceInfo.Platform.ToString() == "Android")
            {
              link =  "https://play.google.com/store/apps/details?id=com.example.campusmobile";
            }

            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = link,
                Title = "Share Lakeside University App",
                Text = "Download the latest latest Lakeside University App and experience next generation digital campus"
            });
        }

        protected override async void OnAppearing()
        {
   
            // Disposing the dialog at the end of the block hides it after all three steps,
            // including when an alert was raised inside them.
            using (UserDialogs.Instance.Loading("Loading...", null, null, true))
            {
                await SummaryDataLoader();
                // Runs even when the fetch was skipped or failed, redrawing from the cached
                // summary; after a successful fetch the summary has already been redrawn once
                // inside SummaryDataLoader.
                RefreshSummary();

                RefreshScreen();
            }

            base.OnAppearing();
        }

        protected async System.Threading.Tasks.Task SummaryDataLoader()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                //update needed data
                try
                {

                    // The reg parameter is the saved username, or "-" when none has been saved.
                    string jsonurl = MobileConfig.AppLink + String.Format("?act=summarydata&reg={0}", Preferences.Get("username", "-"));
                    string Json_Result = await _client.GetStringAsync(jsonurl);

                    // Only a literal "[]" counts as an empty reply; any other text is stored as
                    // is, and text that is not valid JSON makes the parse in RefreshSummary fail
                    // and show its error alert.
                    if (Json_Result != "[]")
                    {
                        Preferences.Set("summary_data", Json_Result);
                        RefreshSummary();
                    }
                    else
                    {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("General Error!  ", ex.Message, "Ok");
                }
            }
        }

        void RefreshSummary()
        {
            try
            {
                List<SummaryDataModel> sitems = JsonConvert.DeserializeObject<List<SummaryDataModel>>(Preferences.Get("summary_data", "[]"));
                foreach (SummaryDataModel sitem in sitems)
                {
                    txt_summary.Text = sitem.study_summary;
                    txtbalance.Text = sitem.bal;
                    // cgpa is converted with ToString, while the other three fields are assigned
                    // directly as strings.
                    txt_cgpa.Text = sitem.cgpa.ToString();
                    txt_registration.Text = sitem.regstatus;
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Display Error! ", ex.Message + "Data Problem", "Ok");
            }
        }
    }
}
