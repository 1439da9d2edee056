/*
 * Holds an immutable description of an app update and converts it to and from XML. AsXml and
 * FromXml must use the same child element names, including "Msg" for Message.
 */
using System.Xml.Linq;

namespace Elmelia.Core {
    public class AppUpdateInfo {
        public string LatestVersion { get; }
        public string URL { get; }
        public string URLLabel { get; }
        public string Message { get; }

        /// <summary>
        /// Uses the label if there is one, otherwise builds a default text from the version, and is
        /// empty when there is no URL whatever the label. For example, URL set, label null and
        /// version "2.1" give "Click to download version 2.1".
        /// </summary>
        public string HyperlinkText {
            get {
                if (!string.IsNullOrEmpty(URL)) {
                    if (!string.IsNullOrEmpty(URLLabel))
                        return URLLabel;
                    return "Click to download version " + LatestVersion;
                }
                return "";
            }
        }

        /// <summary>
        /// A null property still produces an empty element, which FromXml reads back as "" rather
        /// than null.
        /// </summary>
        public XElement AsXml => new XElement("AppUpdateInfo",
            new XElement("LatestVersion", LatestVersion),
            new XElement("URL", URL),
            new XElement("URLLabel", URLLabel),
            new XElement("Msg", Message));

        public static AppUpdateInfo FromXml(XElement el) {
            // A missing child element becomes null through the null-conditional access.
            return new AppUpdateInfo(
                el.Element("LatestVersion")?.Value,
                el.Element("URL")?.Value,
                el.Element("URLLabel")?.Value,
                el.Element("Msg")?.Value
            );
        }

        /// <summary>
        /// XDocument.Parse throws on malformed XML; the root element's name is not checked, and
        /// only its children are read.
        /// </summary>
        public static AppUpdateInfo FromXmlStr(string xml) {
            var doc = XDocument.Parse(xml);
            return FromXml(doc.Root);
        }

        public AppUpdateInfo(string version, string url, string urlLabel, string msg) {
            LatestVersion = version;
            URL = url;
            URLLabel = urlLabel;
            Message = msg;
        }
    }
}
