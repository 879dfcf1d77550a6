/*
 * Tags a property with the CRM attribute schema name it maps to; the converter and the parser key
 * their field maps by SchemaName.
 */
using System;

namespace Linq2Crm.ObjectModel.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CrmFieldMappingAttribute : Attribute
    {
        public CrmFieldMappingAttribute(string schemaName)
        {
            SchemaName = schemaName;
        }

        public bool Ignore { get; set; }

        public string SchemaName { get; set; }
    }
}
