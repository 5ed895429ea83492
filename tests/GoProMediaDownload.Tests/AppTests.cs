using System;
using System.IO;
using System.Reflection;

using GoProCamera;
using Microsoft.AspNetCore.Builder;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using StandIn;
using Xunit;

// The tests share one phone and the camera's ports.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GoProMediaDownload.Tests
{
    /// <summary>
    /// Each test starts the app on the stand-in phone, the camera where it needs one, on a
    /// temporary folder that it fills. Items: 1 the time-lapse group, 2 and 3 photos, 4 the video,
    /// 5 the photo over the file size limit.
    /// </summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// 11 × 1024 × 1024 = 11534336 bytes, which the list shows as 11.0 MB and the app treats as
        /// over its file size limit.
        /// </summary>
        const int BigPhoto = 11 * 1024 * 1024;
        static readonly Assembly App = typeof(MainActivity).Assembly;
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own temporary root, and
        /// Dispose deletes it.
        /// </summary>
        readonly string root = Directory.CreateTempSubdirectory().FullName;
        readonly string media;
        readonly string downloads;
        /// <summary>
        /// Stays null in tests that never call StartWithCamera, hence the null check in Dispose.
        /// </summary>
        WebApplication camera;

        public AppTests()
        {
            media = Directory.CreateDirectory(Path.Combine(root, "media")).FullName;
            downloads = Path.Combine(root, "sdcard", "GoProMediaDownload");
            // This address matches the camera's --urls in StartWithCamera.
            Environment.SetEnvironmentVariable("GOPRO_ADDRESS", "127.5.5.9");
            Environment.SetEnvironmentVariable("HOME", root);
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.Combine(root, "sdcard"));
            // Reset for every test because ConnectJoinsTheSavedNetworkOnlyOverWifi clears it, and
            // environment variables outlive the test.
            Environment.SetEnvironmentVariable("WIFI_NETWORKS", "home,camera,office");
            // The purchase list is static, so a purchase added by one test would otherwise lift
            // the limit in the next.
            CrossInAppBilling.Current.Purchases.Clear();
        }

        public void Dispose()
        {
            // Stopping frees ports 80 and 8080 so that the next test's camera can bind them.
            camera?.StopAsync().Wait();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Needs a size of at least 3, or the header writes throw. FF D8 FF is the JPEG
        /// start-of-image marker followed by the next marker's prefix. The last byte is the size
        /// truncated to a byte; for example, 1000 gives 232.
        /// </summary>
        void Write(string name, int size)
        {
            var bytes = new byte[size];
            bytes[0] = 0xFF;
            bytes[1] = 0xD8;
            bytes[2] = 0xFF;
            bytes[size - 1] = (byte)size;
            File.WriteAllBytes(Path.Combine(media, name), bytes);
        }

        /// <summary>
        /// The camera starts before Launch so that the app's first list request finds it. In
        /// ordinal order '0' sorts before 'O', so the three G001 frames, one time-lapse group,
        /// become item 1 and the GOPR files follow. The .THM file is served only as the thumbnail
        /// of GOPR0003.MP4.
        /// </summary>
        void StartWithCamera(bool withMedia = true)
        {
            if (withMedia)
            {
                Write("GOPR0001.JPG", 1000);
                Write("GOPR0002.JPG", 2000);
                Write("GOPR0003.MP4", 3000);
                Write("GOPR0003.THM", 300);
                Write("G0010001.JPG", 101);
                Write("G0010002.JPG", 102);
                Write("G0010003.JPG", 103);
                Write("GOPR0004.JPG", BigPhoto);
            }
            camera = Camera.Create(media, new[] { "--urls", "http://127.5.5.9:80;http://127.5.5.9:8080" });
            camera.StartAsync().Wait();
            Phone.Launch(App);
        }

        /// <summary>
        /// The checkbox is tapped only for low quality, which assumes it is checked when the screen
        /// opens.
        /// </summary>
        void SaveSettings(string networkName, bool highQuality)
        {
            Phone.Tap("imageButton2");
            Phone.Type("editTextNetworkName", networkName);
            if (!highQuality)
            {
                Phone.Tap("checkBoxHighQuality");
            }
            Phone.Tap("buttonSave");
        }

        [Fact]
        public void StartWithoutCameraEndsInNoCameraDialog()
        {
            Phone.Launch(App);
            string screen = Phone.Screen();
            Assert.StartsWith("MainActivity\n", screen);
            Assert.Contains("dialog: Attention", screen);
            Assert.DoesNotContain("recycleView", screen);
            Phone.Ok();
            Phone.Ok();
            Assert.DoesNotContain("dialog:", Phone.Screen());
        }

        [Fact]
        public void HelpShowsBothPictures()
        {
            Phone.Launch(App);
            Phone.Tap("imageButton4");
            string screen = Phone.Screen();
            Assert.Contains("photoView3: image 69 bytes", screen);
            Assert.Contains("photoView4: image 69 bytes", screen);
            Phone.Back();
            Assert.StartsWith("MainActivity\n", Phone.Screen());
        }

        [Fact]
        public void ListsEveryFileWithItsThumbnail()
        {
            // This file has no .THM, so its thumbnail request gets a 404 and item 6 shows an empty
            // thumbnail.
            Write("GOPR0005.MP4", 500);
            StartWithCamera();
            string screen = Phone.Screen();
            // The group's size is 101 + 102 + 103 = 306 bytes, which rounds to 0.0 MB; its
            // thumbnail is its first frame.
            Assert.Contains("1.\n    imageViewThumbnail: image 101 bytes\n    textViewName: G0010001.JPG\n    textViewSize: 0.0 MB", screen);
            Assert.Contains("3.\n    imageViewThumbnail: image 2000 bytes\n    textViewName: GOPR0002.JPG", screen);
            Assert.Contains("4.\n    imageViewThumbnail: image 300 bytes\n    textViewName: GOPR0003.MP4", screen);
            Assert.Contains("5.\n    imageViewThumbnail: image 11534336 bytes\n    textViewName: GOPR0004.JPG\n    textViewSize: 11.0 MB", screen);
            Assert.Contains("6.\n    imageViewThumbnail:\n    textViewName: GOPR0005.MP4", screen);
            // Only six items appear, because the .THM and the group's later frames are not listed.
            Assert.DoesNotContain("7.", screen);
        }

        [Fact]
        public void EmptyCameraShowsNoFilesAndSwipeListsANewFile()
        {
            StartWithCamera(withMedia: false);
            Assert.Contains("snackbar: There are no files to show.", Phone.Screen());
            // The camera reads its folder on each request, so a file written after launch appears
            // once the swipe refreshes the list.
            Write("GOPR0001.JPG", 1000);
            Phone.Swipe();
            Assert.Contains("textViewName: GOPR0001.JPG", Phone.Screen());
        }

        [Fact]
        public void PhotoOpensFullScreen()
        {
            StartWithCamera();
            Phone.TapItem(2);
            string screen = Phone.Screen();
            Assert.StartsWith("ImagePlay\n", screen);
            Assert.Contains("imageView: image 1000 bytes", screen);
            Assert.DoesNotContain("progressBar1", screen);
        }

        [Fact]
        public void VideoPlaysFromTheCamera()
        {
            StartWithCamera();
            // Allows storage in the dialog that shows on start with the camera.
            Phone.Ok();
            Phone.TapItem(4);
            // The video streams from port 8080, not 80, and playing it holds a wake lock.
            const string Playing = "ExoPlayerVideo\nplayer_view: http://127.5.5.9:8080/videos/DCIM/100GOPRO/GOPR0003.MP4 3000 bytes\nwake lock: held\n";
            Assert.Equal(Playing, Phone.Screen());
            // Going home empties the player view and drops the wake lock; reopening must bring
            // both back.
            Phone.Home();
            Assert.Equal("ExoPlayerVideo\nplayer_view:\n", Phone.Screen());
            Phone.Reopen();
            Assert.Equal(Playing, Phone.Screen());
        }

        [Fact]
        public void TimeLapsePlaysEveryFrameInHighAndLowQuality()
        {
            StartWithCamera();
            Phone.TapItem(1);
            string screen = Phone.Screen();
            // Playback ends on the third frame, G0010003.JPG, which is 103 bytes.
            Assert.Contains("textViewProgress: 3 / 3\nimageView: image 103 bytes", screen);
            Assert.DoesNotContain("wake lock", screen);
            Phone.Back();
            SaveSettings("camera", highQuality: false);
            // The list was fetched before this deletion, so the group still spans frames 1 to 3
            // while frame 2 is missing at play time.
            File.Delete(Path.Combine(media, "G0010002.JPG"));
            Phone.TapItem(1);
            Assert.Contains("textViewProgress: 3 / 3\nimageView: image 103 bytes", Phone.Screen());
        }

        [Fact]
        public void DownloadSavesTheFileOnThePhone()
        {
            StartWithCamera();
            Phone.Ok();
            // The second argument taps a view inside the item, here its download button, rather
            // than the item itself.
            Phone.TapItem(2, "buttonDownload");
            Assert.Contains("toast: Saved to " + downloads, Phone.Screen());
            Assert.Equal(File.ReadAllBytes(Path.Combine(media, "GOPR0001.JPG")), File.ReadAllBytes(Path.Combine(downloads, "GOPR0001.JPG")));
        }

        [Fact]
        public void DownloadWithoutPermissionSavesNothingAndAsksAgain()
        {
            StartWithCamera();
            Phone.Cancel();
            Phone.TapItem(2, "buttonDownload");
            Assert.Contains("dialog: Allow access?", Phone.Screen());
            Assert.False(Directory.Exists(downloads));
        }

        [Fact]
        public void FileOverTheLimitAsksForThePurchaseInstead()
        {
            StartWithCamera();
            Phone.Ok();
            Phone.TapItem(5);
            Assert.Contains("dialog: File size limit", Phone.Screen());
            Phone.Cancel();
            // Downloading the big file also brings up the limit dialog and stays on the list.
            Phone.TapItem(5, "buttonDownload");
            string screen = Phone.Screen();
            Assert.StartsWith("MainActivity\n", screen);
            Assert.Contains("dialog: File size limit", screen);
            Assert.False(Directory.Exists(downloads));
        }

        [Fact]
        public void SettingsAreSavedAndShownAgain()
        {
            Phone.Launch(App);
            SaveSettings("camera", highQuality: false);
            string screen = Phone.Screen();
            Assert.StartsWith("MainActivity\n", screen);
            Assert.Contains("toast: Settings saved.", screen);
            Phone.Tap("imageButton2");
            screen = Phone.Screen();
            Assert.Contains("editTextNetworkName: camera", screen);
            Assert.Contains("checkBoxHighQuality: [ ]", screen);
        }

        [Fact]
        public void ConnectJoinsTheSavedNetworkOnlyOverWifi()
        {
            Phone.Launch(App);
            Phone.Tap("imageButton3");
            Assert.DoesNotContain("wifi: joined", Phone.Screen());
            SaveSettings("camera", highQuality: true);
            Phone.Tap("imageButton3");
            string screen = Phone.Screen();
            Assert.Contains("toast: Connecting to the camera", screen);
            Assert.Contains("wifi: joined camera", screen);
            // With the variable cleared, the phone has no Wi-Fi network to report.
            Environment.SetEnvironmentVariable("WIFI_NETWORKS", null);
            Phone.Tap("imageButton3");
            Assert.Contains("toast: Wi-Fi is not connected.", Phone.Screen());
        }

        [Fact]
        public void FabAsksForThePurchaseThatStaysUnpaid()
        {
            // Launched as Android 6.0 (M); the storage dialog appears right at launch.
            Phone.Launch(App, Android.OS.BuildVersionCodes.M);
            string screen = Phone.Screen();
            Assert.Contains("fab:", screen);
            Assert.Contains("dialog: Allow access?", screen);
            Phone.Ok();
            Phone.Ok();
            Phone.Tap("imageButton4");
            Phone.Back();
            Assert.DoesNotContain("dialog:", Phone.Screen());
            Phone.Tap("fab");
            Assert.Contains("dialog: File size limit", Phone.Screen());
            Phone.Cancel();
            Assert.DoesNotContain("dialog:", Phone.Screen());
            Phone.Tap("fab");
            Phone.Ok();
            screen = Phone.Screen();
            Assert.Contains("toast: The purchase is not complete.", screen);
            Assert.Contains("fab:", screen);
        }

        [Fact]
        public void PurchaseHidesTheFabAndLiftsTheLimit()
        {
            // Added before StartWithCamera launches the app, so the purchase is already owned when
            // the app starts.
            CrossInAppBilling.Current.Purchases.Add(new InAppBillingPurchase { ProductId = "unlock_file_size_limit", State = PurchaseState.Purchased });
            StartWithCamera();
            Phone.Ok();
            Assert.DoesNotContain("fab:", Phone.Screen());
            Phone.TapItem(5, "buttonDownload");
            // The whole 11534336-byte file is saved once the limit is lifted.
            Assert.Equal(BigPhoto, new FileInfo(Path.Combine(downloads, "GOPR0004.JPG")).Length);
            Phone.TapItem(5);
            Assert.Contains("imageView: image 11534336 bytes", Phone.Screen());
        }
    }
}
