/*
 * Turns a LINQ expression tree into a CRM QueryExpression, plus skip and take counts that travel
 * beside it in an ExpressionResult. LinQToQueryExpression creates the query and walks the tree.
 * Method calls are handled after their arguments have been visited. The source constant fixes the
 * main entity type and its columns. Comparisons fill a shared pending condition and the And/Or
 * lists. Calls such as Where and Join then flush that pending state into Criteria or a LinkEntity.
 * Because the fields carry state between visits, the order in which nodes are visited decides
 * where each condition ends up.
 */
namespace Linq2Crm.Interpreter {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using Linq2Crm.Helper;
    using Linq2Crm.ObjectModel;
    using Linq2Crm.ObjectModel.Attributes;
    using SilverCrmSoap.CrmSdk;

    /// <summary>
    /// Translates a System.Linq.Expressions lambda Tree into a Crm QueryExpression
    /// Simply leave me alone and i'll do the rest...
    /// </summary>
    internal partial class ExpressionInterpreter: ExpressionVisitor {
        /// <summary>
        /// Conditions collected from the two sides of &amp;&amp; (And key) and || (Or key). Entries
        /// may be null when a side produced no condition, so readers filter nulls out. FillFilters
        /// empties both lists.
        /// </summary>
        private readonly Dictionary<LogicalOperator, List<ConditionExpression>> _filters;
        /// <summary>
        /// Condition currently being built by AddFilterCondition. Callers add it to a list or to
        /// Criteria and then set it back to null, so the next comparison starts fresh.
        /// </summary>
        private ConditionExpression _currentCondition;
        /// <summary>
        /// Pending sort order that OrderBy and OrderByDescending complete and add to Orders. It
        /// must be non-null when those calls are interpreted, because it is dereferenced without a
        /// check.
        /// </summary>
        private OrderExpression _currentOder;
        /// <summary>
        /// Paging info shared by SetPageSize and SetPageNumber, created on first use by
        /// CreatePagingInfo.
        /// </summary>
        private PagingInfo _currentPaging;
        /// <summary>
        /// Element type of the first EnumerableQuery&lt;T&gt; constant met. Attributes of this type
        /// map to plain schema names, while attributes of other types get an "entity." prefix.
        /// </summary>
        private Type _domainObjectType;
        /// <summary>
        /// Element type of the second generic constant, taken as the joined type. LinkEntityWith
        /// resets it to null, so a later join can pick up another type.
        /// </summary>
        private Type _additionObjectType;
        /// <summary>
        /// Query being built. It is created in LinQToQueryExpression before the walk, and every
        /// visit handler writes into it.
        /// </summary>
        private QueryExpression _queryExpession;
        /// <summary>
        /// Skip and Take counts stay 0 unless Skip or Take appear. They are not written into
        /// PageInfo but returned separately in the ExpressionResult.
        /// </summary>
        private int _skip = 0;
        private int _take = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public ExpressionInterpreter() {
            // Both keys are created up front, so indexing by And or Or in VisitBinary and
            // FillFilters never hits a missing key.
            this._filters = new Dictionary<LogicalOperator, List<ConditionExpression>> {
                { LogicalOperator.And, new List<ConditionExpression>() },
                { LogicalOperator.Or, new List<ConditionExpression>() }
            };
        }

        #region Expression visitations

        /// <summary>
        /// Extract information from the entity type.
        /// ObjectDomain must be the first, other Domain types will be interpreted as an additon. 
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        protected override Expression VisitConstant(ConstantExpression c) {
            // Constants are inspected for the source type before the default visit, which returns
            // the node unchanged.
            this.GetTypeFromConstantExpression(c);
            return base.VisitConstant(c);
        }

