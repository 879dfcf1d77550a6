namespace SilverCrmSoap.CrmSdk
{
    using System.Linq;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="KeyValuePairOf{0}{1}", Namespace="http://schemas.datacontract.org/2004/07/System.Collections.Generic")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.Entity))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.EntityReference))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.OptionSetValue))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.Money))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.AliasedValue))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.EntityCollection))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.ColumnSet))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.QueryExpression))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.EntityFilters))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.EntityMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.ManyToManyRelationshipMetadata))]
    public partial class KeyValuePair<TKey, TValue>
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Name="key")]
        public TKey Key { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Name="value")]
        public TValue Value { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="AttributeCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringanyType")]
    public class AttributeCollection : System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.KeyValuePair<string, object>>
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ParameterCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringanyType")]
    public class ParameterCollection : System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.KeyValuePair<string, object>>
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="FormattedValueCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringstring")]
    public class FormattedValueCollection : System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.KeyValuePair<string, string>>
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="RelatedEntityCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfRelationshipEntityCollectionX_PsK4FkN")]
    public class RelatedEntityCollection : System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.KeyValuePair<SilverCrmSoap.CrmSdk.Relationship, SilverCrmSoap.CrmSdk.EntityCollection>>
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Entity", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class Entity
    {
        public Entity()
        {
            this.Attributes = new SilverCrmSoap.CrmSdk.AttributeCollection();
            this.FormattedValues = new SilverCrmSoap.CrmSdk.FormattedValueCollection();
            this.RelatedEntities = new SilverCrmSoap.CrmSdk.RelatedEntityCollection();
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.AttributeCollection Attributes { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.FormattedValueCollection FormattedValues { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.RelatedEntityCollection RelatedEntities { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityReference", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class EntityReference
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="EntityReferenceCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="EntityReference")]
    public class EntityReferenceCollection : System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.EntityReference>
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OptionSetValue", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class OptionSetValue
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Value { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Money", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class Money
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Value { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AliasedValue", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class AliasedValue
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeLogicalName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityLogicalName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object Value { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfEntity", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="Entity")]
    public class EntityCollectionEntities : System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.Entity>
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class EntityCollection
    {
        public EntityCollection()
        {
            this.Entities = new SilverCrmSoap.CrmSdk.EntityCollectionEntities();
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.EntityCollectionEntities Entities { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MoreRecords { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PagingCookie { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TotalRecordCount { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Relationship", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class Relationship
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ColumnSet", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class ColumnSet
    {
        public ColumnSet()
        {
            this.Columns = new System.Collections.ObjectModel.ObservableCollection<string>();
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllColumns { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> Columns { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryBase", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SilverCrmSoap.CrmSdk.QueryExpression))]
    public abstract partial class QueryBase
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryExpression", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class QueryExpression : SilverCrmSoap.CrmSdk.QueryBase
    {
        public QueryExpression()
        {
            this.LinkEntities = new System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.LinkEntity>();
            this.Orders = new System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.OrderExpression>();
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.ColumnSet ColumnSet { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.FilterExpression Criteria { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.LinkEntity> LinkEntities { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.OrderExpression> Orders { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.PagingInfo PageInfo { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FilterExpression", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class FilterExpression
    {
        public FilterExpression()
        {
            this.Conditions = new System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.ConditionExpression>();
            this.Filters = new System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.FilterExpression>();
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.ConditionExpression> Conditions { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.LogicalOperator FilterOperator { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.FilterExpression> Filters { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConditionExpression", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class ConditionExpression
    {
        public ConditionExpression()
        {
            this.Values = new System.Collections.ObjectModel.ObservableCollection<object>();
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.ConditionOperator Operator { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<object> Values { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConditionOperator", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public enum ConditionOperator
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Equal,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqual,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterThan,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessThan,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterEqual,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessEqual,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Like,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        In,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Null,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotNull,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnOrBefore,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnOrAfter,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotOn,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LinkEntity", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class LinkEntity
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.ColumnSet Columns { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityAlias { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.JoinOperator JoinOperator { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.FilterExpression LinkCriteria { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<SilverCrmSoap.CrmSdk.LinkEntity> LinkEntities { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkFromAttributeName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkFromEntityName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkToAttributeName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkToEntityName { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JoinOperator", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public enum JoinOperator
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inner,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LeftOuter,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrderExpression", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class OrderExpression
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.OrderType OrderType { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PagingInfo", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class PagingInfo
    {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Count { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PageNumber { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PagingCookie { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnTotalRecordCount { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrganizationRequest", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class OrganizationRequest
    {
        public OrganizationRequest()
        {
            this.Parameters = new SilverCrmSoap.CrmSdk.ParameterCollection();
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.ParameterCollection Parameters { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RequestName { get; set; }

        /// <remarks/>
        public object this[string key]
        {
            get
            {
                return this.Parameters.First(x => x.Key == key).Value;
            }
            set
            {
                var item = this.Parameters.FirstOrDefault(x => x.Key == key);
                if (item == null)
                {
                    this.Parameters.Add(new SilverCrmSoap.CrmSdk.KeyValuePair<string, object> { Key = key, Value = value });
                }
                else
                {
                    item.Value = value;
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrganizationResponse", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class OrganizationResponse
    {
        public OrganizationResponse()
        {
            this.Results = new SilverCrmSoap.CrmSdk.ParameterCollection();
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResponseName { get; set; }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SilverCrmSoap.CrmSdk.ParameterCollection Results { get; set; }

        /// <remarks/>
        public object this[string key]
        {
            get
            {
                return this.Results.First(x => x.Key == key).Value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public partial class OrganizationServiceFault
    {
    }
}
