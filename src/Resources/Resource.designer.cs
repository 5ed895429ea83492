[assembly: global::Android.Runtime.ResourceDesignerAttribute("GoProMediaDownload.Resource", IsApplication = true)]

namespace GoProMediaDownload
{
    // Written by hand with only the resource names that the code uses; on a phone the build makes
    // this class from the files in Resources.
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int Help1 = 0x7f020000;
            public const int Help2 = 0x7f020001;
        }

        public partial class Id
        {
            public const int buttonDownload = 0x7f050000;
            public const int buttonSave = 0x7f050001;
            public const int checkBoxHighQuality = 0x7f050002;
            public const int editTextNetworkName = 0x7f050003;
            public const int fab = 0x7f050004;
            public const int imageButton2 = 0x7f050005;
            public const int imageButton3 = 0x7f050006;
            public const int imageButton4 = 0x7f050007;
            public const int imageView = 0x7f050008;
            public const int imageViewThumbnail = 0x7f050009;
            public const int linearLayout1 = 0x7f05000a;
            public const int photoView3 = 0x7f05000b;
            public const int photoView4 = 0x7f05000c;
            public const int player_view = 0x7f05000d;
            public const int progressBar1 = 0x7f05000e;
            public const int recycleView = 0x7f05000f;
            public const int refreshContainer1 = 0x7f050010;
            public const int textViewName = 0x7f050011;
            public const int textViewProgress = 0x7f050012;
            public const int textViewRefresh = 0x7f050013;
            public const int textViewSize = 0x7f050014;
            public const int toolBar1 = 0x7f050015;
        }

        public partial class Layout
        {
            public const int activity_main = 0x7f030000;
            public const int Help = 0x7f030001;
            public const int Image = 0x7f030002;
            public const int ImageNew = 0x7f030003;
            public const int layoutExo = 0x7f030004;
            public const int ListItem = 0x7f030005;
            public const int Settings = 0x7f030006;
        }

        public partial class String
        {
            public const int button_cancel = 0x7f040000;
            public const int dialog_attention = 0x7f040002;
            public const int dialog_file_size_limit = 0x7f040003;
            public const int dialog_no_gopro_connection = 0x7f040004;
            public const int dialog_unlock_unlimited = 0x7f040005;
            public const int snackbar_no_files = 0x7f040006;
            public const int swipe_to_refresh = 0x7f040007;
            public const int toast_connecting_to_gopro = 0x7f040008;
            public const int toast_file_downloaded = 0x7f040009;
            public const int toast_not_connected = 0x7f04000a;
            public const int toast_nothing_to_restore = 0x7f04000b;
            public const int toast_purchase_not_complete = 0x7f04000c;
            public const int toast_restore_resulted_in_error = 0x7f04000d;
            public const int toast_settings_saved = 0x7f04000e;
            public const int toast_thank_you = 0x7f04000f;
            public const int toast_wifi_not_connected = 0x7f040010;
        }
    }
}