        /// <summary>
        /// Translates a binaryExpression to criteriaExpression-filters which will be part of the query
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        protected override Expression VisitBinary(BinaryExpression b) {

            // Returning b without calling base.VisitBinary means child nodes are not walked
            // automatically; each branch decides what to do with its operands.
            switch(b.NodeType) {
                //handle logical and
                case ExpressionType.AndAlso:
                    // Whatever condition the left side leaves in _currentCondition goes into the
                    // And list. It is then cleared so the right side cannot overwrite or extend
                    // it.
                    this.VisitOperand(b.Left, LogicalOperator.And);
                    this._filters[LogicalOperator.And].Add(this._currentCondition);
                    this._currentCondition = null;
                    this.VisitOperand(b.Right, LogicalOperator.And);
                    this._filters[LogicalOperator.And].Add(this._currentCondition);
                    this._currentCondition = null;
                    break;
                //handle logical or
                case ExpressionType.OrElse:
                    // Same pattern as the && branch, but both sides land in the Or list, which
                    // FillFilters turns into one OR filter.
                    this.VisitOperand(b.Left, LogicalOperator.Or);
                    // The Or list becomes a single OR group in FillFilters. A side joined by &&
                    // is kept as one nested filter of that group, so mixing && and || keeps the
                    // original nesting.
                    this._filters[LogicalOperator.Or].Add(this._currentCondition);
                    this._currentCondition = null;
                    this.VisitOperand(b.Right, LogicalOperator.Or);
                    this._filters[LogicalOperator.Or].Add(this._currentCondition);
                    this._currentCondition = null; 
                    break;
                // handle other filters
                default:
                    // Any other node, such as == or <, is treated as a single comparison;
                    // AddFilterCondition throws for operators it does not map.
                    this.AddFilterCondition(b.NodeType, b.Left, b.Right);
                    break;
            }
            return b;
        }

        /// <summary>
        /// Extract informations from Methods like "from","where","orderby","Take","Skip",...
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        protected override Expression VisitMethodCall(MethodCallExpression m) {
            // The base visit runs first, so arguments (source constant, lambdas, inner method
            // calls) are processed before this call is interpreted. In Where(...).Take(5), Where
            // is handled before Take.
            Expression ex = base.VisitMethodCall(m);
            this.MethodInterpreter(m);
            return ex;
        }

        #endregion

        /// <summary>
        /// Converts a Query type lambda expression into a Dynamic Crm QueryExpression
        /// </summary>
        /// <param name="ex">Lambda Expression</param>
        public ExpressionResult LinQToQueryExpression(Expression ex) {
            // An empty ColumnSet is needed here because GetTypeFromConstantExpression adds columns
            // to it during the walk.
            this._queryExpession = new QueryExpression {
                ColumnSet = new ColumnSet()
            };
            // Fields such as _domainObjectType, _skip and _take are not reset here, so each
            // instance handles one expression.
            this.Visit(ex);

            // Skip and take are returned beside the query rather than inside it.
            return new ExpressionResult(this._queryExpession, this._domainObjectType, this._skip, this._take);

        }

        
        
        /// <summary>
        /// Maps the C# Properties to Crm Schemanames 
        /// </summary>
        /// <param name="attributeName">AttributeName that should be mapped to the Crm Schema Name</param>
        /// <param name="domainObject">Domain object to seek the attribute in</param>
        /// <returns>The SchemaName of the Crm Attribute</returns>
        protected string MapAttributeNameToCrmSchemaName(string attributeName, Type domainObject) {
            // The entity mapping is read once up front. It supplies the entity name, and for
            // joined types the prefix; a null return means the type carries no mapping.
            var entityMapping = domainObject.GetCustomAttributes(typeof(CrmEntityMappingAttribute), true).OfType<CrmEntityMappingAttribute>().FirstOrDefault();

            // Get the CRM Entityname - if only that's asked
            if(string.IsNullOrEmpty(attributeName)) {
                // A null or empty attributeName asks only for the entity schema name, which is how
                // LinkEntityWith gets the names of both linked entities.
                if(entityMapping != null)
                    return entityMapping.EntitySchemaName;
                return null;
            }

            // The lookup ignores case, so "name" and "Name" both find a Name property; a missing
            // property falls through to return null.
            var attribute = domainObject.GetProperty(attributeName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);

            if(attribute != null) {

                string attributeSchemaName = null;
                // Three property names get special mapping; all others fall through to the field
                // attribute below.
                switch(attribute.Name) {
                    // State and status fields map to their lowercased property name, e.g.
                    // StateCode becomes "statecode".
                    case "StateCode":
                    case "StatusCode":
                        attributeSchemaName = attribute.Name.ToLower();
                        break;
                    // Id maps to the IDField of the entity mapping, and null is returned when the
                    // type has no mapping.
                    case "Id":

                        var idAttribute = domainObject.GetCustomAttributes(typeof(CrmEntityMappingAttribute), true).OfType<CrmEntityMappingAttribute>().FirstOrDefault();
                        if(idAttribute == null)
                            return null;

                        attributeSchemaName = idAttribute.IDField;
                        break;
                    // Name maps to the NameField of the entity mapping in the same way.
                    case "Name":
                        var nameAttribute = domainObject.GetCustomAttributes(typeof(CrmEntityMappingAttribute), true).OfType<CrmEntityMappingAttribute>().FirstOrDefault();

                        if(nameAttribute == null)
                            return null;

                        attributeSchemaName = nameAttribute.NameField;
                        break;
                    default:
                        break; // go on to the default handling
                }

                // This is used when no special case applied or the special case gave an empty
                // name: the SchemaName of the property's CrmFieldMappingAttribute, or null when it
                // has none.
                if(string.IsNullOrEmpty(attributeSchemaName)) 
                    attributeSchemaName = attribute.GetCustomAttributes(typeof(CrmFieldMappingAttribute), false).OfType<CrmFieldMappingAttribute>().Select(crmFieldMappingAttribute => crmFieldMappingAttribute.SchemaName).FirstOrDefault();

                // the attribute belongs not to the first domain object type (supplied by from clause) therefore link...
                if(this._domainObjectType != domainObject)
                    attributeSchemaName = entityMapping.EntitySchemaName + "." + attributeSchemaName;

                // For a type other than the main one, the result is prefixed with its entity name:
                // EntitySchemaName "account" and field "name" give "account.name". LinkEntityWith
                // relies on that prefix.
                return attributeSchemaName;

                
            }

            // Null means the property does not exist on domainObject.
            return null;
     
        }
        
