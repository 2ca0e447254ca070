/*
 * Builds a dashboard page whose tile list is filled once in the constructor. Each tap is routed by
 * matching text in the tile's label to a page push, a launch outside the app or an alert. Two
 * button handlers push the account page and open the share sheet with a link chosen by platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using teldera.Models;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace teldera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcademicsCentre : ContentPage
    {
        public AcademicsCentre()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it assigns to dashBoardList, which the
            // XAML creates.
            LoadInfoMenu();
        }
        void LoadInfoMenu()
        {
            try
            {
                // Labels here must contain the substrings tested in dashBoardList_FlowItemTapped.
                // TIMETABLES matches none of them, so tapping it reaches the final alert. Any
                // exception is swallowed, which leaves the list unset.
                this.dashBoardList.FlowItemsSource = new List<MenuItemModel>
                {
                    new MenuItemModel("register.png", "REGISTRATION", "Registration Info"),
                    new MenuItemModel("results.png", "RESULTS", "Exams and Coursework"),
                    new MenuItemModel("complaint.png", "ENQUIRIES", "Academic Complaints"),
                    new MenuItemModel("timetables.png", "TIMETABLES", "Class and Exams"),
                    new MenuItemModel("results.png", "PROGRAMME INFO", "Programme Structure"),
                    new MenuItemModel("learning.png", "E-LEARNING", "V-Class login, Learning Resources")
                };
            }
            catch (Exception) { /*NO OP*/ }
        }
        async void dashBoardList_FlowItemTapped(Object sender, ItemTappedEventArgs e)
        {
            MenuItemModel item = (MenuItemModel)e.Item;
            // Checks run in order and match substrings, so PROGRAMME INFO is caught by the
            // PROGRAMME test. A new label that contains an earlier keyword would be routed to that
            // earlier branch instead.
            if (item.menu_label.Contains("RESULTS")) {
                await Navigation.PushAsync(new ResultsData());
            }else if (item.menu_label.Contains("REGISTRATION"))
            {
                await Navigation.PushAsync(new RegistrationHistory());
            }
            else if (item.menu_label.Contains("ENQUIRIES"))
            {
                await Navigation.PushAsync(new Enquiry());
            }
            else if (item.menu_label.Contains("E-LEARNING"))
            {
                // Opens the link outside the app rather than pushing a page onto the navigation
                // stack.
                await Launcher.OpenAsync(new Uri("https://vclass.example/login"));
            }
            else if (item.menu_label.Contains("PROGRAMME"))
            {
                await Navigation.PushAsync(new WebsiteViewer("https://www.northgatecollege.example/programs", "Programmes"));
            }
            else
            {
                UserDialogs.Instance.Alert("Coming Soon");
            }
        }

        async void cmdMyAccount_Clicked(System.Object sender, System.EventArgs e)
        {

            await Navigation.PushAsync(new MyAccount());

        }

        async void cmdShare_Clicked(System.Object sender, System.EventArgs e)
        {
            string link = "";
            System.Diagnostics.Debug.WriteLine("This device is a " + DeviceInfo.Platform);
            // Only Android gets a store link. On other platforms the share request is sent with an
            // empty Uri, carrying just the title and text.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                link = "https://play.google.com/store/apps/details?id=com.example.ncmobile";               
            }

            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = link,
                Title = "Share Northgate College App",
                Text = "Download the latest latest Northgate College App and experience next generation digital campus",
            });
        }
    }
}
