namespace SilverCrmSoap.CrmSdk
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Services", ConfigurationName="CrmSdk.IOrganizationService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IOrganizationService
    {
        [System.ServiceModel.FaultContractAttribute(typeof(SilverCrmSoap.CrmSdk.OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/CreateO" +
            "rganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Creat" +
            "e", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Creat" +
            "eResponse")]
        System.IAsyncResult BeginCreate(SilverCrmSoap.CrmSdk.Entity entity, System.AsyncCallback callback, object asyncState);
        
        System.Guid EndCreate(System.IAsyncResult result);

        [System.ServiceModel.FaultContractAttribute(typeof(SilverCrmSoap.CrmSdk.OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Retrie" +
            "veOrganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Retri" +
            "eve", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Retri" +
            "eveResponse")]
        System.IAsyncResult BeginRetrieve(string entityName, System.Guid id, SilverCrmSoap.CrmSdk.ColumnSet columnSet, System.AsyncCallback callback, object asyncState);
        
        SilverCrmSoap.CrmSdk.Entity EndRetrieve(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Updat" +
            "e", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Updat" +
            "eResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SilverCrmSoap.CrmSdk.OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Updat" +
            "eOrganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        System.IAsyncResult BeginUpdate(SilverCrmSoap.CrmSdk.Entity entity, System.AsyncCallback callback, object asyncState);

        void EndUpdate(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Delet" +
            "e", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Delet" +
            "eResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SilverCrmSoap.CrmSdk.OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Delet" +
            "eOrganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        System.IAsyncResult BeginDelete(string entityName, System.Guid id, System.AsyncCallback callback, object asyncState);
        
        void EndDelete(System.IAsyncResult result);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SilverCrmSoap.CrmSdk.OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Execu" +
            "teOrganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Execu" +
            "te", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Execu" +
            "teResponse")]
        System.IAsyncResult BeginExecute(SilverCrmSoap.CrmSdk.OrganizationRequest request, System.AsyncCallback callback, object asyncState);
        
        SilverCrmSoap.CrmSdk.OrganizationResponse EndExecute(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Assoc" +
            "iate", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Assoc" +
            "iateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SilverCrmSoap.CrmSdk.OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Assoc" +
            "iateOrganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        System.IAsyncResult BeginAssociate(string entityName, System.Guid entityId, SilverCrmSoap.CrmSdk.Relationship relationship, SilverCrmSoap.CrmSdk.EntityReferenceCollection relatedEntities, System.AsyncCallback callback, object asyncState);
        
        void EndAssociate(System.IAsyncResult result);
        
        [System.ServiceModel.FaultContractAttribute(typeof(SilverCrmSoap.CrmSdk.OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Disas" +
            "sociateOrganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Disas" +
            "sociate", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Disas" +
            "sociateResponse")]
        System.IAsyncResult BeginDisassociate(string entityName, System.Guid entityId, SilverCrmSoap.CrmSdk.Relationship relationship, SilverCrmSoap.CrmSdk.EntityReferenceCollection relatedEntities, System.AsyncCallback callback, object asyncState);
        
        void EndDisassociate(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Retri" +
            "eveMultiple", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Retri" +
            "eveMultipleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SilverCrmSoap.CrmSdk.OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Retri" +
            "eveMultipleOrganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        System.IAsyncResult BeginRetrieveMultiple(SilverCrmSoap.CrmSdk.QueryBase query, System.AsyncCallback callback, object asyncState);
        
        SilverCrmSoap.CrmSdk.EntityCollection EndRetrieveMultiple(System.IAsyncResult result);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IntegerFormat", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum IntegerFormat
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Duration,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TimeZone,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Language,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Locale,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalOperator", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public enum LogicalOperator
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        And,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Or,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ManagedPropertyEvaluationPriority", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum ManagedPropertyEvaluationPriority
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Low,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        High,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Essential,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ManagedPropertyType", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum ManagedPropertyType
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operation,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Attribute,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomEvaluator,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OptionSetType", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum OptionSetType
    {
        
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
        Boolean,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrderType", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public enum OrderType
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ascending,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Descending,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrivilegeDepth", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    public enum PrivilegeDepth
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Basic,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Local,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Deep,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Global,
    }

    [System.FlagsAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RibbonLocationFilters", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    public enum RibbonLocationFilters
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Form = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HomepageGrid = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SubGrid = 4,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SubCode", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    public enum SubCode
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Schedulable,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Committed,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Uncommitted,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Break,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Holiday,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vacation,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Appointment,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceStartTime,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceServiceRestriction,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceCapacity,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceRestriction,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceCost,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SyncAction", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    public enum SyncAction
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Insert,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delete,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Update,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeCode", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    public enum TimeCode
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Available,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Busy,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unavailable,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Filter,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SecurityTypes", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.FlagsAttribute()]
    public enum SecurityTypes
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Append = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ParentChild = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pointer = 4,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inheritance = 8,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StringFormat", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum StringFormat
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Email,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Text,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TextArea,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Url,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TickerSymbol,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhoneticGuide,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VersionNumber,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TargetFieldType", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    public enum TargetFieldType
    {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ValidForCreate,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ValidForUpdate,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ValidForRead,
    }
}
