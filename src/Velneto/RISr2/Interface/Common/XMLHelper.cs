/*
 * Wraps common XML work: two methods run an XSLT stylesheet held in Resources over XML text or
 * over a location and return the HTML as a string. The others turn a string or an XmlDocument into
 * an XmlDocument, print a document with indentation, or fetch an attribute that must be present.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Velneto.RISr2.Lib.Properties;

namespace Velneto.RISr2.Interface.Common
{
    public class XMLHelper
    {
        public static string TransformXmlToHtml(string rawXml)
        {
            string XmlToHtml = Resources.XmlToHtml;
            StringReader sreader = new StringReader(XmlToHtml);
            StringReader sreaderRawXml = new StringReader(rawXml);
            XmlReader xreader = XmlReader.Create(sreader);
            XmlReader xreaderRawXml = XmlReader.Create(sreaderRawXml);

            XslCompiledTransform xslt = new XslCompiledTransform();
            StringWriter writer = new StringWriter();
            // The stylesheet is parsed and compiled again on every call, because nothing is kept
            // between calls.
            xslt.Load(xreader);
            xslt.Transform(xreaderRawXml, null, writer);
            return writer.ToString();
        }

        public static XmlDocument getXmlDocument(Object obj)
        {
            XmlDocument aDoc = null;
            // A string is parsed into a new document and an XmlDocument comes back as is. Null
            // falls into the else branch and comes back as null, and any other type also gives
            // null.
            if (obj != null && obj.GetType() != typeof(XmlDocument))
            {
                Type objType = obj.GetType();
                if (objType == typeof(String))
                {
                    aDoc = new XmlDocument();
                    aDoc.LoadXml(Convert.ToString(obj));
                }
            }
            else
            {
                aDoc = (XmlDocument)obj;
            }
            return aDoc;
        }


        public static string getIndentedXml(XmlDocument aDoc)
        {
            using (MemoryStream m = new MemoryStream())
            {
                using (XmlTextWriter xtw = new XmlTextWriter(m, System.Text.Encoding.Unicode))
                {
                    xtw.Formatting = Formatting.Indented;
                    aDoc.WriteContentTo(xtw);
                    // Flushing before the rewind moves the buffered text into the stream, so the
                    // reader at position 0 sees the whole document.
                    xtw.Flush();
                    m.Position = 0;
                    using (StreamReader reader = new StreamReader(m))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        public static XmlAttribute getAttribute(XmlNode aNode, string aAttribute)
        {
            // A missing attribute throws instead of giving null, and the node and attribute name
            // go into the exception's Data for whoever catches it.
            XmlAttribute xmle = aNode.Attributes[aAttribute];
            if (xmle == null)
            {
                ApplicationException ex = new ApplicationException("Attribute \"" + 
                    aAttribute + "\" not found in node");
                ex.Data.Add("node", aNode);
                ex.Data.Add("attribute", aAttribute);
                throw ex;
            }
            return xmle;
        }

        public static string GetHtmlFromXMl(string sUrl)
        {
            string atomXmlToHtml = Resources.AtomXmlToHtml;
            StringReader sreader = new StringReader(atomXmlToHtml);


            XmlReader xreader = XmlReader.Create(sreader);
            XslCompiledTransform xslt = new XslCompiledTransform();
            StringWriter writer = new StringWriter();
            xslt.Load(xreader);
            // This Transform overload loads its input itself from the given URI or file path, so
            // sUrl names a location and is not XML text.
            xslt.Transform(sUrl, null, writer);
            return writer.ToString();
        }
    }
}
