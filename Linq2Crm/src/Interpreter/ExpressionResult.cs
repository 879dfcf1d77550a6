/*
 * Bundles a CRM QueryExpression with the domain type its rows map to and the skip and take counts.
 * All four are set once in the constructor, and the private setters keep them fixed after that.
 */
using System;
using SilverCrmSoap.CrmSdk;

namespace Linq2Crm.Interpreter
{
    internal class ExpressionResult
    {
        public ExpressionResult(QueryExpression queryExpression, Type domainObjectType, int skip, int take)
        {
            QueryExpression = queryExpression;
            DomainObjectType = domainObjectType;
            Skip = skip;
            Take = take;
        }

        public QueryExpression QueryExpression { get; private set; }
        public Type DomainObjectType { get; private set; }
        public int Skip { get; private set; }
        public int Take { get; private set; }
    }
}
