using System.Xml;
using System.IO;

namespace Velneto.RISr2.Lib.Xml
{
	/// <summary>
	///		This XMLDocument derivative type keeps track of the line number
	///		and filename each node was read from.
	///	</summary>
	public class LinedXmlDocument : XmlDocument, ILinedXmlNode
    {
		#region Class Data Members

		/// <summary>
		///		File name and path of source for this node.
		///	</summary>
		private string mFilename = "";
		/// <summary>
		///		Internal storage of node's line number.
		///	</summary>
		private int mCurrentLine = -1;

		private int mOffset = 0;

		/// <summary>
		///		Internal cache for currently loading XML reader object.
		///	</summary>
		private XmlTextReader mReader = null;

		#endregion

		#region Constructors
		/// <summary>
		///		Default constructor.
		///	</summary>
		public LinedXmlDocument() : base()
		{}

		/// <summary>
		///		Creates a document whose reported line numbers are shifted by an offset.
		///	</summary>
		/// <param name="offset">Number of lines added to each reported line number.</param>
		public LinedXmlDocument(int offset) : this()
		{
			mOffset = offset;
		}

		/// <summary>
		///		Creates a document that takes its line numbers from the given reader.
		///	</summary>
		/// <param name="aReader">Reader the document is loaded from.</param>
		/// <param name="offset">Number of lines added to each reported line number.</param>
		public LinedXmlDocument(XmlTextReader aReader, int offset) : this(offset)
		{
			// The reader supplies line numbers only until Load or LoadXml runs, since both replace
			// it and then set it to null.
			mReader = aReader;
		}
		#endregion

		#region Public properites
		/// <summary>
		/// Read-only. It is fixed at construction.
		/// </summary>
		public int Offset
		{
			get
			{
				return mOffset;
			}
		}
		/// <summary>
		///		Line number of where this node was declared in XML source.
		///	</summary>
		public int LineNumber
		{
			get
			{
				// Without a reader (before or after a load) the base value is 0, so the result is
				// mOffset when that is positive, else 0.
				int retval = 0;
				if (mReader != null)
				{
					if (mCurrentLine > 0)
					{
						retval = mReader.LineNumber + mCurrentLine-1;
					}
					else
					{
						retval = mReader.LineNumber;
					}
				}
				if (retval + mOffset > 0)
				{
					retval += mOffset;
				}
				return retval;
			}
			// The setter discards the value. The document's line is always computed from the
			// reader and offset.
			set
			{
			}
		}

		/// <summary>
		///		File name and path of source for this node.
		///	</summary>
		public string FileName
		{
			get
			{
				return mFilename;
			}
			// The setter discards the value. Only Load(string) sets the file name.
			set
			{
			}
		}
		#endregion


		#region Public Methods
		/// <summary>
		///		Custom ImportNode override to copy over the Line and File info
		///		from the source.
		///	</summary>
		/// <param name="aNode">Node that we want to import.</param>
		/// <returns>A new node that is a clone of the original with line and file info.</returns>
		public XmlNode ImportLinedNode(XmlNode aNode)
		{
			// A shallow import, so attributes and children are imported below, one by one, each
			// keeping its own line info.
			XmlNode retval = base.ImportNode(aNode, false);
			// Copies only when both nodes carry line info. A node imported from a plain
			// XmlDocument keeps the line this document stamped while creating it.
			if (retval is ILinedXmlNode && aNode is ILinedXmlNode)
			{
				(retval as ILinedXmlNode).FileName = (aNode as ILinedXmlNode).FileName;
				(retval as ILinedXmlNode).LineNumber = (aNode as ILinedXmlNode).LineNumber;
			}
			// The base import copies an element's attributes with this document's line and an
			// attribute's text too, so attributes are imported again with their own line and
			// their text is not appended twice.
			if (aNode.Attributes != null)
			{
				foreach (XmlAttribute attribute in aNode.Attributes)
				{
					// SetNamedItem replaces the same-named attribute that the shallow import
					// already created, so no attribute is duplicated.
					retval.Attributes.SetNamedItem(ImportLinedNode(attribute));
				}
			}
			if (aNode.NodeType != XmlNodeType.Attribute)
			{
				foreach (XmlNode childNode in aNode.ChildNodes)
				{
					// Recursion depth equals the depth of the imported subtree.
					retval.AppendChild(ImportLinedNode(childNode));
				}
			}
			return retval;
		}

