using System.Collections.Generic;

namespace Linq2Crm.ObjectModel
{
    /// <summary>
    /// Содержит результат анализа атрибутов в доменном объекте
    /// </summary>
    public class AnalyzeResult
    {
        /// <summary>
        ///  Поля для игнорирования
        /// </summary>
        public List<string> IgnoreFields { get; set; }

        /// <summary>
        /// Наименование сущности в Microsoft Dynamics CRM
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// Множество, содержащее поля сущности
        /// </summary>
        public List<string> FieldsList { get; set; }

        /// <summary>
        /// Both lists start empty, never null, so callers can add to them without checks.
        /// </summary>
        public AnalyzeResult()
        {
            IgnoreFields = new List<string>();
            FieldsList = new List<string>();
        }
    }
}
