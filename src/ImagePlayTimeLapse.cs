/*
 * Plays a numbered series of JPG frames, downloaded one at a time from a base URL, as a slideshow
 * of about one frame per second with "index / total" progress text. OnCreate reads the base URL,
 * first file name, last number and quality from the intent, then loops after its first await while
 * the lifecycle methods keep running. The loop, OnResume and OnBackPressed all use startNumber and
 * endNumber: the loop advances startNumber, OnResume checks it, and OnBackPressed pushes it past
 * endNumber. A full wake lock is held while frames play.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GoProMediaDownload
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard
    | Android.Content.PM.ConfigChanges.KeyboardHidden
    | Android.Content.PM.ConfigChanges.Orientation
    | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ImagePlayTimeLapse : Activity
    {
        private ImageView imageView;

        PowerManager _powerManager;
        PowerManager.WakeLock _wakeLock;

        Bitmap imageBitmap;
        TextView textViewProgress;

        int startNumber ;
        int endNumber ;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);

            SetContentView(Resource.Layout.ImageNew);

            imageView = this.FindViewById<ImageView>(Resource.Id.imageView);
            textViewProgress = this.FindViewById<TextView>(Resource.Id.textViewProgress);

            _powerManager = (PowerManager)GetSystemService(Context.PowerService);
            _wakeLock = _powerManager.NewWakeLock(WakeLockFlags.Full, "ImagePlayTimeLapse");
            _wakeLock.Acquire();

            string imageLink = Intent.Extras.GetString("url");
            string start = Intent.Extras.GetString("start");
            string end = Intent.Extras.GetString("end").PadLeft(4, '0');
            string quality = Intent.Extras.GetString("quality");

            // The first name needs at least eight characters, its first four forming the fixed
            // prefix and the next four the starting number, and non-digits there make
            // Convert.ToInt32 throw. For example, a start of "ABCD0042" and an end of "57" give
            // prefix "ABCD", numbers 42 to 57 and 16 frames in total.
            string header = start.Substring(0, 4);

            startNumber = Convert.ToInt32(start.Substring(4, 4));
            endNumber = Convert.ToInt32(end);

            int imageIndex = 1;
            
            int totalImages = endNumber - startNumber + 1;

            if (quality=="high")
            {
                
                // Ending the loop relies on startNumber passing endNumber; OnBackPressed forces
                // that. A frame that fails to load is skipped.
                while (startNumber<=endNumber)
                {
                    try
                    {
                        // Each number is padded back to four digits, so frame 42 requests the base
                        // URL followed by the prefix and "0042.JPG".
                        string filename = header + startNumber.ToString().PadLeft(4, '0') + ".JPG";
                        imageBitmap = await GetImageBitmapFromUrlAsync(imageLink + filename);
                        imageView.SetImageBitmap(imageBitmap);
                        textViewProgress.Text = imageIndex.ToString() + " / " + totalImages.ToString();
                        startNumber++;
                        imageIndex++;
                        // Waiting one second after each frame, without blocking the UI thread,
                        // sets the one-frame-per-second pace.
                        await Task.Delay(1000);
                    }
                    catch (Exception)
                    {
                        // A failed download still advances the index, keeping the counter tied to
                        // the frame number, and the next frame is tried at once without the
                        // one-second wait.
                        startNumber++;
                        imageIndex++;
                    }

                }
            }
            else if (quality=="low")
            {
                // The "low" branch runs the same steps as "high". Any other quality skips both
                // loops, so the lock is released right away.
                while (startNumber <= endNumber)
                {
                    try
                    {
                        string filename = header + startNumber.ToString().PadLeft(4, '0') + ".JPG";
                        imageBitmap = await GetImageBitmapFromUrlAsync(imageLink + filename);
                        imageView.SetImageBitmap(imageBitmap);
                        textViewProgress.Text = imageIndex.ToString() + " / " + totalImages.ToString();
                        startNumber++;
                        imageIndex++;
                        await Task.Delay(1000);
                    }
                    catch (Exception)
                    {
                        startNumber++;
                        imageIndex++;
                    }

                }
            }

            // The slideshow has ended, so the screen may turn off again.
            if (_wakeLock.IsHeld)
            {
                _wakeLock.Release();
            }
        }

        /// <summary>
        /// Leaving by home or a task switch lets the screen turn off; coming back while the
        /// slideshow still runs keeps it on again.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (_wakeLock.IsHeld)
            {
                _wakeLock.Release();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!_wakeLock.IsHeld && startNumber <= endNumber)
            {
                _wakeLock.Acquire();
            }
        }

        private async Task<Bitmap> GetImageBitmapFromUrlAsync(string url)
        {
            // The result is written to the shared imageBitmap field as well as returned. It stays
            // null when the response is empty or BitmapFactory cannot decode the bytes.
            imageBitmap = null;

            using (var httpClient = new HttpClient())
            {
                // A failed request throws out of this method and is caught by the loop in
                // OnCreate.
                var imageBytes = await httpClient.GetByteArrayAsync(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap =
                        Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Setting startNumber past endNumber makes the loop condition false at its next check
            // and stops OnResume from taking the lock again.
            startNumber = endNumber + 1;
            try
            {
                imageView.Dispose();
            }
            catch (Exception)
            {

            }
            try
            {
                imageBitmap.Dispose();
            }
            catch (Exception)
            {

            }

            if (_wakeLock.IsHeld)
            {
                _wakeLock.Release();
            }

            Finish();
        }
    }
}
