/*
 * Main screen that lists the media files on a camera reachable over Wi-Fi, with a thumbnail for
 * each, and gates a paid unlock through in-app billing. OnCreate and RefreshFileListAsync fetch
 * the media list as JSON over HTTP, turn it into GoProFiles objects, then fetch each thumbnail one
 * at a time through GetImageBitmapFromUrlAsync, which hands its result back through the shared
 * imageBitmap field. The filled list and the otkljucano flag go to a MainRecyclerAdapter. Each
 * time the activity is started, CheckPurchase sets otkljucano and shows or hides the floating
 * button, and the storage permission is checked and requested if needed. The floating button runs
 * RestorePurchases first and falls back to AskForPurchase, which rebuilds the adapter once a
 * purchase completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Net;

using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Android.Net.Wifi;
using Java.Util;
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using GoProMediaDownload.Classes;
using GoProMediaDownload.Adapters;
using System.Net.Http;


using Plugin.CurrentActivity;

using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

using Android.Support.V4.Widget;
using Plugin.Permissions;
using Android;

namespace GoProMediaDownload
{
    /// <summary>
    /// ScreenOrientation is fixed to portrait, so a rotation does not recreate the activity and
    /// rerun the network load in OnCreate.
    /// </summary>
    [Activity(Label = "MComm for GoPro", MainLauncher = true, Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : AppCompatActivity, ActivityCompat.IOnRequestPermissionsResultCallback, SwipeRefreshLayout.IOnRefreshListener
    {
        public static Locale language;

        /// <summary>
        /// Product id matched against owned purchases in CheckPurchase and RestorePurchases, and
        /// the id bought in AskForPurchase.
        /// </summary>
        string productId = "unlock_file_size_limit";

        /// <summary>
        /// Passed to every MainRecyclerAdapter built here; set by CheckPurchase on each start and
        /// set to true after a completed purchase.
        /// </summary>
        private bool otkljucano;
        /// <summary>
        /// Result of the last storage permission check; it decides whether GetStoragePermission
        /// runs.
        /// </summary>
        private bool permisija;

        /// <summary>
        /// Written by GetImageBitmapFromUrlAsync and read by the loaders right after each await, so
        /// thumbnail fetches must stay sequential or one file could get another's image.
        /// </summary>
        Bitmap imageBitmap;

        private RecyclerView recycleView;
        private MainRecyclerAdapter mainAdapter;
        LinearLayoutManager layoutManager;
        /// <summary>
        /// Stays null until a media list has been parsed; AskForPurchase reuses it when it rebuilds
        /// the adapter.
        /// </summary>
        List<GoProFiles> listaFajlova;

        private LinearLayout linearLayout1;
        private ProgressBar progressBar;
        private FloatingActionButton fab;

        Android.Support.V7.Widget.Toolbar toolbar1;

        private ImageButton imageButtonHelp;
        private ImageButton imageButtonSettings;
        private ImageButton imageButtonConnect;

        private XmlReadWrite xmlReadWrite;
        string networkSSID;

        SwipeRefreshLayout swipeRefreshLayout1;
        TextView textViewRefresh;

        /// <summary>
        /// The camera's address, from the setting GOPRO_ADDRESS; every camera URL is built from it.
        /// </summary>
        public static string GoProAddress => System.Environment.GetEnvironmentVariable("GOPRO_ADDRESS") ?? "10.5.5.9";

        public string Id { get; protected set; }
        public string Destination { get; protected set; }

        /// <summary>
        /// Wires up the views, registers for activity state changes, then loads the media list
        /// before the floating button gets its handler, so the button only reacts after the first
        /// load has finished or failed.
        /// </summary>
        protected override async void  OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


            // The layout must be set before any FindViewById call below, or those calls find no
            // views.
            SetContentView(Resource.Layout.activity_main);

            linearLayout1 = FindViewById<LinearLayout>(Resource.Id.linearLayout1);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);

            layoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            recycleView = FindViewById<RecyclerView>(Resource.Id.recycleView);
            recycleView.SetLayoutManager(layoutManager);

            fab = FindViewById<FloatingActionButton>(Resource.Id.fab);

            swipeRefreshLayout1 = FindViewById<SwipeRefreshLayout>(Resource.Id.refreshContainer1);
            // The activity itself is the refresh listener, so a swipe runs OnRefresh.
            swipeRefreshLayout1.SetOnRefreshListener(this);

            //Toolbar
            toolbar1 = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolBar1);

            imageButtonHelp = FindViewById<ImageButton>(Resource.Id.imageButton4);
            imageButtonHelp.Click += ImageButtonHelp_Click;

            imageButtonSettings = FindViewById<ImageButton>(Resource.Id.imageButton2);
            imageButtonSettings.Click += ImageButtonSettings_Click;

            imageButtonConnect =  FindViewById<ImageButton>(Resource.Id.imageButton3);
            imageButtonConnect.Click += ImageButtonConnect_Click;

            textViewRefresh = FindViewById<TextView>(Resource.Id.textViewRefresh);
            textViewRefresh.Text = Resources.GetText(Resource.String.swipe_to_refresh);

            xmlReadWrite = new XmlReadWrite();

            //App states
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            // Current_ActivityStateChanged runs the purchase and permission checks each time the
            // activity reports Started.
            CrossCurrentActivity.Current.ActivityStateChanged += Current_ActivityStateChanged;

            progressBar.Visibility = ViewStates.Visible;

            try
            {
                // The media list is read from port 8080 of the camera address; the thumbnails
                // below use the default HTTP port.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + GoProAddress + ":8080/gp/gpMediaList");
                // Timeout is in milliseconds: 5000 gives up after five seconds, and the exception
                // lands in the catch below, which shows the no-camera dialog.
                request.Timeout = 5000;
                // Every request here uses BindIPEndPointCallback to choose the local endpoint for
                // IPv4 connections.
                request.ServicePoint.BindIPEndPointDelegate = new BindIPEndPoint(BindIPEndPointCallback);
                request.ContentType = "application/json; charset=utf-8";

                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
               
                // Any status text other than OK skips the list entirely, leaving the spinner to be
                // hidden with no dialog and no list change.
                if (response.StatusDescription == "OK")
                {
                    recycleView.Visibility = ViewStates.Visible;

                    Stream stream = response.GetResponseStream();
                    string responseString = new StreamReader(stream).ReadToEnd();

                    // A body that is not valid JSON throws here and ends in the no-camera dialog.
                    JObject JOResult = JObject.Parse(responseString);

                    // FirstOrDefault gives null when FindTokens yields nothing; the ToString call
                    // on the next line then throws and the catch shows the no-camera dialog.
                    var fs = JOResult.FindTokens("fs").FirstOrDefault();

                    string strJsonFs = fs.ToString();

                    //Deserialize to List MyClassName
                    listaFajlova = JsonConvert.DeserializeObject<List<GoProFiles>>(strJsonFs);

   
                    //Loop json list and get image from each image url
                    foreach (var i in listaFajlova)
                    {
                            // Each thumbnail is awaited before the next starts, so load time grows
                            // with the number of files; the bitmap is read from the field, not
                            // from the returned value.
                            await GetImageBitmapFromUrlAsync("http://" + GoProAddress + "/gp/gpMediaMetadata?p=100GOPRO/" + i.n);
                            // A file whose thumbnail could not be fetched or decoded gets a null
                            // tumb.
                            i.tumb = imageBitmap;
                    }

                    // An empty list hides the recycler and shows a snackbar in place of an empty
                    // adapter.
                    if(listaFajlova.Count > 0)
                    {
                        mainAdapter = new MainRecyclerAdapter(this, listaFajlova, otkljucano);
                        recycleView.SetAdapter(mainAdapter);
                    }
                    else
                    {
                        //no files
                        recycleView.Visibility = ViewStates.Gone;

                        // LengthIndefinite keeps the message up until the Close action is tapped;
                        // the empty action only lets the snackbar dismiss itself.
                        Snackbar snackbar = Snackbar.Make(linearLayout1, Resources.GetText(Resource.String.snackbar_no_files), Snackbar.LengthIndefinite)
                        .SetAction("Close", (view) => { });
                        snackbar.Show();
                    }


                }

            }
            catch (Exception)
            {
                // Any failure during loading, including a thumbnail error that is not an
                // HttpRequestException, hides the list and shows the no-camera dialog.
                recycleView.Visibility = ViewStates.Gone;
             
                ShowNoGoProDialog();


            }

            // Runs whether loading succeeded or failed, since both paths fall through to here.
            progressBar.Visibility = ViewStates.Gone;

            // Subscribed with +=, so the handler is attached once per OnCreate.
            fab.Click += async (a, b) =>

            {
                // An unlocked app ignores the button; otherwise owned purchases are looked up
                // before any purchase prompt appears.
                if (!otkljucano)
                {
                        if (!(await RestorePurchases()))
                        {
                            AskForPurchase();
                        }
                }
            };


        }

        /// <summary>
        /// Used as the local-endpoint chooser for the camera requests; retryCount is not consulted.
        /// </summary>
        static IPEndPoint BindIPEndPointCallback(ServicePoint servicePoint, IPEndPoint remoteEndPoint, int retryCount)
        {
            // Only IPv4 targets get an explicit local endpoint; any other address family returns
            // null.
            if (remoteEndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                // Using 0.0.0.0 with port 0 will bind the next available port on the system.
                return new IPEndPoint(IPAddress.Any, 0);
            }

            return null;
        }

        /// <summary>
        /// Runs the same reload as a swipe refresh.
        /// </summary>
        private async void ButtonRefresh_Click(object sender, EventArgs e)
        {
            await RefreshFileListAsync();
        }

        /// <summary>
        /// Switches the phone to the saved camera network, but only when the active connection is
        /// already Wi-Fi.
        /// </summary>
        private void ImageButtonConnect_Click(object sender, EventArgs e)
        {

            ConnectivityManager connManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            // ActiveNetworkInfo is null with no active connection, which leads to the
            // not-connected toast below.
            NetworkInfo mWifi = connManager.ActiveNetworkInfo;

            if (mWifi != null)
            {


                ConnectivityType networkType = mWifi.Type;

                if (networkType == ConnectivityType.Wifi)
                {

                    try
                    {
                        // A read failure is swallowed, leaving networkSSID at its previous value,
                        // which is null on a first attempt.
                        networkSSID = xmlReadWrite.ReadNetworkName();

                    }
                    catch (Exception)
                    {
                    }

                    // With no saved name nothing happens: no toast and no reconnect attempt.
                    if (networkSSID != "" && networkSSID != null)
                    {

                        try
                        {
                            // The toast is shown before the lookup, so it appears even if no
                            // configured network matches.
                            Toast.MakeText(this, Resources.GetText(Resource.String.toast_connecting_to_gopro), ToastLength.Long).Show();

                            WifiManager wm = (WifiManager)GetSystemService(Context.WifiService);

                            IList<WifiConfiguration> wifiSsIds = wm.ConfiguredNetworks;
                            foreach (WifiConfiguration wc in wifiSsIds)
                            {
                                // Android stores configured SSIDs wrapped in double quotes, so the
                                // saved name is quoted before comparing; a network with a null
                                // Ssid is skipped.
                                if (wc.Ssid != null && wc.Ssid.Equals("\"" + networkSSID + "\""))
                                {
                                    // Disconnect, EnableNetwork with disableOthers set to true,
                                    // then Reconnect, moves the phone onto the matched network.
                                    wm.Disconnect();
                                    wm.EnableNetwork(wc.NetworkId, true);
                                    wm.Reconnect();

                                    wm.Disconnect();
                                    wm.EnableNetwork(wc.NetworkId, true);
                                    wm.Reconnect();
                                    // The WifiManager is disposed only when a match is found, and
                                    // the loop ends at the first match.
                                    wm.Dispose();
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    Toast.MakeText(this, Resources.GetText(Resource.String.toast_wifi_not_connected), ToastLength.Long).Show();
                    return;
                }
            }
            else
            {
                Toast.MakeText(this, Resources.GetText(Resource.String.toast_wifi_not_connected), ToastLength.Long).Show();
            }

        }


        /// <summary>
        /// Repeats the load in OnCreate for swipe refreshes: it rebuilds the list and adapter from
        /// scratch and reuses the same timeout, binding and JSON handling.
        /// </summary>
        private async Task RefreshFileListAsync()
        {
            progressBar.Visibility = ViewStates.Visible;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + GoProAddress + ":8080/gp/gpMediaList");
                request.Timeout = 5000;
                request.ServicePoint.BindIPEndPointDelegate = new BindIPEndPoint(BindIPEndPointCallback);
                request.ContentType = "application/json; charset=utf-8";

                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // Any status text other than OK leaves the current list and adapter unchanged.
                if (response.StatusDescription == "OK")
                {
                    Stream stream = response.GetResponseStream();
                    string responseString = new StreamReader(stream).ReadToEnd();

                    JObject JOResult = JObject.Parse(responseString);

                    var fs = JOResult.FindTokens("fs").FirstOrDefault();

                    string strJsonFs = fs.ToString();

                    //Deserialize to List MyClassName
                    listaFajlova = JsonConvert.DeserializeObject<List<GoProFiles>>(strJsonFs);

                
                    // Sequential for the same reason as in OnCreate: each result is read from the
                    // shared imageBitmap field.
                    foreach (var i in listaFajlova)
                    {
                            await GetImageBitmapFromUrlAsync("http://" + GoProAddress + "/gp/gpMediaMetadata?p=100GOPRO/" + i.n);
                            i.tumb = imageBitmap;
                    }

                    if (listaFajlova.Count > 0)
                    {
                        // The recycler is shown again here because an earlier empty or failed load
                        // may have hidden it.
                        recycleView.Visibility = ViewStates.Visible;

                        mainAdapter = new MainRecyclerAdapter(this, listaFajlova, otkljucano);
                        recycleView.SetAdapter(mainAdapter);

                    }
                    else
                    {
                        //no files
                        recycleView.Visibility = ViewStates.Gone;

                        // This snackbar text is fixed in code, unlike the resource string used by
                        // OnCreate.
                        Snackbar snackbar = Snackbar.Make(linearLayout1, "There are no files to show.", Snackbar.LengthIndefinite)
                        .SetAction("Close", (view) => { });
                        snackbar.Show();
                    }


                }

            }
            catch (Exception)
            {
                // Unlike OnCreate, a failed refresh leaves the recycler's visibility and the old
                // adapter as they were.
                ShowNoGoProDialog();
            }

            progressBar.Visibility = ViewStates.Gone;



        }

        private void ImageButtonSettings_Click(object sender, EventArgs e)
        {
            // Settings and help screens open as separate activities; returning from them raises
            // Started again, which rechecks the purchase.
            Intent intent = new Intent(this, typeof(SettingsActivity));
            StartActivity(intent);

        }

        private void ImageButtonHelp_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(HelpActivity));
            StartActivity(intent);


        }

        //On activity start, check the purchase and if access to storage is allowed, if not - request it
        private async void Current_ActivityStateChanged(object sender, ActivityEventArgs e)
        {

            // Every lifecycle event arrives here; only the Started event triggers the checks.
            var nesto = e.Event.ToString();
            if (nesto == "Started")
            {
                // The button stays hidden until CheckPurchase decides, and stays hidden if billing
                // cannot connect or throws.
                fab.Visibility = ViewStates.Gone;


                // Points the plugin at the activity that just started before the billing and
                // permission calls that depend on it.
                CrossCurrentActivity.Current.Activity = e.Activity;

                // The purchase check finishes before the permission check starts, so a permission
                // prompt never overlaps the billing connection.
                otkljucano = await CheckPurchase();

                permisija = await CheckForPermissionBeforeDownloadAsync();

                // Only a status other than Granted leads to a request, and only on API 23 or
                // later.
                if (permisija == false)
                {
                    // Runtime permissions begin at API 23 (M).
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        GetStoragePermission();
                    }
                }



            }
        }

        /// <summary>
        /// Returns true only when the billing service connects and reports the product as owned,
        /// and shows or hides the floating button to match; any exception returns false without
        /// changing the button.
        /// </summary>
        private async Task<bool> CheckPurchase()
        {

            var billing = CrossInAppBilling.Current;

            try
            {
                // A failed connection returns false without touching the button, so it keeps the
                // state set before this call.
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);

                if (!connected)
                {
                    return false;
                }


                var obj = new MyInAppBillingProduct();

                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                //check for null just in case
                if (purchases?.Any(p => p.ProductId == productId) == true)
                {
                    //this one is purchased!
                    fab.Visibility = ViewStates.Gone;


                    //disconnecting
                    await billing.DisconnectAsync();

                    //This one is purchased
                    return true;
                }
                else
                {
                    fab.Visibility = ViewStates.Visible;

                    //disconnecting
                    await billing.DisconnectAsync();

                    //This one is not purchased
                    return false;
                }

            }
            catch (InAppBillingPurchaseException)
            {

                return false;

            }
            catch (Exception ex)
            {
                var issue = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// Same ownership lookup as CheckPurchase, but it reports errors in toasts and disconnects
        /// in finally on every path; on success it hides the button and leaves otkljucano and the
        /// adapter as they are.
        /// </summary>
        public async Task<bool> RestorePurchases()
        {
            var billing = CrossInAppBilling.Current;
            var obj = new MyInAppBillingProduct();
            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);

                if (!connected)
                {
                    return false;
                }


                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                //check for null just in case
                if (purchases?.Any(p => p.ProductId == productId) == true)
                {
                    //this one is purchased!


                    fab.Visibility = ViewStates.Gone;

                    return true;
                }
                else
                {

                    return false;
                }
            }
            catch (InAppBillingPurchaseException)
            {
                // A purchase exception means no owned item could be restored; false sends the
                // caller on to AskForPurchase.
                Toast.MakeText(this, Resources.GetText(Resource.String.toast_nothing_to_restore), ToastLength.Short).Show();
                return false;

            }
            catch (Exception ex)
            {

                Toast.MakeText(this, Resources.GetText(Resource.String.toast_restore_resulted_in_error), ToastLength.Short).Show();
                // The full exception text is shown in a second, longer toast after the general
                // error message.
                Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
                return false;

            }
            finally
            {
                // Runs even after the early return on a failed connection.
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Shared by both loaders when the camera cannot be reached or its reply cannot be handled;
        /// the Ok button only closes the dialog.
        /// </summary>
        public void ShowNoGoProDialog()
        {
            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
            dialog.SetTitle(Resources.GetText(Resource.String.dialog_attention));
            dialog.SetMessage(Resources.GetText(Resource.String.dialog_no_gopro_connection));
            dialog.SetPositiveButton("Ok", delegate
            {
            });

            Dialog diag = dialog.Create();
            diag.Show();
        }

        /// <summary>
        /// Offers the unlock; the purchase flow runs only when Ok is tapped, and Cancel just closes
        /// the dialog.
        /// </summary>
        public void AskForPurchase()
        {
            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
            dialog.SetTitle(Resources.GetText(Resource.String.dialog_file_size_limit));
            dialog.SetMessage(Resources.GetText(Resource.String.dialog_unlock_unlimited));

            dialog.SetPositiveButton("Ok", async delegate
            {

                var obj = new MyInAppBillingProduct();


                var billing = CrossInAppBilling.Current;
                try
                {
                    var connected = await billing.ConnectAsync(ItemType.InAppPurchase);

                    // With no billing connection the user gets a toast and the finally block still
                    // disconnects.
                    if (connected)
                    {
                        InAppBillingPurchase purchase = await
                            CrossInAppBilling.Current.PurchaseAsync(productId,
                            ItemType.InAppPurchase, "", null);

                        //Check purchase
                        if (purchase == null)
                        {
                            // Not purchased, alert the user
                            fab.Visibility = ViewStates.Visible;

                            Toast.MakeText(this, Resources.GetText(Resource.String.toast_purchase_not_complete), ToastLength.Short).Show();
                            return;

                        }
                        else if (purchase.State == PurchaseState.Purchased)
                        {
                            // Purchased, save this information
                            //do nothitng on Back button in Settings activity, so we need to do it here - HIDE fab

                            fab.Visibility = ViewStates.Gone;

                            //Unlockiramo ovu varijablu zbog fullscreen img
                            otkljucano = true;

                            // The adapter receives otkljucano when it is built, so a new adapter
                            // over the same list is needed for the unlock to take effect on
                            // screen.
                            mainAdapter = new MainRecyclerAdapter(this, listaFajlova, otkljucano);
                            recycleView.SetAdapter(mainAdapter);

                            Toast.MakeText(this, Resources.GetText(Resource.String.toast_thank_you), ToastLength.Short).Show();
                            return;
                        }
                    }
                    else
                    {//not connected
                        Toast.MakeText(this, Resources.GetText(Resource.String.toast_not_connected), ToastLength.Short).Show();
                    }
                }
                catch (InAppBillingPurchaseException)
                {
                }
                catch (Exception)
                {


                }
                finally
                {
                    // Disconnects after every outcome, including the early returns above.
                    await billing.DisconnectAsync();
                }


            });

            dialog.SetNegativeButton(Resources.GetText(Resource.String.button_cancel), delegate
            {
            });

            Dialog diag = dialog.Create();
            diag.Show();


        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Hands activity results to the billing plugin, which needs them to complete
            // PurchaseAsync.
            InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);

        }

        /// <summary>
        /// Returns null when the response body is empty or the request fails, so a file without a
        /// thumbnail does not end the whole load. Each call creates and disposes its own HttpClient.
        /// </summary>
        private async System.Threading.Tasks.Task<Bitmap> GetImageBitmapFromUrlAsync(string url)
        {
            // Reset first so a failed or empty fetch yields null instead of the previous file's
            // thumbnail, since callers read this field after the await.
            imageBitmap = null;
            using (var httpClient = new HttpClient())
            {
                try
                {
                    // A non-success status throws HttpRequestException and is swallowed below;
                    // other exceptions reach the caller's catch and end the whole load.
                    var imageBytes = await httpClient.GetByteArrayAsync(url);

                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        // DecodeByteArray returns null for bytes it cannot decode, so an
                        // unreadable image also gives a null thumbnail.
                        imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);

                    }
                }
                catch (HttpRequestException)
                {
                }
            }
            return imageBitmap;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handler added in OnCreate so a destroyed activity no longer receives
            // state events.
            CrossCurrentActivity.Current.ActivityStateChanged -= Current_ActivityStateChanged;
        }

        public override void OnBackPressed()
        {
            // The base call finishes the activity; the exit then ends the whole process.
            base.OnBackPressed();
            //prevents to minimize app by platform back button
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Both storage permissions are requested together in one dialog.
        /// </summary>
        readonly string[] PermissionsStorage =
        {
            Android.Manifest.Permission.ReadExternalStorage,
            Android.Manifest.Permission.WriteExternalStorage
        };

        // ask user for storage permissions
        public void GetStoragePermission()
        {
            // Request code 0 identifies this request when the result comes back.
            RequestPermissions(PermissionsStorage, 0);
        }




        //Check if app has write permission to file system
        public async Task<bool> CheckForPermissionBeforeDownloadAsync()
        {
            // The plugin's Storage permission is checked; only Granted counts, so denied or
            // unknown both return false.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);


            if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                return true;
            }
            else
                return false;

        }


        /// <summary>
        /// The swipe spinner is stopped at once and the progress bar shows the reload instead.
        /// </summary>
        public async void OnRefresh()
        {
            if (swipeRefreshLayout1.Refreshing)
            {
                swipeRefreshLayout1.Refreshing = false;
            }
            await RefreshFileListAsync();

        }
    }
}