		public override void LoadXml(string xml)
		{
			try
			{
				// The reader is stored before base.Load because the Create* overrides, which the
				// base loader calls while reading, take each node's line from it through
				// LineNumber.
				mReader = new XmlTextReader(new System.IO.StringReader(xml));
				base.Load(mReader);
			}
			finally
			{
				// Runs even when parsing throws, so a failed load still clears the reader. It also
				// drops any reader given to the constructor. LoadXml does not reset mFilename, so
				// nodes keep the name from an earlier Load(string).
				if (mReader != null)
				{
					mReader.Close();
					mReader = null;
				}
			}
		}
		public override void Load(string filename)
		{
			try
			{
				mReader = new XmlTextReader(filename);
				// Every node created during this load is stamped with this name. The name also
				// stays for later nodes and later LoadXml calls.
				mFilename = filename;
				base.Load(mReader);
			}
			finally
			{
				// As in LoadXml, the reader is closed and cleared even on failure.
				if (mReader != null)
				{
					mReader.Close();
					mReader = null;
				}
			}
		}
		#endregion

		#region Node creation intercepts
		/// <summary>
		///		Creates an <see cref="XmlAttribute"/> with the specified 
		///		<see cref="XmlNode.Prefix"/>, <see cref="XmlNode.LocalName"/>, 
		///		and <see cref="XmlNode.NamespaceURI"/>.
		/// 
		///		This version intercepts the node creation method to add info for
		///		line and file source.
		/// </summary>
		/// <param name="prefix">The prefix of the new attribute.</param>
		/// <param name="localName">The local name of the new attribute.</param>
		/// <param name="namespaceUri">
		///		The namespace URI of the new attribute.
		///	</param>
		/// <returns>
		///		A new <see cref="XmlAttribute"/> with the specified <see cref="XmlNode.Prefix"/>, 
		///		<see cref="XmlNode.LocalName"/>, and <see cref="XmlNode.NamespaceURI"/>.
		/// </returns>
		///	<seealso cref="XmlDocument.CreateAttribute(string,string,string)"/>
		public override XmlAttribute CreateAttribute(string prefix, 
            string localName, string namespaceUri)
		{
            // Every node this document creates, including ones created by code after loading, gets
            // the current FileName and LineNumber. Outside a load, that line is the offset-only
            // value.
            return new LinedXmlAttribute(prefix, localName,
                namespaceUri,
                this, FileName, LineNumber);
		}
		public override XmlElement CreateElement(string prefix, 
            string localName, string namespaceUri)
        {
            return new LinedXmlElement(prefix, localName,
                namespaceUri, 
                this, FileName, LineNumber);
        }
		public override XmlText CreateTextNode(string text)
        {
			return new LinedXmlText(text, this, FileName, LineNumber);
        }
		public override XmlCDataSection  CreateCDataSection(string data) 
        {
			return new LinedXmlCDataSection(data, this, FileName, LineNumber);
        }
		public override XmlComment CreateComment(string data) 
        {
			return new LinedXmlComment(data, this, FileName, LineNumber);
        }

		/// <summary>
		/// The base loader creates whitespace nodes only when whitespace is preserved, so only then
		/// do those nodes carry line info.
		/// </summary>
		public override XmlSignificantWhitespace CreateSignificantWhitespace(string data)
		{
			return new LinedXmlSignificantWhitespace(data, this, FileName, LineNumber);
		}
		public override XmlWhitespace CreateWhitespace(string data)
		{
			return new LinedXmlWhitespace(data, this, FileName, LineNumber);
		}
		#endregion

