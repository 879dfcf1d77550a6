/*
 * Converts between raw CRM Entity records and domain objects in both directions, using reflection
 * over public instance properties and the CrmEntityMapping and CrmFieldMapping attributes. When
 * reading, it first builds a map from CRM attribute names to properties. It then copies each
 * entity attribute that has a mapped property, unwrapping it through GetValue, which chooses the
 * unwrapping from the attribute metadata given to the constructor. When writing, it walks the
 * mapped properties the other way and converts each value through GetCrmValue. Both directions
 * call the object's Converting hook before any mapping and its Converted hook after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Linq2Crm.ObjectModel.Attributes;
using Linq2Crm.ObjectModel.DomainObject;

namespace Linq2Crm
{
    using SilverCrmSoap.CrmSdk;

    /// <summary>
    /// Класс, инкапсулирующий функционал по преобразованию сущностей и доменных объектов
    /// </summary>
    internal partial class DomainObjectFactory
    {
        #region .ctor

        /// <summary>
        /// Metadata that GetValue searches by LogicalName to choose how each field is unwrapped; a
        /// field missing from it trips a debug assertion and is copied as it is.
        /// </summary>
        private readonly IEnumerable<AttributeMetadata> attributes;

        public DomainObjectFactory(IEnumerable<AttributeMetadata> attributes)
        {
            this.attributes = attributes;
        }

        #endregion

        #region Entity => DomainObject

        /// <summary>
        /// Создает доменный объект из сырой CRM сущности
        /// </summary>
        /// <param name="entity">Сущность Microsoft Dynamics CRM (Entity)</param>
        /// <param name="domainObjectType">Тип доменного объекта (xxxType)</param>
        public IDomainObject CreateDomainObjectFrom(Entity entity, Type domainObjectType)
        {
            // Activator requires a public parameterless constructor on domainObjectType, and the
            // cast throws InvalidCastException if the type does not implement IDomainObject.
            var resultObject = (IDomainObject)Activator.CreateInstance(domainObjectType);

            resultObject.ConvertingFromEntity();

            // Id is set directly, and it is set again through the map below if the entity's
            // attributes also carry the ID field.
            resultObject.Id = entity.Id;

            var properties = resultObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).ToList();

            // Keys are CRM attribute names and values are the properties they fill; a later entry
            // for the same key replaces an earlier one.
            var propertiesMap = new Dictionary<string, PropertyInfo>();

            var entityAttr = resultObject.GetType().GetCustomAttributes(typeof(CrmEntityMappingAttribute), true).FirstOrDefault();

            if (entityAttr != null)
            {
                var customEntityAttr = (CrmEntityMappingAttribute)entityAttr;

                // First throws InvalidOperationException if the type lacks an Id, Name, StateCode
                // or StatusCode property, and Add throws ArgumentException if two of these CRM
                // names coincide, e.g. an IDField equal to the NameField.
                propertiesMap.Add(customEntityAttr.IDField, properties.First(x => x.Name == "Id"));

                if (!string.IsNullOrEmpty(customEntityAttr.NameField))
                {
                    propertiesMap.Add(customEntityAttr.NameField, properties.First(x => x.Name == "Name"));
                }

                // statecode and statuscode are mapped for every type that has an entity attribute;
                // a field-mapped property with the same schema name replaces these entries in the
                // loop below.
                propertiesMap.Add("statecode", properties.First(x => x.Name == "StateCode"));
                propertiesMap.Add("statuscode", properties.First(x => x.Name == "StatusCode"));
            }

            properties.ForEach(x =>
            {
                var attr = x.GetCustomAttributes(typeof(CrmFieldMappingAttribute), false).FirstOrDefault();

                if (attr != null)
                {
                    var key = ((CrmFieldMappingAttribute)attr).SchemaName;

                    // Field mappings overwrite instead of calling Add, so a property mapped to the
                    // ID or name field, or two properties sharing a schema name, leave the last
                    // one seen in the map instead of throwing.
                    if (!propertiesMap.ContainsKey(key))
                    {
                        propertiesMap.Add(key, null);
                    }

                    propertiesMap[key] = x;
                }
            });

            // Entity attributes with no mapped property are ignored, and mapped properties with no
            // matching attribute keep whatever the constructor or the ConvertingFromEntity hook
            // gave them.
            foreach (var item in entity.Attributes)
            {
                if (propertiesMap.ContainsKey(item.Key))
                {
                    var sourceValue = GetValue(item.Value, item.Key, propertiesMap[item.Key].PropertyType);

                    // A null here comes from GetValue's catch, and it leaves the property
                    // untouched instead of writing null.
                    if (sourceValue == null)
                    {
                        continue;
                    }

                    try
                    {
                        propertiesMap[item.Key].SetValue(resultObject, sourceValue, null);
                    }
                    catch (Exception ex)
                    {
                        // Wraps the reflection failure, e.g. an Int32 value sent to a string
                        // property, with the value type, CRM name and target type; the original
                        // exception is kept as InnerException.
                        throw new ArgumentException(
                            string.Format("Attempt to write [{0}] value to field [{1}] with type [{2}] has failed",
                                          sourceValue.GetType(), item.Key, propertiesMap[item.Key].PropertyType), ex);
                    }
                }
            }

            // Copies the status as read from the entity into OrigStatusCode before the
            // ConvertedFromEntity hook runs, so the loaded value survives in OrigStatusCode even
            // if StatusCode changes afterwards.
            resultObject.OrigStatusCode = resultObject.StatusCode;

            resultObject.ConvertedFromEntity();

            return resultObject;
        }

        /// <summary>
        /// Получает значение для конкретного поля доменного объекта из соответствующего поля сырой сущности
        /// </summary>
        /// <param name="value">Значение поля сырой сущности</param>
        /// <param name="key">Наименование поля сырой сущности</param>
        /// <param name="targetType">Тип целевого поля доменного объекта</param>
        private object GetValue(object value, string key, Type targetType)
        {
            // The metadata match is exact and case-sensitive against the entity attribute key.
            var attrMetadata = attributes.FirstOrDefault(x => x.LogicalName == key);

            //attrMetadata must be not null, but DomainObjectContext can't provide attribute metadata
            if (attrMetadata == null)
            {
                System.Diagnostics.Debug.Assert(false);
            }

            var valueType = value.GetType();

            // Only short type names are compared, so a Guid value for a Guid property is returned
            // as it is. An int value for an int? property does not match, because the nullable
            // type's name is Nullable`1.
            if (valueType.Name == targetType.Name)
            {
                return value;
            }

            // Starts from a new default instance of the target type, e.g. 0 for int or Guid.Empty
            // for Guid; if a wrapper is not of the expected class, this default becomes the
            // result.
            var resultValue = Activator.CreateInstance(targetType);

            try
            {
                // Unwraps service wrappers: a lookup or owner gives its Guid, money its decimal,
                // an option set its integer. A field without metadata takes the value as it is.
                switch (attrMetadata != null ? attrMetadata.AttributeType : null)
                {
                    case AttributeTypeCode.Lookup:
                    case AttributeTypeCode.Owner:
                        // Example: an EntityReference whose Id is g yields g; the reference's
                        // entity name is dropped.
                        var entityReference = value as EntityReference;

                        if (entityReference != null)
                        {
                            resultValue = entityReference.Id;
                        }

                        break;

                    case AttributeTypeCode.Money:
                        var money = value as Money;

                        if (money != null)
                        {
                            resultValue = money.Value;
                        }

                        break;

                    // Example: OptionSetValue with Value 3, going to an int property, yields 3.
                    case AttributeTypeCode.Picklist:
                        var picklistValue = value as OptionSetValue;

                        if (picklistValue != null)
                        {
                            resultValue = picklistValue.Value;
                        }

                        break;

                    case AttributeTypeCode.Status:
                    case AttributeTypeCode.State:
                        // Status and state values are expected as OptionSetValue; anything else
                        // trips the debug assertion and returns the default instance.
                        var statusValue = value as OptionSetValue;

                        if (statusValue != null)
                        {
                            resultValue = statusValue.Value;
                        }
                        else
                        {
                            System.Diagnostics.Debug.Assert(false);
                        }

                        break;

                    default:
                        resultValue = value;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes null, which the caller treats as a signal to skip the
                // field.
                System.Diagnostics.Debug.Assert(false, ex.Message);
                return null;
            }

            return resultValue;
        }

        #endregion

        #region DomainObject = > Entity

        /// <summary>
        /// Создает сырую сущность из доменного объекта
        /// </summary>
        /// <param name="domainObject">Доменный объект</param>
        /// <param name="check">Тип проверки</param>
        /// <returns>Микрософт CRM Сущность</returns>
        public Entity CreateCrmEntityFrom(IDomainObject domainObject, CheckType check = CheckType.NoCheck)
        {
            // The collections are created up front so attributes can be added directly;
            // FormattedValues and RelatedEntities stay empty.
            var resultEntity = new Entity
            {
                Attributes = new AttributeCollection(),
                FormattedValues = new FormattedValueCollection(),
                RelatedEntities = new RelatedEntityCollection()
            };

            domainObject.ConvertingToEntity();

            var properties = domainObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).ToList();

            var mappingData = (CrmEntityMappingAttribute)domainObject.GetType().GetCustomAttributes(typeof(CrmEntityMappingAttribute), true).FirstOrDefault();

            // Without a CrmEntityMapping, LogicalName and Id stay at their defaults and only
            // field-mapped properties are written.
            if (mappingData != null)
            {
                resultEntity.LogicalName = mappingData.EntitySchemaName;

                if (!string.IsNullOrEmpty(mappingData.NameField))
                {
                    object obj = null;
                    // GetCrmValue's return flag is not checked here: the name attribute is added
                    // with whatever it left in obj, which is null if it set nothing.
                    GetCrmValue(mappingData.NameField, domainObject.Name, check, ref obj, mappingData.EntitySchemaName);
                    resultEntity.Attributes.Add(new KeyValuePair<string, object>()
                    {
                        Key = mappingData.NameField,
                        Value = obj
                    });
                }

                resultEntity.Id = domainObject.Id;
            }

            properties.ForEach(x =>
            {
                var attr = x.GetCustomAttributes(typeof(CrmFieldMappingAttribute), true).FirstOrDefault();

                if (attr != null)
                {
                    // IgnoreProperties holds property names, so it is matched case-sensitively
                    // against x.Name, not against the schema name.
                    if (mappingData != null && mappingData.IgnoreProperties != null && mappingData.IgnoreProperties.Contains(x.Name))
                    {
                        return;
                    }

                    var key = ((CrmFieldMappingAttribute)attr).SchemaName;

                    // State and status, in any letter case, are never written as ordinary
                    // attributes.
                    if (key.ToLower().Equals("statecode") || key.ToLower().Equals("statuscode"))
                    {
                        return;
                    }

                    var sourceValue = x.GetValue(domainObject, null);

                    object resultValue = null;
                    // A property is added only when GetCrmValue returns true; otherwise it is left
                    // out of the entity altogether.
                    if (GetCrmValue(key, sourceValue, check, ref resultValue, ((CrmFieldMappingAttribute)attr).SchemaName))
                    {
                        resultEntity.Attributes.Add(new KeyValuePair<string, object>()
                        {
                            Key = key,
                            Value = resultValue
                        });
                    }
                }
            });

            domainObject.ConvertedToEntity();

            return resultEntity;
        }

        #endregion
    }
}