        /// <summary>
        /// Extracts the Type from the from clause constant expression and sets it as DomainObject Type
        /// </summary>
        /// <param name="c">ConstantExpression</param>
        private void GetTypeFromConstantExpression(ConstantExpression c) {

            // This only tells static contract checking that c is not null; at run time nothing is
            // tested.
            System.Diagnostics.Contracts.Contract.Assume(c != null);

            // Only the first EnumerableQuery<T> constant becomes the main type. Its entity name
            // and field list, taken from AttributeParser, are written straight into the query,
            // which must already exist.
            if(this._domainObjectType == null && c.Type.IsGenericType && c.Type.GetGenericTypeDefinition() == typeof(EnumerableQuery<>)) {
                this._domainObjectType = c.Type.GetGenericArguments()[0];
                AnalyzeResult result = this.SetColumns(this._domainObjectType);
                if(result != null) {
                    this._queryExpession.EntityName = result.EntityName;
                    foreach(string field in result.FieldsList) {
                        this._queryExpession.ColumnSet.Columns.Add(field);
                    }

                }
                return;
            }
            // After the main type is known, the next generic constant sets the joined type, and
            // later ones are ignored until LinkEntityWith clears it.
            if(this._domainObjectType != null && this._additionObjectType == null && c.Type.IsGenericType) {
                this._additionObjectType = c.Type.GetGenericArguments()[0];
            }

        }

        /// <summary>
        /// Finds all Crm supported Members in the object type
        /// </summary>
        /// <param name="objectType">The object type to analyze</param>
        /// <returns>string[] with the crm schema names</returns>
        private AnalyzeResult SetColumns(Type objectType) {

            // A null type gives a null result, which callers either check or assume cannot happen.
            if(objectType != null) {
                var parser = new AttributeParser(objectType); 
                
                return parser.AnalyzeType();
            }

            return null;
        }

