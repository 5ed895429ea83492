/*
 * Displays one image, fetched by Picasso from the URL in the "url" intent extra, in a zoomable
 * PhotoView, with a progress bar shown until the load succeeds.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Square.Picasso;
using System.Net.Http;
using ImageViews.Photo;

namespace GoProMediaDownload
{
    /// <summary>
    /// Configuration changes are handled in place, so rotating the device does not recreate the
    /// activity and start the download again.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard
    | Android.Content.PM.ConfigChanges.KeyboardHidden
    | Android.Content.PM.ConfigChanges.Orientation
    | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ImagePlay : Activity, ICallback
    {
        private PhotoView imageView;
        ProgressBar progressBar1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);

            SetContentView(Resource.Layout.Image);

            imageView = this.FindViewById<PhotoView>(Resource.Id.imageView);
            progressBar1 = this.FindViewById<ProgressBar>(Resource.Id.progressBar1);

            string imageLink = Intent.Extras.GetString("url");

            // The bar is made visible before the load starts. OnSuccess hides it again, but
            // OnError changes nothing, so after a failed load the bar stays on screen.
            progressBar1.Activated = true;
            progressBar1.Visibility = Android.Views.ViewStates.Visible;

            Picasso.With(this).Load(imageLink).Into(imageView,this);

        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();

            imageView.Dispose();
            Finish();
        }

        public void OnError()
        {
            
        }

        public void OnSuccess()
        {
            progressBar1.Visibility = Android.Views.ViewStates.Gone;
            progressBar1.Activated = false;
        }
    }
}
