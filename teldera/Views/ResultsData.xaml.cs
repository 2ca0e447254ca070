/*
 * Shows a student's course results for the chosen study year and semester, with a credit-weighted
 * GPA. Each time the page appears, it shows a loading dialog while it fetches the results JSON for
 * the stored username and saves it in Preferences under "results_data". It then rebuilds the list
 * from that saved copy. RefreshSummary reads only the saved copy, so changing the year filters the
 * last fetched data without a new request.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Newtonsoft.Json;
using teldera.Models;
using System.Linq;
using Xamarin.Essentials;
using Acr.UserDialogs;
using teldera.Libraries;

namespace teldera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultsData : ContentPage
    {
        /// <summary>
        /// One client is kept for the page and reused on every load.
        /// </summary>
        HttpClient _client = new HttpClient();
        public ResultsData()
        {
            InitializeComponent();

            // RefreshSummary parses the SelectedItem of both pickers, so each picker starts with
            // its first entry selected.
            txtStudyYear.SelectedIndex = 0;
            txtSemester.SelectedIndex = 0;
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
            string info_url = "";
            // A store link is set only on Android; on other platforms the share request goes out
            // with an empty Uri.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                info_url = "https://play.google.com/store/apps/details?id=com.example.campusapp";
            }
            
            ShareTextRequest sp = new ShareTextRequest() { Uri = info_url };
         
            sp.Title = "Share Northfield College App";
            sp.Text = "Download the latest latest Northfield College App and experience next generation digital campus";

            await Share.RequestAsync(sp);
        }

        /// <summary>
        /// Runs on every return to the page, including coming back from MyAccount, so results are
        /// fetched again each time.
        /// </summary>
        protected override async void OnAppearing()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {

                await ResultsDataLoader();
                RefreshSummary();
            }
            base.OnAppearing();
        }

        protected async Task ResultsDataLoader()
        {
            // With no internet access nothing is fetched, and the later RefreshSummary shows
            // whatever was saved before.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // The saved username is sent as the reg value, or "-" when none is stored.
                    string url = MobileConfig.AppLink + string.Format("?act=studresults&reg={0}",
                        Preferences.Get("username", "-"));

                    string the_data = await _client.GetStringAsync(url);

                    // An empty JSON array is treated as a failure and leaves the previously saved
                    // results untouched.
                    if (the_data != "[]")
                    {
                        Preferences.Set("results_data", the_data);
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

        /// <summary>
        /// Any exception, such as malformed saved JSON or a non-numeric picker item, is caught and
        /// ignored, leaving the controls as far as they were updated.
        /// </summary>
        void RefreshSummary()
        {
            try
            {

                // When nothing is saved yet, the "[]" default gives an empty list.
                var courses_list = new List<StudentResultsModel>(JsonConvert.DeserializeObject<List<StudentResultsModel>>(Preferences.Get("results_data", "[]")));


                //filter courses based on the selected year of study and semester
                courses_list = courses_list.Where(c => c.studyyear == int.Parse(txtStudyYear.SelectedItem.ToString()) &&
                                                       c.semester == int.Parse(txtSemester.SelectedItem.ToString())).ToList();

                //show courses in the data list display
                lv_resultsList.FlowItemsSource = courses_list;
                // Example: 3 units at grade point 4.0 and 2 units at 3.0 give (12 + 6) / 5 = 3.6.
                var total_credit_units = 0.0;
                var total_grade_points = 0.0;
                lbl_gpa.Text = "***";
                for (var x = 0; x < courses_list.Count; x++)
                {
                    total_credit_units += courses_list[x].CreditUnits;
                    total_grade_points += courses_list[x].gradept * courses_list[x].CreditUnits;

                    // The GPA is the credit-weighted mean of the grade points of the courses so
                    // far; with no matches the label shows the "***" placeholder.
                    lbl_gpa.Text = Math.Round(total_grade_points / total_credit_units, 2).ToString();

                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Re-filters the saved results for the new year without fetching again.
        /// </summary>
        void txtStudyYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshSummary();
        }
    }
}
