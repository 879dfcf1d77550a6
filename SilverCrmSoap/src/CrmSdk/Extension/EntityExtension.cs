namespace SilverCrmSoap.CrmSdk.Extension
{
    using System.Linq;

    /// <summary>
    /// Typed access to the values of an entity's attribute collection.
    /// </summary>
    public static class EntityExtension
    {
        /// <summary>
        /// Returns the value stored under the attribute name, or the default of T when the
        /// attribute is missing or holds no value.
        /// </summary>
        public static T GetAttributeValue<T>(this SilverCrmSoap.CrmSdk.Entity entity, string attributeLogicalName)
        {
            var item = entity.Attributes.FirstOrDefault(x => x.Key == attributeLogicalName);
            if (item == null || item.Value == null)
            {
                return default(T);
            }
            return (T)item.Value;
        }
    }
}