        /// <summary>
        /// Interprets specific LinQ methods like Where, OrderBy and Take which are annotations
        /// </summary>
        /// <param name="m">MethodCall</param>
        private void MethodInterpreter(MethodCallExpression m) {

            // The name switch below maps query operators to actions; a null call is ignored.
            if( m == null )
                return;

            System.Reflection.MethodInfo method = m.Method;

            // Any name not listed here reaches the default case and throws, so only these
            // operators are accepted.
            switch(method.Name) {
                case "Contains":

                    // With one argument the collection is the call's instance (m.Object) and the
                    // argument is the value being tested. That pair is passed to
                    // AddContainsCondition, and the result is flushed at once.
                    if(m.Arguments.Count < 2) {
                        var compareObject = m.Arguments[0];
                        var entity = Expression.Convert(m.Object, m.Object.Type);
                        this.AddContainsCondition(entity, compareObject);
                        this.FillFilters();
                        return;
                    }

                    // The two-argument form passes its first and second arguments as they are,
                    // then flushes the filters.
                    Expression firstArg = m.Arguments[0];
                    Expression secondArg = m.Arguments[1];

                    this.AddContainsCondition(firstArg, secondArg);
                    this.FillFilters();

                    break;

                case "Where":

                    // Where only flushes the collected conditions into Criteria, always joined by
                    // AND at the top level.
                    this.FillFilters();

                    break;
                // The key selector has already been visited by this point and must have left the
                // pending order in _currentOder. It is completed and then cleared, so each OrderBy
                // consumes exactly one order.
                case "OrderBy":
                    this._currentOder.OrderType = OrderType.Ascending;
                    this._queryExpession.Orders.Add(this._currentOder);
                    this._currentOder = null;
                    break;

                case "OrderByDescending":
                    this._currentOder.OrderType = OrderType.Descending;
                    this._queryExpession.Orders.Add(this._currentOder);
                    this._currentOder = null;

                    break;

                // Take and Skip only record counts; paging itself is left to the consumer of
                // ExpressionResult.
                case "Take":
                    this.WriteTake(m);
                    break;

                case "Skip":
                    this.WriteSkip(m);
                    break;

                // The filters are flushed first so that Criteria exists and holds conditions on
                // the joined type for LinkEntityWith to move into the link.
                case "Join":
                    this.FillFilters();
                    this.LinkEntityWith(m, JoinOperator.Inner);
                    break;

                case "LeftJoin":
                    this.FillFilters();
                    this.LinkEntityWith(m, JoinOperator.LeftOuter);
                    break;

                // Unsupported operators such as Select or GroupBy fail here with the method name
                // in the message.
                default:
                    throw new ArgumentException(string.Format("LinQ Method {0} is not supported by this DomainContext", method.Name));

            }

        }

        /// <summary>
        /// Puts the interpreted filters in the queryExpression.Criteria
        /// </summary>
        private void FillFilters() {

            // Criteria is created once with AND at the top, so repeated flushes from several Where
            // or Join calls add to the same filter.
            if(this._queryExpession.Criteria == null)
                this._queryExpession.Criteria = new FilterExpression {
                    Conditions = new System.Collections.ObjectModel.ObservableCollection<ConditionExpression>(),
                    FilterOperator = LogicalOperator.And,
                    Filters = new System.Collections.ObjectModel.ObservableCollection<FilterExpression>()
                };

            // A pending comparison that no && or || claimed, such as a lone x.A == 1, is added as
            // a direct condition.
            if(this._currentCondition != null) {
                this._queryExpession.Criteria.Conditions.Add(this._currentCondition);
                this._currentCondition = null;
            }

            // add and filters
            if(this._filters[LogicalOperator.And].Any(x => x != null)) 
                this._queryExpession.Criteria.Conditions.AddRange(this._filters[LogicalOperator.And].Where(x => x != null));
            
            // The lists are cleared after copying so that a later flush does not add the same
            // conditions twice.
            this._filters[LogicalOperator.And].Clear();
            // The And entries of _groups are added as nested filters of the top-level AND filter
            // and then cleared.
            this._queryExpession.Criteria.Filters.AddRange(this._groups[LogicalOperator.And]);
            this._groups[LogicalOperator.And].Clear();

            // add or filters => new FilterExpression with multiple conditions
            if(this._filters[LogicalOperator.Or].Any(x => x != null) || this._groups[LogicalOperator.Or].Any()) {
                // All || parts go into one OR filter under the AND criteria. For x.A == 1 || x.B
                // == 2, Criteria.Filters gets one OR filter holding two child filters with one
                // condition each.
                var containerExpression = new FilterExpression {
                    FilterOperator = LogicalOperator.Or,
                    Conditions = new System.Collections.ObjectModel.ObservableCollection<ConditionExpression>(),
                    Filters = new System.Collections.ObjectModel.ObservableCollection<FilterExpression>()
                };
                this._queryExpession.Criteria.Filters.Add(containerExpression);
                // Each Or condition is wrapped in its own child filter, which leaves that filter's
                // operator at its default value.
                foreach(var f in this._filters[LogicalOperator.Or].Where(x => x != null))
                    containerExpression.Filters.Add(new FilterExpression {
                        Conditions = new System.Collections.ObjectModel.ObservableCollection<ConditionExpression> { f }
                    });
                containerExpression.Filters.AddRange(this._groups[LogicalOperator.Or]);
            }

            // Cleared even when nothing was added, so the next flush starts from empty lists.
            this._filters[LogicalOperator.Or].Clear();
            this._groups[LogicalOperator.Or].Clear();

        }

