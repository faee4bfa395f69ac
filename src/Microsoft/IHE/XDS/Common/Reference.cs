using System.Xml.Serialization;

namespace Microsoft.IHE.XDS.Common
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public enum EventIdentificationTypeEventActionCode
    {
        /// <remarks/>
        C,
        
        /// <remarks/>
        R,
        
        /// <remarks/>
        U,
        
        /// <remarks/>
        D,
        
        /// <remarks/>
        E,
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.Serializable()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public enum EventIdentificationTypeEventOutcomeIndicator
    {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        Item12,
    }
}