		#region Node Classes
		/// <summary>
		/// Element that remembers the file and line it was created at. It is private, so it is only
		/// built through CreateElement.
		/// </summary>
		private sealed class LinedXmlElement : XmlElement, ILinedXmlNode
		{
			#region Class Data Members
			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			private string mFilename = "";
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			private int mLineNumber = -1;
			#endregion

			#region Constructors
			/// <summary>
			///		Default constructor.
			///	</summary>
			/// <param name="prefix">Prefix of node.</param>
			/// <param name="localName">Name of node.</param>
			/// <param name="namespaceURI">Node's namespace.</param>
			/// <param name="doc">Owner dcument for this node.</param>
			/// <param name="aFilename">File name and path of source for this node.</param>
			/// <param name="aLineNumber">Line number of where this node was declared in XML source.</param>
			public LinedXmlElement(string prefix, string localName,
				string namespaceURI, XmlDocument doc, string aFilename, int aLineNumber) : base(prefix, localName, namespaceURI, doc )
			{
				// Fixed at creation, but ImportLinedNode and CloneNode may overwrite them through
				// the setters.
				mFilename = aFilename;
				mLineNumber = aLineNumber;
			}
			#endregion

			#region Context
			/// <summary>
			///		This method intercepts the clone operations of the base type and
			///		brute forces a copy the line nad filename information.
			///		
			///		Copying is done manually because clone operations use
			///		the Create*** methods to allocate the new node and the base
			///		versions of these methods will not add the needed line and
			///		filename data.
			///		</summary>
			/// <param name="deep">
			///		Flag whether we want a deep
			///		</param>
			public override XmlNode CloneNode(bool deep)
			{
				// The base clone allocates through the owner document's CreateElement, which
				// stamps the document's current line. The copy below replaces that line with this
				// node's.
				XmlNode retval = base.CloneNode(deep);
				LinedXmlElement retNode = retval as LinedXmlElement;
				// Null when the clone was not built as a LinedXmlElement, e.g. when it is owned by
				// a plain XmlDocument. The clone is then returned without line info.
				if (retNode != null)
				{
					retNode.mFilename = mFilename;
					retNode.mLineNumber = mLineNumber;
				}
				return retval;
			}
			#endregion

			#region Public Properties
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			public int LineNumber
			{
				get
				{
					return mLineNumber;
				}
				set
				{
					mLineNumber = value;
				}
			}

			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			public string FileName
			{
				get
				{
					return mFilename;
				}
				set
				{
					mFilename = value;
				}
			}
			#endregion
		}

		/// <summary>
		/// Attribute variant of the same pattern. It is created only through CreateAttribute.
		/// </summary>
		private sealed class LinedXmlAttribute : XmlAttribute, ILinedXmlNode
		{
			#region Class Data Members
			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			private string mFilename = "";
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			private int mLineNumber = -1;
			#endregion

