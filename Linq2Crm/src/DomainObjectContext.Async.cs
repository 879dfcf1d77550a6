using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Linq2Crm.Interpreter;
using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.DomainObject;
using Linq2Crm.Request;
using Linq2Crm.Request.SpecificRequest;

namespace Linq2Crm
{
    using SilverCrmSoap.CrmSdk;

    /// <summary>
    /// Task based forms of the requests. Where the callback form does the work, the task completes
    /// from its callback, and the request's own callback is still called first.
    /// </summary>
    public sealed partial class DomainObjectContext
    {
        #region Callback forms as tasks

        internal Task<ResponseBase> ExecuteInsertRequestAsync(InsertRequest request)
        {
            return RunWithCallback<InsertResponse>(() => request.Callback, x => request.Callback = x, () => ExecuteInsertRequest(request));
        }

        internal Task<ResponseBase> ExecuteUpdateRequestAsync(UpdateRequest request)
        {
            return RunWithCallback<UpdateResponse>(() => request.Callback, x => request.Callback = x, () => ExecuteUpdateRequest(request));
        }

        internal Task<ResponseBase> ExecuteDeleteRequestAsync(DeleteRequest request)
        {
            return RunWithCallback<DeleteResponse>(() => request.Callback, x => request.Callback = x, () => ExecuteDeleteRequest(request));
        }

        internal async Task<ResponseBase> ExecuteSetStatusRequestAsync(SetStatusRequest request)
        {
            // The callback form reads the statuses from the cached metadata, so it is loaded first.
            var ex = await ExecuteWithAttributeRequestAsync(new AttributeParser(request.DomainObjectType).AnalyzeType().EntityName);
            if (ex != null)
            {
                var response = new SetStatusResponse { Error = ex, Successful = false };
                if (request.Callback != null)
                {
                    request.Callback(response);
                }
                return response;
            }
            return await RunWithCallback<SetStatusResponse>(() => request.Callback, x => request.Callback = x, () => ExecuteSetStatusRequest(request));
        }

        internal Task<ResponseBase> ExecuteRelationshipRequestAsync(ManyToManyRelationshipRequest request)
        {
            return RunWithCallback<ManyToManyRelationshipResponse>(() => request.Callback, x => request.Callback = x, () => ExecuteRelationshipRequest(request));
        }

        internal Task<ResponseBase> ExecuteOrganizationRequestAsync(OrganizationRequestWrapper request)
        {
            return RunWithCallback<OrganizationResponseWrapper>(() => request.Callback, x => request.Callback = x, () => ExecuteOrganizationRequest(request));
        }

        internal Task<ResponseBase> ExecuteSettingsRequestAsync(SettingsRequest request)
        {
            return RunWithCallback<SettingsResponse>(() => request.Callback, x => request.Callback = x, () => ExecuteSettingsRequest(request));
        }

        internal Task<ResponseBase> ExecuteWhoAmIRequestAsync(WhoAmIRequestWrapper request)
        {
            return RunWithCallback<WhoAmIResponseWrapper>(() => request.Callback, x => request.Callback = x, () => ExecuteWhoAmIRequest(request));
        }

        private Task<Exception> RetrieveAttributeListAsync(string entity)
        {
            var completion = new TaskCompletionSource<Exception>(TaskCreationOptions.RunContinuationsAsynchronously);
            RetrieveAttributeList(entity, ex => completion.TrySetResult(ex));
            return completion.Task;
        }

        /// <summary>
        /// Puts a callback in front of the request's own one, runs the callback form, and gives the
        /// response as a task. The awaiting code goes on after the callback form has counted its
        /// operation down.
        /// </summary>
        private static Task<ResponseBase> RunWithCallback<TResponse>(Func<Action<TResponse>> getCallback, Action<Action<TResponse>> setCallback, Action execute)
            where TResponse : ResponseBase
        {
            var completion = new TaskCompletionSource<ResponseBase>(TaskCreationOptions.RunContinuationsAsynchronously);
            var callback = getCallback();
            setCallback(response =>
            {
                setCallback(callback);
                if (callback != null)
                {
                    callback(response);
                }
                completion.TrySetResult(response);
            });
            execute();
            return completion.Task;
        }

        #endregion

        #region ExecuteGetRequestAsync

