/*
 * Collects the CRM attribute names a domain type maps to, together with its entity name and
 * ignored properties. AnalyzeType reads the class-level CrmEntityMapping first and then each
 * public property's CrmFieldMapping, stores the result in AnalyzeResult and returns it.
 */
using System;
using Linq2Crm.ObjectModel.Attributes;
using System.Linq;
using System.Reflection;

namespace Linq2Crm.ObjectModel
{
    /// <summary>
    /// Класс инкапсулирущий функционал для анализа CRM-атрибутов и полей
    /// in domain object type
    /// </summary>
    public class AttributeParser
    {
        public Type DomainObjectType
        {
            get;
            set;
        }

        public AnalyzeResult AnalyzeResult
        {
            get;
            set;
        }

        public AttributeParser(Type domainObject)
        {
            DomainObjectType = domainObject;
        }

        /// <summary>
        /// Example: SystemView yields EntityName savedquery, and FieldsList holds savedqueryid,
        /// name, statecode and statuscode, plus fetchxml, layoutxml, description, querytype and
        /// returnedtypecode from View's properties.
        /// </summary>
        public AnalyzeResult AnalyzeType()
        {
            var result = new AnalyzeResult();

            var attributes = DomainObjectType.GetCustomAttributes(true);

            // анализируем атрибуты сущности
            foreach (var attr in attributes)
            {
                var entityAttribute = attr as CrmEntityMappingAttribute;

                if (entityAttribute != null)
                {
                    result.EntityName = entityAttribute.EntitySchemaName;

                    if (entityAttribute.IgnoreProperties != null)
                    {
                        result.IgnoreFields.AddRange(entityAttribute.IgnoreProperties);
                    }

                    // The ID and name fields are added without a duplicate check, while the
                    // property loop below skips names that are already present.
                    result.FieldsList.Add(entityAttribute.IDField);

                    if (!String.IsNullOrEmpty(entityAttribute.NameField))
                    {
                        result.FieldsList.Add(entityAttribute.NameField);
                    }

                    // A statecode or statuscode entry in IgnoreProperties, in any letter case,
                    // keeps that column out of the list.
                    if (!result.IgnoreFields.Any(x => x.Equals("statecode", StringComparison.OrdinalIgnoreCase)))
                    {
                        result.FieldsList.Add("statecode");
                    }

                    if (!result.IgnoreFields.Any(x => x.Equals("statuscode", StringComparison.OrdinalIgnoreCase)))
                    {
                        result.FieldsList.Add("statuscode");
                    }
                }
            }

            // теперь анализируем свойства доменного объекта

            var properties = DomainObjectType.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var prop in properties)
            {
                // Properties are ignored by property name, and the match is case-sensitive.
                if (result.IgnoreFields.Contains(prop.Name))
                {
                    continue;
                }

                var attrs = prop.GetCustomAttributes(typeof(CrmFieldMappingAttribute), false);

                foreach (var attr in attrs)
                {
                    var customAttr = attr as CrmFieldMappingAttribute;

                    if (customAttr == null)
                    {
                        continue;
                    }

                    var attrName = customAttr.SchemaName;

                    if (!result.FieldsList.Contains(attrName))
                    {
                        result.FieldsList.Add(attrName);
                    }
                }
            }

            AnalyzeResult = result;
            return result;
        }
    }
}
