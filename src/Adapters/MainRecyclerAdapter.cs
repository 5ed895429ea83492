/*
 * Lists the camera's files in a RecyclerView and handles each row's two actions.
 * OnCreateViewHolder wires the row click to OpenFile and the row's button to DownloadFileAsync,
 * and OnBindViewHolder fills the thumbnail, name and size from the shared list. Both actions first
 * pass through OverSizeLimit, which stops them and asks MainActivity for the purchase while
 * otkljucano is false. OpenFile sends a camera URL to a player activity in intent extras, while
 * DownloadFileAsync copies the file over HTTP to external storage.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using GoProMediaDownload.Classes;

namespace GoProMediaDownload.Adapters
{
    /// <summary>
    /// One item a file of the camera: its thumbnail, name and size, and a download button.
    /// </summary>
    public class MainRecyclerAdapter : RecyclerView.Adapter
    {
        // While the purchase is not made, files over this size are neither opened nor downloaded.
        const long FileSizeLimit = 10 * 1024 * 1024;

        private readonly MainActivity mainActivity;
        private readonly List<GoProFiles> listaFajlova;
        /// <summary>
        /// Fixed for the adapter's life; when true, no size limit applies.
        /// </summary>
        private readonly bool otkljucano;

        public MainRecyclerAdapter(MainActivity mainActivity, List<GoProFiles> listaFajlova, bool otkljucano)
        {
            this.mainActivity = mainActivity;
            this.listaFajlova = listaFajlova;
            this.otkljucano = otkljucano;
        }

        public override int ItemCount => listaFajlova.Count;

        /// <summary>
        /// Read from MainActivity.GoProAddress on each use; file names are appended to it directly.
        /// </summary>
        static string FolderUrl => "http://" + MainActivity.GoProAddress + ":8080/videos/DCIM/100GOPRO/";

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItem, parent, false);
            var holder = new FileViewHolder(itemView);
            // Holders are reused for other rows, so the file is looked up by the position the
            // holder has at click time, not the one it had when created.
            itemView.Click += (sender, e) => OpenFile(listaFajlova[holder.AdapterPosition]);
            holder.ButtonDownload.Click += async (sender, e) => await DownloadFileAsync(listaFajlova[holder.AdapterPosition]);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var fileHolder = (FileViewHolder)holder;
            GoProFiles file = listaFajlova[position];
            fileHolder.Thumbnail.SetImageBitmap(file.tumb);
            fileHolder.Name.Text = file.n;
            // s holds bytes as text, shown in MiB with one decimal: "15728640" gives "15.0 MB".
            // Text that is not a whole number makes long.Parse throw.
            fileHolder.Size.Text = (long.Parse(file.s) / 1048576.0).ToString("0.0") + " MB";
        }

        private bool OverSizeLimit(GoProFiles file)
        {
            // The limit is 10485760 bytes and the test is strict: a file of exactly that size
            // passes, while one of 20000000 bytes asks for the purchase and stops the caller.
            if (!otkljucano && long.Parse(file.s) > FileSizeLimit)
            {
                mainActivity.AskForPurchase();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A time-lapse group plays frame by frame from the full pictures or, in low quality, from
        /// the thumbnails; a video plays in the player, and anything else shows as a picture.
        /// </summary>
        private void OpenFile(GoProFiles file)
        {
            if (OverSizeLimit(file))
            {
                return;
            }

            Intent intent;
            // Only a time-lapse group has both b and l; any other entry goes to a single-file
            // player.
            if (file.b != null && file.l != null)
            {
                string quality = new XmlReadWrite().ReadTimeLapseQuality();
                intent = new Intent(mainActivity, typeof(ImagePlayTimeLapse));
                intent.PutExtra("start", file.n);
                intent.PutExtra("end", file.l);
                intent.PutExtra("quality", quality);
                // Any quality other than "high" takes the camera's gpMediaMetadata endpoint
                // instead of the folder of full files.
                intent.PutExtra("url", quality == "high" ? FolderUrl : "http://" + MainActivity.GoProAddress + "/gp/gpMediaMetadata?p=100GOPRO/");
            }
            else
            {
                // The suffix test is case-sensitive, so only ".MP4" opens the video player.
                intent = new Intent(mainActivity, file.n.EndsWith(".MP4") ? typeof(ExoPlayerVideo) : typeof(ImagePlay));
                intent.PutExtra("url", FolderUrl + file.n);
            }
            mainActivity.StartActivity(intent);
        }

        private async Task DownloadFileAsync(GoProFiles file)
        {
            // Permission is checked before size, so without it the method only requests it, and
            // the user has to tap again.
            if (!await mainActivity.CheckForPermissionBeforeDownloadAsync())
            {
                mainActivity.GetStoragePermission();
                return;
            }
            if (OverSizeLimit(file))
            {
                return;
            }

            string folder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "GoProMediaDownload");
            Directory.CreateDirectory(folder);
            // File.Create overwrites a file of the same name; the using blocks close it before the
            // toast reports it.
            using (var httpClient = new HttpClient())
            using (Stream input = await httpClient.GetStreamAsync(FolderUrl + file.n))
            using (FileStream output = File.Create(Path.Combine(folder, file.n)))
            {
                await input.CopyToAsync(output);
            }
            Toast.MakeText(mainActivity, mainActivity.Resources.GetText(Resource.String.toast_file_downloaded) + " " + folder, ToastLength.Long).Show();
        }

        private class FileViewHolder : RecyclerView.ViewHolder
        {
            public FileViewHolder(View itemView) : base(itemView)
            {
                Thumbnail = itemView.FindViewById<ImageView>(Resource.Id.imageViewThumbnail);
                Name = itemView.FindViewById<TextView>(Resource.Id.textViewName);
                Size = itemView.FindViewById<TextView>(Resource.Id.textViewSize);
                ButtonDownload = itemView.FindViewById<Button>(Resource.Id.buttonDownload);
            }

            public ImageView Thumbnail { get; }

            public TextView Name { get; }

            public TextView Size { get; }

            public Button ButtonDownload { get; }
        }
    }
}
