/*
 * Shows two bundled help images full screen in a portrait-only activity, each loaded by Picasso
 * into a zoomable PhotoView.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Extractor;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Source.Hls;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.UI;
using Com.Google.Android.Exoplayer2.Upstream;
using Com.Google.Android.Exoplayer2.Util;
using Square.Picasso;
using ImageViews.Photo;

namespace GoProMediaDownload
{
    [Activity(Label = "Help",ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class HelpActivity : Activity ,ICallback
    {
        PhotoView photoView3, photoView4;
        /// <summary>
        /// Both Picasso callbacks are empty, so a failed load leaves its view blank without any
        /// notice.
        /// </summary>
        public void OnError()
        {
            
        }

        public void OnSuccess()
        {
            
        }

        protected override  void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);

            SetContentView(Resource.Layout.Help);

            photoView3 = this.FindViewById<PhotoView>(Resource.Id.photoView3);
            photoView4 = this.FindViewById<PhotoView>(Resource.Id.photoView4);

            // Fit waits until the view has been measured and then resizes the image to its bounds,
            // while CenterInside keeps the whole image visible with its aspect ratio intact.
            Picasso.With(this).Load(Resource.Drawable.Help1).Fit().CenterInside().Into(photoView3,this);
            Picasso.With(this).Load(Resource.Drawable.Help2).Fit().CenterInside().Into(photoView4,this);

        }

    }
}