			#region Constructors
			/// <summary>
			///		Default constructor.
			///	</summary>
			/// <param name="prefix">Prefix of node.</param>
			/// <param name="localName">Name of node.</param>
			/// <param name="namespaceURI">Node's namespace.</param>
			/// <param name="doc">Owner dcument for this node.</param>
			/// <param name="aFilename">File name and path of source for this node.</param>
			/// <param name="aLineNumber">Line number of where this node was declared in XML source.</param>
			public LinedXmlAttribute(string prefix, string localName,
				string namespaceURI, XmlDocument doc, string aFilename, int aLineNumber) : base(prefix, localName, namespaceURI, doc )
			{
				mFilename = aFilename;
				mLineNumber = aLineNumber;
			}
			#endregion
			#region Context
			/// <summary>
			///		This method intercepts the clone operations of the base type and
			///		brute forces a copy the line nad filename information.
			///		
			///		Copying is done manually because clone operations use
			///		the Create*** methods to allocate the new node and the base
			///		versions of these methods will not add the needed line and
			///		filename data.
			///		</summary>
			/// <param name="deep">
			///		Flag whether we want a deep
			///		</param>
			public override XmlNode CloneNode(bool deep)
			{
				// As for elements, the clone first gets the document's current line. Copying the
				// fields restores this attribute's own position.
				XmlNode retval = base.CloneNode(deep);
				LinedXmlAttribute retNode = retval as LinedXmlAttribute;
				if (retNode != null)
				{
					retNode.mFilename = mFilename;
					retNode.mLineNumber = mLineNumber;
				}
				return retval;
			}
			#endregion

			#region Public Properties
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			public int LineNumber
			{
				get
				{
					return mLineNumber;
				}
				set
				{
					mLineNumber = value;
				}
			}

			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			public string FileName
			{
				get
				{
					return mFilename;
				}
				set
				{
					mFilename = value;
				}
			}
			#endregion
		}

		/// <summary>
		/// Text variant. It is created only through CreateTextNode.
		/// </summary>
		private sealed class LinedXmlText : XmlText, ILinedXmlNode
		{
			#region Class Data Members
			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			private string mFilename = "";
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			private int mLineNumber = -1;
			#endregion

			#region Constructors
			/// <summary>
			///		Default constructor.
			///	</summary>
			/// <param name="strData">Content of node.</param>
			/// <param name="doc">Owner dcument for this node.</param>
			/// <param name="aFilename">File name and path of source for this node.</param>
			/// <param name="aLineNumber">Line number of where this node was declared in XML source.</param>
			public LinedXmlText(string strData, 
				XmlDocument doc, string aFilename, int aLineNumber)
				: base(strData, doc )
			{
				mFilename = aFilename;
				mLineNumber = aLineNumber;
			}
			#endregion
			#region Context
			/// <summary>
			///		This method intercepts the clone operations of the base type and
			///		brute forces a copy the line nad filename information.
			///		
			///		Copying is done manually because clone operations use
			///		the Create*** methods to allocate the new node and the base
			///		versions of these methods will not add the needed line and
			///		filename data.
			///		</summary>
			/// <param name="deep">
			///		Flag whether we want a deep
			///		</param>
			public override XmlNode CloneNode(bool deep)
			{
				// The clone first gets the document's current line, and these fields are then
				// copied from the source.
				XmlNode retval = base.CloneNode(deep);
				LinedXmlText retNode = retval as LinedXmlText;
				if (retNode != null)
				{
					retNode.mFilename = mFilename;
					retNode.mLineNumber = mLineNumber;
				}
				return retval;
			}
			#endregion

			#region Public Properties
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			public int LineNumber
			{
				get
				{
					return mLineNumber;
				}
				set
				{
					mLineNumber = value;
				}
			}

			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			public string FileName
			{
				get
				{
					return mFilename;
				}
				set
				{
					mFilename = value;
				}
			}
			#endregion
		}

		/// <summary>
		/// CDATA variant. It is created only through CreateCDataSection.
		/// </summary>
		private sealed class LinedXmlCDataSection : XmlCDataSection, ILinedXmlNode
		{
			#region Class Data Members
			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			private string mFilename = "";
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			private int mLineNumber = -1;
			#endregion

