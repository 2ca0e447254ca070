/*
 * Starts the app on Android in an activity locked to portrait. It sets up Essentials, the dialog
 * library, Xamarin.Forms and the flow list first, then hands a new App to LoadApplication, which
 * shows its pages.
 */
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using DLToolkit.Forms.Controls;

namespace teldera.Droid
{
    [Activity(Label = "Campus Mobile", Icon = "@drawable/logo_final", Theme = "@style/MainTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // The dialog library keeps this activity, so this call must come before any page asks
            // for UserDialogs.Instance.
            UserDialogs.Init(this);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            FlowListView.Init();
            LoadApplication(new App());
        }
    }
}
