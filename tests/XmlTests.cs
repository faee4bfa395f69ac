/*
 * Checks the XML helpers: rendering XML and a feed file as HTML, loading a document from a string
 * or reusing one, indenting, reading a required attribute, and LinedXmlDocument, which records for
 * its nodes the source line and file. DataFile finds the sample files in the data folder under the
 * test output directory.
 */
using System;
using System.IO;
using System.Xml;
using Velneto.RISr2.Interface.Common;
using Velneto.RISr2.Lib.Xml;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    public class XmlTests
    {
        private static string DataFile(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        [Fact]
        public void TransformXmlToHtml_ShowsNamesAttributesAndText()
        {
            // The output is HTML carrying the element names, attribute names and values, and text;
            // malformed input throws XmlException.
            string html = XMLHelper.TransformXmlToHtml("<patient id=\"42\"><name>Smith</name><exam code=\"CTHEAD\"/></patient>");

            Assert.Contains("<html>", html);
            foreach (string part in new[] { "patient", "id", "42", "name", "Smith", "exam", "CTHEAD" })
            {
                Assert.Contains(part, html);
            }
            Assert.Throws<XmlException>(() => XMLHelper.TransformXmlToHtml("<patient><name></patient>"));
        }

        [Fact]
        public void GetHtmlFromXMl_ShowsTheFeedAndItsEntries()
        {
            // The feed title heads the page, each entry title becomes an anchor to its link, and
            // the entry text appears.
            string html = XMLHelper.GetHtmlFromXMl(DataFile("feed.xml"));

            Assert.Contains("Department news", html);
            Assert.Contains("<a href=\"http://example.org/ct\">New CT scanner</a>", html);
            Assert.Contains("<a href=\"http://example.org/hours\">Holiday hours</a>", html);
            Assert.Contains("Room 3 has a new scanner.", html);
            Assert.Contains("Closed on 25 December.", html);
        }

        [Fact]
        public void GetXmlDocument_ParsesStringsKeepsDocumentsAndRejectsOtherTypes()
        {
            // Strings are parsed, an XmlDocument is returned as the same instance, and any other
            // type or null gives null.
            Assert.Equal("a", XMLHelper.getXmlDocument("<a><b/></a>").DocumentElement.Name);
            XmlDocument doc = new XmlDocument();
            Assert.Same(doc, XMLHelper.getXmlDocument(doc));
            Assert.Null(XMLHelper.getXmlDocument(42));
            Assert.Null(XMLHelper.getXmlDocument(null));
        }

        [Fact]
        public void GetIndentedXml_IndentsChildren()
        {
            string text = XMLHelper.getIndentedXml(XMLHelper.getXmlDocument("<a><b>1</b></a>"));
            Assert.Contains("<a>", text);
            // Carriage returns are removed so the check holds for either line ending; children go
            // on a new line indented two spaces.
            Assert.Contains("\n  <b>1</b>", text.Replace("\r", ""));
        }

        [Fact]
        public void GetAttribute_MissingAttributeThrowsWithNodeAndName()
        {
            XmlNode node = XMLHelper.getXmlDocument("<a x=\"1\"/>").DocumentElement;
            Assert.Equal("1", XMLHelper.getAttribute(node, "x").Value);

            // A missing attribute throws ApplicationException that carries the node itself and the
            // attribute name in Data.
            ApplicationException ex = Assert.Throws<ApplicationException>(() => XMLHelper.getAttribute(node, "y"));
            Assert.Same(node, ex.Data["node"]);
            Assert.Equal("y", ex.Data["attribute"]);
        }

        [Fact]
        public void LinedXmlDocument_ElementsKnowTheirLineAndFileAndKeepThemOnImport()
        {
            string file = DataFile("lined.xml");
            LinedXmlDocument doc = new LinedXmlDocument();
            doc.Load(file);

            ILinedXmlNode room = (ILinedXmlNode)doc.SelectSingleNode("/config/room");
            ILinedXmlNode modality = (ILinedXmlNode)doc.SelectSingleNode("/config/room/modality");
            Assert.Equal(3, room.LineNumber);
            Assert.Equal(5, modality.LineNumber);
            Assert.Equal(file, room.FileName);

            LinedXmlDocument target = new LinedXmlDocument();
            // Importing into another document copies children and attributes and keeps the line
            // and file of each node; an attribute node imports with its value.
            XmlNode imported = target.ImportLinedNode((XmlNode)room);
            Assert.Equal("CT1", imported.Attributes["name"].Value);
            Assert.Equal(3, ((ILinedXmlNode)imported).LineNumber);
            Assert.Equal(file, ((ILinedXmlNode)imported).FileName);
            Assert.Equal(5, ((ILinedXmlNode)imported.SelectSingleNode("modality")).LineNumber);
            Assert.Equal("CT1", target.ImportLinedNode(((XmlNode)room).Attributes["name"]).Value);
        }

        [Fact]
        public void LinedXmlDocument_OffsetShiftsLineNumbers()
        {
            LinedXmlDocument doc = new LinedXmlDocument(10);
            doc.LoadXml("<a>\n<b/>\n</a>");
            Assert.Equal(12, ((ILinedXmlNode)doc.SelectSingleNode("/a/b")).LineNumber);
        }
    }
}
