using Android.Graphics;

namespace GoProMediaDownload.Classes
{
    /// <summary>
    /// One entry of the camera's media list: n is the file name and s its size in bytes; a
    /// time-lapse group also has b and l, its first and last frame numbers.
    /// </summary>
    public class GoProFiles
    {
        public string n { get; set; }

        public string s { get; set; }

        public string b { get; set; }

        public string l { get; set; }

        public Bitmap tumb { get; set; }
    }
}
