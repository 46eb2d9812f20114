/*
 * Models one alarm request message as eighteen properties. Each property carries a
 * SosAccessElement attribute that gives its XML element name and limits such as length, pattern
 * and whether it is mandatory. Validation, reading from XML and writing to XML all fetch that
 * attribute by property name through AttributeOf. They then hand the value and the attribute to
 * the shared validator, deserializer or serializer, so the attribute is the one place where an
 * element's name and rules are set. The nested address, action plan and position go through the
 * same helpers, typed as their own classes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Net.Sockets;
using System.Reflection;


namespace Miretra.SosAccess
{
    /// <summary>
    /// This class represents the 'AlarmRequest' xml element
    /// </summary>
    public class AlarmRequest : ISosAccessSerializable
    {
        /// <summary>
        /// Backing fields for the properties below. Fields left unset by the chosen constructor
        /// keep their default values, and the five-argument constructor fills only the five
        /// mandatory ones.
        /// </summary>
        private string reference;
        private string authentication;
        private string receiver;
        private ProtocolTimeStamp transmitterTime;
        private string alarmType;
        private string transmitterType;
        private string transmitterCode;
        private string transmitterArea;
        private string eventCode;
        private string eventText;
        private string section;
        private string sectionText;
        private string detector;
        private string detectorText;
        private string additionalInfo;
        private AlarmAddress address;
        private AlarmActionCollection actionPlan;
        private AlarmPosition position;

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("reference", MaximumLength = 50)]
        public string Reference
        {
            // Optional and capped at 50 characters. The same limit applies to Reference in
            // NewAuthenticationResponse and PingResponse.
            get { return reference; }
            set { reference = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("authentication", MaximumLength = 15, MinimumLength=15, IsMandatory = true)]
        public string Authentication
        {
            // Mandatory, and its attribute fixes the length at exactly 15 characters, since
            // MinimumLength and MaximumLength are both 15. The setter accepts any value; the
            // limits only take effect through the validator called from Validate.
            get { return authentication; }
            set { authentication = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("receiver", MaximumLength = 20, IsMandatory = true)]
        public string Receiver
        {
            // Mandatory, up to 20 characters, with no lower bound.
            get { return receiver; }
            set { receiver = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("transmittertype", MaximumLength = 5, MinimumLength=5, IsMandatory = true)]
        public string TransmitterType
        {
            // Mandatory, with the same fixed-length rule as Authentication, but at exactly 5
            // characters.
            get { return transmitterType; }
            set { transmitterType = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("transmittercode", MaximumLength = 15, IsMandatory = true)]
        public string TransmitterCode
        {
            // Mandatory, up to 15 characters. Unlike Authentication it has no minimum.
            get { return transmitterCode; }
            set { transmitterCode = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("transmitterarea", MaximumLength = 5)]
        public string TransmitterArea
        {
            get { return transmitterArea; }
            set { transmitterArea = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("eventcode", MaximumLength = 25, IsMandatory = true)]
        public string EventCode
        {
            // Mandatory, up to 25 characters.
            get { return eventCode; }
            set { eventCode = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("eventtext", MaximumLength = 40)]
        public string EventText
        {
            get { return eventText; }
            set { eventText = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("section", MaximumLength = 5)]
        public string Section
        {
            // Section, Detector and TransmitterArea are all optional and share a 5-character cap.
            get { return section; }
            set { section = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("sectiontext", MaximumLength = 40)]
        public string SectionText
        {
            // SectionText, EventText and DetectorText each allow at most 40 characters.
            get { return sectionText; }
            set { sectionText = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("detector", MaximumLength = 5)]
        public string Detector
        {
            get { return detector; }
            set { detector = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("detectortext", MaximumLength = 40)]
        public string DetectorText
        {
            get { return detectorText; }
            set { detectorText = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("transmittertime", MaximumLength = 23, MinimumLength = 23)]
        public ProtocolTimeStamp TransmitterTime
        {
            // Its attribute asks for exactly 23 characters, although the property holds a
            // ProtocolTimeStamp rather than a string.
            get { return transmitterTime; }
            set { transmitterTime = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("additionalinfo", MaximumLength = 2000)]
        public string AdditionalInfo
        {
            get { return additionalInfo; }
            set { additionalInfo = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("actionplan")]
        public AlarmActionCollection ActionPlan
        {
            get { return actionPlan; }
            set { actionPlan = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("address")]
        public AlarmAddress Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("alarmtype", MaximumLength = 2, MinimumLength=2, Pattern="AL|RE")]
        public string AlarmType
        {
            // Its attribute declares exactly 2 characters and the pattern AL|RE. Both reach the
            // validator through AttributeOf("AlarmType").
            get { return alarmType; }
            set { alarmType = value; }
        }

        /// <summary>
        /// Attribute of 'AlarmRequest' class. Mapped to: 'AlarmRequest' xml element
        /// </summary>
        [SosAccessElement("position")]
        public AlarmPosition Position
        {
            // Position, Address and ActionPlan carry only an element name in their attribute, with
            // no length, pattern or mandatory flag.
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Finds the SosAccessElement attribute on a public member with the given name, by
        /// reflection. GetMember can return several members for one name, but only the first is
        /// checked, and inherited attributes are ignored. Returns null when the name matches no
        /// public member or the member lacks the attribute. A property renamed without updating the
        /// string literals passed here therefore silently yields null. Nothing is cached, so every
        /// call reflects again.
        /// </summary>
        private SosAccessElementAttribute AttributeOf(string name)
        {
            MemberInfo[] memberInfo = this.GetType().GetMember(name);
            if (memberInfo.Length > 0)
            {
                // The cast is valid because GetCustomAttributes with a type argument returns an
                // array of that attribute type.
                SosAccessElementAttribute[] attributes = (SosAccessElementAttribute[])memberInfo[0].GetCustomAttributes(typeof(SosAccessElementAttribute), false);
                if (attributes.Length > 0)
                {
                    return attributes[0];
                }
            }
            return null;
        } //end AttributeOf

        /// <summary>
        /// Runs all eighteen field checks without stopping at the first failure, so each check gets
        /// to add to validationReport. Returns true only if every check passed.
        /// </summary>
        public bool Validate(List<ValidationReportItem> validationReport)
        {
            bool valid = true;
            if (!SosAccessElementValidator.ValidateElement(Reference, AttributeOf("Reference"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Authentication, AttributeOf("Authentication"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Receiver, AttributeOf("Receiver"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Section, AttributeOf("Section"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(TransmitterTime, AttributeOf("TransmitterTime"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(TransmitterCode, AttributeOf("TransmitterCode"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(TransmitterType, AttributeOf("TransmitterType"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(TransmitterArea, AttributeOf("TransmitterArea"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(EventCode, AttributeOf("EventCode"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(EventText, AttributeOf("EventText"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(AdditionalInfo, AttributeOf("AdditionalInfo"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Detector, AttributeOf("Detector"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(DetectorText, AttributeOf("DetectorText"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(AlarmType, AttributeOf("AlarmType"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(SectionText, AttributeOf("SectionText"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Address, AttributeOf("Address"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(ActionPlan, AttributeOf("ActionPlan"), validationReport)) valid = false;
            if (!SosAccessElementValidator.ValidateElement(Position, AttributeOf("Position"), validationReport)) valid = false;
            return valid;
        }

        /// <summary>
        /// RequestResponseFactory creates a throwaway instance with this constructor to read the
        /// element name. Without it, the factory's constructor throws.
        /// </summary>
        public AlarmRequest() { }

        /// <summary>
        /// Fills exactly the five properties marked IsMandatory. No lengths are checked here, so
        /// call Validate before sending.
        /// </summary>
        public AlarmRequest(String authentication, String receiver, String transmitterType, String transmitterCode, String eventCode)
        {
            this.authentication = authentication;
            this.receiver = receiver;
            this.transmitterType = transmitterType;
            this.transmitterCode = transmitterCode;
            this.eventCode = eventCode;
        }

        /// <summary>
        /// RequestResponseFactory.BuildObject calls this constructor by reflection when a message's
        /// root element is named "alarmrequest". Each property is read using the element name and
        /// rules from its own attribute. Reading and writing stay in step as long as both pass the
        /// same property name to AttributeOf.
        /// </summary>
        public AlarmRequest(XmlElement element)
        {
            //ServerReferenceNumber
            this.Reference = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Reference"));

            //Authentication
            this.Authentication = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Authentication"));

            //MonitoringSectionId
            this.Section = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Section"));

            //MonitoringSectionText
            this.SectionText = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("SectionText"));

            //Receiver
            this.Receiver = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Receiver"));

            //TransmitterTime
            this.TransmitterTime = SosAccessElementDeserializer.DeserializeElement<ProtocolTimeStamp>(element, AttributeOf("TransmitterTime"));

            //TransmitterId
            this.TransmitterCode = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("TransmitterCode"));

            //TransmitterType
            this.TransmitterType = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("TransmitterType"));

            //TransmitterArea
            this.TransmitterArea = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("TransmitterArea"));


            //Event
            this.EventCode = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("EventCode"));

            //EventText
            this.EventText = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("EventText"));

            //ActionPlan
            this.ActionPlan = SosAccessElementDeserializer.DeserializeElement<AlarmActionCollection>(element, AttributeOf("ActionPlan"));


            //AdditionalInfo
            this.AdditionalInfo = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("AdditionalInfo"));

            //Detector
            this.Detector = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Detector"));

            //DetectorText
            this.DetectorText = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("DetectorText"));

            //Address
            this.Address = SosAccessElementDeserializer.DeserializeElement<AlarmAddress>(element, AttributeOf("Address"));

            //AlarmType
            this.AlarmType = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("AlarmType"));

            //Position
            this.Position = SosAccessElementDeserializer.DeserializeElement<AlarmPosition>(element, AttributeOf("Position"));
        }

        /// <summary>
        /// Root element name for this type. RequestResponseFactory keys its type map on it, and
        /// SosAccessMessage uses it as the root tag when writing. It must differ from every other
        /// serializable type's name, because the factory registers names with Dictionary.Add, which
        /// throws on a duplicate.
        /// </summary>
        private static readonly String elementName = "alarmrequest";

        /// <summary>
        /// Returns the same name for every instance, which is why the factory can read it from a
        /// blank instance.
        /// </summary>
        public String GetElementName()
        {
            return elementName;
        }

        /// <summary>
        /// Writes each property into element through the shared serializer, using the same
        /// attributes as the reading constructor. The caller must supply the already created
        /// "alarmrequest" element, as SosAccessMessage.ToXml does.
        /// </summary>
        public void ToXml(XmlElement element)
        {
            SosAccessElementSerializer.SerializeElement<string>(element, Reference, AttributeOf("Reference"));
            SosAccessElementSerializer.SerializeElement<string>(element, Authentication, AttributeOf("Authentication"));
            SosAccessElementSerializer.SerializeElement<string>(element, Section, AttributeOf("Section"));
            SosAccessElementSerializer.SerializeElement<string>(element, SectionText, AttributeOf("SectionText"));
            SosAccessElementSerializer.SerializeElement<ProtocolTimeStamp>(element, TransmitterTime, AttributeOf("TransmitterTime"));
            SosAccessElementSerializer.SerializeElement<string>(element, TransmitterCode, AttributeOf("TransmitterCode"));
            SosAccessElementSerializer.SerializeElement<string>(element, TransmitterType, AttributeOf("TransmitterType"));
            SosAccessElementSerializer.SerializeElement<string>(element, TransmitterArea, AttributeOf("TransmitterArea"));
            SosAccessElementSerializer.SerializeElement<string>(element, EventCode, AttributeOf("EventCode"));
            SosAccessElementSerializer.SerializeElement<string>(element, EventText, AttributeOf("EventText"));
            SosAccessElementSerializer.SerializeElement<AlarmActionCollection>(element, ActionPlan, AttributeOf("ActionPlan"));
            SosAccessElementSerializer.SerializeElement<string>(element, AdditionalInfo, AttributeOf("AdditionalInfo"));
            SosAccessElementSerializer.SerializeElement<string>(element, Detector, AttributeOf("Detector"));
            SosAccessElementSerializer.SerializeElement<string>(element, DetectorText, AttributeOf("DetectorText"));
            SosAccessElementSerializer.SerializeElement<string>(element, Receiver, AttributeOf("Receiver"));
            SosAccessElementSerializer.SerializeElement<AlarmAddress>(element, Address, AttributeOf("Address"));
            SosAccessElementSerializer.SerializeElement<string>(element, AlarmType, AttributeOf("AlarmType"));
            SosAccessElementSerializer.SerializeElement<AlarmPosition>(element, Position, AttributeOf("Position"));
        }
    }
}