        /// <summary>
        /// Puts interpreted filters into Crm LinkEntity
        /// </summary>
        /// <param name="m"></param>
        /// <param name="jOperator"></param>
        private void LinkEntityWith(MethodCallExpression m, JoinOperator jOperator) {

            // Only a five-argument join (outer, inner, outer key, inner key, result selector) with
            // a known joined type is linked; anything else returns without change.
            if(this._additionObjectType == null || m.Arguments.Count != 5)
                return;

            // Both entity names come from the mapping attributes by passing a null attribute name.
            var link = new LinkEntity {
                LinkFromEntityName = this.MapAttributeNameToCrmSchemaName(null, this._domainObjectType),
                LinkToEntityName = this.MapAttributeNameToCrmSchemaName(null, this._additionObjectType),
                JoinOperator = jOperator,
                LinkCriteria = new FilterExpression {
                    FilterOperator = LogicalOperator.And,
                    Conditions = new System.Collections.ObjectModel.ObservableCollection<ConditionExpression>()
                }
            };

            // A pending condition is added to the link only if it already has at least one value.
            if(this._currentCondition != null && this._currentCondition.Values.Any()) 
                link.LinkCriteria.Conditions.Add(this._currentCondition);

            // get the filters for the additional type and move them to the linkexpression
            List<ConditionExpression> list = new List<ConditionExpression>();
            // Conditions on the joined type were mapped as "entity.field" by
            // MapAttributeNameToCrmSchemaName, so the "entity." prefix picks them out of the
            // main criteria. This assumes Criteria already exists, which FillFilters guarantees
            // because it runs just before this method is called.
            list.AddRange(this._queryExpession.Criteria.Conditions.Where(x => x.AttributeName != null && x.AttributeName.StartsWith(link.LinkToEntityName + ".")));
            
            // The matches were copied into a list first, because removing from Criteria.Conditions
            // while enumerating it would fail. Each condition loses its prefix, so "account.name"
            // becomes "name", and then moves into LinkCriteria.
            foreach(ConditionExpression cond in list) {
                this._queryExpession.Criteria.Conditions.Remove(cond);
                cond.AttributeName = cond.AttributeName.Replace(link.LinkToEntityName + ".", "");
                link.LinkCriteria.Conditions.Add(cond);
            }
            
            // The joined type's AttributeParser result supplies the link alias and its columns. A
            // null result here would throw, so _additionObjectType must be set, which the check
            // above ensures.
            AnalyzeResult analyze = this.SetColumns(this._additionObjectType);
            link.EntityAlias = analyze.EntityName;
            link.Columns = new ColumnSet();
            link.Columns.Columns = new System.Collections.ObjectModel.ObservableCollection<string>(analyze.FieldsList.ToArray());

            // Arguments 2 and 3 are quoted key-selector lambdas (a UnaryExpression wrapping a
            // LambdaExpression). Their body member names are the join keys.
            var firstArg = this.GetMemberName(((LambdaExpression)((UnaryExpression)m.Arguments[2]).Operand).Body);
            var secondArg = this.GetMemberName(((LambdaExpression)((UnaryExpression)m.Arguments[3]).Operand).Body);


            // if we use id mapping => do nothing here
            if(firstArg != "Id" || secondArg != "Id") {

                // The link attributes are set when at least one key is not Id; when both are Id
                // they stay unset. The inner key's name is mapped on the joined type, so its
                // "entity." prefix is stripped.
                string firstCrmAttributeName = this.MapAttributeNameToCrmSchemaName(firstArg, this._domainObjectType);
                string secondCrmAttributeName = this.MapAttributeNameToCrmSchemaName(secondArg, this._additionObjectType).Replace(link.LinkToEntityName + ".","");
                link.LinkFromAttributeName = firstCrmAttributeName;
                link.LinkToAttributeName = secondCrmAttributeName;

            }

            // LinkEntities is created lazily, and each successful join adds one link.
            if(this._queryExpession.LinkEntities == null)
                this._queryExpession.LinkEntities = new System.Collections.ObjectModel.ObservableCollection<LinkEntity>();

            this._queryExpession.LinkEntities.Add(link);

            // Clearing the joined type and pending condition lets a later constant start a new
            // join.
            this._additionObjectType = null;
            this._currentCondition = null;

        }

