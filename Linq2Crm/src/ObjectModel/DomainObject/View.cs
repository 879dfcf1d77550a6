/*
 * Maps the columns of a CRM view record onto a domain object whose four conversion hooks do
 * nothing. SavedView and SystemView share these properties but bind them to different entities,
 * each with its own ID field.
 */
using System;
using Linq2Crm.ObjectModel.Attributes;
using SilverCrmSoap.CrmSdk;

namespace Linq2Crm.ObjectModel.DomainObject
{
    public class View : IDomainObject
    {
        #region Domain Object properties

        [CrmFieldMapping("fetchxml")]
        public string FetchXml { get; set; }

        [CrmFieldMapping("layoutxml")]
        public string LayoutXml { get; set; }

        [CrmFieldMapping("description")]
        public string Description { get; set; }

        [CrmFieldMapping("querytype")]
        public int QueryType { get; set; }

        [CrmFieldMapping("returnedtypecode")]
        public string ReturnedTypeCode { get; set; }

        #endregion

        #region Service properties

        /// <summary>
        /// Name, StateCode and StatusCode carry no field attribute; the converter fills them
        /// through the entity-level mapping, using the name field and fixed statecode and
        /// statuscode keys.
        /// </summary>
        public Entity OriginalEntity { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public RecordStateCode StateCode { get; set; }

        public int StatusCode { get; set; }

        public int? OrigStatusCode { get; set; }

        #endregion
        
        public void ConvertingFromEntity()
        {
        }

        public void ConvertedFromEntity()
        {
        }

        public void ConvertingToEntity()
        {
        }

        public void ConvertedToEntity()
        {
        }
    }

    /// <summary>
    /// With this mapping, the converter reads name into Name and userqueryid into Id, and it also
    /// fills StateCode and StatusCode.
    /// </summary>
    [CrmEntityMapping("userquery", "name", "userqueryid")]
    internal class SavedView : View
    {
    }

    [CrmEntityMapping("savedquery", "name", "savedqueryid")]
    internal class SystemView : View
    {
    }
}
