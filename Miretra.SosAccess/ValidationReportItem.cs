/*
 * One entry of a validation report: the name and value of a checked field, its ValidationStatus
 * and optional nested entries. Name, status and value are fixed at construction; only SubItems can
 * be replaced later.
 */
using System.Collections.Generic;

namespace Miretra.SosAccess
{
    public class ValidationReportItem
    {
        private string fieldName;
        private string fieldValue;
        private ValidationStatus status;
        /// <summary>
        /// Null until assigned, so readers must check before iterating.
        /// </summary>
        private List<ValidationReportItem> subItems;

        public string FieldValue
        {
            get { return fieldValue; }
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        public ValidationStatus Status
        {
            get { return status; }
        }

        public List<ValidationReportItem> SubItems
        {
            get { return subItems; }
            set { subItems = value; }
        }

        public ValidationReportItem(string fieldName, ValidationStatus status, string fieldValue)
        {
            this.fieldName = fieldName;
            this.status = status;
            this.fieldValue = fieldValue;
        }
    }
}
