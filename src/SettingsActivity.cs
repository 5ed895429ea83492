/*
 * Lets the user edit the two saved settings: OnCreate loads the network name and time-lapse
 * quality from XmlReadWrite into the form, and the save button writes both back, shows a toast and
 * closes the activity.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;

using GoProMediaDownload.Classes;

namespace GoProMediaDownload
{
    [Activity(Label = "Settings", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingsActivity : Activity
    {
        private EditText editTextNetworkName;
        private CheckBox checkBoxHighQuality;
        private XmlReadWrite xmlReadWrite;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Settings);

            editTextNetworkName = FindViewById<EditText>(Resource.Id.editTextNetworkName);
            checkBoxHighQuality = FindViewById<CheckBox>(Resource.Id.checkBoxHighQuality);
            FindViewById<Button>(Resource.Id.buttonSave).Click += ButtonSave_Click;

            xmlReadWrite = new XmlReadWrite();

            // ReadNetworkName throws while no settings file exists, which leaves the field empty.
            try
            {
                editTextNetworkName.Text = xmlReadWrite.ReadNetworkName();
            }
            catch (Exception)
            {
            }
            // With no file the quality reads as "high", so the box starts checked.
            checkBoxHighQuality.Checked = xmlReadWrite.ReadTimeLapseQuality() == "high";
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            xmlReadWrite.WriteSettings(editTextNetworkName.Text, checkBoxHighQuality.Checked ? "high" : "low");
            Toast.MakeText(this, Resources.GetText(Resource.String.toast_settings_saved), ToastLength.Short).Show();
            Finish();
        }
    }
}