        /// <summary>
        /// Puts filters (Conditions) together
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        private void AddFilterCondition(ExpressionType nodeType,Expression left,Expression right) {

            // An existing pending condition is reused, so its Values collection and earlier values
            // are kept.
            if(this._currentCondition == null) {
                this._currentCondition = new ConditionExpression();
            }

            // look for filtertype
            switch(nodeType) {

                // The operator is set from the node type first. String, date and null values may
                // replace it further down.
                case ExpressionType.Equal:
                    this._currentCondition.Operator = ConditionOperator.Equal;
                    break;
                case ExpressionType.GreaterThan:
                    this._currentCondition.Operator = ConditionOperator.GreaterThan;
                    break;
                case ExpressionType.GreaterThanOrEqual:
                    this._currentCondition.Operator = ConditionOperator.GreaterEqual;
                    break;
                case ExpressionType.LessThan:
                    this._currentCondition.Operator = ConditionOperator.LessThan;
                    break;
                case ExpressionType.LessThanOrEqual:
                    this._currentCondition.Operator = ConditionOperator.LessEqual;
                    break;
                case ExpressionType.NotEqual:
                    this._currentCondition.Operator = ConditionOperator.NotEqual;
                    break;
                default:
                    throw new ArgumentException(string.Format("Lambda NodeType {0} is not supported by this DomainContext", nodeType));
            }


            // extract attributename
            this._currentCondition.AttributeName = this.GetMemberName(left);

            // map enums and handle foreign keys (memberexpression expression is the entity -> other entitytype)
            if(left is MemberExpression) {
                // For a member of an EntityReference, such as x.Account.Id, the outer property
                // Account is mapped on the main type.
                if(((MemberExpression)left).Expression != null &&
                    ((MemberExpression)left).Expression.Type == typeof(EntityReference))
                    this._currentCondition.AttributeName =
                        this.MapAttributeNameToCrmSchemaName(((MemberExpression)((MemberExpression)left).Expression).Member.Name, this._domainObjectType);
                else {
                    // Otherwise the property is mapped on the type that declares the accessed
                    // member, so members of a joined type get the "entity." prefix.
                    this._currentCondition.AttributeName =
                    this.MapAttributeNameToCrmSchemaName(this._currentCondition.AttributeName, ((MemberExpression)left).Expression.Type);
                }
            } else if(left is UnaryExpression && ((UnaryExpression)left).Operand is MemberExpression) {
                // For a converted member, for example a cast, the owner type is tried first and
                // the main type is used if that gives no name.
                Type objectType = ((left as UnaryExpression).Operand as MemberExpression).Expression.Type;
                string entitySchemaName = this.MapAttributeNameToCrmSchemaName(this._currentCondition.AttributeName, objectType);
                if(string.IsNullOrEmpty(entitySchemaName)) {
                    System.Diagnostics.Debug.Assert(false);
                    this._currentCondition.AttributeName = this.MapAttributeNameToCrmSchemaName(this._currentCondition.AttributeName, this._domainObjectType);
                } else {
                    this._currentCondition.AttributeName = entitySchemaName;
                }
            } else
                this._currentCondition.AttributeName = this.MapAttributeNameToCrmSchemaName(this._currentCondition.AttributeName, this._domainObjectType);


            // Value can be in every conditions
            if(this._currentCondition.Values == null) 
                this._currentCondition.Values = new System.Collections.ObjectModel.ObservableCollection<object>();

            // value of expression - compiler can do null pointer errors
            object output = null;
            // The type's full name picks how the right side is evaluated; for example Guid? prints
            // as "System.Nullable`1[System.Guid]".
            switch(right.Type.ToString()) {

                case "System.String":
                    // The right side is wrapped in a parameterless lambda, compiled and run to get
                    // its current value, which resolves captured variables.
                    string value = Expression.Lambda<Func<string>>(right).Compile()();
                    if(value != null) {
                        // A leading or trailing % turns the condition into Like whatever the
                        // original comparison was, e.g. x.Name == "Ab%". A non-null string returns
                        // early, skipping the null handling.
                        if( value.StartsWith("%") || value.EndsWith("%"))
                            this._currentCondition.Operator = ConditionOperator.Like;

                        this._currentCondition.Values.Add(value);
                        return;
                    }
                    break;
                // Nullable values may come out null and then go to the Null/NotNull handling
                // below.
                case "System.Nullable`1[System.Guid]":
                    output = Expression.Lambda<Func<Guid?>>(right).Compile()();
                    break;
                case "System.Boolean":
                    output = Expression.Lambda<Func<bool>>(right).Compile()();
                    break;
                // Date comparisons switch to the date operators through ChangeOperatorForDate,
                // e.g. >= becomes OnOrAfter.
                case "System.Nullable`1[System.DateTime]":
                    output = Expression.Lambda<Func<DateTime?>>(right).Compile()();
                    this._currentCondition.Operator = this.ChangeOperatorForDate(nodeType);
                    break;
                case "System.Guid":
                    output = Expression.Lambda<Func<Guid>>(right).Compile()();
                    break;
                case "System.DateTime":
                    output = Expression.Lambda<Func<DateTime>>(right).Compile()();
                    this._currentCondition.Operator = this.ChangeOperatorForDate(nodeType);
                    break;
                case "System.Int32":
                    output = Expression.Lambda<Func<int>>(right).Compile()();
                    break;
                case "System.Double":
                    output = Expression.Lambda<Func<double>>(right).Compile()();
                    break;
                case "System.Nullable`1[System.Double]":
                    output = Expression.Lambda<Func<double?>>(right).Compile()();
                    break;
                default:
                    // Other types are evaluated as object. Any failure while building or running
                    // that lambda is rethrown as ArgumentException naming the type.
                    try {
                        output = Expression.Lambda<Func<object>>(right).Compile()();
                    } catch {
                        throw new ArgumentException(string.Format("Lambda Expression on right side uses unsupported Type {0}", right.Type));
                    }
                    break;
            }
           
            // A null value adds nothing to Values: == null becomes Null and != null becomes
            // NotNull, while <, > and the rest throw.
            if(output == null) {
                switch(nodeType) {
                    case ExpressionType.Equal:
                        this._currentCondition.Operator = ConditionOperator.Null;
                        return;
                    case ExpressionType.NotEqual:
                        this._currentCondition.Operator = ConditionOperator.NotNull;
                        return;
                    default:
                        throw new ArgumentException("Lambda Expression can only evalute null as Equal or NotEqual");
                }
            }

            // Exactly one value is added per comparison, unless the string branch returned
            // earlier.
            this._currentCondition.Values.Add(output);

        }

