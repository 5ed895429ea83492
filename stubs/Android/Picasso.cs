// Stand-in for Picasso (Square.Picasso) and PhotoView (ImageViews.Photo): Picasso loads a URL over
// HTTP, or a drawable by its resource id from the app's Resources/drawable, decodes it into the view
// and calls the callback, OnError on any failure.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Widget;
using StandIn;

namespace Square.Picasso
{
    public interface ICallback
    {
        void OnError();

        void OnSuccess();
    }

    public class Picasso
    {
        public static Picasso With(Context context) => new Picasso();

        public RequestCreator Load(string path) => new RequestCreator(() => new HttpClient().GetByteArrayAsync(path));

        public RequestCreator Load(int resourceId) => new RequestCreator(() => File.ReadAllBytesAsync(Phone.DrawablePath(resourceId)));
    }

    public class RequestCreator
    {
        readonly Func<Task<byte[]>> load;

        internal RequestCreator(Func<Task<byte[]>> load) => this.load = load;

        public RequestCreator Fit() => this;

        public RequestCreator CenterInside() => this;

        public async void Into(ImageView target, ICallback callback)
        {
            Bitmap bitmap = null;
            try
            {
                byte[] bytes = await load();
                bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
            }
            if (bitmap == null)
            {
                callback.OnError();
                return;
            }
            target.SetImageBitmap(bitmap);
            callback.OnSuccess();
        }
    }
}

namespace ImageViews.Photo
{
    public class PhotoView : ImageView
    {
    }
}
