namespace SilverCrmSoap.CrmSdk
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityFilters", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.FlagsAttribute()]
    public enum EntityFilters
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Attributes = 2,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttributeTypeCode", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum AttributeTypeCode
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Boolean,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Customer,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTime,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Decimal,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Double,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Integer,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lookup,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Memo,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Money,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Owner,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Picklist,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        State,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Status,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Uniqueidentifier,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EntityName,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class EntityMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.AttributeMetadata[] Attributes { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrimaryIdAttribute { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.LookupAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.PicklistAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.StateAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.StatusAttributeMetadata))]
    public partial class AttributeMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<SilverCrmSoap.CrmSdk.AttributeTypeCode> AttributeType { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsValidForCreate { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsValidForUpdate { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LookupAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class LookupAttributeMetadata : SilverCrmSoap.CrmSdk.AttributeMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Targets { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EnumAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class EnumAttributeMetadata : SilverCrmSoap.CrmSdk.AttributeMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.OptionSetMetadata OptionSet { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PicklistAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class PicklistAttributeMetadata : SilverCrmSoap.CrmSdk.EnumAttributeMetadata
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StateAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class StateAttributeMetadata : SilverCrmSoap.CrmSdk.EnumAttributeMetadata
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StatusAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class StatusAttributeMetadata : SilverCrmSoap.CrmSdk.EnumAttributeMetadata
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OptionSetMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class OptionSetMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.OptionMetadataCollection Options { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="OptionMetadataCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata", ItemName="OptionMetadata")]
    public class OptionMetadataCollection : System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.OptionMetadata>
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OptionMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.StateOptionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.StatusOptionMetadata))]
    public partial class OptionMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.Label Label { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Value { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StateOptionMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class StateOptionMetadata : SilverCrmSoap.CrmSdk.OptionMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> DefaultStatus { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StatusOptionMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class StatusOptionMetadata : SilverCrmSoap.CrmSdk.OptionMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> State { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Label", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class Label
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.LocalizedLabel> LocalizedLabels { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.LocalizedLabel UserLocalizedLabel { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LocalizedLabel", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class LocalizedLabel
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Label { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LanguageCode { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ManyToManyRelationshipMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public partial class ManyToManyRelationshipMetadata
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity1IntersectAttribute { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity1LogicalName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity2IntersectAttribute { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity2LogicalName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IntersectEntityName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SchemaName { get; set; }
    }
}
