/*
 * Looks up message texts by key in the XML message file that ships beside the library.
 */
using System.IO;
using System.Xml;

namespace DalriVia
{
    public class CManageXML
    {
        private const string MESSAGE_FILE = "DalriViaMessages.xml";

        /// <summary>
        /// The text of the message with the given key, or an empty string when there is none.
        /// </summary>
        public string GetValueFromKey(string key)
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(Path.GetDirectoryName(typeof(CManageXML).Assembly.Location), MESSAGE_FILE));
            XmlNode node = document.SelectSingleNode("/messages/message[@key='" + key + "']");
            return node == null ? "" : node.InnerText;
        }
    }
}
