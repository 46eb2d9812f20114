/*
 * Holds an ordered list of alarm actions and maps it to and from an "actionplan" element whose
 * children are "action" elements. Reading wraps each such element in an AlarmAction, while writing
 * and validation hand off to each item through ISosAccessSerializable.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Miretra.SosAccess
{
    public class AlarmActionCollection : List<IAlarmAction>, ISosAccessSerializable
    {
        public AlarmActionCollection()
            : base()
        {
        }

        public AlarmActionCollection(XmlElement actionPlanElement) : base()
        {            
            // GetElementsByTagName matches "action" elements at any depth, not only direct
            // children. An element with no "action" descendants gives an empty collection.
            foreach (XmlElement actionElement in actionPlanElement.GetElementsByTagName("action"))
            {
                IAlarmAction alarmActionItem = new AlarmAction(actionElement);
                Add(alarmActionItem);
            }
        }

        
        private static readonly String elementName = "actionplan";

        public String GetElementName()
        {
            return elementName;
        }

        public void ToXml(XmlElement actionPlanElement)
        {
            foreach (IAlarmAction action in this)
            {
                // Throws InvalidCastException for any item whose type does not also implement
                // ISosAccessSerializable.
                ISosAccessSerializable sosAccessElement = (ISosAccessSerializable)action;
                XmlElement actionElement = XmlHelper.AppendChild(actionPlanElement, "action");
                sosAccessElement.ToXml(actionElement);
            }
        }

		public bool Validate(List<ValidationReportItem> validationReport)
        {
            bool valid = true;
            foreach (ISosAccessSerializable item in this)
            {
                // Every item is checked even after one fails, so each can add its entries to
                // validationReport.
                bool itemValid = item.Validate(validationReport);
                if (!itemValid) valid = false;
            }
            return valid;
        }
    }
}
