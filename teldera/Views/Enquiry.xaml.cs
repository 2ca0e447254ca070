/*
 * Sends an enquiry message to a remote endpoint and also lets the user open an account page or
 * share a text about the app. The email field starts from a stored preference. On submit, a
 * loading dialog covers an HTTP GET that carries the email, the message and the stored name as
 * query parameters, and the server's reply is shown in an alert.
 */
using System;
using Xamarin.Forms;
using teldera.Libraries;
using System.Net.Http;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace teldera.Views
{
    public partial class Enquiry : ContentPage
    {
        #region constructor
        public Enquiry()
        {
            InitializeComponent();
            txtEmail.Text = Preferences.Get("email", "");
        }
        #endregion

        private async void cmdMyAccount_Clicked(System.Object sender, System.EventArgs e)
        {
             await Navigation.PushAsync(new MyAccount());
        }

        private async void cmdShare_Clicked(System.Object sender, System.EventArgs e)
        {
            string toShare = "";
            // On other platforms the share has an empty Uri and carries only the title and text.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                toShare = "https://play.google.com/store/apps/details?id=com.example.northfieldmobile";
            }
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = toShare,
                Title = "Share Northfield College App",
                Text = "Download the latest latest Northfield College App and experience next generation digital campus"
            });
        }

        private async void cmdSubmit_Clicked(System.Object sender, System.EventArgs e)
        {
            // The loading dialog closes when this block disposes it, after SendEnquiry returns,
            // including after an error alert.
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                await SendEnquiry();
            }
        }

        protected async Task SendEnquiry()
        {
            using HttpClient client = new HttpClient();
            // Without internet access nothing is sent and no message appears.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // Escaping keeps characters such as & or spaces from breaking the query, and a
                    // missing stored name becomes "-".
                    var url = MobileConfig.AppLink + string.Format("?act=enquiry&sender_email={0}&message={1}&sender_name={2}", Uri.EscapeDataString(txtEmail.Text ?? ""), Uri.EscapeDataString(txtComments.Text ?? ""), Uri.EscapeDataString(Preferences.Get("myname", "-") ?? ""));
                    string jsonResult = await client.GetStringAsync(url);

                    // The raw response body is shown unparsed.
                    await DisplayAlert(MobileConfig.AppName, jsonResult, "OK");
                }
                catch (Exception ex)
                {
                    await DisplayAlert("General Error!  ", ex.Message ?? "", "Ok");
                }

            }
        }
    }
}
