namespace Linq2Crm.Interpreter {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using SilverCrmSoap.CrmSdk;

    /// <summary>
    /// Contains conditions and the order keys of OrderBy / OrderByDescending
    /// </summary>
    internal partial class ExpressionInterpreter {
        private readonly Dictionary<LogicalOperator, List<FilterExpression>> _groups = new Dictionary<LogicalOperator, List<FilterExpression>> {
            { LogicalOperator.And, new List<FilterExpression>() },
            { LogicalOperator.Or, new List<FilterExpression>() }
        };

        /// <summary>
        /// Visits one side of an AndAlso or OrElse. A side joined by the other operator is translated
        /// on its own into one nested filter, kept for FillFilters under the enclosing operator, so
        /// that a || (b &amp;&amp; c) does not lose its grouping.
        /// </summary>
        /// <param name="operand">Side of the AndAlso or OrElse</param>
        /// <param name="logicalOperator">The enclosing operator</param>
        private void VisitOperand(Expression operand, LogicalOperator logicalOperator) {
            if(operand.NodeType != (logicalOperator == LogicalOperator.And ? ExpressionType.OrElse : ExpressionType.AndAlso)) {
                this.Visit(operand);
                return;
            }

            var nested = new ExpressionInterpreter {
                _domainObjectType = this._domainObjectType,
                _queryExpession = new QueryExpression()
            };
            nested.Visit(operand);
            nested.FillFilters();
            this._groups[logicalOperator].Add(nested._queryExpession.Criteria);
        }

        /// <summary>
        /// Builds the pending order from a key selector such as x => x.Name, which is visited just
        /// before its OrderBy or OrderByDescending call is interpreted.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        protected override Expression VisitLambda<T>(Expression<T> node) {
            var body = node.Body.NodeType == ExpressionType.Convert ? ((UnaryExpression)node.Body).Operand : node.Body;

            if(body is MemberExpression && ((MemberExpression)body).Expression is ParameterExpression) {
                var member = (MemberExpression)body;
                this._currentOder = new OrderExpression {
                    AttributeName = this.MapAttributeNameToCrmSchemaName(member.Member.Name, member.Expression.Type)
                };
            }

            return base.VisitLambda(node);
        }

        /// <summary>
        /// Puts an In condition on the mapped member, with the values of the collection
        /// </summary>
        /// <param name="collection">Collection the member is looked up in</param>
        /// <param name="item">Member of the domain object</param>
        private void AddContainsCondition(Expression collection, Expression item) {

            // The collection is read at translation time, like the right side of a comparison.
            var values = (IEnumerable)Expression.Lambda<Func<object>>(Expression.Convert(collection, typeof(object))).Compile()();

            // x.Account.Id maps the reference property on the main type, other members their own type.
            var member = (item.NodeType == ExpressionType.Convert ? ((UnaryExpression)item).Operand : item) as MemberExpression;
            var memberType = member != null && member.Expression != null && member.Expression.Type != typeof(EntityReference) ? member.Expression.Type : this._domainObjectType;

            this._currentCondition = new ConditionExpression {
                AttributeName = this.MapAttributeNameToCrmSchemaName(this.GetMemberName(item), memberType),
                Operator = ConditionOperator.In,
                // Enums travel as the integer values of their option set.
                Values = new System.Collections.ObjectModel.ObservableCollection<object>(values.Cast<object>().Select(x => x is Enum ? Convert.ToInt32(x) : x))
            };
        }
    }
}
