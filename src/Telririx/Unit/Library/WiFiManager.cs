/*
 * Reads a WLAN profile XML file into a WifiProfileSettings holding the profile name, the SSID name
 * and the key material. The reader walks a fixed element path in the WLAN profile namespace and
 * returns null if the root, SSIDConfig, SSID, MSM, security or sharedKey element is missing, or if
 * loading or querying throws.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace Telririx.Unit.Library
{
    public class WifiProfileSettings
    {
        public string Name { get; set; }
        public string Ssid { get; set; }
        public string Password { get; set; }
    }

    public class WifiProfileReader
    {
        public static WifiProfileSettings ReadWifiProfileSettings(string pathName)
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With no resolver, loading does not fetch external entities or DTDs referenced by
                // the file.
                doc.XmlResolver = null;
                doc.Load(pathName);
                
                System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("ns", "http://www.microsoft.com/networking/WLAN/profile/v1");
                
                System.Xml.XmlElement root = doc.DocumentElement;
                if(root == null) return null;

                // Leaf values such as this name, the SSID name and keyMaterial may each be null in
                // the result; only their parent elements are required.
                string profileName = root.SelectSingleNode("ns:name", nsmgr)?.InnerText;

                System.Xml.XmlNode ssidConfig = root.SelectSingleNode("ns:SSIDConfig", nsmgr);
                if(ssidConfig == null) return null;

                System.Xml.XmlNode ssidNode = ssidConfig.SelectSingleNode("ns:SSID", nsmgr);
                if(ssidNode == null) return null;
                string ssid = ssidNode.SelectSingleNode("ns:name", nsmgr)?.InnerText;

                System.Xml.XmlNode msm = root.SelectSingleNode("ns:MSM", nsmgr);
                if(msm == null) return null;

                System.Xml.XmlNode security = msm.SelectSingleNode("ns:security", nsmgr);
                if(security == null) return null;

                System.Xml.XmlNode sharedKey = security.SelectSingleNode("ns:sharedKey", nsmgr);
                if(sharedKey == null) return null;
                
                string password = sharedKey.SelectSingleNode("ns:keyMaterial", nsmgr)?.InnerText;

                return new WifiProfileSettings() { Name = profileName, Ssid = ssid, Password = password };
            }
            catch(Exception ex)
            {
                // Errors are traced by message only and reach the caller as a null result.
                Trace.WriteLine(ex.Message);
            }
            return null;
        }
    }
}
