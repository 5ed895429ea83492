// Stand-in for an Android phone: it runs the app's activities on one UI thread, inflates their layouts
// from the app's Resources folder, records dialogs, toasts and snackbars, and prints its screen as text.
// It is a plain stand-in that lets the app run, not a rebuilt Android.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    public static class Phone
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly List<Activity> activities = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        internal static readonly List<string> Messages = new List<string>();
        internal static readonly List<PowerManager.WakeLock> WakeLocks = new List<PowerManager.WakeLock>();
        internal static string JoinedNetwork;
        static UiThread ui;
        static Dictionary<int, string> names;
        static Dictionary<string, int> ids;
        static Dictionary<string, string> strings;
        static string resources;

        static Activity Current => activities.Last();

        /// <summary>
        /// Starts the app's launcher activity on a phone as new, of the API level given, its
        /// resources read through the Resource class that the app's ResourceDesigner attribute names.
        /// </summary>
        public static void Launch(Assembly app, BuildVersionCodes sdkInt = (BuildVersionCodes)28)
        {
            Build.VERSION.SdkInt = sdkInt;
            Type designer = app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName);
            names = designer.GetNestedTypes().SelectMany(t => t.GetFields()).ToDictionary(f => (int)f.GetValue(null), f => f.Name);
            ids = designer.GetNestedType("Id").GetFields().ToDictionary(f => f.Name, f => (int)f.GetValue(null));
            resources = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            strings = XDocument.Load(Path.Combine(resources, "values", "strings.xml")).Root.Elements().ToDictionary(e => (string)e.Attribute("name"), e => e.Value);

            // The app's own files folder, which a phone makes when it installs the app.
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify));
            ui = new UiThread();
            activities.Clear();
            Dialogs.Clear();
            Messages.Clear();
            WakeLocks.Clear();
            JoinedNetwork = null;
            Plugin.CurrentActivity.CrossCurrentActivity.Current = new Plugin.CurrentActivity.CrossCurrentActivity();
            Plugin.Permissions.CrossPermissions.Current = new Plugin.Permissions.CrossPermissions();

            Type launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() => StartActivity(new Intent(null, launcher)));
        }

        public static void Tap(string id) => Run(() => Find(Current.Content, id).PerformClick());

        public static void TapItem(int item, string id = null) => Run(() =>
        {
            View itemView = All(Current.Content).OfType<RecyclerView>().Single().Items[item - 1];
            (id == null ? itemView : Find(itemView, id)).PerformClick();
        });

        public static void Type(string id, string text) => Run(() => ((TextView)Find(Current.Content, id)).Text = text);

        public static void Ok() => Run(() => Press(true));

        public static void Cancel() => Run(() => Press(false));

        public static void Swipe() => Run(() =>
        {
            SwipeRefreshLayout layout = All(Current.Content).OfType<SwipeRefreshLayout>().Single();
            layout.Refreshing = true;
            layout.Listener.OnRefresh();
        });

        public static void Back() => Run(() => Current.OnBackPressed());

        /// <summary>
        /// The home key pauses the current activity; Reopen brings it back from the launcher.
        /// </summary>
        public static void Home() => Run(() => Current.OnPause());

        /// <summary>
        /// Android also calls OnStop on the home key and OnRestart and OnStart before OnResume on
        /// return; this phone calls only OnPause and OnResume.
        /// </summary>
        public static void Reopen() => Run(() => Current.OnResume());

        /// <summary>
        /// The current activity, its visible views that have an id, the list's items, the open
        /// dialogs, the toasts and snackbars since the last screen, a held wake lock and the Wi-Fi
        /// network joined.
        /// </summary>
        public static string Screen()
        {
            var screen = new StringBuilder(Current.GetType().Name + "\n");
            Describe(Current.Content, "", screen);
            foreach (Dialog dialog in Dialogs)
            {
                screen.Append($"dialog: {dialog.Title}: {dialog.Message}");
                screen.Append(string.Concat(new[] { dialog.PositiveText, dialog.NegativeText }.Where(text => text != null).Select(text => " [" + text + "]")) + "\n");
            }
            Messages.ForEach(message => screen.Append(message + "\n"));
            Messages.Clear();
            if (WakeLocks.Any(wakeLock => wakeLock.IsHeld))
            {
                screen.Append("wake lock: held\n");
            }
            if (JoinedNetwork != null)
            {
                screen.Append("wifi: joined " + JoinedNetwork + "\n");
            }
            return screen.ToString();
        }

        static void Describe(View view, string indent, StringBuilder screen)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            if (view.Id != 0)
            {
                screen.Append($"{indent}{names[view.Id]}: {view.State}".TrimEnd() + "\n");
            }
            foreach (View child in (view as ViewGroup)?.Children ?? new List<View>())
            {
                Describe(child, indent, screen);
            }
            for (int i = 0; view is RecyclerView list && i < list.Items.Count; i++)
            {
                screen.Append($"{indent}  {i + 1}.\n");
                Describe(list.Items[i], indent + "    ", screen);
            }
        }

        static void Press(bool positive)
        {
            Dialog dialog = Dialogs.Last();
            Dialogs.Remove(dialog);
            (positive ? dialog.Positive : dialog.Negative)?.Invoke(dialog, EventArgs.Empty);
        }

        static IEnumerable<View> All(View view) => new[] { view }.Concat(((view as ViewGroup)?.Children ?? new List<View>()).SelectMany(All));

        internal static View Find(View root, int id) => All(root).FirstOrDefault(view => view.Id == id);

        static View Find(View root, string id) => Find(root, ids[id]) ?? throw new ArgumentException("no view " + id + " on the screen");

        internal static string GetString(int id) => strings[names[id]];

        internal static string DrawablePath(int id) => Path.Combine(resources, "drawable", names[id] + ".png");

        internal static View Inflate(int layout, Context context) => Inflate(XDocument.Load(Path.Combine(resources, "layout", names[layout] + ".axml")).Root, context);

        static View Inflate(XElement element, Context context)
        {
            string name = element.Name.LocalName.Split('.').Last();
            var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().Single(t => t.Name == name && typeof(View).IsAssignableFrom(t)));
            view.Context = context;
            string id = (string)element.Attribute(android + "id");
            string text = (string)element.Attribute(android + "text");
            string visibility = (string)element.Attribute(android + "visibility");
            if (id != null)
            {
                view.Id = ids[id.Split('/')[1]];
            }
            if (text != null)
            {
                ((TextView)view).Text = text.StartsWith("@string/") ? strings[text.Substring(8)] : text;
            }
            if (visibility != null)
            {
                view.Visibility = Enum.Parse<ViewStates>(visibility, true);
            }
            foreach (XElement child in element.Elements())
            {
                ((ViewGroup)view).Children.Add(Inflate(child, context));
            }
            return view;
        }

        internal static void StartActivity(Intent intent) => ui.Post(_ =>
        {
            var activity = (Activity)Activator.CreateInstance(intent.Type);
            activity.Intent = intent;
            // The covered activity gets only OnPause; Android also stops it with OnStop.
            activities.LastOrDefault()?.OnPause();
            activities.Add(activity);
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnResume();
        }, null);

        /// <summary>
        /// Finishing the current activity starts the one below it again; finishing twice does nothing.
        /// </summary>
        internal static void Finish(Activity activity)
        {
            if (activities.LastOrDefault() == activity)
            {
                activities.Remove(activity);
                ui.Post(_ =>
                {
                    activity.OnPause();
                    activity.OnDestroy();
                    // The uncovered activity gets OnStart and OnResume without OnRestart, and only
                    // after the finished one is destroyed, where Android resumes it before
                    // stopping and destroying the finished one.
                    Current.OnStart();
                    Current.OnResume();
                }, null);
            }
        }

        /// <summary>
        /// Runs one input on the UI thread, then all that it posts, until nothing is posted and no
        /// async void method is pending.
        /// </summary>
        static void Run(Action input)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                input();
                ui.RunUntilIdle();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }

    class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int pending;

        public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

        public override void OperationStarted() => Interlocked.Increment(ref pending);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref pending);
            Post(_ => { }, null);
        }

        public void RunUntilIdle()
        {
            DateTime deadline = DateTime.UtcNow.AddMinutes(1);
            while (queue.TryTake(out Action work, pending > 0 ? 1000 : 0) || pending > 0)
            {
                if (DateTime.UtcNow > deadline)
                {
                    throw new TimeoutException("the app stayed busy for a minute");
                }
                work?.Invoke();
            }
        }
    }
}
