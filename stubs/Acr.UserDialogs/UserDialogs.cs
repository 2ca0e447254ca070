// Stand-in for the NuGet package Acr.UserDialogs (not served here), with the members the pages
// call. Its dialogs go through Xamarin.Forms' own page dialogs, so the phone answers them all in one
// place; the loading overlay is the phone's ProgressDialog, up until it is disposed.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }

    public static class UserDialogs
    {
        static UserDialogsImpl instance;

        public static void Init(Activity activity) => instance = new UserDialogsImpl(activity);

        public static UserDialogsImpl Instance =>
            instance ?? throw new InvalidOperationException("Call UserDialogs.Init(activity) from the first activity before using UserDialogs.Instance");
    }

    public class UserDialogsImpl
    {
        readonly Activity activity;

        internal UserDialogsImpl(Activity activity)
        {
            this.activity = activity;
        }

        static Page Page => Xamarin.Forms.Application.Current.MainPage;

        /// <summary>
        /// onCancel, cancelText and maskType are ignored in this stub, so the overlay offers no
        /// cancel button, unlike Acr.UserDialogs, which shows one when onCancel is given.
        /// </summary>
        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var overlay = new ProgressDialog(activity);
            overlay.SetMessage(title);
            if (show) overlay.Show();
            return new Dismissal(overlay);
        }

        public void Alert(string message, string title = null, string okText = null) => AlertAsync(message, title, okText);

        /// <summary>
        /// cancelToken is ignored here; in Acr.UserDialogs, cancelling it closes the dialog.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) =>
            Page.DisplayAlert(title, message, okText ?? "Ok");

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) =>
            Page.DisplayAlert(title, message, okText ?? "Ok", cancelText ?? "Cancel");

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons) =>
            Page.DisplayActionSheet(title, cancel, destructive, buttons);

        class Dismissal : IDisposable
        {
            readonly ProgressDialog overlay;

            public Dismissal(ProgressDialog overlay)
            {
                this.overlay = overlay;
            }

            public void Dispose() => overlay.Dismiss();
        }
    }
}
