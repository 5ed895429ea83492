// Stand-in for ExoPlayer (Com.Google.Android.Exoplayer2 and its .Extractor, .Source, .Source.Hls,
// .Trackselection, .UI, .Upstream, .Util): the player opens the media source's URI over HTTP on
// Prepare and counts its bytes; the player view shows that URI and count while PlayWhenReady is set.
using System.IO;
using System.Net.Http;

using Android.Content;
using Android.Views;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Upstream;

namespace Com.Google.Android.Exoplayer2
{
    public class SimpleExoPlayer : Java.Lang.Object
    {
        internal string Uri;
        internal long Bytes;

        public bool PlayWhenReady { get; set; }

        /// <summary>
        /// Unlike ExoPlayer, which buffers and plays the media, this Prepare only downloads the
        /// whole URI and counts its bytes, swallowing HTTP errors.
        /// </summary>
        public async void Prepare(ExtractorMediaSource mediaSource)
        {
            Uri = mediaSource.Uri.ToString();
            try
            {
                using (Stream stream = await new HttpClient().GetStreamAsync(Uri))
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = await stream.ReadAsync(buffer)) > 0)
                    {
                        Bytes += read;
                    }
                }
            }
            catch (HttpRequestException)
            {
            }
        }

        public void Stop() => PlayWhenReady = false;
    }

    public static class ExoPlayerFactory
    {
        /// <summary>
        /// The track selector is ignored.
        /// </summary>
        public static SimpleExoPlayer NewSimpleInstance(Context context, DefaultTrackSelector trackSelector) => new SimpleExoPlayer();
    }

    public class DefaultLoadControl
    {
        public DefaultLoadControl(DefaultAllocator allocator, int minBufferMs, int maxBufferMs, int bufferForPlaybackMs, int bufferForPlaybackAfterRebufferMs, int targetBufferBytes, bool prioritizeTimeOverSizeThresholds)
        {
        }
    }
}

namespace Com.Google.Android.Exoplayer2.Extractor
{
    public class DefaultExtractorsFactory
    {
    }
}

namespace Com.Google.Android.Exoplayer2.Source
{
    public class ExtractorMediaSource
    {
        internal readonly global::Android.Net.Uri Uri;

        public ExtractorMediaSource(global::Android.Net.Uri uri, DefaultDataSourceFactory dataSourceFactory, Extractor.DefaultExtractorsFactory extractorsFactory, object eventHandler, object eventListener) => Uri = uri;
    }
}

namespace Com.Google.Android.Exoplayer2.Source.Hls
{
    // The app names this namespace and no type in it.
    class HlsMediaSource
    {
    }
}

namespace Com.Google.Android.Exoplayer2.Trackselection
{
    public class AdaptiveTrackSelection
    {
        public class Factory
        {
            public Factory(DefaultBandwidthMeter bandwidthMeter)
            {
            }
        }
    }

    public class DefaultTrackSelector
    {
        public DefaultTrackSelector(AdaptiveTrackSelection.Factory adaptiveTrackSelectionFactory)
        {
        }
    }
}

namespace Com.Google.Android.Exoplayer2.UI
{
    public class PlayerControlView
    {
        public interface IVisibilityListener
        {
            void OnVisibilityChange(int p0);
        }
    }

    public class PlayerView : View
    {
        public SimpleExoPlayer Player { get; set; }

        internal override string State => Player?.PlayWhenReady == true ? Player.Uri + " " + Player.Bytes + " bytes" : "";

        public void SetControllerVisibilityListener(PlayerControlView.IVisibilityListener listener)
        {
        }

        public void SetShowBuffering(bool showBuffering)
        {
        }
    }
}

namespace Com.Google.Android.Exoplayer2.Upstream
{
    public class DefaultBandwidthMeter
    {
    }

    public class DefaultAllocator
    {
        public DefaultAllocator(bool trimOnReset, int individualAllocationSize)
        {
        }
    }

    public class DefaultHttpDataSourceFactory
    {
        public DefaultHttpDataSourceFactory(string userAgent)
        {
        }
    }

    public class DefaultDataSourceFactory
    {
        public DefaultDataSourceFactory(Context context, object listener, DefaultHttpDataSourceFactory baseDataSourceFactory)
        {
        }
    }
}

namespace Com.Google.Android.Exoplayer2.Util
{
    public static class Util
    {
        /// <summary>
        /// ExoPlayer's GetUserAgent adds the app version, Android release and library version; this
        /// one returns the application name alone.
        /// </summary>
        public static string GetUserAgent(Context context, string applicationName) => applicationName;
    }
}
