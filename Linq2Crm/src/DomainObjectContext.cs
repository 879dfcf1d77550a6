/*
 * Runs data requests for domain objects against a shared organization service and reports each
 * result to the request's callback as a response object, starting queued requests one at a time.
 * Execute adds requests to requestQueue under a lock, and BeginExecuteQueueItem starts the head
 * request only while operationCounter is zero. Each request handler raises that counter on entry
 * and lowers it through DecrementCounter when its last nested callback is done; at zero,
 * DecrementCounter runs any parked batch postback and starts the next queued request. Entity
 * metadata from the server is cached in _attributesList and has to be loaded, usually through
 * ExecuteWithAttributeRequest, before a DomainObjectFactory is built for that entity. Updates and
 * inserts chain into a state change, WhoAmI chains into a user-settings request, and IsBusy
 * follows whether any counted operation is still outstanding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Linq2Crm.Interpreter;
using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.Attributes;
using Linq2Crm.ObjectModel.DomainObject;
using Linq2Crm.Request;
using Linq2Crm.Request.SpecificRequest;
using Linq2Crm.Helper;
using System.Reflection;
using System.Threading;
using SilverCrmSoap.CrmSdk.Extension;
using ManyToManyRelationshipMetadata = SilverCrmSoap.CrmSdk.ManyToManyRelationshipMetadata;
using System.Threading.Tasks;

namespace Linq2Crm
{
    using SilverCrmSoap.CrmSdk;

    public sealed partial class DomainObjectContext
    {
        /// <summary>
        /// Every server call in the methods here goes through this static service. While it is
        /// null, Instance returns null and no context exists.
        /// </summary>
        public static IOrganizationService OrganizationService { get; set; }

        /// <summary>
        /// Lazy built from a factory uses its default thread-safe mode, so the private constructor
        /// runs at most once even if several threads read Instance at the same time.
        /// </summary>
        private static readonly Lazy<DomainObjectContext> InstanceHolder = new Lazy<DomainObjectContext>(() => new DomainObjectContext());

        public static DomainObjectContext Instance
        {
            get
            {
                // Returns null while no service is set. The first read after a service is set
                // creates the single context, and later reads return that same object even if the
                // service is replaced.
                return OrganizationService == null ? null : InstanceHolder.Value;
            }
        }

        /// <summary>
        /// Gets/Sets how many record should be returned at once when using RetrieveMultiple,
        /// After all records is got, server raises data loaded event
        /// </summary>
        /// <value>
        /// Count of records to be got at once, by default 250 records is got
        /// </value>
        public int GetRecordsSeed
        {
            get;
            set;
        }

        /// <summary>
        /// The busy flag is stored as an int, 1 for busy and 0 for idle, so that Interlocked can
        /// swap it.
        /// </summary>
        private static int isBusy;
        public static bool IsBusy
        {
            get
            {
                return isBusy == 1;
            }

            set
            {
                var v = value ? 1 : 0;
                // The current field value is used as the comparand, so the swap normally stores v
                // and returns the prior value. oldState therefore tells whether the flag really
                // changed.
                var oldState = Interlocked.CompareExchange(ref isBusy, v, isBusy);

                // The event is raised only on a real change. Repeated IncrementCounter calls while
                // the context is already busy raise nothing.
                if (oldState != v)
                {
                    // Becoming busy is reported at once, on the calling thread.
                    if (value)
                    {
                        OnIsBusyChanged(EventArgs.Empty);
                    }
                    else
                    {
                        // Becoming idle is reported from a pool task after a 100 ms pause. By the
                        // time handlers run, IsBusy may already be true again.
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            System.Threading.Thread.Sleep(100);
                            OnIsBusyChanged(EventArgs.Empty);
                        });
                    }
                }
            }
        }


        public static event EventHandler IsBusyChanged;
        private static void OnIsBusyChanged(EventArgs e)
        {
            // Reads the delegate field through Interlocked to take one snapshot, so a handler
            // removed on another thread between the null check and the call cannot clear it. The
            // event is static, so it is raised with a null sender.
            var handler = Interlocked.CompareExchange(ref IsBusyChanged, null, null);
            if (handler != null) handler(null, e);
        }

        /// <summary>
        /// Holds requests waiting to start, in arrival order. It is also the lock object shared by
        /// Execute and DecrementCounter, so enqueuing, counting down and starting the next request
        /// never interleave.
        /// </summary>
        private Queue<RequestBase> requestQueue = new Queue<RequestBase>();
        /// <summary>
        /// Holds one entry per batch passed to Execute with a postback. Each entry keeps how many
        /// more dequeues it waits for, and only the head entry is counted down.
        /// </summary>
        private Queue<CountedActionCallback> CompleteQueuePostback;
        /// <summary>
        /// Counts operations started and not yet finished, nested ones included. A queued request
        /// starts only while this is zero.
        /// </summary>
        private int operationCounter;
        /// <summary>
        /// Holds the batch postback parked by BeginExecuteQueueItem. DecrementCounter clears it and
        /// runs it when the counter next falls to zero.
        /// </summary>
        private Action callback;

        /// <summary>
        /// Caches entity metadata under the name it was requested with, and entries are only ever
        /// added. Factories are built from an entry's Attributes, so callers read it only after
        /// that entity has been loaded.
        /// </summary>
        private readonly Dictionary<string, EntityMetadata> _attributesList = new Dictionary<string, EntityMetadata>();
        /// <summary>
        /// Caches many-to-many relationship metadata by relationship name, so each relationship is
        /// looked up from the server once.
        /// </summary>
        private readonly Dictionary<string, ManyToManyRelationshipMetadata> _manyToManyRelationshipMetadatas = new Dictionary<string, ManyToManyRelationshipMetadata>();


        /// <summary>
        /// The constructor is private, so the only instance comes from InstanceHolder. 250 records
        /// per retrieval is the starting value.
        /// </summary>
        private DomainObjectContext()
        {
            CompleteQueuePostback = new Queue<CountedActionCallback>();
            GetRecordsSeed = 250;
        }

        /// <summary>
        /// Answers a many-to-many request with a map from first-entity ids to the related
        /// second-entity ids. The relationship metadata supplies the intersect entity and attribute
        /// names; it is fetched and cached on first use, and later calls go straight to
        /// GetRelationShip. The counter raised here is lowered on the failure paths below or in
        /// ExecuteRelationshipRequestCompleted.
        /// </summary>
        internal void ExecuteRelationshipRequest(ManyToManyRelationshipRequest request)
        {
            IncrementCounter();
            if (!_manyToManyRelationshipMetadatas.ContainsKey(request.ManyToManyRelationshipName))
            {
                // RetrieveRelationship looks the relationship up by Name, and
                // RetrieveAsIfPublished set to false asks for published metadata only.
                var retrieveRelationShipRequest = new OrganizationRequest
                {
                    RequestName = "RetrieveRelationship",
                    Parameters =
                        {
                            new KeyValuePair<string, object>
                            {
                                Key = "Name",
                                Value = request.ManyToManyRelationshipName
                            },
                            new KeyValuePair<string, object>
                            {
                                Key = "MetadataId",
                                Value = Guid.Empty
                            },
                            new KeyValuePair<string, object>
                            {
                                Key = "RetrieveAsIfPublished",
                                Value = false
                            }
                        }
                };

                OrganizationService.BeginExecute(retrieveRelationShipRequest, ar =>
                {
                    OrganizationResponse response;
                    try
                    {
                        // EndExecute rethrows a server or transport failure. The failure goes to
                        // the callback, the counter is released, and nothing is cached.
                        response = OrganizationService.EndExecute(ar);
                    }
                    catch (Exception ex)
                    {

                        if (request.Callback != null)
                        {
                            request.Callback(new ManyToManyRelationshipResponse { Error = ex, Successful = false });
                        }
                        DecrementCounter();
                        return;
                    }

                    // Only a first result holding many-to-many metadata is accepted. An empty
                    // result or any other metadata type ends in an ArgumentException response.
                    if ((response.Results.Count != 0) && (response.Results[0].Value is ManyToManyRelationshipMetadata))
                    {
                        var v = (ManyToManyRelationshipMetadata)response.Results[0].Value;
                        // Checked again because another request for the same relationship may have
                        // cached it while this reply was pending, and Add throws on a duplicate
                        // key.
                        if (!_manyToManyRelationshipMetadatas.ContainsKey(request.ManyToManyRelationshipName))
                        {
                            _manyToManyRelationshipMetadatas.Add(request.ManyToManyRelationshipName, v);
                        }
                        // The counter stays raised here; the completion of GetRelationShip lowers
                        // it.
                        GetRelationShip(request, v);
                    }
                    else
                    {
                        if (request.Callback != null)
                        {
                            request.Callback(new ManyToManyRelationshipResponse
                            {
                                Error = new ArgumentException("Metadata doesn't belong to ManyToMany relationship"),
                                Successful = false
                            });
                        }
                        DecrementCounter();
                    }
                }, request);
            }
            else
            {
                // Cached metadata skips the lookup. The counter raised above is lowered by
                // ExecuteRelationshipRequestCompleted.
                GetRelationShip(request, _manyToManyRelationshipMetadatas[request.ManyToManyRelationshipName]);
            }
        }

        /// <summary>
        /// Queries every row of the intersect entity and adds an In condition for each side whose
        /// id filter is non-empty. A null or empty filter adds no condition on that side, so with
        /// both filters empty every pair in the relationship comes back.
        /// </summary>
        private void GetRelationShip(ManyToManyRelationshipRequest request, ManyToManyRelationshipMetadata data)
        {
            QueryExpression qe = new QueryExpression
            {
                Criteria = new FilterExpression()
            };
            if (request.FirstEntityFilter != null && request.FirstEntityFilter.Any())
            {
                ConditionExpression fec = new ConditionExpression();
                fec.AttributeName = data.Entity1IntersectAttribute;
                fec.Operator = ConditionOperator.In;
                fec.Values = new ObservableCollection<object>(request.FirstEntityFilter.Cast<object>());
                qe.Criteria.Conditions.Add(fec);
            }
            if (request.SecondEntityFilter != null && request.SecondEntityFilter.Any())
            {
                ConditionExpression sec = new ConditionExpression();
                sec.AttributeName = data.Entity2IntersectAttribute;
                sec.Operator = ConditionOperator.In;
                sec.Values = new ObservableCollection<object>(request.SecondEntityFilter.Cast<object>());
                qe.Criteria.Conditions.Add(sec);
            }
            qe.EntityName = data.IntersectEntityName;
            qe.ColumnSet = new ColumnSet { AllColumns = true };
            // Stored on the request because the completion receives only the request, through
            // AsyncState, and needs to know which attributes hold the two ids.
            request.InnerMetadata = data;
            OrganizationService.BeginRetrieveMultiple(qe, ExecuteRelationshipRequestCompleted, request);
        }

        /// <summary>
        /// Groups the intersect rows by first-entity id. For rows (A,X), (A,Y) and (B,X) the result
        /// is A -&gt; [X, Y] and B -&gt; [X]. Any exception while reading the rows turns the whole
        /// response into a failure.
        /// </summary>
        private void ExecuteRelationshipRequestCompleted(IAsyncResult ar)
        {
            var request = (ManyToManyRelationshipRequest)ar.AsyncState;
            var response = new ManyToManyRelationshipResponse();
            try
            {
                var ec = OrganizationService.EndRetrieveMultiple(ar);
                foreach (Entity e in ec.Entities)
                {
                    Guid left = e.GetAttributeValue<Guid>(request.InnerMetadata.Entity1IntersectAttribute);
                    if (!response.Results.ContainsKey(left))
                    {
                        response.Results.Add(left, new List<Guid>());
                    }
                    response.Results[left].Add(e.GetAttributeValue<Guid>(request.InnerMetadata.Entity2IntersectAttribute));
                }
                response.Successful = true;
            }
            catch (Exception ex)
            {
                response.Error = ex;
                response.Successful = false;
            }
            // The callback runs before the counter is lowered. Work it starts directly therefore
            // keeps the counter above zero, and the next queued request waits for that work too.
            if (request.Callback != null)
            {
                request.Callback(response);
            }
            DecrementCounter();
        }
        
        /// <summary>
        /// Sends any prebuilt organization request and returns its result parameters as a
        /// dictionary.
        /// </summary>
        internal void ExecuteOrganizationRequest(OrganizationRequestWrapper request)
        {
            IncrementCounter();
            // The wrapper travels as AsyncState so the completion can find its callback.
            OrganizationService.BeginExecute(request.OrganizationRequest, EndExecuteOrganizationRequestCompleted, request);
        }

        private void EndExecuteOrganizationRequestCompleted(IAsyncResult ar)
        {
            var request = (OrganizationRequestWrapper)ar.AsyncState;
            var response = new OrganizationResponseWrapper();
            try
            {
                var oResponse = OrganizationService.EndExecute(ar);
                // ToDictionary throws on a repeated key, and the catch turns that into a failed
                // response.
                response.Results = oResponse.Results.ToDictionary(x => x.Key, z => z.Value);
                response.Successful = true;

            }
            catch (Exception ex)
            {
                response.Error = ex;
                response.Successful = false;
            }

            if (request.Callback != null)
            {
                request.Callback(response);
            }
            DecrementCounter();
        }

        /// <summary>
        /// Fetches the given user's settings record through RetrieveUserSettingsSystemUser, keyed
        /// by the user id. The completion copies the record's attributes into the response.
        /// </summary>
        internal void ExecuteSettingsRequest(SettingsRequest request)
        {
            IncrementCounter();
            OrganizationRequest userSettingsRequest = new OrganizationRequest
            {
                RequestName = "RetrieveUserSettingsSystemUser"
            };
            userSettingsRequest.Parameters.Add(new KeyValuePair<string, object>
            {
                Key = "EntityId",
                Value = request.UserId
            });
            userSettingsRequest.Parameters.Add(
                new KeyValuePair<string, object>
                {
                    Key = "ColumnSet",
                    Value = new ColumnSet
                    {
                        AllColumns = true,
                        Columns = new ObservableCollection<string>
                        {
                            "dateformatstring",
                            "dateseparator",
                            "systemusertimezoneruleversionnumber",
                            "systemuserbasecurrencyprecision",
                            "calendartype",
                            "currencyformatcode",
                            "systemusercurrencyname",
                            "currencysymboltext",
                            "timeformatcode",
                            "systemusercurrencydisplayname",
                            "defaultcalendarview",
                            "dateformatcode",
                            "timeformatstring",
                            "increasinglysymbolicdateformat",
                            "dateandtimepattern",
                            "numberformat",
                            "timezonebias",
                            "dstbegintime",
                            "dstend",
                            "localeid",
                            "timeseparator",
                            "utcconversiontimezonecode",
                            "uilanguageid",
                            "justificationpattern",
                            "systemuserbasecurrencypricingsystemcode",
                            "dstendruleindex",
                            "shortdateandtimepattern",
                            "usercurrencycode",
                            "weekstartdaycode",
                            "systemusercurrencysymbol",
                            "dstbegin",
                            "dstday",
                            "dstendtime",
                            "utcdstbeginbias",
                            "dstbeginruleindex",
                            "systemuserbasecurrencydisplayname",
                            "systemuserbasecurrencysymbol",
                            "systemuserbasecurrencyname",
                            "numberformatcode",
                            "dstbeginminutes",
                            "systemusertimezonename",
                            "dstendminutes",
                            "utcdstendbias"
                        }
                    }
                });

            // The counter raised above is lowered in ExecuteSettingsRequestCompleted, after the
            // callback has run.
            OrganizationService.BeginExecute(userSettingsRequest, ExecuteSettingsRequestCompleted, request);
        }

        private void ExecuteSettingsRequestCompleted(IAsyncResult ar)
        {
            var request = (SettingsRequest)ar.AsyncState;
            var response = new SettingsResponse();
            try
            {
                var result = OrganizationService.EndExecute(ar);
                // The first result is expected to be the settings entity. An empty result makes
                // First throw, and a non-entity value reaches the explicit exception; both end as
                // a failed response.
                var entity = result.Results.First().Value as Entity;
                if (entity != null)
                {
                    // UserSettings receives exactly the attributes the server returned, under
                    // their logical names.
                    foreach (KeyValuePair<string, object> keyValue in entity.Attributes)
                    {
                        response.UserSettings.Add(keyValue.Key, keyValue.Value);
                    }
                    response.Successful = true;
                }
                else
                    throw new Exception("Cannot get user settings");

            }
            catch (Exception ex)
            {
                response.Error = ex;
                response.Successful = false;
            }

            if (request.Callback != null)
            {
                request.Callback(response);
            }
            DecrementCounter();
        }

        /// <summary>
        /// Asks who the current user is, then chains a settings request for that user. The counter
        /// raised here stays held until the chained callback or the catch below lowers it.
        /// </summary>
        internal void ExecuteWhoAmIRequest(WhoAmIRequestWrapper request)
        {
            IncrementCounter();
            OrganizationService.BeginExecute(request.WhoAmIRequest, ExecuteWhoAmIRequestComleted, request);
        }

        private void ExecuteWhoAmIRequestComleted(IAsyncResult ar)
        {
            var request = (WhoAmIRequestWrapper)ar.AsyncState;
            var response = new WhoAmIResponseWrapper();
            try
            {
                OrganizationResponse result = OrganizationService.EndExecute(ar);
                // Each value is cast straight to Guid, so a value that is not a Guid makes the
                // cast throw, and the catch reports it.
                response.BusinessUnitId = (Guid)result["BusinessUnitId"];
                response.OrganizationId = (Guid)result["OrganizationId"];
                response.UserId = (Guid)result["UserId"];

                SettingsRequest settingsRequest = Request.SpecificRequest.SettingsRequest.Create(response.UserId);
                // The callback marks success first and downgrades it if the settings call failed,
                // so the WhoAmI ids stay in the response either way. It lowers the counter raised
                // by ExecuteWhoAmIRequest before the settings completion lowers its own, so the
                // count reaches zero only after both are done.
                settingsRequest.Callback = settingsResponse =>
                {
                    response.Successful = true;
                    response.UserSettings = settingsResponse.UserSettings;
                    if (!settingsResponse.Successful)
                    {
                        response.Error = settingsResponse.Error;
                        response.Successful = false;
                    }

                    if (request.Callback != null)
                    {
                        request.Callback(response);
                    }
                    DecrementCounter();
                };
                // Called directly rather than through the queue, so it starts even though this
                // request still holds the counter.
                ExecuteSettingsRequest(settingsRequest);
            }
            catch (Exception ex)
            {
                response.Error = ex;
                response.Successful = false;
                if (request.Callback != null)
                {
                    request.Callback(response);
                }
                DecrementCounter();
            }
        }
        /// <summary>
        /// Runs a LINQ query for domain objects. The expression is translated to a QueryExpression,
        /// and filters that cannot match return an empty result. Metadata for the main entity and
        /// the link aliases is then loaded, and the selected columns are checked before the server
        /// query starts.
        /// </summary>
        internal void ExecuteGetRequest(GetRequest request)
        {
            IncrementCounter();
            ExpressionInterpreter eInterpreter = new ExpressionInterpreter();
            var eResult = eInterpreter.LinQToQueryExpression(request.Query.Expression);
            QueryExpression multiQuery = eResult.QueryExpression;
            // An In condition with an empty value list anywhere in the filter tree can match no
            // row. A successful empty list is then returned without any server call.
            if (!IsProperFilter(multiQuery.Criteria))
            {
                GetResponse getResponse = new GetResponse { Successful = true, Items = new List<IDomainObject>() };
                if (request.Callback != null)
                {
                    request.Callback(getResponse);
                }
                DecrementCounter();
                return;
            }
            // The main entity name comes first, followed by the alias of each link entity at any
            // depth. All are loaded into the cache in that order.
            List<string> schemaNames = new List<string> { multiQuery.EntityName };
            schemaNames.AddRange(GetLinkedEntitiesNames(multiQuery.LinkEntities));
            ExecuteWithAttributeRequest(ex =>
            {
                if (ex != null)
                {
                    GetResponse response = new GetResponse { Error = ex, Successful = false };
                    if (request.Callback != null)
                    {
                        request.Callback(response);
                    }
                    DecrementCounter();
                    return;
                }
                // Only the main entity's columns are checked. The first unknown column fails the
                // whole request, with both the column name and the entity name in the message.
                foreach (string column in multiQuery.ColumnSet.Columns)
                {
                    if (!_attributesList[multiQuery.EntityName].Attributes.Any(x => x.LogicalName.Equals(column)))
                    {
                        var response = new GetResponse();
                        response.Error = new ArgumentOutOfRangeException("column", String.Format("Entity {1} doesn't contain column with name {0}", column, multiQuery.EntityName));
                        response.Successful = false;
                        if (request.Callback != null)
                        {
                            request.Callback(response);
                        }
                        DecrementCounter();
                        return;
                    }
                }
                // The counter stays raised until ExecuteGetRequestCompleted runs.
                OrganizationService.BeginRetrieveMultiple(multiQuery, ExecuteGetRequestCompleted, request);
            }, schemaNames.ToArray());

        }

        /// <summary>
        /// Collects link entity aliases depth first. A link without an alias adds nothing itself,
        /// but its nested links are still visited. A link aliased a that contains one aliased b
        /// yields [a, b].
        /// </summary>
        private IEnumerable<string> GetLinkedEntitiesNames(IEnumerable<LinkEntity> linkEntities)
        {
            List<string> result = new List<string>();

            if (linkEntities == null || !linkEntities.Any())
            {
                return result;
            }

            foreach (LinkEntity linkEntity in linkEntities)
            {
                if (!String.IsNullOrEmpty(linkEntity.EntityAlias))
                {
                    result.Add(linkEntity.EntityAlias);
                }
                if (linkEntity.LinkEntities != null && linkEntity.LinkEntities.Any())
                {
                    result.AddRange(GetLinkedEntitiesNames(linkEntity.LinkEntities));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false when any In condition in this filter, or in any nested filter, has no
        /// values. A null filter counts as proper, and conditions with other operators are not
        /// inspected.
        /// </summary>
        private bool IsProperFilter(FilterExpression criteria)
        {
            if (criteria == null)
            {
                return true;
            }

            foreach (ConditionExpression conditionExpression in criteria.Conditions)
            {
                if (conditionExpression.Operator == ConditionOperator.In)
                {
                    if (!conditionExpression.Values.Any())
                    {
                        return false;
                    }
                }
            }
            if (criteria.Filters != null && criteria.Filters.Any())
            {
                foreach (FilterExpression filterExpression in criteria.Filters)
                {
                    if (!IsProperFilter(filterExpression))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Loads one entity's attribute metadata with RetrieveEntity and caches it under the given
        /// name, then calls postAction with the error or with null.
        /// </summary>
        private void RetrieveAttributeList(string entity, Action<Exception> postAction)
        {
            IncrementCounter();
            OrganizationRequest req = new OrganizationRequest { RequestName = "RetrieveEntity" };

            req.Parameters.Add(new KeyValuePair<String, Object> { Key = "EntityFilters", Value = EntityFilters.Attributes });
            req.Parameters.Add(new KeyValuePair<String, Object> { Key = "LogicalName", Value = entity });
            req.Parameters.Add(new KeyValuePair<String, Object> { Key = "MetadataId", Value = Guid.Empty });
            req.Parameters.Add(new KeyValuePair<String, Object> { Key = "RetrieveAsIfPublished", Value = false });


            OrganizationService.BeginExecute(req, ar =>
            {
                Exception error = null;
                try
                {
                    OrganizationResponse response = OrganizationService.EndExecute(ar);
                    // The ContainsKey check lets two overlapping loads of the same entity both
                    // finish without Add throwing. The first reply to arrive is the one kept.
                    if (response.Results.Any() && !_attributesList.ContainsKey(entity))
                        _attributesList.Add(entity, (EntityMetadata)response.Results.First().Value);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                // postAction runs after the try block, so it is called once, with the error or null.
                postAction(error);
                DecrementCounter();
            }, null);
        }

        /// <summary>
        /// Removes a domain object, either by deactivating it or by deleting the record, as
        /// DeleteMethod chooses.
        /// </summary>
        internal void ExecuteDeleteRequest(DeleteRequest request)
        {
            IncrementCounter();
            if (!request.Entity.OrigStatusCode.HasValue) //object is new and hasn't been in a server so we don't have to delete it
            {
                DeleteResponse response = new DeleteResponse { Successful = true };
                if (request.Callback != null)
                {
                    request.Callback(response);
                }
                DecrementCounter();
                return;
            }
            // The parsed type supplies the entity logical name that is used for the metadata cache
            // and for the server calls.
            AttributeParser aParser = new AttributeParser(request.DomainObjectType);
            AnalyzeResult analyzeResults = aParser.AnalyzeType();

            switch (request.DeleteMethod)
            {
                case DeleteRequest.DeleteType.ChangeStatus:
                    // Deactivation needs the status metadata to find the default inactive status,
                    // so that metadata is loaded first.
                    ExecuteWithAttributeRequest(ex =>
                    {
                        if (ex != null)
                        {
                            DeleteResponse dResponse = new DeleteResponse
                            {
                                Error = ex,
                                Successful = false
                            };
                            if (request.Callback != null)
                            {
                                request.Callback(dResponse);
                            }
                            DecrementCounter();
                            return;
                        }
                        DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);
                        var dStatuses = factory.GetDefaultStatuses();
                        // Moves the record to Inactive with that state's default status.
                        // ExecuteSetStatusRequest reads the cache directly, which is why the load
                        // above has to finish before this call.
                        SetStatusRequest ssRequest = new SetStatusRequest(request.DomainObjectType, RecordStateCode.Inactive,
                            dStatuses[RecordStateCode.Inactive]);
                        ssRequest.Entity = request.Entity;
                        // Maps the state-change result onto a delete response and lowers the
                        // counter this method raised. ExecuteSetStatusRequest lowers its own
                        // counter after this callback returns.
                        ssRequest.Callback = response =>
                        {
                            DeleteResponse dResponse = new DeleteResponse
                            {
                                Error = response.Error,
                                Successful = response.Successful
                            };
                            if (request.Callback != null)
                            {
                                request.Callback(dResponse);
                            }
                            DecrementCounter();
                        };
                        // Runs directly, not through the queue, while this delete still holds the
                        // counter.
                        ExecuteSetStatusRequest(ssRequest);
                    }, analyzeResults.EntityName);


                    break;
                case DeleteRequest.DeleteType.Delete:
                    // Deletes the record by logical name and id. ExecuteDeleteRequestCompleted
                    // reports the result and lowers the counter.
                    OrganizationService.BeginDelete(analyzeResults.EntityName, request.Entity.Id, ExecuteDeleteRequestCompleted, request);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Decides whether a SetState call is needed, and with which state and status, then checks
        /// the status against the entity's status option set. It then sends SetState or reports
        /// success without a server call. It reads the metadata cache directly, so the entity has
        /// to be loaded first, as the callers here do.
        /// </summary>
        internal void ExecuteSetStatusRequest(SetStatusRequest request)
        {
            IncrementCounter();
            AttributeParser aParser = new AttributeParser(request.DomainObjectType);
            AnalyzeResult analyzeResults = aParser.AnalyzeType();
            DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);
            // Holds the status labels grouped by state; each state maps its status codes to names.
            var dict = factory.GetStatusList();
            // StatusCode == -1 -- default Status code 
            bool changeStatus = false;
            // An explicit status is applied when three things hold: the entity's status is not the
            // default marker, the requested status differs from the last saved one, and some state
            // lists it. The state then becomes whichever state owns that status. For example, with
            // Active {1} and Inactive {2}, a saved status of 1 and a requested status of 2, the
            // state becomes Inactive and SetState is sent with 2.
            if (request.Entity.StatusCode != -1 && !(request.Entity.OrigStatusCode == request.StatusCode &&
                                                      request.Entity.OrigStatusCode != null) &&
                dict.Any(x => x.Value.Any(z => z.Key == request.StatusCode)))
            {
                request.StateCode = (int)dict.FirstOrDefault(x => x.Value.ContainsKey(request.StatusCode)).Key;
                changeStatus = true;
            }
            else
            {
                // Otherwise the state is changed only when the last known status does not belong
                // to the state the request asks for. The status code is then -1, meaning the
                // server picks that state's default status.
                if (request.StateCode == (int)RecordStateCode.Active)
                {
                    var statuses = dict[RecordStateCode.Active];
                    if (!statuses.Any(x => x.Key == request.Entity.OrigStatusCode))
                    {
                        request.StateCode = (int)RecordStateCode.Active;
                        request.StatusCode = -1;
                        changeStatus = true;
                    }

                }

                if (request.StateCode == (int)RecordStateCode.Inactive)
                {
                    var statuses = dict[RecordStateCode.Inactive];
                    if (!statuses.Any(x => x.Key == request.Entity.OrigStatusCode))
                    {
                        request.StateCode = (int)RecordStateCode.Inactive;
                        request.StatusCode = -1;
                        changeStatus = true;
                    }
                }

            }
            // A status code that no state lists is rejected without a server call. A status of -1
            // passes this check because it asks for the default.
            if (request.StatusCode != -1 && dict.All(x => x.Value.All(z => z.Key != request.StatusCode)))
            {
                SetStatusResponse response = new SetStatusResponse
                {
                    Successful = false,
                    Error = new ArgumentOutOfRangeException("StatusCode", String.Format("StatusOptionSet doesn't contain StatusCode ({0}) for specified State({1})", request.StatusCode, request.StateCode))
                };
                if (request.Callback != null)
                    request.Callback(response);
                DecrementCounter();
            }
            else
            {
                // With no change decided above, the saved state already fits the request, so
                // success is reported at once.
                if (changeStatus)
                {
                    OrganizationRequest setStateRequest = new OrganizationRequest
                    {
                        RequestName = "SetState",
                        Parameters = new ParameterCollection()
                    };
                    // SetState takes the record reference, the target state and the target status,
                    // all as settled above.
                    setStateRequest["EntityMoniker"] = new EntityReference
                    {
                        LogicalName = analyzeResults.EntityName,
                        Id = request.Entity.Id
                    };
                    setStateRequest["State"] = new OptionSetValue
                    {
                        Value = request.StateCode
                    };
                    setStateRequest["Status"] = new OptionSetValue
                    {
                        Value = request.StatusCode
                    };
                    // ExecuteSetStatusRequestCompleted records the new status on the entity and
                    // lowers the counter.
                    OrganizationService.BeginExecute(setStateRequest, ExecuteSetStatusRequestCompleted, request);
                }
                else
                {
                    var response = new SetStatusResponse { Successful = true };
                    if (request.Callback != null)
                    {
                        request.Callback(response);
                    }
                    DecrementCounter();
                }
            }
        }

        /// <summary>
        /// Saves a domain object. One that was never saved, marked by a null OrigStatusCode, is
        /// inserted and then moved to its requested state. One that was saved before is updated and
        /// then gets its state change. The counter raised here is held until the final callback.
        /// </summary>
        internal void ExecuteUpdateRequest(UpdateRequest request)
        {
            IncrementCounter();
            if (!request.Entity.OrigStatusCode.HasValue) // means that DO just created
            {
                var iRequest = new InsertRequest(request.DomainObjectType, request.Entity);
                // The state and status are read from the entity now, before the insert completion
                // resets them to the active default. The follow-up SetState therefore carries the
                // values the caller set.
                var sStatusRequest = new SetStatusRequest(request.DomainObjectType, request.Entity.StateCode,
                    request.Entity.StatusCode);
                sStatusRequest.Entity = request.Entity;
                sStatusRequest.Callback = ssResponse =>
                {
                    var uResponse = new UpdateResponse { Error = ssResponse.Error, Successful = ssResponse.Successful };
                    if (request.Callback != null)
                    {
                        request.Callback(uResponse);
                    }
                    DecrementCounter();
                };
                // A failed insert ends the save here. A successful one continues with the state
                // change, whose callback reports the result and lowers the counter.
                iRequest.Callback = iResponse =>
                {
                    if (!iResponse.Successful)
                    {
                        var uResponse = new UpdateResponse { Error = iResponse.Error, Successful = iResponse.Successful };
                        if (request.Callback != null)
                        {
                            request.Callback(uResponse);
                        }
                        DecrementCounter();

                    }
                    else
                    {
                        ExecuteSetStatusRequest(sStatusRequest);
                    }
                };
                ExecuteInsertRequest(iRequest);
                return;
            }
            AttributeParser aParser = new AttributeParser(request.DomainObjectType);
            AnalyzeResult analyzeResults = aParser.AnalyzeType();
            ExecuteWithAttributeRequest(ex =>
            {
                if (ex != null)
                {
                    var response = new UpdateResponse
                    {
                        Error = ex,
                        Successful = false
                    };
                    if (request.Callback != null)
                    {
                        request.Callback(response);
                    }
                    DecrementCounter();
                    return;
                }
                var setStatusRequest = new SetStatusRequest(request.DomainObjectType, request.Entity.StateCode,
                    request.Entity.StatusCode);
                setStatusRequest.Entity = request.Entity;
                setStatusRequest.Callback = ssResponse =>
                {
                    UpdateResponse response = new UpdateResponse { Error = ssResponse.Error, Successful = ssResponse.Successful };
                    if (request.Callback != null)
                    {
                        request.Callback(response);
                    }
                    DecrementCounter();
                };
                DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);

                Entity crmEntity = factory.CreateCrmEntityFrom(request.Entity, CheckType.Updating);
                // The state change is attempted only after the update succeeds. A failed update is
                // reported directly and ends the save.
                OrganizationService.BeginUpdate(crmEntity, ar =>
                {
                    UpdateResponse response = new UpdateResponse();
                    try
                    {
                        OrganizationService.EndUpdate(ar);
                        response.Successful = true;
                    }
                    catch (Exception ex1)
                    {
                        response.Error = ex1;
                        response.Successful = false;
                    }

                    if (response.Successful)
                    {
                        ExecuteSetStatusRequest(setStatusRequest);
                    }
                    else
                    {
                        if (request.Callback != null)
                        {
                            request.Callback(response);
                        }
                        DecrementCounter();
                    }
                }, request);
            }, analyzeResults.EntityName);
        }

        /// <summary>
        /// Makes sure the metadata is cached, then creates the record.
        /// ExecuteInsertRequestCompleted stores the new id on the domain object.
        /// </summary>
        internal void ExecuteInsertRequest(InsertRequest request)
        {
            IncrementCounter();
            AttributeParser aParser = new AttributeParser(request.DomainObjectType);
            AnalyzeResult analyzeResults = aParser.AnalyzeType();
            ExecuteWithAttributeRequest(ex =>
            {
                if (ex != null)
                {
                    var response = new InsertResponse();

                    response.Successful = false;
                    response.Error = ex;
                    if (request.Callback != null)
                    {
                        request.Callback(response);
                    }
                    DecrementCounter();
                    return;
                }

                DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);

                Entity crmEntity = factory.CreateCrmEntityFrom(request.Entity, CheckType.Inserting);
                OrganizationService.BeginCreate(crmEntity, ExecuteInsertRequestCompleted, request);
            }, analyzeResults.EntityName);
        }

        private void ExecuteInsertRequestCompleted(IAsyncResult ar)
        {
            InsertResponse response = new InsertResponse();
            InsertRequest request = (InsertRequest)ar.AsyncState;
            var aParser = new AttributeParser(request.DomainObjectType);
            AnalyzeResult analyzeResults = aParser.AnalyzeType();
            // Built before the try block, so it relies on the metadata that ExecuteInsertRequest
            // loaded.
            DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);
            try
            {
                Guid id = OrganizationService.EndCreate(ar);
                request.Entity.Id = id;
                response.Id = id;
                // A new record starts in the active state with the default active status, so the
                // domain object is set to match. OrigStatusCode now marks the object as saved for
                // later updates and deletes.
                request.Entity.StateCode = RecordStateCode.Active; //default state on server
                request.Entity.OrigStatusCode = request.Entity.StatusCode = factory.GetDefaultStatuses()[RecordStateCode.Active];
                response.Successful = true;
            }
            catch (Exception ex)
            {
                response.Successful = false;
                response.Error = ex;
            }

            if (request.Callback != null)
            {
                request.Callback(response);
            }
            DecrementCounter();
        }
        /// <summary>
        /// Loads the metadata of each listed entity that is not yet cached, one after another, and
        /// then calls action with null. The first failed load calls action with its error and
        /// stops. With [a, b] and a already cached, only b is fetched before action(null) runs. An
        /// empty or null list calls action at once, on the calling thread.
        /// </summary>
        private void ExecuteWithAttributeRequest(Action<Exception> action, params string[] entityNames)
        {
            if (entityNames == null || !entityNames.Any())
            {
                action(null);
                return;
            }
            var entityName = entityNames.First();
            if (!_attributesList.ContainsKey(entityName))
            {
                RetrieveAttributeList(entityName, ex =>
                {
                    if (ex != null)
                    {
                        action(ex);
                    }
                    else
                    {
                        ExecuteWithAttributeRequest(action, entityNames.Skip(1).ToArray());
                    }
                });
            }
            else
            {
                ExecuteWithAttributeRequest(action, entityNames.Skip(1).ToArray());
            }
        }

        /// <summary>
        /// Raised before any server call, so the count cannot reach zero while a reply is still
        /// pending.
        /// </summary>
        private void IncrementCounter()
        {
            Interlocked.Increment(ref operationCounter);
            IsBusy = true;
        }

        private void DecrementCounter()
        {
            // Only the transition to zero does any work. The pending batch postback runs first,
            // then the next queued request starts. IsBusy is cleared only when nothing is left to
            // run. The queue's lock keeps a request queued on another thread from starting in
            // between.
            lock (requestQueue)
            {
                // The postback, the queue and IsBusy are touched only on the step down to zero.
                if (Interlocked.Decrement(ref operationCounter) == 0)
                {
                    if (callback != null)
                    {
                        var cb = callback;
                        callback = null;
                        cb();
                    }
                    if (requestQueue.Count > 0)
                    {
                        BeginExecuteQueueItem();
                    }
                    else
                    {
                        IsBusy = false;
                    }

                }
            }
        }
        #region ExecuteSetStattusRequestCompleted
        /// <summary>
        /// On success, the requested status becomes both the current status and the last saved
        /// status of the entity.
        /// </summary>
        private void ExecuteSetStatusRequestCompleted(IAsyncResult ar)
        {
            SetStatusResponse response = new SetStatusResponse();
            SetStatusRequest request = (SetStatusRequest)ar.AsyncState;
            try
            {
                OrganizationService.EndExecute(ar);
                request.Entity.StatusCode = request.StatusCode;
                request.Entity.OrigStatusCode = request.StatusCode;
                response.Successful = true;
            }
            catch (Exception ex)
            {
                response.Error = ex;
                response.Successful = false;
            }
            if (request.Callback != null)
            {
                request.Callback(response);
            }
            DecrementCounter();
        }
        #endregion

        #region ExecuteDeleteRequestCompleted
        /// <summary>
        /// Reports the hard delete and lowers the counter raised by ExecuteDeleteRequest.
        /// </summary>
        private void ExecuteDeleteRequestCompleted(IAsyncResult ar)
        {
            DeleteResponse response = new DeleteResponse();
            DeleteRequest request = (DeleteRequest)ar.AsyncState;
            try
            {
                OrganizationService.EndDelete(ar);
                response.Successful = true;


            }
            catch (Exception ex)
            {
                response.Error = ex;
                response.Successful = false;
            }
            if (request.Callback != null)
            {
                request.Callback(response);
            }
            DecrementCounter();
        }
        #endregion

        #region ExecuteGetRequestCompleted
        /// <summary>
        /// Turns each returned row into a domain object of the request's type and fills its linked
        /// objects from aliased columns. The factory is picked by the collection's EntityName,
        /// which ExecuteGetRequest loaded into the cache.
        /// </summary>
        private void ExecuteGetRequestCompleted(IAsyncResult ar)
        {
            GetResponse response = new GetResponse();
            GetRequest request = (GetRequest)ar.AsyncState;
            try
            {
                EntityCollection ec = OrganizationService.EndRetrieveMultiple(ar);
                DomainObjectFactory factory = new DomainObjectFactory(_attributesList[ec.EntityName].Attributes);
                foreach (Entity crmEntitiy in ec.Entities)
                {
                    var item = factory.CreateDomainObjectFrom(crmEntitiy, request.DomainObjectType);
                    FillLinkedEntities(item, crmEntitiy);
                    response.Items.Add(item);
                }
                response.Successful = true;

            }
            catch (Exception ex)
            {
                response.Error = ex;
                response.Successful = false;
                // Debug.Assert(false) stops debug builds here on any failure. Release builds just
                // return the failed response.
                System.Diagnostics.Debug.Assert(false);
            }
            if (request.Callback != null)
            {
                request.Callback(response);
            }
            DecrementCounter();
        }

        #endregion

        #region FillLinkedEntities
        /// <summary>
        /// Fills each domain-object property of item from the aliased columns of a linked entity in
        /// the same row.
        /// </summary>
        private void FillLinkedEntities(IDomainObject item, Entity entity)
        {
            // Rows without aliased values carry no linked data, so the reflection below is
            // skipped.
            if (entity.Attributes.Any(x => x.Value is AliasedValue))
            {
                // Candidates are public instance properties whose type implements IDomainObject
                // and carries CrmEntityMappingAttribute. A property whose schema name has no
                // cached metadata stays unset.
                foreach (var itemProperty in item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(x => x.PropertyType.GetInterfaces().Contains(typeof(IDomainObject))))
                {
                    var objAttribute = itemProperty.PropertyType.GetCustomAttributes(typeof(CrmEntityMappingAttribute), true).FirstOrDefault();
                    if (objAttribute != null)
                    {
                        var schemaName = ((CrmEntityMappingAttribute)objAttribute).EntitySchemaName;
                        if (_attributesList.ContainsKey(schemaName))
                        {
                            var factory = new DomainObjectFactory(_attributesList[schemaName].Attributes);
                            var linkedEntity = new Entity
                            {
                                Attributes = new AttributeCollection(),
                                LogicalName = schemaName
                            };
                            // Copies aliased values whose key starts with the schema name, under
                            // their original attribute name. For schema name s, a key like s.name
                            // holding the aliased attribute name arrives as name. Keys of other
                            // aliases that begin with the same letters match as well.
                            linkedEntity.Attributes.AddRange(
                                entity.Attributes
                                .Where(x => x.Value is AliasedValue && x.Key.StartsWith(schemaName))
                                .Select(x => new KeyValuePair<string, object>
                                {
                                    Key = ((AliasedValue)x.Value).AttributeLogicalName,
                                    Value = ((AliasedValue)x.Value).Value
                                }));
                            var linkedItem = factory.CreateDomainObjectFrom(linkedEntity, itemProperty.PropertyType);
                            itemProperty.SetValue(item, linkedItem, null);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Converts a view's FetchXml into a QueryExpression through the FetchXmlToQueryExpression
        /// request. A failed call yields null; on success the first result value is taken as the
        /// query.
        /// </summary>
        private async Task<QueryExpression> GetQueryExpressionForView(View view)
        {
            var fetch = new OrganizationRequest
            {
                RequestName = "FetchXmlToQueryExpression",
                Parameters = new ParameterCollection 
                    { 
                        new KeyValuePair<string, object> 
                        {
                            Key = "FetchXml" , Value = view.FetchXml } 
                    }
            };

            var q = OrganizationRequestWrapper.Create(fetch);

            var result = (OrganizationResponseWrapper)await ExecuteOrganizationRequestAsync(q);
            if (!result.Successful)
            {
                return null;
            }
            return (QueryExpression)result.Results.First().Value;
        }

        /// <summary>
        /// Awaitable form of ExecuteWithAttributeRequest. It loads each uncached entity in order
        /// and returns the first error, or null once all are cached or the list is empty.
        /// </summary>
        private async Task<Exception> ExecuteWithAttributeRequestAsync(params string[] entityNames)
        {
            if (entityNames == null || !entityNames.Any()) return null;
            var entityName = entityNames.First();

            if (!_attributesList.ContainsKey(entityName))
            {
                var ex = await RetrieveAttributeListAsync(entityName);

                if (ex != null)
                {
                    return ex;
                }
                return await ExecuteWithAttributeRequestAsync(entityNames.Skip(1).ToArray());
            }

            return await ExecuteWithAttributeRequestAsync(entityNames.Skip(1).ToArray());
        }

        /// <summary>
        /// Lists the saved-query views for the domain object's entity, plus the user's personal
        /// views when UseUserQuery is set. The counter raised here is lowered exactly once on each
        /// return path.
        /// </summary>
        internal async Task<GetViewResponse> ExecuteGetViewRequest(GetViewRequest request)
        {
            IncrementCounter();

            var response = new GetViewResponse();
            AttributeParser aParser = new AttributeParser(request.DomainObjectType);
            aParser.AnalyzeType();

            var systemViewRequest = GetRequest.Create<SystemView>();

            // Views are matched on the lowercased entity name in ReturnedTypeCode. Only active
            // views with QueryType 0 are taken.
            var schemaName = aParser.AnalyzeResult.EntityName.ToLower();
            systemViewRequest.Query = RequestBase.CreateQuery<SystemView>().Where(
                x => x.StateCode == RecordStateCode.Active && x.ReturnedTypeCode == schemaName && x.QueryType == 0);
            var systemViewResponse = (GetResponse)await ExecuteGetRequestAsync(systemViewRequest);

            if (!systemViewResponse.Successful)
            {
                response.Error = systemViewResponse.Error;
                response.Successful = false;

                DecrementCounter();

                return response;
            }
            // Cast is lazy, so items are converted only when Views is enumerated, and an item that
            // is not a View fails at that point.
            var systemViews = systemViewResponse.Items.Cast<View>();

            if (request.UseUserQuery) //retrieve personal views
            {
                GetRequest savedViewRequest = GetRequest.Create<SavedView>();
                savedViewRequest.Query = RequestBase.CreateQuery<SavedView>().Where(
                    x => x.StateCode == RecordStateCode.Active && x.ReturnedTypeCode == schemaName && x.QueryType == 0);

                var savedViewResponse = (GetResponse)await ExecuteGetRequestAsync(savedViewRequest).ConfigureAwait(true);
                if (!savedViewResponse.Successful)
                {
                    response.Error = savedViewResponse.Error;
                    response.Successful = false;
                    DecrementCounter();
                    return response;
                }

                // Personal views come first, followed by the system views.
                response.Views = savedViewResponse.Items.Cast<View>().Concat(systemViews);

                response.Successful = true;
                DecrementCounter();
                return response;
            }

            response.Views = systemViews;

            response.Successful = true;
            DecrementCounter();
            return response;
        }

        public IOrganizationService GetService()
        {
            return OrganizationService;
        }

        /// <summary>
        /// Returns the status labels at once when the entity's metadata is cached. Otherwise it
        /// starts loading the metadata, returns null, and later passes the labels or the error to
        /// asyncCallback. Without asyncCallback the load only fills the cache. lcid is passed to
        /// GetStatusList unchanged.
        /// </summary>
        public Dictionary<RecordStateCode, Dictionary<int, string>> GetStatuses<T>(int lcid = 0,
            Action<Dictionary<RecordStateCode, Dictionary<int, string>>, Exception> asyncCallback = null) where T : IDomainObject
        {
            AttributeParser aParser = new AttributeParser(typeof(T));
            AnalyzeResult analyzeResults = aParser.AnalyzeType();
            if (_attributesList.ContainsKey(analyzeResults.EntityName))
            {
                DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);
                return factory.GetStatusList(lcid);
            }

            ExecuteWithAttributeRequest(exception =>
            {
                if (exception != null)
                {
                    if (asyncCallback != null)
                    {
                        asyncCallback(null, exception);
                    }
                }
                else
                {
                    DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);
                    if (asyncCallback != null)
                    {
                        asyncCallback(factory.GetStatusList(lcid), null);
                    }
                }
            }, analyzeResults.EntityName);
            return null;
        }

        /// <summary>
        /// On a failed metadata load it returns an empty dictionary with the error. On success it
        /// returns the labels with a null error.
        /// </summary>
        public async Task<Tuple<Dictionary<RecordStateCode, Dictionary<int, string>>, Exception>> GetStatusesAsync<T>(int lcid = 0)
            where T : IDomainObject
        {
            AttributeParser aParser = new AttributeParser(typeof(T));
            AnalyzeResult analyzeResults = aParser.AnalyzeType();

            var ex = await ExecuteWithAttributeRequestAsync(analyzeResults.EntityName);
            if (ex != null)
            {
                return new Tuple<Dictionary<RecordStateCode, Dictionary<int, string>>, Exception>(new Dictionary<RecordStateCode, Dictionary<int, string>>(), ex);
            }
            DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);
            return new Tuple<Dictionary<RecordStateCode, Dictionary<int, string>>, Exception>(factory.GetStatusList(lcid), null);
        }

        /// <summary>
        /// Looks up the option labels of one attribute of T's entity, after making sure its
        /// metadata is cached. A failed load returns an empty dictionary with the error.
        /// </summary>
        public async Task<Tuple<Dictionary<int, string>, Exception>> GetOptionSet<T>(string propertySchemaName) where T : IDomainObject
        {
            AttributeParser aParser = new AttributeParser(typeof(T));
            AnalyzeResult analyzeResults = aParser.AnalyzeType();

            var ex = await ExecuteWithAttributeRequestAsync(analyzeResults.EntityName);
            if (ex != null)
            {
                return new Tuple<Dictionary<int, string>, Exception>(new Dictionary<int, string>(), ex);
            }
            DomainObjectFactory factory = new DomainObjectFactory(_attributesList[analyzeResults.EntityName].Attributes);
            return new Tuple<Dictionary<int, string>, Exception>(factory.GetOptionSet(propertySchemaName), null);
        }


        /// <summary>
        /// Queues a batch and runs completedPostBack once the batch's last request has finished.
        /// Requests start one at a time, in queue order.
        /// </summary>
        public void Execute(Action completedPostBack, params RequestBase[] requests)
        {
            if (requests.Length == 0)
            {
                return;
            }
            lock (requestQueue)
            {
                // Only the head batch is counted down, so the count is this batch plus the waiting
                // requests that come after the last pending batch. For example, with 2 requests
                // queued and no batch pending, a batch of 3 counts 5, and the postback fires after
                // the fifth dequeued request finishes. A batch of zero requests enqueues no
                // postback and never calls completedPostBack.
                CompleteQueuePostback.Enqueue(new CountedActionCallback(completedPostBack,
                    requests.Length + requestQueue.Count - CompleteQueuePostback.Sum(x => x.RequestLenght)));
                foreach (var request in requests)
                {
                    requestQueue.Enqueue(request);
                }
                // Starts the head request only if nothing is running. Otherwise DecrementCounter
                // starts it when the running work ends.
                BeginExecuteQueueItem();
            }
        }

        /// <summary>
        /// Runs the requests one after another, awaiting each before the next starts, and then
        /// calls completedPostBack. It bypasses requestQueue and the batch counting, and an
        /// exception from a request propagates before the postback runs.
        /// </summary>
        public async Task ExecuteAsync(Action completedPostBack, params RequestBase[] requests)
        {
            if (requests.Length == 0)
            {
                return;
            }
            foreach (var request in requests)
            {
                await request.ExecuteAsync();
            }
            completedPostBack();
        }

        /// <summary>
        /// Queues a single request with no postback; a null request is ignored.
        /// </summary>
        public void Execute(RequestBase request)
        {
            if (request == null)
            {
                return;
            }
            lock (requestQueue)
            {
                requestQueue.Enqueue(request);
                BeginExecuteQueueItem();
            }
        }

        /// <summary>
        /// Awaits the request directly, outside requestQueue; a null request yields null.
        /// </summary>
        public async Task<ResponseBase> ExecuteAsync(RequestBase request)
        {
            if (request == null)
            {
                return null;
            }
            return await request.ExecuteAsync();
        }

        /// <summary>
        /// Called with the queue lock held, from Execute and from DecrementCounter, and both
        /// enqueue or check Count first, because Dequeue throws on an empty queue. The head request
        /// starts only while operationCounter is zero, so queued requests run one after another.
        /// </summary>
        private void BeginExecuteQueueItem()
        {
            // With 0 as the comparand, CompareExchange writes back the same zero it found, so here
            // it only reads the counter.
            if (Interlocked.CompareExchange(ref operationCounter, operationCounter, 0) == 0)
            {
                if (CompleteQueuePostback.Count > 0)
                {
                    var item = CompleteQueuePostback.Peek();
                    // Only the head batch is counted down, once per dequeued request. Its count
                    // includes the requests queued ahead of it that no earlier batch counts, so
                    // it reaches zero on the dequeue of that batch's last request. The callback is
                    // parked in the callback field and runs after that request completes.
                    if ((--item.RequestLenght) == 0)
                    {
                        // For a batch of 2 with an empty queue, the count is 2. The first dequeue
                        // leaves 1, and the second reaches 0 and parks the callback, which
                        // DecrementCounter runs when that request's work finishes.
                        callback = CompleteQueuePostback.Dequeue().Callback;
                    }
                }
                var request = requestQueue.Dequeue();
                // The lock is reentrant, so if the request calls back into DecrementCounter on
                // this thread, it does not deadlock.
                request.Execute();
            }
        }
    }
}
