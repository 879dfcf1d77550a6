/*
 * A class-level attribute that names the CRM entity, its name and ID fields, and the properties to
 * leave out. The converter and the parser read it to build their field maps.
 */
using System;

namespace Linq2Crm.ObjectModel.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CrmEntityMappingAttribute : Attribute
    {
        public CrmEntityMappingAttribute() : base()
        {
        }

        /// <summary>
        /// The arguments come in the order entity, name field, ID field, which differs from the
        /// order of the properties below.
        /// </summary>
        public CrmEntityMappingAttribute(string entityName, string nameField, string idField)
            : this()
        {
            EntitySchemaName = entityName;
            NameField = nameField;
            IDField = idField;
        }

        public string IDField { get; set; }

        public string NameField { get; set; }

        public string EntitySchemaName { get; set; }

        /// <summary>
        /// Holds property names, not schema names.
        /// </summary>
        public string[] IgnoreProperties { get; set; }
    }
}