        /// <summary>
        /// Runs the query, through the request's view when UseView is set, in pages of GetRecordsSeed
        /// records, and applies the query's Skip and Take.
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="progress">Gets the share of the wanted records loaded so far, in percent</param>
        internal async Task<ResponseBase> ExecuteGetRequestAsync(GetRequest request, IProgress<int> progress = null)
        {
            IncrementCounter();
            var response = new GetResponse();
            try
            {
                ExpressionResult eResult = new ExpressionInterpreter().LinQToQueryExpression(request.Query.Expression);
                QueryExpression multiQuery = eResult.QueryExpression;

                // Metadata is loaded for the main entity and the query's own link aliases; the
                // view's links only filter.
                List<string> schemaNames = new List<string> { multiQuery.EntityName };
                schemaNames.AddRange(GetLinkedEntitiesNames(multiQuery.LinkEntities));

                if (request.UseView != null)
                {
                    var viewQuery = await GetQueryExpressionForView(request.UseView);
                    if (viewQuery == null)
                    {
                        throw new InvalidOperationException(String.Format("The query of view {0} could not be retrieved", request.UseView.Name));
                    }
                    // The view's criteria and the query's own Where both apply.
                    var criteria = new FilterExpression { FilterOperator = LogicalOperator.And };
                    criteria.Filters.Add(viewQuery.Criteria);
                    if (multiQuery.Criteria != null)
                    {
                        criteria.Filters.Add(multiQuery.Criteria);
                    }
                    multiQuery.Criteria = criteria;
                    foreach (var linkEntity in viewQuery.LinkEntities)
                    {
                        multiQuery.LinkEntities.Add(linkEntity);
                    }
                    foreach (var order in viewQuery.Orders)
                    {
                        multiQuery.Orders.Add(order);
                    }
                }

                // As in the callback form, an In condition with no values is answered locally.
                if (IsProperFilter(multiQuery.Criteria))
                {
                    var ex = await ExecuteWithAttributeRequestAsync(schemaNames.ToArray());
                    if (ex != null)
                    {
                        throw ex;
                    }
                    foreach (string column in multiQuery.ColumnSet.Columns)
                    {
                        if (!_attributesList[multiQuery.EntityName].Attributes.Any(x => x.LogicalName.Equals(column)))
                        {
                            throw new ArgumentOutOfRangeException("column", String.Format("Entity {1} doesn't contain column with name {0}", column, multiQuery.EntityName));
                        }
                    }
                    await LoadPages(request, multiQuery, eResult.Skip, eResult.Take, progress, response.Items);
                }
                response.Successful = true;
            }
            catch (Exception ex)
            {
                response.Items.Clear();
                response.Error = ex;
                response.Successful = false;
            }
            if (request.Callback != null)
            {
                request.Callback(response);
            }
            DecrementCounter();
            return response;
        }

        /// <summary>
        /// Starts at the page that holds the first wanted record and stops once Take records are
        /// loaded or the service has no more.
        /// </summary>
        private async Task LoadPages(GetRequest request, QueryExpression multiQuery, int skip, int take, IProgress<int> progress, List<IDomainObject> items)
        {
            int seed = GetRecordsSeed > 0 ? GetRecordsSeed : 250;
            int toSkip = skip % seed;
            DomainObjectFactory factory = new DomainObjectFactory(_attributesList[multiQuery.EntityName].Attributes);
            multiQuery.PageInfo = new PagingInfo { Count = seed, PageNumber = skip / seed + 1, ReturnTotalRecordCount = true };
            while (true)
            {
                EntityCollection ec = await Task.Factory.FromAsync<QueryBase, EntityCollection>(
                    OrganizationService.BeginRetrieveMultiple, OrganizationService.EndRetrieveMultiple, multiQuery, null);
                foreach (Entity crmEntity in ec.Entities.Skip(toSkip))
                {
                    if (take > 0 && items.Count == take)
                    {
                        break;
                    }
                    var item = factory.CreateDomainObjectFrom(crmEntity, request.DomainObjectType);
                    FillLinkedEntities(item, crmEntity);
                    items.Add(item);
                }
                toSkip = 0;

                bool done = !ec.MoreRecords || (take > 0 && items.Count == take);
                if (progress != null)
                {
                    int wanted = Math.Max(ec.TotalRecordCount - skip, 0);
                    if (take > 0)
                    {
                        wanted = Math.Min(wanted, take);
                    }
                    progress.Report(done || wanted == 0 ? 100 : Math.Min(100, items.Count * 100 / wanted));
                }
                if (done)
                {
                    return;
                }
                multiQuery.PageInfo.PageNumber++;
                multiQuery.PageInfo.PagingCookie = ec.PagingCookie;
            }
        }

        #endregion
    }
}