        /// <summary>
        /// Uses the DateTime Operators like On, OnOrAfter, etc.
        /// </summary>
        /// <param name="operator"></param>
        /// <returns></returns>
        private ConditionOperator ChangeOperatorForDate(ExpressionType @operator) {
            // Equality maps to On and NotEqual to NotOn. Inclusive bounds map to OnOrAfter and
            // OnOrBefore, while strict bounds keep GreaterThan and LessThan.
            switch(@operator) {
                case ExpressionType.Equal:
                    return ConditionOperator.On;
                case ExpressionType.GreaterThan:
                    return ConditionOperator.GreaterThan;
                case ExpressionType.GreaterThanOrEqual:
                    return ConditionOperator.OnOrAfter;
                case ExpressionType.LessThan:
                    return ConditionOperator.LessThan;
                case ExpressionType.LessThanOrEqual:
                    return ConditionOperator.OnOrBefore;
                case ExpressionType.NotEqual:
                    return ConditionOperator.NotOn;
               
                // Other node types keep the current operator, though AddFilterCondition has
                // already thrown for them before this call.
                default:
                    return this._currentCondition.Operator;

            }
        }

        /// <summary>
        /// Makes it easier by directly return the attribute name
        /// </summary>
        /// <param name="left"></param>
        /// <returns></returns>
        private string GetMemberName(Expression left) {

            // A Convert node, such as a cast of x.Status, gives the wrapped member's name; the
            // casts throw if the operand is not a member access.
            if(left.NodeType == ExpressionType.Convert)
                return ((MemberExpression)((UnaryExpression)left).Operand).Member.Name;

            // For x.Account.Id, whose owner is an EntityReference, this returns "Account" rather
            // than "Id".
            if (((MemberExpression)left).Expression != null && ((MemberExpression)left).Expression.Type == typeof(EntityReference))
                return ((MemberExpression) ((MemberExpression)left).Expression).Member.Name;

            // In every other case the input must be a MemberExpression; other shapes throw
            // InvalidCastException.
            return ((MemberExpression)left).Member.Name;

        }

