using System;

using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.DomainObject;

namespace SLApp_Test.Model
{
    /// <summary>
    /// Common part of the program's records. A new record has StatusCode -1, which the context
    /// reads as the default status of its state.
    /// </summary>
    public class BaseEntity : IDomainObject
    {
        public BaseEntity()
        {
            StatusCode = -1;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public RecordStateCode StateCode { get; set; }

        public int StatusCode { get; set; }

        public int? OrigStatusCode { get; set; }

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
}
