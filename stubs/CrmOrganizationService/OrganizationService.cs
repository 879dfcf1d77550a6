// Stand-in for the CRM organization service: the operations of its SOAP endpoint, done for real
// on the organization held in memory. Unknown entities, attributes, requests and statuses are
// refused with a fault.
using System.ServiceModel;

namespace CrmOrganizationService
{
    using SilverCrmSoap.CrmSdk;

    /// <summary>The service side of IOrganizationService: the same messages, answered at once.</summary>
    [ServiceContract(Namespace = "http://schemas.microsoft.com/xrm/2011/Contracts/Services", Name = "IOrganizationService")]
    public interface IOrganizationServiceHost
    {
        /// <summary>
        /// Retrieve, Associate and Disassociate, which the real IOrganizationService contract also
        /// has, are not part of this contract.
        /// </summary>
        [OperationContract]
        Guid Create(Entity entity);

        [OperationContract]
        void Update(Entity entity);

        [OperationContract]
        void Delete(string entityName, Guid id);

        [OperationContract]
        OrganizationResponse Execute(OrganizationRequest request);

        [OperationContract]
        EntityCollection RetrieveMultiple(QueryBase query);
    }

    public sealed class OrganizationService : IOrganizationServiceHost
    {
        private readonly Organization organization;
        private readonly QueryEngine queries;

        public OrganizationService(Organization organization)
        {
            this.organization = organization;
            queries = new QueryEngine(organization);
        }

        public static FaultException Fault(string format, params object[] args)
        {
            // This is a plain FaultException that carries only the message, unlike the real
            // service, which throws FaultException<OrganizationServiceFault> with an error code
            // and details.
            return new FaultException(string.Format(format, args));
        }

        public Guid Create(Entity entity)
        {
            lock (organization)
            {
                var values = CheckedValues(entity, x => x.IsValidForCreate);
                // A statuscode sent on create is dropped, and Add then sets the state's default
                // status, while the real service keeps a given status that is valid for the
                // initial state.
                values.Remove("statuscode");
                if (entity.Id != Guid.Empty)
                {
                    values[organization.Entity(entity.LogicalName).PrimaryIdAttribute] = entity.Id;
                }
                return organization.Add(entity.LogicalName, values);
            }
        }

        public void Update(Entity entity)
        {
            lock (organization)
            {
                var record = organization.Find(entity.LogicalName, entity.Id);
                foreach (var value in CheckedValues(entity, x => x.IsValidForUpdate))
                {
                    record[value.Key] = value.Value;
                }
            }
        }

        public void Delete(string entityName, Guid id)
        {
            lock (organization)
            {
                organization.Records[entityName].Remove(organization.Find(entityName, id));
            }
        }

        public EntityCollection RetrieveMultiple(QueryBase query)
        {
            lock (organization)
            {
                // Only QueryExpression is handled here. The real service also takes
                // FetchExpression and QueryByAttribute, which fail this cast.
                return queries.RetrieveMultiple((QueryExpression)query);
            }
        }

        public OrganizationResponse Execute(OrganizationRequest request)
        {
            lock (organization)
            {
                var response = new OrganizationResponse { ResponseName = request.RequestName };
                switch (request.RequestName)
                {
                    case "RetrieveEntity":
                        Add(response, "EntityMetadata", organization.Entity((string)request["LogicalName"]));
                        break;
                    case "RetrieveRelationship":
                        var name = (string)request["Name"];
                        if (!organization.Relationships.TryGetValue(name, out var relationship))
                        {
                            throw Fault("Could not find relationship with name {0}", name);
                        }
                        Add(response, "RelationshipMetadata", relationship);
                        break;
                    case "WhoAmI":
                        Add(response, "UserId", organization.UserId);
                        Add(response, "BusinessUnitId", organization.BusinessUnitId);
                        Add(response, "OrganizationId", organization.OrganizationId);
                        break;
                    case "RetrieveUserSettingsSystemUser":
                        Add(response, "Entity", UserSettings((Guid)request["EntityId"], (ColumnSet)request["ColumnSet"]));
                        break;
                    case "SetState":
                        SetState((EntityReference)request["EntityMoniker"], ((OptionSetValue)request["State"]).Value, ((OptionSetValue)request["Status"]).Value);
                        break;
                    case "FetchXmlToQueryExpression":
                        Add(response, "Query", queries.FromFetchXml((string)request["FetchXml"]));
                        break;
                    // Only these six messages are answered in this stub, and every other request
                    // the real service knows ends in a fault here.
                    default:
                        throw Fault("Unrecognized request name: {0}", request.RequestName);
                }
                return response;
            }
        }

        private static void Add(OrganizationResponse response, string key, object value)
        {
            response.Results.Add(new KeyValuePair<string, object> { Key = key, Value = value });
        }

        /// <summary>The entity's values, each attribute known and allowed by the given check.</summary>
        private Dictionary<string, object> CheckedValues(Entity entity, Func<AttributeMetadata, bool?> valid)
        {
            var values = new Dictionary<string, object>();
            foreach (var value in entity.Attributes)
            {
                var attribute = organization.Attribute(entity.LogicalName, value.Key);
                if (valid(attribute) != true)
                {
                    throw Fault("Attribute {0} of {1} cannot be set by this message", value.Key, entity.LogicalName);
                }
                values[value.Key] = value.Value;
            }
            return values;
        }

        private Entity UserSettings(Guid userId, ColumnSet columns)
        {
            var settings = organization.Records["usersettings"].FirstOrDefault(x => userId.Equals(x["systemuserid"]))
                ?? throw Fault("systemuser With Id = {0} Does Not Exist", userId);
            var entity = new Entity { LogicalName = "usersettings", Id = (Guid)settings["systemuserid"] };
            foreach (var value in settings.Where(x => columns.AllColumns || columns.Columns.Contains(x.Key)))
            {
                entity.Attributes.Add(new KeyValuePair<string, object> { Key = value.Key, Value = value.Value });
            }
            return entity;
        }

        /// <summary>Status -1 takes the state's default status; any other must belong to the state.</summary>
        private void SetState(EntityReference moniker, int state, int status)
        {
            var record = organization.Find(moniker.LogicalName, moniker.Id);
            var defaultStatus = organization.DefaultStatus(moniker.LogicalName, state);
            if (status == -1)
            {
                status = defaultStatus;
            }
            var statuses = ((EnumAttributeMetadata)organization.Attribute(moniker.LogicalName, "statuscode")).OptionSet.Options.OfType<StatusOptionMetadata>();
            if (!statuses.Any(x => x.Value == status && x.State == state))
            {
                throw Fault("{0} is not a valid status code for state code {1} on {2}", status, state, moniker.LogicalName);
            }
            record["statecode"] = new OptionSetValue { Value = state };
            record["statuscode"] = new OptionSetValue { Value = status };
        }
    }
}
