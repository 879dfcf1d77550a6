// Stand-in for the CRM organization service: the organization it holds (metadata, N:N
// relationships, the calling user and the records), loaded from a JSON file.
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.Json;

namespace CrmOrganizationService
{
    using SilverCrmSoap.CrmSdk;

    public sealed class Organization
    {
        public string Name { get; private set; }
        public Guid OrganizationId { get; private set; }
        public Guid BusinessUnitId { get; private set; }
        public Guid UserId { get; private set; }
        public int LanguageCode { get; private set; }
        public Dictionary<string, EntityMetadata> Metadata { get; } = new Dictionary<string, EntityMetadata>();
        public Dictionary<string, ManyToManyRelationshipMetadata> Relationships { get; } = new Dictionary<string, ManyToManyRelationshipMetadata>();

        /// <summary>Records by entity name; each record maps attribute names to service values.</summary>
        public Dictionary<string, List<Dictionary<string, object>>> Records { get; } = new Dictionary<string, List<Dictionary<string, object>>>();

        public static Organization Load(string path)
        {
            using var document = JsonDocument.Parse(File.ReadAllText(path));
            var root = document.RootElement;
            var organization = new Organization
            {
                Name = root.GetProperty("name").GetString(),
                OrganizationId = root.GetProperty("organizationId").GetGuid(),
                BusinessUnitId = root.GetProperty("businessUnitId").GetGuid(),
                UserId = root.GetProperty("userId").GetGuid(),
                LanguageCode = root.GetProperty("languageCode").GetInt32()
            };
            foreach (var entity in root.GetProperty("entities").EnumerateObject())
            {
                organization.Metadata.Add(entity.Name, organization.ReadMetadata(entity.Name, entity.Value));
                organization.Records.Add(entity.Name, new List<Dictionary<string, object>>());
            }
            foreach (var entity in root.GetProperty("entities").EnumerateObject())
            {
                if (!entity.Value.TryGetProperty("records", out var records))
                {
                    continue;
                }
                foreach (var record in records.EnumerateArray())
                {
                    var values = record.EnumerateObject().ToDictionary(x => x.Name, x => organization.ReadValue(entity.Name, x.Name, x.Value));
                    organization.Add(entity.Name, values);
                }
            }
            foreach (var relationship in root.GetProperty("relationships").EnumerateArray())
            {
                var metadata = relationship.Deserialize<ManyToManyRelationshipMetadata>();
                organization.Relationships.Add(metadata.SchemaName, metadata);
            }
            return organization;
        }

        /// <summary>
        /// Every entity gets its primary id, its primary name if it has one, and, unless it is
        /// stateless (an intersect entity, user settings), statecode and statuscode with the
        /// standard Active/Inactive options when the file gives none of its own.
        /// </summary>
        private EntityMetadata ReadMetadata(string name, JsonElement entity)
        {
            // Only LogicalName, PrimaryIdAttribute and Attributes are filled here.
            // PrimaryNameAttribute stays unset even when the file names a name attribute, and so
            // do the display names and other entity metadata the real service returns.
            var metadata = new EntityMetadata { LogicalName = name, PrimaryIdAttribute = entity.GetProperty("id").GetString() };
            var types = new Dictionary<string, string> { { metadata.PrimaryIdAttribute, "Uniqueidentifier" } };
            if (entity.TryGetProperty("name", out var nameField))
            {
                types[nameField.GetString()] = "String";
            }
            var stateless = entity.TryGetProperty("stateless", out var flag) && flag.GetBoolean();
            if (!stateless)
            {
                types["statecode"] = "State";
                types["statuscode"] = "Status";
            }
            if (entity.TryGetProperty("attributes", out var attributes))
            {
                foreach (var attribute in attributes.EnumerateObject())
                {
                    types[attribute.Name] = attribute.Value.GetString();
                }
            }
            var options = new Dictionary<string, JsonElement>();
            if (entity.TryGetProperty("options", out var optionSets))
            {
                foreach (var optionSet in optionSets.EnumerateObject())
                {
                    options[optionSet.Name] = optionSet.Value;
                }
            }
            var notForCreate = ReadNames(entity, "notValidForCreate").Append("statecode").ToList();
            var notForUpdate = ReadNames(entity, "notValidForUpdate").Append("statecode").Append(metadata.PrimaryIdAttribute).ToList();

            metadata.Attributes = types.Select(x =>
            {
                var parts = x.Value.Split(':');
                var type = Enum.Parse<AttributeTypeCode>(parts[0]);
                AttributeMetadata attribute;
                switch (type)
                {
                    case AttributeTypeCode.Lookup:
                    case AttributeTypeCode.Customer:
                    case AttributeTypeCode.Owner:
                        attribute = new LookupAttributeMetadata { Targets = parts[1].Split(',') };
                        break;
                    case AttributeTypeCode.Picklist:
                    case AttributeTypeCode.State:
                    case AttributeTypeCode.Status:
                        var enumAttribute = type == AttributeTypeCode.Picklist ? new PicklistAttributeMetadata()
                            : type == AttributeTypeCode.State ? (EnumAttributeMetadata)new StateAttributeMetadata() : new StatusAttributeMetadata();
                        enumAttribute.OptionSet = new OptionSetMetadata { Options = ReadOptions(type, options.TryGetValue(x.Key, out var o) ? o : (JsonElement?)null) };
                        attribute = enumAttribute;
                        break;
                    default:
                        // Attributes other than lookups and option sets are plain
                        // AttributeMetadata in this stub, while the real service returns typed
                        // metadata such as StringAttributeMetadata, which carries lengths and
                        // formats.
                        attribute = new AttributeMetadata();
                        break;
                }
                attribute.LogicalName = x.Key;
                attribute.AttributeType = type;
                attribute.IsValidForCreate = !notForCreate.Contains(x.Key);
                attribute.IsValidForUpdate = !notForUpdate.Contains(x.Key);
                return attribute;
            }).ToArray();
            return metadata;
        }