			#region Constructors
			/// <summary>
			///		Default constructor.
			///	</summary>
			/// <param name="data">Content of node.</param>
			/// <param name="doc">Owner dcument for this node.</param>
			/// <param name="aFilename">File name and path of source for this node.</param>
			/// <param name="aLineNumber">Line number of where this node was declared in XML source.</param>
			public LinedXmlCDataSection(string data, 
				XmlDocument doc, string aFilename, int aLineNumber) : base(data, doc )
			{
				mFilename = aFilename;
				mLineNumber = aLineNumber;
			}
			#endregion
			#region Context
			/// <summary>
			///		This method intercepts the clone operations of the base type and
			///		brute forces a copy the line nad filename information.
			///		
			///		Copying is done manually because clone operations use
			///		the Create*** methods to allocate the new node and the base
			///		versions of these methods will not add the needed line and
			///		filename data.
			///		</summary>
			/// <param name="deep">
			///		Flag whether we want a deep
			///		</param>
			public override XmlNode CloneNode(bool deep)
			{
				// The clone is stamped with the document's current line, then overwritten with
				// this node's line and file.
				XmlNode retval = base.CloneNode(deep);
				LinedXmlCDataSection retNode = retval as LinedXmlCDataSection;
				if (retNode != null)
				{
					retNode.mFilename = mFilename;
					retNode.mLineNumber = mLineNumber;
				}
				return retval;
			}
			#endregion

			#region Public Properties
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			public int LineNumber
			{
				get
				{
					return mLineNumber;
				}
				set
				{
					mLineNumber = value;
				}
			}

			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			public string FileName
			{
				get
				{
					return mFilename;
				}
				set
				{
					mFilename = value;
				}
			}
			#endregion
		}
		/// <summary>
		/// Comment variant. It is created only through CreateComment.
		/// </summary>
		private sealed class LinedXmlComment : XmlComment, ILinedXmlNode
		{
			#region Class Data Members
			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			private string mFilename = "";
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			private int mLineNumber = -1;
			#endregion

			#region Constructors
			/// <summary>
			///		Default constructor.
			///	</summary>
			/// <param name="comment">Content of node.</param>
			/// <param name="doc">Owner dcument for this node.</param>
			/// <param name="aFilename">File name and path of source for this node.</param>
			/// <param name="aLineNumber">Line number of where this node was declared in XML source.</param>
			public LinedXmlComment(string comment, XmlDocument doc, 
				string aFilename, int aLineNumber) : base(comment, doc )
			{
				mFilename = aFilename;
				mLineNumber = aLineNumber;
			}
			#endregion
			#region Context
			/// <summary>
			///		This method intercepts the clone operations of the base type and
			///		brute forces a copy the line nad filename information.
			///		
			///		Copying is done manually because clone operations use
			///		the Create*** methods to allocate the new node and the base
			///		versions of these methods will not add the needed line and
			///		filename data.
			///		</summary>
			/// <param name="deep">
			///		Flag whether we want a deep
			///		</param>
			public override XmlNode CloneNode(bool deep)
			{
				// The clone is stamped with the document's current line, then overwritten with
				// this node's line and file.
				XmlNode retval = base.CloneNode(deep);
				LinedXmlComment retNode = retval as LinedXmlComment;
				if (retNode != null)
				{
					retNode.mFilename = mFilename;
					retNode.mLineNumber = mLineNumber;
				}
				return retval;
			}
			#endregion

			#region Public Properties
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			public int LineNumber
			{
				get
				{
					return mLineNumber;
				}
				set
				{
					mLineNumber = value;
				}
			}

			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			public string FileName
			{
				get
				{
					return mFilename;
				}
				set
				{
					mFilename = value;
				}
			}
			#endregion
		}

