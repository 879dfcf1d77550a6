/*
 * Defines a contract for objects with a Guid identity, a name, a state code, integer status codes
 * and four parameterless void methods.
 */
namespace Linq2Crm.ObjectModel.DomainObject
{
    public interface IDomainObject
    {
        #region Properties

        System.Guid Id { get; set; }

        string Name { get; set; }

        RecordStateCode StateCode { get; set; }

        int StatusCode { get; set; }

        /// <summary>
        /// Nullable, unlike StatusCode, so it can hold no value.
        /// </summary>
        int? OrigStatusCode { get; set; }

        #endregion

        #region Methods

        void ConvertingFromEntity();

        void ConvertedFromEntity();

        void ConvertingToEntity();

        void ConvertedToEntity();

        #endregion
    }
}