        private static IEnumerable<string> ReadNames(JsonElement entity, string property)
        {
            return entity.TryGetProperty(property, out var names) ? names.EnumerateArray().Select(x => x.GetString()) : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Options are [value, label] pairs; a state option adds its default status, a status
        /// option the state it belongs to.
        /// </summary>
        private OptionMetadataCollection ReadOptions(AttributeTypeCode type, JsonElement? options)
        {
            var rows = options.HasValue
                ? options.Value.EnumerateArray().Select(x => x.EnumerateArray().ToArray()).Select(x => (Value: x[0].GetInt32(), Label: x[1].GetString(), Link: x.Length > 2 ? x[2].GetInt32() : 0)).ToList()
                : type == AttributeTypeCode.State ? new[] { (Value: 0, Label: "Active", Link: 1), (Value: 1, Label: "Inactive", Link: 2) }.ToList()
                : new[] { (Value: 1, Label: "Active", Link: 0), (Value: 2, Label: "Inactive", Link: 1) }.ToList();
            var collection = new OptionMetadataCollection();
            foreach (var row in rows)
            {
                var option = type == AttributeTypeCode.State ? new StateOptionMetadata { DefaultStatus = row.Link }
                    : type == AttributeTypeCode.Status ? new StatusOptionMetadata { State = row.Link } : new OptionMetadata();
                option.Value = row.Value;
                var label = new LocalizedLabel { Label = row.Label, LanguageCode = LanguageCode };
                option.Label = new Label { LocalizedLabels = new ObservableCollection<LocalizedLabel> { label }, UserLocalizedLabel = label };
                collection.Add(option);
            }
            return collection;
        }

        /// <summary>Turns a JSON value into the service value of the attribute's type.</summary>
        private object ReadValue(string entityName, string attributeName, JsonElement value)
        {
            var attribute = Attribute(entityName, attributeName);
            if (value.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            switch (attribute.AttributeType.Value)
            {
                case AttributeTypeCode.Uniqueidentifier:
                    return value.GetGuid();
                case AttributeTypeCode.Lookup:
                case AttributeTypeCode.Customer:
                case AttributeTypeCode.Owner:
                    // A Customer or Owner value always takes the first listed target as its entity
                    // name, whereas the real service keeps the entity the reference actually
                    // points to. Name is left unset too, though the real service fills it in
                    // retrieved lookups.
                    return new EntityReference { Id = value.GetGuid(), LogicalName = ((LookupAttributeMetadata)attribute).Targets[0] };
                case AttributeTypeCode.Picklist:
                case AttributeTypeCode.State:
                case AttributeTypeCode.Status:
                    return new OptionSetValue { Value = value.GetInt32() };
                case AttributeTypeCode.Money:
                    return new Money { Value = value.GetDecimal() };
                case AttributeTypeCode.Integer:
                    return value.GetInt32();
                case AttributeTypeCode.Double:
                    return value.GetDouble();
                case AttributeTypeCode.Decimal:
                    return value.GetDecimal();
                case AttributeTypeCode.Boolean:
                    return value.GetBoolean();
                case AttributeTypeCode.DateTime:
                    return DateTime.Parse(value.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                default:
                    return value.GetString();
            }
        }

        /// <summary>Stores a new record: its id, state 0 and that state's default status.</summary>
        public Guid Add(string entityName, Dictionary<string, object> values)
        {
            var metadata = Entity(entityName);
            var id = values.TryGetValue(metadata.PrimaryIdAttribute, out var given) && given is Guid guid && guid != Guid.Empty ? guid : Guid.NewGuid();
            values[metadata.PrimaryIdAttribute] = id;
            if (metadata.Attributes.Any(x => x.LogicalName == "statecode"))
            {
                var state = values.TryGetValue("statecode", out var s) && s != null ? ((OptionSetValue)s).Value : 0;
                values["statecode"] = new OptionSetValue { Value = state };
                if (!values.TryGetValue("statuscode", out var status) || status == null)
                {
                    values["statuscode"] = new OptionSetValue { Value = DefaultStatus(entityName, state) };
                }
            }
            Records[entityName].Add(values);
            return id;
        }

        public Dictionary<string, object> Find(string entityName, Guid id)
        {
            var key = Entity(entityName).PrimaryIdAttribute;
            return Records[entityName].FirstOrDefault(x => id.Equals(x[key]))
                ?? throw OrganizationService.Fault("{0} With Id = {1} Does Not Exist", entityName, id);
        }

        public int DefaultStatus(string entityName, int state)
        {
            var option = ((EnumAttributeMetadata)Attribute(entityName, "statecode")).OptionSet.Options.OfType<StateOptionMetadata>().FirstOrDefault(x => x.Value == state)
                ?? throw OrganizationService.Fault("{0} is not a valid state code on {1}", state, entityName);
            return option.DefaultStatus.Value;
        }

        public EntityMetadata Entity(string entityName)
        {
            if (entityName == null || !Metadata.TryGetValue(entityName, out var metadata))
            {
                throw OrganizationService.Fault("Could not find entity with name {0}", entityName);
            }
            return metadata;
        }

        public AttributeMetadata Attribute(string entityName, string attributeName)
        {
            return Entity(entityName).Attributes.FirstOrDefault(x => x.LogicalName == attributeName)
                ?? throw OrganizationService.Fault("'{0}' entity doesn't contain attribute with Name = '{1}'.", entityName, attributeName);
        }
    }
}
