/*
 * A data contract in the empty namespace that describes a default grid view. EntityTypeCode is
 * required, and the other members are optional and omitted when they hold default values. ViewGuid
 * is derived from ViewId.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Linq2Crm.ObjectModel.DomainObject.Iternal
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataContract(Name = "DefaultGridView", Namespace = "")]
    public class DefaultGridView
    {
        [DataMemberAttribute(IsRequired = true, EmitDefaultValue = false)]
        public int EntityTypeCode { get; set; }

        [DataMemberAttribute(IsRequired = false, EmitDefaultValue = false)]
        public string ChildEntityName { get; set; }

        [DataMemberAttribute(IsRequired = false, EmitDefaultValue = false)]
        public string QueueId { get; set; }

        [DataMemberAttribute(IsRequired = false, EmitDefaultValue = false)]
        public string ViewId { get; set; }

        [DataMemberAttribute(IsRequired = false, EmitDefaultValue = false)]
        public int ViewType { get; set; }

        public Guid ViewGuid
        {
            get
            {
                // An empty or null ViewId gives Guid.Empty; any other text must parse as a GUID,
                // or Guid.Parse throws FormatException.
                return (string.IsNullOrEmpty(ViewId)) ? Guid.Empty : Guid.Parse(ViewId);
            }
        }
    }
}
