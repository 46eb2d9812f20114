/*
 * Models the reply to a ping: a reference, a status, an info text and an arrival time stamp. Each
 * property's SosAccessElement attribute, found by name through AttributeOf, drives validation,
 * reading from an XmlElement and writing to one. This is the same pattern as the other message
 * classes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Net.Sockets;
using System.Reflection;


namespace Miretra.SosAccess
{
    /// <summary>
    /// This class represents the 'PingResponse' xml element
    /// </summary>
    public class PingResponse : ISosAccessSerializable
    {
        private string reference;
        private String status;
        private String info;
        /// <summary>
        /// Held as a ProtocolTimeStamp rather than a string. The deserializer and serializer are
        /// called with that type.
        /// </summary>
        private ProtocolTimeStamp arrivalTime;

        /// <summary>
        /// Attribute of 'PingResponse' class. Mapped to: 'PingResponse' xml element
        /// </summary>
        [SosAccessElement("reference", MaximumLength = 50)]
        public string Reference
        {
            get { return reference; }
            set { reference = value; }
        }

        /// <summary>
        /// Attribute of 'PingResponse' class. Mapped to: 'PingResponse' xml element
        /// </summary>
        [SosAccessElement("status", IsMandatory = true)]
        public String Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Attribute of 'PingResponse' class. Mapped to: 'PingResponse' xml element
        /// </summary>
        [SosAccessElement("info", MaximumLength = 255, IsMandatory = true)]
        public String Info
        {
            get { return info; }
            set { info = value; }
        }

        /// <summary>
        /// Attribute of 'PingResponse' class. Mapped to: 'PingResponse' xml element
        /// </summary>
        [SosAccessElement("arrivaltime", IsMandatory = true)]
        public ProtocolTimeStamp ArrivalTime
        {
            // Mandatory but with no length limits, unlike AlarmRequest.TransmitterTime, which is
            // fixed at 23.
            get { return arrivalTime; }
            set { arrivalTime = value; }
        }

        /// <summary>
        /// Returns the SosAccessElement attribute of the first public member with this name, or
        /// null. A typo in a name passed here gives null rather than an error.
        /// </summary>
        private SosAccessElementAttribute AttributeOf(string name)
        {
            MemberInfo[] memberInfo = this.GetType().GetMember(name);
            if (memberInfo.Length > 0)
            {
                SosAccessElementAttribute[] attributes = (SosAccessElementAttribute[])memberInfo[0].GetCustomAttributes(typeof(SosAccessElementAttribute), false);
                if (attributes.Length > 0)
                {
                    return attributes[0];
                }
            }
            return null;
        } //end AttributeOf

		/// <summary>
		/// Checks all four properties and keeps going after a failure, so each check can add to
		/// validationReport.
		/// </summary>
		public bool Validate(List<ValidationReportItem> validationReport)
        {
            bool valid = true;
            if (!SosAccessElementValidator.ValidateElement(Reference, AttributeOf("Reference"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Status, AttributeOf("Status"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(ArrivalTime, AttributeOf("ArrivalTime"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Info, AttributeOf("Info"), validationReport)) valid = false;
            return valid;
        }

        /// <summary>
        /// Needed by RequestResponseFactory, which creates a blank instance to read the element
        /// name.
        /// </summary>
        public PingResponse() { }

        /// <summary>
        /// Sets reference, status and info, and gives ArrivalTime a newly constructed
        /// ProtocolTimeStamp. That way this constructor never leaves the mandatory arrival time
        /// unset.
        /// </summary>
        public PingResponse(string reference, string status, string info)
        {
            this.reference = reference;
            this.status = status;
            this.info = info;
            arrivalTime = new ProtocolTimeStamp();
        }

        /// <summary>
        /// RequestResponseFactory.BuildObject chooses this constructor for a root element named
        /// "pingresponse".
        /// </summary>
        public PingResponse(XmlElement element)
        {
            //ServerReferenceNumber
            this.Reference = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Reference"));

            //Status
            this.Status = SosAccessElementDeserializer.DeserializeElement<String>(element, AttributeOf("Status"));

            //Info
            this.Info = SosAccessElementDeserializer.DeserializeElement<String>(element, AttributeOf("Info"));

            //ArrivalTime
            this.ArrivalTime = SosAccessElementDeserializer.DeserializeElement<ProtocolTimeStamp>(element, AttributeOf("ArrivalTime"));
        }


        /// <summary>
        /// RequestResponseFactory registers this type under this key, and SosAccessMessage writes
        /// it as the root tag. It must be unique across serializable types.
        /// </summary>
        private static readonly String elementName = "pingresponse";

        public String GetElementName()
        {
            return elementName;
        }

        /// <summary>
        /// Writes the four properties as children of element, using the same attributes as the
        /// reading constructor, so the element names match what that constructor expects.
        /// </summary>
        public void ToXml(XmlElement element)
        {
            SosAccessElementSerializer.SerializeElement<string>(element, Reference, AttributeOf("Reference"));
            SosAccessElementSerializer.SerializeElement<String>(element, Status, AttributeOf("Status"));
            SosAccessElementSerializer.SerializeElement<String>(element, Info, AttributeOf("Info"));
            SosAccessElementSerializer.SerializeElement<ProtocolTimeStamp>(element, ArrivalTime, AttributeOf("ArrivalTime"));
        }
    }
}
