/*
 * Shows the launcher splash screen, then opens MainActivity after a three-second delay started
 * from OnResume.
 */
using System;
using System.Threading.Tasks;

using Android.App;

using Android.OS;

namespace teldera.Droid
{
    /// <summary>
    /// NoHistory drops this activity from the back stack, so pressing Back from MainActivity does
    /// not return here.
    /// </summary>
    [Activity(Label = "Northfield Academy", Icon = "@drawable/logo_final", Theme = "@style/MyTheme.Splash", NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, MainLauncher = true)]
    public class splashscreen : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        //launches the startup task
        protected override void OnResume()
        {
            base.OnResume();
            // OnResume runs each time the activity returns to the foreground, so each resume
            // starts another delayed launch.
            Task startupWork = new Task(() => { SimulateStartup(); });
            startupWork.Start();
        }

        //Simulates background work that happens behind the splash screen
        async void SimulateStartup()
        {
            await Task.Delay(3000);
            StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
    }
}
