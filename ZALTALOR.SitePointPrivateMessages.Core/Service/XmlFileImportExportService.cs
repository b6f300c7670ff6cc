/*
 * Reads the export XML into the SitePointMessageExport model with XmlSerializer, and writes that
 * model back out as an XDocument.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport;

namespace ZALTALOR.SitePointPrivateMessages.Core.Service
{
    public class XmlFileImportExportService
    {
        public SitePointMessageExport GetMessagesFromXml(string xmlFileName)
        {
            SitePointMessageExport returnValue = null;
            // The reader is disposed once deserialization finishes, which closes the file.
            using (var reader = new XmlTextReader(xmlFileName))
            {
                returnValue = GetMessagesFromXml(reader);
            }

            return returnValue;
        }

        public SitePointMessageExport GetMessagesFromXml(XmlTextReader reader)
        {
            var serializer = new XmlSerializer(typeof (SitePointMessageExport));
            // Clearing the resolver stops the reader from fetching external resources, such as
            // DTDs, that the document refers to.
            if (reader != null) reader.XmlResolver = null;
            return serializer.Deserialize(reader) as SitePointMessageExport;
        }

        public XDocument SerializeMessages(SitePointMessageExport toSerialize)
        {
            if (toSerialize == null) throw new ArgumentNullException("toSerialize");
            var serializer = new XmlSerializer(typeof (SitePointMessageExport));

            var newDoc = new XDocument();
            var namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding xsi
            // and xsd declarations to the root element.
            namespaces.Add("","");

            // The writer is disposed before returning so that its output is flushed into newDoc.
            using (var writer = newDoc.CreateWriter())
            {
                serializer.Serialize(writer, toSerialize, namespaces);
            }
            return newDoc;
        }
    }
}
