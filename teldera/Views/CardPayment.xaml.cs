/*
 * Lets a user pay fees from a page. The constructor presets the comment and the currency picker,
 * and the button handlers open the account page, share an app link or start a payment. Submit
 * branches on the selected currency. A currency containing "UGX" offers a mobile-money choice that
 * dials a USSD code and stops. Any other currency builds a card-payment URL from stored
 * preferences and form fields and hands it to the system launcher.
 */
using Acr.UserDialogs;
using teldera.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace teldera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardPayment : ContentPage
    {
        public CardPayment()
        {
            InitializeComponent();
            
            txtComments.Text = "Fees Payment";
            // Index 2 is a position in the picker's item list defined in XAML, so which currency
            // starts selected depends on that list's order.
            txtCurrency.SelectedIndex = 2;
        }

        private async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {
            // Only Android gets a store link; on other platforms the share request carries an
            // empty Uri.
            string url = "";
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                url = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";
            }

            ShareTextRequest request = new ShareTextRequest
            {
                Uri = url,
                Title = "Share Victoria University App",
                Text = "Download the latest latest Victoria University App and experience next generation digital campus"
            };

            await Share.RequestAsync(request);
        }

        private async void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            if (txtCurrency.SelectedItem.ToString().Contains("UGX"))
            {
                // Choosing Cancel matches neither option, so nothing is dialled, yet the method
                // still returns before the card path.
                string action = await UserDialogs.Instance.ActionSheetAsync("Mobile Money", "Cancel",null,null, "MTN Mobile money", "Airtel Money");
                if (action.ToString() == "MTN Mobile money")
                {
                    // UrlEncode turns '#' into %23 so it is not read as the start of a URI
                    // fragment and the whole USSD code reaches the dialler.
                    await Xamarin.Essentials.Launcher.OpenAsync(new Uri("tel:" + System.Web.HttpUtility.UrlEncode("*237*100*1*1#")));
                }
                else if (action.ToString() == "Airtel Money")
                {
                    await Xamarin.Essentials.Launcher.OpenAsync(new Uri("tel:" + System.Web.HttpUtility.UrlEncode("*237*100*1*1#")));
                }
                return;
            }


            // Each value is percent-encoded so that a space, '&' or '#' in the name, amount or
            // comment cannot split or add query parameters.
            string url = "https://eportal.campus.example/COOPERP/mobile/mobile_cardpay.aspx?regno="

                + Uri.EscapeDataString(Preferences.Get("regno", "-") ?? "") + "&name=" + Uri.EscapeDataString(Preferences.Get("myname", "-") ?? "") + "&amount=" + Uri.EscapeDataString(txtAmount.Text ?? "") + "&currency=" + txtCurrency.SelectedItem.ToString() + "&comments=" + Uri.EscapeDataString(txtComments.Text ?? "");
            // Preferences return "-" when regno or myname was never saved, so a missing
            // registration number still sends regno=- rather than an empty value.
            await Xamarin.Essentials.Launcher.OpenAsync(new Uri(url));
        }
    }
}
