using System.IO;
using System.Xml.Linq;

namespace GoProMediaDownload.Classes
{
    /// <summary>
    /// The settings, kept in one XML file in the app's own folder: the camera's Wi-Fi network name
    /// and the time-lapse quality, "high" or "low".
    /// </summary>
    public class XmlReadWrite
    {
        readonly string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "settings.xml");

        /// <summary>
        /// Throws where no settings are saved yet.
        /// </summary>
        public string ReadNetworkName()
        {
            return XDocument.Load(path).Root.Element("networkName").Value;
        }

        public string ReadTimeLapseQuality()
        {
            return File.Exists(path) ? XDocument.Load(path).Root.Element("timeLapseQuality").Value : "high";
        }

        public void WriteSettings(string networkName, string timeLapseQuality)
        {
            new XElement("settings", new XElement("networkName", networkName), new XElement("timeLapseQuality", timeLapseQuality)).Save(path);
        }
    }
}
