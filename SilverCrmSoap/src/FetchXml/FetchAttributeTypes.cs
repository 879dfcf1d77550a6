/*
 * Enums that tie each C# member to the exact text XmlSerializer reads and writes for FetchXML
 * attributes, so the member name and the XML value can differ. FetchBool keeps four separate
 * members, so the text "1" reads back as On, not True, and a check against True alone misses it.
 * An uninitialised FetchBool defaults to True, the first member, while IntBool declares False
 * first and so defaults to False, written as "0".
 */
namespace SilverCrmSoap.FetchXml
{
    using System.Xml.Serialization;

    /// <remarks/>
    public enum Aggregate
    {
        /// <summary>
        /// Only the XmlEnum string reaches the XML: renaming a member changes no output, but
        /// editing a string changes what is written and which input still parses. For example,
        /// Average is written and read as "avg".
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("count")]
        Count,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("countcolumn")]
        CountColumn,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("sum")]
        Sum,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("avg")]
        Average,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("min")]
        Minimum,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("max")]
        Maximum,
    }
    
    /// <remarks/>
    public enum DateGrouping
    {
        /// <summary>
        /// Values must match exactly when read back, including hyphens and case: FiscalPeriod is
        /// "fiscal-period", and text such as "FiscalPeriod" or "fiscal_period" maps to no member.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("day")]
        Day,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("week")]
        Week,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("month")]
        Month,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("quarter")]
        Quarter,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("year")]
        Year,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("fiscal-period")]
        FiscalPeriod,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("fiscal-year")]
        FiscalYear,
    }
    
    /// <remarks/>
    public enum FetchBool
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("true")]
        True,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("false")]
        False,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        On,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Off,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum FilterJoinType
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("and")]
        And,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("or")]
        Or,
    }
    
    /// <remarks/>
    public enum IntBool
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        False,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        True,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum Mapping
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("internal")]
        Internal,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("logical")]
        Logical,
    }
}
