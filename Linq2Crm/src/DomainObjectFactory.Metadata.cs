using System;
using System.Collections.Generic;
using System.Linq;
using Linq2Crm.ObjectModel;

namespace Linq2Crm
{
    using SilverCrmSoap.CrmSdk;

    /// <summary>
    /// Domain values turned into service values, and the state, status and option labels read from
    /// the attribute metadata.
    /// </summary>
    internal partial class DomainObjectFactory
    {
        #region DomainObject value => Entity value

        /// <summary>
        /// Turns a domain value into the value the service expects for the attribute's type: a Guid
        /// becomes a reference to the lookup's first target, a number or enum of an option set an
        /// OptionSetValue, a number of a money field Money.
        /// </summary>
        /// <param name="key">Наименование поля сущности</param>
        /// <param name="value">Значение поля доменного объекта</param>
        /// <param name="check">Тип проверки</param>
        /// <param name="result">Значение для сущности</param>
        /// <param name="name">Наименование, под которым поле сохраняется</param>
        /// <returns>False when the field must be left out: not valid for create or update under the check</returns>
        private bool GetCrmValue(string key, object value, CheckType check, ref object result, string name)
        {
            var attrMetadata = attributes.FirstOrDefault(x => x.LogicalName == key);

            // A field the metadata does not know is sent as it is, and the service decides.
            if (attrMetadata == null)
            {
                result = value;
                return true;
            }

            if ((check == CheckType.Inserting && attrMetadata.IsValidForCreate == false) ||
                (check == CheckType.Updating && attrMetadata.IsValidForUpdate == false))
            {
                return false;
            }

            if (value == null)
            {
                result = null;
                return true;
            }

            switch (attrMetadata.AttributeType.Value)
            {
                case AttributeTypeCode.Lookup:
                case AttributeTypeCode.Customer:
                case AttributeTypeCode.Owner:
                    if (value is Guid)
                    {
                        // An empty Guid means no reference.
                        result = (Guid)value == Guid.Empty ? null : new EntityReference
                        {
                            Id = (Guid)value,
                            LogicalName = ((LookupAttributeMetadata)attrMetadata).Targets.FirstOrDefault()
                        };
                        return true;
                    }
                    break;

                case AttributeTypeCode.Money:
                    if (!(value is Money))
                    {
                        result = new Money { Value = Convert.ToDecimal(value) };
                        return true;
                    }
                    break;

                case AttributeTypeCode.Picklist:
                case AttributeTypeCode.State:
                case AttributeTypeCode.Status:
                    if (!(value is OptionSetValue))
                    {
                        result = new OptionSetValue { Value = Convert.ToInt32(value) };
                        return true;
                    }
                    break;
            }

            result = value;
            return true;
        }

        #endregion

        #region Statuses and option sets

        /// <summary>
        /// Every state with its statuses (value => label).
        /// </summary>
        /// <param name="lcid">Language of the labels; 0 takes the user's language</param>
        public Dictionary<RecordStateCode, Dictionary<int, string>> GetStatusList(int lcid = 0)
        {
            var result = new Dictionary<RecordStateCode, Dictionary<int, string>>();

            foreach (var state in GetOptions("statecode"))
            {
                result.Add((RecordStateCode)state.Value.Value, new Dictionary<int, string>());
            }

            foreach (var status in GetOptions("statuscode").OfType<StatusOptionMetadata>())
            {
                result[(RecordStateCode)status.State.Value].Add(status.Value.Value, GetLabel(status.Label, lcid));
            }

            return result;
        }

        /// <summary>
        /// Every state with the status a record gets when it enters that state.
        /// </summary>
        public Dictionary<RecordStateCode, int> GetDefaultStatuses()
        {
            return GetOptions("statecode").OfType<StateOptionMetadata>()
                .ToDictionary(x => (RecordStateCode)x.Value.Value, x => x.DefaultStatus.Value);
        }

        /// <summary>
        /// The options of an option set attribute (value => label in the user's language).
        /// </summary>
        public Dictionary<int, string> GetOptionSet(string attributeName)
        {
            return GetOptions(attributeName).ToDictionary(x => x.Value.Value, x => GetLabel(x.Label, 0));
        }

        private IEnumerable<OptionMetadata> GetOptions(string attributeName)
        {
            // An attribute that is missing or has no option set gives no options.
            var attrMetadata = attributes.OfType<EnumAttributeMetadata>().FirstOrDefault(x => x.LogicalName == attributeName);

            return attrMetadata == null ? Enumerable.Empty<OptionMetadata>() : attrMetadata.OptionSet.Options;
        }

        private static string GetLabel(Label label, int lcid)
        {
            var localizedLabel = lcid == 0 ? null : label.LocalizedLabels.FirstOrDefault(x => x.LanguageCode == lcid);

            return (localizedLabel ?? label.UserLocalizedLabel).Label;
        }

        #endregion
    }
}