		/// <summary>
		/// Significant-whitespace variant. It is created only through CreateSignificantWhitespace.
		/// </summary>
		private sealed class LinedXmlSignificantWhitespace : 
			XmlSignificantWhitespace, ILinedXmlNode
		{
			#region Class Data Members
			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			private string mFilename = "";
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			private int mLineNumber = -1;
			#endregion

			#region Constructors
			/// <summary>
			///		Default constructor.
			///	</summary>
			/// <param name="strData">Content of node.</param>
			/// <param name="doc">Owner dcument for this node.</param>
			/// <param name="aFileName">File name and path of source for this node.</param>
			/// <param name="aLineNumber">Line number of where this node was declared in XML source.</param>
			public LinedXmlSignificantWhitespace(
				string strData, 
				XmlDocument doc, 
				string aFileName, 
				int aLineNumber) : 
				base(strData, doc )
			{
				mFilename = aFileName;
				mLineNumber = aLineNumber;
			}
			#endregion
			#region Context
			/// <summary>
			///		This method intercepts the clone operations of the base type and
			///		brute forces a copy the line nad filename information.
			///		
			///		Copying is done manually because clone operations use
			///		the Create*** methods to allocate the new node and the base
			///		versions of these methods will not add the needed line and
			///		filename data.
			///		</summary>
			/// <param name="deep">
			///		Flag whether we want a deep
			///		</param>
			public override XmlNode CloneNode(bool deep)
			{
				// The clone is stamped with the document's current line, then overwritten with
				// this node's line and file.
				XmlNode retval = base.CloneNode(deep);
				LinedXmlSignificantWhitespace retNode = retval as LinedXmlSignificantWhitespace;
				if (retNode != null)
				{
					retNode.mFilename = mFilename;
					retNode.mLineNumber = mLineNumber;
				}
				return retval;
			}
			#endregion

			#region Public Properties
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			public int LineNumber
			{
				get
				{
					return mLineNumber;
				}
				set
				{
					mLineNumber = value;
				}
			}

			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			public string FileName
			{
				get
				{
					return mFilename;
				}
				set
				{
					mFilename = value;
				}
			}
			#endregion
		}

		/// <summary>
		/// Whitespace variant. It is created only through CreateWhitespace.
		/// </summary>
		private sealed class LinedXmlWhitespace : 
			XmlWhitespace, ILinedXmlNode
		{
			#region Class Data Members
			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			private string mFilename = "";
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			private int mLineNumber = -1;
			#endregion

			#region Constructors
			/// <summary>
			///		Default constructor.
			///	</summary>
			/// <param name="strData">Content of node.</param>
			/// <param name="doc">Owner dcument for this node.</param>
			/// <param name="aFileName">File name and path of source for this node.</param>
			/// <param name="aLineNumber">Line number of where this node was declared in XML source.</param>
			public LinedXmlWhitespace(
				string strData, 
				XmlDocument doc, 
				string aFileName, 
				int aLineNumber) : 
				base(strData, doc )
			{
				mFilename = aFileName;
				mLineNumber = aLineNumber;
			}
			#endregion

			#region Context
			/// <summary>
			///		This method intercepts the clone operations of the base type and
			///		brute forces a copy the line nad filename information.
			///		
			///		Copying is done manually because clone operations use
			///		the Create*** methods to allocate the new node and the base
			///		versions of these methods will not add the needed line and
			///		filename data.
			///		</summary>
			/// <param name="deep">
			///		Flag whether we want a deep
			///		</param>
			public override XmlNode CloneNode(bool deep)
			{
				// The clone is stamped with the document's current line, then overwritten with
				// this node's line and file.
				XmlNode retval = base.CloneNode(deep);
				LinedXmlWhitespace retNode = retval as LinedXmlWhitespace;
				if (retNode != null)
				{
					retNode.mFilename = mFilename;
					retNode.mLineNumber = mLineNumber;
				}
				return retval;
			}
			#endregion

			#region Public Properties
			/// <summary>
			///		Line number of where this node was declared in XML source.
			///	</summary>
			public int LineNumber
			{
				get
				{
					return mLineNumber;
				}
				set
				{
					mLineNumber = value;
				}
			}

			/// <summary>
			///		File name and path of source for this node.
			///	</summary>
			public string FileName
			{
				get
				{
					return mFilename;
				}
				set
				{
					mFilename = value;
				}
			}
			#endregion
		}

		#endregion
	}
}
