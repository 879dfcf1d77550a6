// Stand-in for the CRM organization service: RetrieveMultiple of a QueryExpression over the
// records held in memory, and the FetchXML of its views turned into a QueryExpression.
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CrmOrganizationService
{
    using SilverCrmSoap.CrmSdk;

    public sealed class QueryEngine
    {
        private readonly Organization organization;

        public QueryEngine(Organization organization)
        {
            this.organization = organization;
        }

        /// <summary>One result row: the main record and the record each link alias joined to it.</summary>
        private sealed class Row
        {
            public Dictionary<string, object> Main;
            public Dictionary<string, (LinkEntity Link, Dictionary<string, object> Record)> Linked = new Dictionary<string, (LinkEntity, Dictionary<string, object>)>();

            public Row With(string alias, LinkEntity link, Dictionary<string, object> record)
            {
                var row = new Row { Main = Main, Linked = new Dictionary<string, (LinkEntity, Dictionary<string, object>)>(Linked) };
                row.Linked[alias] = (link, record);
                return row;
            }
        }

        public EntityCollection RetrieveMultiple(QueryExpression query)
        {
            var metadata = organization.Entity(query.EntityName);
            var columns = Columns(query.EntityName, query.ColumnSet);
            var rows = organization.Records[query.EntityName].Where(x => Matches(query.EntityName, x, query.Criteria)).Select(x => new Row { Main = x }).ToList();
            foreach (var link in query.LinkEntities ?? new ObservableCollection<LinkEntity>())
            {
                rows = Join(rows, null, link);
            }
            IOrderedEnumerable<Row> ordered = null;
            foreach (var order in query.Orders ?? new ObservableCollection<OrderExpression>())
            {
                organization.Attribute(query.EntityName, order.AttributeName);
                Func<Row, object> key = x => Key(x.Main.GetValueOrDefault(order.AttributeName));
                var comparer = Comparer<object>.Create(CompareNullsFirst);
                ordered = order.OrderType == OrderType.Ascending
                    ? (ordered == null ? rows.OrderBy(key, comparer) : ordered.ThenBy(key, comparer))
                    : (ordered == null ? rows.OrderByDescending(key, comparer) : ordered.ThenByDescending(key, comparer));
            }
            var all = ordered?.ToList() ?? rows;

            var result = new EntityCollection { EntityName = query.EntityName, TotalRecordCount = -1 };
            var page = all;
            // Without PageInfo, or with a Count of 0, every matching row comes back, unlike the
            // real service, which caps a page at 5000 records. PagingCookie is ignored, and pages
            // are found by number alone.
            if (query.PageInfo != null && query.PageInfo.Count > 0)
            {
                var number = Math.Max(query.PageInfo.PageNumber, 1);
                page = all.Skip((number - 1) * query.PageInfo.Count).Take(query.PageInfo.Count).ToList();
                result.MoreRecords = all.Count > number * query.PageInfo.Count;
                if (query.PageInfo.ReturnTotalRecordCount)
                {
                    result.TotalRecordCount = all.Count;
                }
            }
            foreach (var row in page)
            {
                var entity = new Entity { LogicalName = query.EntityName, Id = (Guid)row.Main[metadata.PrimaryIdAttribute] };
                foreach (var column in columns.Where(x => row.Main.GetValueOrDefault(x) != null))
                {
                    entity.Attributes.Add(new KeyValuePair<string, object> { Key = column, Value = row.Main[column] });
                }
                foreach (var linked in row.Linked.Where(x => x.Value.Record != null))
                {
                    foreach (var column in Columns(linked.Value.Link.LinkToEntityName, linked.Value.Link.Columns).Where(x => linked.Value.Record.GetValueOrDefault(x) != null))
                    {
                        entity.Attributes.Add(new KeyValuePair<string, object>
                        {
                            Key = linked.Key + "." + column,
                            Value = new AliasedValue { AttributeLogicalName = column, EntityLogicalName = linked.Value.Link.LinkToEntityName, Value = linked.Value.Record[column] }
                        });
                    }
                }
                result.Entities.Add(entity);
            }
            return result;
        }

        /// <summary>
        /// Inner joins keep one row per matching linked record; left outer joins also keep the rows
        /// that match none.
        /// </summary>
        private List<Row> Join(List<Row> rows, string parentAlias, LinkEntity link)
        {
            var alias = link.EntityAlias ?? link.LinkToEntityName;
            organization.Attribute(link.LinkFromEntityName, link.LinkFromAttributeName);
            organization.Attribute(link.LinkToEntityName, link.LinkToAttributeName);
            var candidates = organization.Records[link.LinkToEntityName].Where(x => Matches(link.LinkToEntityName, x, link.LinkCriteria)).ToList();
            var result = new List<Row>();
            foreach (var row in rows)
            {
                var parent = parentAlias == null ? row.Main : row.Linked[parentAlias].Record;
                var key = parent == null ? null : Key(parent.GetValueOrDefault(link.LinkFromAttributeName));
                var matches = key == null ? new List<Dictionary<string, object>>() : candidates.Where(x => key.Equals(Key(x.GetValueOrDefault(link.LinkToAttributeName)))).ToList();
                if (matches.Count == 0 && link.JoinOperator == JoinOperator.LeftOuter)
                {
                    result.Add(row.With(alias, link, null));
                }
                result.AddRange(matches.Select(x => row.With(alias, link, x)));
            }
            foreach (var nested in link.LinkEntities ?? new ObservableCollection<LinkEntity>())
            {
                result = Join(result, alias, nested);
            }
            return result;
        }

        private List<string> Columns(string entityName, ColumnSet columns)
        {
            if (columns == null || columns.AllColumns)
            {
                return organization.Entity(entityName).Attributes.Select(x => x.LogicalName).ToList();
            }
            return columns.Columns.Select(x => organization.Attribute(entityName, x).LogicalName).ToList();
        }

        private bool Matches(string entityName, Dictionary<string, object> record, FilterExpression filter)
        {
            if (filter == null)
            {
                return true;
            }
            var results = (filter.Conditions ?? new ObservableCollection<ConditionExpression>()).Select(x => Matches(entityName, record, x))
                .Concat((filter.Filters ?? new ObservableCollection<FilterExpression>()).Select(x => Matches(entityName, record, x))).ToList();
            return filter.FilterOperator == LogicalOperator.Or ? results.Count == 0 || results.Any(x => x) : results.All(x => x);
        }

        /// <summary>As in SQL, a missing value matches no comparison but Null.</summary>
        private bool Matches(string entityName, Dictionary<string, object> record, ConditionExpression condition)
        {
            organization.Attribute(entityName, condition.AttributeName);
            var value = Key(record.GetValueOrDefault(condition.AttributeName));
            var values = (condition.Values ?? new ObservableCollection<object>()).Select(Key).ToList();
            switch (condition.Operator)
            {
                case ConditionOperator.Null:
                    return value == null;
                case ConditionOperator.NotNull:
                    return value != null;
            }
            if (value == null)
            {
                return false;
            }
            switch (condition.Operator)
            {
                case ConditionOperator.Equal:
                    return Compare(value, values[0]) == 0;
                case ConditionOperator.NotEqual:
                    return Compare(value, values[0]) != 0;
                case ConditionOperator.GreaterThan:
                    return Compare(value, values[0]) > 0;
                case ConditionOperator.GreaterEqual:
                    return Compare(value, values[0]) >= 0;
                case ConditionOperator.LessThan:
                    return Compare(value, values[0]) < 0;
                case ConditionOperator.LessEqual:
                    return Compare(value, values[0]) <= 0;
                case ConditionOperator.In:
                    return values.Any(x => Compare(value, x) == 0);
                case ConditionOperator.Like:
                    var pattern = "^" + Regex.Escape((string)values[0]).Replace("%", ".*").Replace("_", ".") + "$";
                    return Regex.IsMatch(Convert.ToString(value, CultureInfo.InvariantCulture), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                case ConditionOperator.On:
                    return Utc(value).Date == Utc(values[0]).Date;
                case ConditionOperator.NotOn:
                    return Utc(value).Date != Utc(values[0]).Date;
                case ConditionOperator.OnOrAfter:
                    return Utc(value).Date >= Utc(values[0]).Date;
                case ConditionOperator.OnOrBefore:
                    return Utc(value).Date <= Utc(values[0]).Date;
                default:
                    // Operators other than those handled above, such as BeginsWith, Contains,
                    // NotIn, Between or the relative date operators, fault here, though the real
                    // service supports them.
                    throw OrganizationService.Fault("The condition operator {0} is not supported", condition.Operator);
            }
        }

        /// <summary>Lookups, option sets and money compare by their id or value.</summary>
        private static object Key(object value)
        {
            switch (value)
            {
                case EntityReference reference:
                    return reference.Id;
                case OptionSetValue option:
                    return option.Value;
                case Money money:
                    return money.Value;
                default:
                    return value;
            }
        }

        private static DateTime Utc(object value)
        {
            var date = (DateTime)value;
            return date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
        }

        private static int CompareNullsFirst(object a, object b)
        {
            return a == null ? (b == null ? 0 : -1) : b == null ? 1 : Compare(a, b);
        }

        private static int Compare(object a, object b)
        {
            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            }
            switch (a)
            {
                case DateTime date when b is DateTime:
                    return Utc(date).CompareTo(Utc(b));
                case string text when b is string:
                    return string.Compare(text, (string)b, StringComparison.OrdinalIgnoreCase);
                case Guid id when b is Guid:
                    return id.CompareTo((Guid)b);
                case bool flag when b is bool:
                    return flag.CompareTo((bool)b);
            }
            throw OrganizationService.Fault("A {0} value cannot be compared with {1}", a.GetType().Name, b == null ? "null" : b.GetType().Name);
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is double || value is decimal;
        }

        #region FetchXML

        public QueryExpression FromFetchXml(string fetchXml)
        {
            // Attributes of the fetch element such as distinct, count and page are not read, while
            // the real conversion carries them into the query's Distinct and PageInfo.
            var entity = XElement.Parse(fetchXml).Element("entity") ?? throw OrganizationService.Fault("The fetch has no entity");
            var name = (string)entity.Attribute("name");
            var query = new QueryExpression
            {
                EntityName = organization.Entity(name).LogicalName,
                ColumnSet = ReadColumns(name, entity),
                Criteria = ReadFilter(name, entity.Element("filter")) ?? new FilterExpression()
            };
            foreach (var order in entity.Elements("order"))
            {
                query.Orders.Add(new OrderExpression
                {
                    AttributeName = organization.Attribute(name, (string)order.Attribute("attribute")).LogicalName,
                    OrderType = (string)order.Attribute("descending") == "true" ? OrderType.Descending : OrderType.Ascending
                });
            }
            foreach (var link in entity.Elements("link-entity"))
            {
                query.LinkEntities.Add(ReadLink(name, link));
            }
            return query;
        }

        private ColumnSet ReadColumns(string entityName, XElement element)
        {
            var columns = new ColumnSet { AllColumns = element.Element("all-attributes") != null };
            foreach (var attribute in element.Elements("attribute"))
            {
                columns.Columns.Add(organization.Attribute(entityName, (string)attribute.Attribute("name")).LogicalName);
            }
            return columns;
        }

        /// <summary>FetchXML's "from" names the linked entity's attribute and "to" the parent's.</summary>
        private LinkEntity ReadLink(string parentName, XElement element)
        {
            var name = organization.Entity((string)element.Attribute("name")).LogicalName;
            var link = new LinkEntity
            {
                LinkFromEntityName = parentName,
                LinkFromAttributeName = (string)element.Attribute("to"),
                LinkToEntityName = name,
                LinkToAttributeName = (string)element.Attribute("from"),
                EntityAlias = (string)element.Attribute("alias"),
                JoinOperator = (string)element.Attribute("link-type") == "outer" ? JoinOperator.LeftOuter : JoinOperator.Inner,
                Columns = ReadColumns(name, element),
                LinkCriteria = ReadFilter(name, element.Element("filter")) ?? new FilterExpression(),
                LinkEntities = new ObservableCollection<LinkEntity>(element.Elements("link-entity").Select(x => ReadLink(name, x)))
            };
            return link;
        }

        /// <summary>
        /// These fetch operators are the only ones this conversion accepts. The real service also
        /// maps begins-with, not-in, between, today and many more.
        /// </summary>
        private static readonly Dictionary<string, ConditionOperator> Operators = new Dictionary<string, ConditionOperator>
        {
            { "eq", ConditionOperator.Equal }, { "ne", ConditionOperator.NotEqual }, { "neq", ConditionOperator.NotEqual },
            { "gt", ConditionOperator.GreaterThan }, { "ge", ConditionOperator.GreaterEqual }, { "lt", ConditionOperator.LessThan },
            { "le", ConditionOperator.LessEqual }, { "like", ConditionOperator.Like }, { "in", ConditionOperator.In },
            { "null", ConditionOperator.Null }, { "not-null", ConditionOperator.NotNull }, { "on", ConditionOperator.On },
            { "on-or-after", ConditionOperator.OnOrAfter }, { "on-or-before", ConditionOperator.OnOrBefore }, { "not-on", ConditionOperator.NotOn }
        };

        private FilterExpression ReadFilter(string entityName, XElement element)
        {
            if (element == null)
            {
                return null;
            }
            var filter = new FilterExpression { FilterOperator = (string)element.Attribute("type") == "or" ? LogicalOperator.Or : LogicalOperator.And };
            foreach (var condition in element.Elements("condition"))
            {
                var attribute = organization.Attribute(entityName, (string)condition.Attribute("attribute"));
                var operatorName = (string)condition.Attribute("operator");
                if (!Operators.TryGetValue(operatorName, out var conditionOperator))
                {
                    throw OrganizationService.Fault("The fetch operator {0} is not supported", operatorName);
                }
                var texts = condition.Attribute("value") != null ? new[] { (string)condition.Attribute("value") } : condition.Elements("value").Select(x => x.Value).ToArray();
                filter.Conditions.Add(new ConditionExpression
                {
                    AttributeName = attribute.LogicalName,
                    Operator = conditionOperator,
                    Values = new ObservableCollection<object>(texts.Select(x => Parse(attribute, x)))
                });
            }
            foreach (var nested in element.Elements("filter"))
            {
                filter.Filters.Add(ReadFilter(entityName, nested));
            }
            return filter;
        }

        private static object Parse(AttributeMetadata attribute, string text)
        {
            switch (attribute.AttributeType.Value)
            {
                case AttributeTypeCode.Uniqueidentifier:
                case AttributeTypeCode.Lookup:
                case AttributeTypeCode.Customer:
                case AttributeTypeCode.Owner:
                    return Guid.Parse(text);
                case AttributeTypeCode.Picklist:
                case AttributeTypeCode.State:
                case AttributeTypeCode.Status:
                case AttributeTypeCode.Integer:
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case AttributeTypeCode.Double:
                    return double.Parse(text, CultureInfo.InvariantCulture);
                case AttributeTypeCode.Decimal:
                case AttributeTypeCode.Money:
                    return decimal.Parse(text, CultureInfo.InvariantCulture);
                case AttributeTypeCode.Boolean:
                    return text == "1" || text == "true";
                case AttributeTypeCode.DateTime:
                    return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                default:
                    return text;
            }
        }

        #endregion
    }
}
