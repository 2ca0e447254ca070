/*
 * Shows one web page under a title chosen by the caller: the address string becomes the source of
 * the webView that InitializeComponent builds from the XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace teldera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebsiteViewer : ContentPage
    {
        public WebsiteViewer(string url, string title)
        {
            InitializeComponent();
            Title = title;
            // The string converts implicitly to a URL web view source, so the page starts loading
            // as soon as it is built.
            webView.Source = url;
        }
    }
}