        /// <summary>
        /// Create the page info if not set
        /// </summary>
        private void CreatePagingInfo() {

            // The paging object is created once, starting at Count 0 and PageNumber 0, and reused
            // by later calls.
            if(this._currentPaging == null)
                this._currentPaging = new PagingInfo {
                    Count = 0,
                    PageNumber = 0
                };

            // Assigned on every call, so the query always points at the shared paging object.
            this._queryExpession.PageInfo = this._currentPaging;

        }

        /// <summary>
        /// Sets the PageCount in PagingInfo
        /// </summary>
        /// <param name="m"></param>
        private void SetPageSize(MethodCallExpression m) {
            // Only a second argument of type int is read, and it must be a ConstantExpression or
            // the cast throws.
            this.CreatePagingInfo();
            if(m.Arguments.Count == 2 && m.Arguments[1] != null &&
                m.Arguments[1].Type == typeof(int)) {
                object value = ((ConstantExpression)m.Arguments[1]).Value;

                this._currentPaging.Count = (int)value;

                // A page number already set is treated as a row offset and divided by the new
                // size: 20 with size 10 gives page 2.
                if(this._currentPaging.PageNumber > 0)
                    this._currentPaging.PageNumber = (this._currentPaging.PageNumber) / (int)value;

            }
        }

        /// <summary>
        /// Sets the PageNumber in PagingInfo
        /// </summary>
        /// <param name="m"></param>
        private void SetPageNumber(MethodCallExpression m) {
            // The count argument is treated as a row offset and turned into a page number using
            // the current page size.
            this.CreatePagingInfo();

            if(m.Arguments.Count == 2 && m.Arguments[1] != null &&
                m.Arguments[1].Type == typeof(int)) {
                object value = ((ConstantExpression)m.Arguments[1]).Value;

                // A page size of 0 is raised to 1 to avoid dividing by zero, so offset 20 then
                // gives page 20.
                if( this._currentPaging.Count == 0 )
                    this._currentPaging.Count = 1;

                this._currentPaging.PageNumber = (int) value / this._currentPaging.Count;
            }
        }


        /// <summary>
        /// Sets the Skip in the property _skip
        /// </summary>
        /// <param name="m"></param>
        private void WriteSkip(MethodCallExpression m) {

            // Only a constant int second argument is read; any other argument shape leaves _skip
            // unchanged.
            if(m.Arguments.Count == 2 && m.Arguments[1] != null &&
                m.Arguments[1].Type == typeof(int)) {
                object value = ((ConstantExpression)m.Arguments[1]).Value;
                this._skip = (int)value;

                // The value is stored before the check, so a negative count is still assigned
                // before the exception is thrown.
                if(this._skip < 0)
                    throw new ArgumentOutOfRangeException("Skip count should be postive number");


            }
        }

        /// <summary>
        /// Sets the Take in the property _take
        /// </summary>
        /// <param name="m"></param>
        private void WriteTake(MethodCallExpression m) {
            // Same rules as WriteSkip: only a constant int argument counts, and zero is allowed.
            if(m.Arguments.Count == 2 && m.Arguments[1] != null &&
                m.Arguments[1].Type == typeof(int)) {
                object value = ((ConstantExpression)m.Arguments[1]).Value;
                this._take = (int)value;

                // As with Skip, a negative value is assigned first and then rejected.
                if( this._take < 0 )
                    throw new ArgumentOutOfRangeException("Take count should be postive number");


            }
        }

    }
}
