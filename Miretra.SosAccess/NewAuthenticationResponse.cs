/*
 * Models the reply to a request for new authentication: a reference, a status, an info text and
 * the new authentication value. Each is described by a SosAccessElement attribute. As in the other
 * message classes, Validate, the XmlElement constructor and ToXml fetch each property's attribute
 * through AttributeOf. They pass it, with the value, to the shared validator, deserializer or
 * serializer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Net.Sockets;
using System.Reflection;


namespace Miretra.SosAccess
{
    /// <summary>
    /// This class represents the 'NewAuthenticationResponse' xml element
    /// </summary>
    public class NewAuthenticationResponse : ISosAccessSerializable
    {
        /// <summary>
        /// All four backing fields stay at their defaults until a constructor or property sets
        /// them.
        /// </summary>
        private string reference;
        private String status;
        private String info;
        private String newAuthentication;

        /// <summary>
        /// Attribute of 'NewAuthenticationResponse' class. Mapped to: 'RequestNewAuthenticationResponse' xml element
        /// </summary>
        [SosAccessElement("reference", MaximumLength = 50)]
        public string Reference
        {
            get { return reference; }
            set { reference = value; }
        }

        /// <summary>
        /// Attribute of 'NewAuthenticationResponse' class. Mapped to: 'RequestNewAuthenticationResponse' xml element
        /// </summary>
        [SosAccessElement("status", IsMandatory = true)]
        public String Status
        {
            // Mandatory, but unlike the other three fields its attribute sets no length limits.
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Attribute of 'NewAuthenticationResponse' class. Mapped to: 'RequestNewAuthenticationResponse' xml element
        /// </summary>
        [SosAccessElement("info", MaximumLength = 255, IsMandatory = true)]
        public String Info
        {
            get { return info; }
            set { info = value; }
        }

        /// <summary>
        /// Attribute of 'NewAuthenticationResponse' class. Mapped to: 'RequestNewAuthenticationResponse' xml element
        /// </summary>
        [SosAccessElement("newauthentication", MaximumLength = 15, MinimumLength = 15, IsMandatory = true)]
        public string NewAuthentication
        {
            // Mandatory and exactly 15 characters, the same limits as AlarmRequest.Authentication.
            get { return newAuthentication; }
            set { newAuthentication = value; }
        }

        /// <summary>
        /// Uses the same reflection lookup as AlarmRequest. It returns the first matching public
        /// member's SosAccessElement attribute, or null if the name or attribute is missing. The
        /// string literals passed below must therefore match the property names exactly.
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
		/// Runs all four checks without stopping at a failure, and returns true only if each one
		/// passed.
		/// </summary>
		public bool Validate(List<ValidationReportItem> validationReport)
        {
            bool valid = true;
            if (!SosAccessElementValidator.ValidateElement(Reference, AttributeOf("Reference"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Status, AttributeOf("Status"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(NewAuthentication, AttributeOf("NewAuthentication"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Info, AttributeOf("Info"), validationReport)) valid = false;
            return valid;
        }

        /// <summary>
        /// Required by RequestResponseFactory, which creates an instance with no arguments just to
        /// read the element name.
        /// </summary>
        public NewAuthenticationResponse() { }

        /// <summary>
        /// Sets all four fields directly. No limits are checked until Validate is called.
        /// </summary>
        public NewAuthenticationResponse(string reference, string status, string info, string newAuthentication)
        {
            this.reference = reference;
            this.status = status;
            this.info = info;
            this.newAuthentication = newAuthentication;
        }

        /// <summary>
        /// RequestResponseFactory.BuildObject calls this constructor when a message's root element
        /// is named "requestnewauthenticationresponse".
        /// </summary>
        public NewAuthenticationResponse(XmlElement element)
        {
            //ServerReferenceNumber
            this.Reference = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Reference"));

            //Status
            this.Status = SosAccessElementDeserializer.DeserializeElement<String>(element, AttributeOf("Status"));

            //Info
            this.Info = SosAccessElementDeserializer.DeserializeElement<String>(element, AttributeOf("Info"));

            //NewAuthentication
            this.NewAuthentication = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("NewAuthentication"));
        }

        /// <summary>
        /// This name differs from the class name. Incoming root elements are matched against this
        /// string, not the class name, and it must be unique across serializable types.
        /// </summary>
        private static readonly String elementName = "requestnewauthenticationresponse";

        public String GetElementName()
        {
            return elementName;
        }

        /// <summary>
        /// Writes the four properties as children of element, through the same attributes the
        /// reading constructor uses.
        /// </summary>
        public void ToXml(XmlElement element)
        {
            SosAccessElementSerializer.SerializeElement<string>(element, Reference, AttributeOf("Reference"));
            SosAccessElementSerializer.SerializeElement<String>(element, Status, AttributeOf("Status"));
            SosAccessElementSerializer.SerializeElement<String>(element, Info, AttributeOf("Info"));
            SosAccessElementSerializer.SerializeElement<string>(element, NewAuthentication, AttributeOf("NewAuthentication"));
        }
    }
}
