// Stand-in for Mono.Android (Android.App, .Content, .OS, .Runtime, .Views, .Widget, .Graphics, .Net,
// .Net.Wifi, Android.Manifest and Java.*): only the types and members that the app calls, run by the
// stand-in phone in Phone.cs.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Views;
using Plugin.CurrentActivity;
using StandIn;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Does nothing here; in Mono.Android it releases the object's Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => AbsolutePath = path;

        public string AbsolutePath { get; }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) => FullName = fullName;

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result
    {
        Ok = -1
    }

    public class Activity : Context
    {
        internal View Content;

        public Intent Intent { get; internal set; }

        public Window Window { get; } = new Window();

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Unlike Android's Activity, this OnStart also reports the activity to the
        /// current-activity plugin, so an override must call base.OnStart for the plugin to see it.
        /// </summary>
        protected internal virtual void OnStart() => CrossCurrentActivity.Current.Started(this);

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public void Finish() => Phone.Finish(this);

        public void SetContentView(int layoutResID) => Content = Phone.Inflate(layoutResID, this);

        public T FindViewById<T>(int id) where T : View => (T)Phone.Find(Content, id);

        /// <summary>
        /// Opens the phone's permission dialog: its ok allows, its cancel denies.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            void Answer(Permission answer)
            {
                // Sets the storage flag whatever permissions were asked.
                Plugin.Permissions.CrossPermissions.Current.StorageGranted = answer == Permission.Granted;
                // One answer covers every permission asked; Android asks per permission group and
                // can grant some while denying others.
                OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => answer).ToArray());
            }

            new Dialog
            {
                Title = "Allow access?",
                Message = string.Join(", ", permissions),
                PositiveText = "Allow",
                Positive = delegate { Answer(Permission.Granted); },
                NegativeText = "Deny",
                Negative = delegate { Answer(Permission.Denied); },
            }.Show();
        }
    }

    public class Dialog
    {
        internal string Title, Message, PositiveText, NegativeText;
        internal EventHandler Positive, Negative;

        public void Show() => Phone.Dialogs.Add(this);
    }

    public class AlertDialog : Dialog
    {
        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler handler)
            {
                (dialog.PositiveText, dialog.Positive) = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler handler)
            {
                (dialog.NegativeText, dialog.Negative) = (text, handler);
                return this;
            }

            /// <summary>
            /// Returns the same dialog on every call, where Android's Builder makes a new one each
            /// time.
            /// </summary>
            public AlertDialog Create() => dialog;
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string PowerService = "power";
        public const string WifiService = "wifi";

        public Resources Resources { get; } = new Resources();

        /// <summary>
        /// Any name other than power and wifi gives a ConnectivityManager; Android gives null for a
        /// name it does not know.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == PowerService ? new PowerManager() : name == WifiService ? new WifiManager() : new ConnectivityManager();

        public void StartActivity(Intent intent) => Phone.StartActivity(intent);
    }

    public class Intent : Java.Lang.Object
    {
        internal readonly Type Type;

        public Intent(Context packageContext, Type type) => Type = type;

        public Bundle Extras { get; } = new Bundle();

        public Intent PutExtra(string name, string value)
        {
            Extras.Values[name] = value;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 16,
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public string GetText(int id) => Phone.GetString(id);
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public string GetString(string key) => Values.GetValueOrDefault(key);
    }

    public enum BuildVersionCodes
    {
        M = 23
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; internal set; }
        }
    }

    public enum WakeLockFlags
    {
        Full = 26
    }

    public class PowerManager : Java.Lang.Object
    {
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
        {
            var wakeLock = new WakeLock();
            Phone.WakeLocks.Add(wakeLock);
            return wakeLock;
        }

        public class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }

            /// <summary>
            /// Not counted: one Release clears the lock after any number of Acquire calls, while
            /// Android's wake locks count by default and throw on a Release with none left.
            /// </summary>
            public void Acquire() => IsHeld = true;

            public void Release() => IsHeld = false;
        }
    }

    public static class Environment
    {
        /// <summary>
        /// The folder that EXTERNAL_STORAGE names.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE"));
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum WindowManagerFlags
    {
        Fullscreen = 1024
    }

    public class Window
    {
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
        }
    }

    public class View : Java.Lang.Object
    {
        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Activated { get; set; }

        public Context Context { get; internal set; }

        public event EventHandler Click;

        internal virtual string State => "";

        internal virtual void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Always true; Android returns false when the view cannot take focus.
        /// </summary>
        public bool RequestFocus() => true;

        public T FindViewById<T>(int id) where T : View => (T)Phone.Find(this, id);
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
    }

    public class LayoutInflater
    {
        Context context;

        public static LayoutInflater From(Context context) => new LayoutInflater { context = context };

        /// <summary>
        /// root and attachToRoot are ignored and a new view is always returned; Android adds it to
        /// root and returns root when attachToRoot is true.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Phone.Inflate(resource, context);
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text { get; set; }

        internal override string State => Text;
    }

    public class EditText : TextView
    {
    }

    public class Button : TextView
    {
    }

    public class CheckBox : Button
    {
        public bool Checked { get; set; }

        internal override string State => (Checked ? "[x] " : "[ ] ") + Text;

        internal override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public class ImageView : View
    {
        Bitmap bitmap;

        public void SetImageBitmap(Bitmap bm) => bitmap = bm;

        internal override string State => bitmap == null ? "" : "image " + bitmap.ByteCount + " bytes";
    }

    public class ImageButton : ImageView
    {
    }

    public class ProgressBar : View
    {
    }

    public class LinearLayout : ViewGroup
    {
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Phone.Messages.Add("toast: " + text);
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public int ByteCount { get; internal set; }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Only bytes that begin as a PNG or a JPEG does make a bitmap; any others give null.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            string head = Convert.ToHexString(data, offset, Math.Min(length, 4));
            // Nothing is decoded: ByteCount is the length of the encoded bytes, not the pixel
            // memory as on Android.
            return head.StartsWith("89504E47") || head.StartsWith("FFD8FF") ? new Bitmap { ByteCount = length } : null;
        }
    }
}

namespace Android.Net
{
    public enum ConnectivityType
    {
        Wifi = 1
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public ConnectivityType Type => ConnectivityType.Wifi;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Wi-Fi is the active network while WIFI_NETWORKS names a configured network; else none is.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("WIFI_NETWORKS")) ? null : new NetworkInfo();
    }

    public class Uri : Java.Lang.Object
    {
        string uriString;

        public static Uri Parse(string uriString) => new Uri { uriString = uriString };

        public override string ToString() => uriString;
    }
}

namespace Android.Net.Wifi
{
    public class WifiConfiguration : Java.Lang.Object
    {
        public string Ssid { get; internal set; }

        public int NetworkId { get; internal set; }
    }

    public class WifiManager : Java.Lang.Object
    {
        /// <summary>
        /// The networks that WIFI_NETWORKS names, comma-separated, their SSIDs in double quotes as
        /// Android keeps them.
        /// </summary>
        public IList<WifiConfiguration> ConfiguredNetworks => (System.Environment.GetEnvironmentVariable("WIFI_NETWORKS") ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select((name, i) => new WifiConfiguration { Ssid = "\"" + name + "\"", NetworkId = i })
            .ToList();

        public bool Disconnect() => true;

        public bool Reconnect() => true;

        public bool EnableNetwork(int netId, bool attemptConnect)
        {
            // A netId not in the list throws here; Android returns false.
            Phone.JoinedNetwork = ConfiguredNetworks[netId].Ssid.Trim('"');
            return true;
        }
    }
}
