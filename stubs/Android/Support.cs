// Stand-in for the Android Support libraries (V4.App, V4.Widget, V7.App, V7.Widget, Design.Widget):
// only the types and members that the app calls, run by the stand-in phone in Phone.cs.
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.Support.V4.App
{
    public class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback
        {
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        internal IOnRefreshListener Listener;

        public bool Refreshing { get; set; }

        public void SetOnRefreshListener(IOnRefreshListener listener) => Listener = listener;

        public interface IOnRefreshListener
        {
            void OnRefresh();
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
    }

    public class LinearLayoutManager
    {
        public const int Vertical = 1;

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
        }
    }

    public class RecyclerView : ViewGroup
    {
        internal readonly List<View> Items = new List<View>();

        /// <summary>
        /// Empty body, so the layout manager takes no part in placing items, unlike Android, where
        /// it lays them out.
        /// </summary>
        public void SetLayoutManager(LinearLayoutManager layout)
        {
        }

        /// <summary>
        /// Makes and binds a view holder for every item, as a screen tall enough for all of them would.
        /// </summary>
        public void SetAdapter(Adapter adapter)
        {
            Items.Clear();
            for (int position = 0; position < adapter.ItemCount; position++)
            {
                ViewHolder holder = adapter.OnCreateViewHolder(this, 0);
                holder.AdapterPosition = position;
                adapter.OnBindViewHolder(holder, position);
                Items.Add(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);
        }

        public class ViewHolder : Java.Lang.Object
        {
            public ViewHolder(View itemView) => ItemView = itemView;

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; }
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class FloatingActionButton : ImageButton
    {
    }

    public class Snackbar
    {
        public const int LengthIndefinite = -2;

        string text;

        public static Snackbar Make(View view, string text, int duration) => new Snackbar { text = text };

        /// <summary>
        /// Ignores the text and the handler, so no action is ever offered, unlike Android, whose
        /// snackbar shows a button that runs the handler.
        /// </summary>
        public Snackbar SetAction(string text, Action<View> clickHandler) => this;

        public void Show() => Phone.Messages.Add("snackbar: " + text);
    }
}
