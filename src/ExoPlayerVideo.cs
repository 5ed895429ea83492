/*
 * Plays the media at the URL given in the "url" intent extra, full screen, through an ExoPlayer
 * instance shown in a PlayerView. OnCreate builds the whole pipeline once. An HTTP-backed data
 * source feeds an extractor media source, while an adaptive track selector with a bandwidth meter
 * and a custom load control drive the player. A full wake lock and the player's PlayWhenReady flag
 * are switched together in the lifecycle methods, so holding the lock also marks that playback
 * should be running.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Extractor;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.UI;
using Com.Google.Android.Exoplayer2.Upstream;
using Com.Google.Android.Exoplayer2.Util;

namespace GoProMediaDownload
{
    /// <summary>
    /// Handling keyboard, orientation and screen-size changes in the activity itself stops Android
    /// from recreating it on rotation, so OnCreate does not run again and rebuild the player
    /// partway through the video.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard
    | Android.Content.PM.ConfigChanges.KeyboardHidden
    | Android.Content.PM.ConfigChanges.Orientation
    | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ExoPlayerVideo : Activity,PlayerControlView.IVisibilityListener
    {
        private PlayerView playerView;
        private SimpleExoPlayer player;
        PowerManager _powerManager;
        PowerManager.WakeLock _wakeLock;

        public void OnVisibilityChange(int p0)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);

            SetContentView(Resource.Layout.layoutExo);
            _powerManager = (PowerManager)GetSystemService(PowerService);
            // A full wake lock keeps the screen and CPU on while the video plays; it is acquired
            // just before playback starts and released in OnPause and OnBackPressed.
            _wakeLock = _powerManager.NewWakeLock(WakeLockFlags.Full, "ExoPlayerVideo");
            
            string url = Intent.Extras.GetString("url");

            playerView = FindViewById<PlayerView>(Resource.Id.player_view);
            playerView.SetControllerVisibilityListener(this);
            playerView.SetShowBuffering(true);
            playerView.RequestFocus();

            Android.Net.Uri mp4VideoUri = Android.Net.Uri.Parse(url);

            string userAgent = Util.GetUserAgent(this, "ExoPlayerDemo");
            DefaultHttpDataSourceFactory httpDataSourceFactory = new DefaultHttpDataSourceFactory(userAgent);
            // Wrapping the HTTP factory lets the default factory also open non-network URIs such
            // as local files, while http and https requests go through the HTTP source with the
            // user agent built above.
            DefaultDataSourceFactory dataSourceFactory = new DefaultDataSourceFactory(this, null, httpDataSourceFactory);
            ExtractorMediaSource videoSource = new ExtractorMediaSource(mp4VideoUri, dataSourceFactory, new DefaultExtractorsFactory(), null, null);
          
            DefaultBandwidthMeter bandwidthMeter = new DefaultBandwidthMeter();
            // Buffer memory is handed out in 1024-byte segments and is not trimmed on reset; the
            // load control's numeric arguments set its buffering thresholds.
            DefaultAllocator allocator = new DefaultAllocator(false, 1024);
            DefaultLoadControl loadControl = new DefaultLoadControl(allocator, 30000, 60000, 2500, 30000, 15000, true);
            AdaptiveTrackSelection.Factory trackSelectionFactory = new AdaptiveTrackSelection.Factory(bandwidthMeter);
            DefaultTrackSelector trackSelector = new DefaultTrackSelector(trackSelectionFactory);
            
            player = ExoPlayerFactory.NewSimpleInstance(this, trackSelector);
            
            player.Prepare(videoSource);
            playerView.Player = player;

            // Acquiring the lock here means the OnResume that follows OnCreate finds it held and
            // does not acquire it a second time.
            _wakeLock.Acquire();
            player.PlayWhenReady = true;

        }
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Player and view are stopped and disposed only here; leaving the screen any other
            // way pauses the player in OnPause.
            player.Stop();
            player.Dispose();
            playerView.Dispose();
            if (_wakeLock.IsHeld)
                _wakeLock.Release();
            Finish();
        }

        /// <summary>
        /// Leaving by home, a task switch or a system finish pauses the video and lets the screen
        /// turn off; back has released the wake lock already.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            // The held check also keeps OnPause from touching the player after OnBackPressed has
            // disposed it, because the lock is already released by then.
            if (_wakeLock.IsHeld)
            {
                player.PlayWhenReady = false;
                _wakeLock.Release();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!_wakeLock.IsHeld)
            {
                _wakeLock.Acquire();
                player.PlayWhenReady = true;
            }
        }
    }
}
