/*
 * Holds the settings of one setup sub-event and turns them into a setup XML element. Its
 * attributes carry the destination, the formatted display text, the callback, and hex-encoded flag
 * and extension bytes. Either constructor or the properties fill the fields. GetXElement reads
 * them only when called, so changes made after construction appear in the next element it builds.
 * The low byte of the flags goes to s1, while the next two flag bytes travel in ext with the alert
 * pattern, alert tone and both timeouts.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    using System;
    using System.Xml.Linq;

    public class SubEventSetup : ISubEvent
    {
        private string e164;
        private string displayMessage;
        private string callback;
        private SetupFlags flags;

        //Extension block
        private AlertPattern alertPattern = AlertPattern.Alarm;
        private AlertTone alertTone = AlertTone.KeyBeep;
        /// <summary>
        /// Both timeouts stay 0 unless set, so with the first constructor ext carries 00 for each
        /// of them.
        /// </summary>
        private byte alertTimeout;
        private byte displayTimeout; 
        
        /// <summary>
        /// Assigned a DefaultDisplayFormatter in both constructors and never replaced, because no
        /// property exposes it.
        /// </summary>
        private IDisplayFormatter displayFormatter; 

        #region Extension block
        public AlertTone AlertTone
        {
            get
            {
                return this.alertTone;
            }
            set
            {
                this.alertTone = value;
            }
        }

        public byte AlertTimeout
        {
            get
            {
                return alertTimeout;
            }
            set
            {
                alertTimeout = value;
            }
        }

        public byte DisplayTimeout
        {
            get
            {
                return displayTimeout;
            }
            set
            {
                displayTimeout = value;
            }
        }
        #endregion

        public string E164
        {
            get
            {
                return e164;
            }
            set
            {
                e164 = value;
            }
        }

        public string DisplayMessage
        {
            get
            {
                return displayMessage;
            }
            set
            {
                displayMessage = value;
            }
        }

        public string Callback
        {
            get
            {
                return callback;
            }
            set
            {
                callback = value;
            }
        }

        public SetupFlags Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
            }
        }

        public AlertPattern AlertPattern
        {
            get
            {
                return this.alertPattern;
            }
            set
            {
                this.alertPattern = value;
            }
        }

        /// <summary>
        /// Leaves alert pattern Alarm, alert tone KeyBeep and zero timeouts from the field
        /// defaults.
        /// </summary>
        public SubEventSetup(string destination, string displayMessage, SetupFlags flags, string callback)
        {
            e164 = destination;
            this.displayMessage = displayMessage;
            this.callback = callback;
            this.flags = flags;

            this.displayFormatter = new DefaultDisplayFormatter();
        }

        public SubEventSetup(string destination, string displayMessage, SetupFlags flags, string callback,
            AlertPattern alertPattern, AlertTone alertTone, byte alertTimeout, byte displayTimeout)
        {
            e164 = destination;
            this.displayMessage = displayMessage;
            this.callback = callback;
            this.flags = flags;
            this.alertPattern = alertPattern;
            this.alertTone = alertTone;
            this.alertTimeout = alertTimeout;
            this.displayTimeout = displayTimeout;

            this.displayFormatter = new DefaultDisplayFormatter();
        }

        #region ISubEvent Members

        /// <summary>
        /// Each byte becomes two lowercase hex digits, so ext is always 14 characters long.
        /// Example: flags TextCall, SaveInStack and VibrateAlways give 0x20180. s1 is then "80",
        /// and with the default Alarm and KeyBeep, ext is "01" "02" "04" "0d" "00" "00" "00", which
        /// is "0102040d000000".
        /// </summary>
        public XElement GetXElement()
        {
            XElement element;
            string s1 = ((int)flags & 0xff).ToString("x2");
            // Shift binds tighter than the mask, so this takes bits 8 to 15, then 16 to 23. Flag
            // bits 24 and above are dropped.
            string ext = ((int)flags >> 8 & 0xff).ToString("x2") +
                ((int)flags >> 16 & 0xff).ToString("x2") +
                ((int)alertPattern & 0xff).ToString("x2") +
                ((int)alertTone & 0xff).ToString("x2") +
                (alertTimeout & 0xff).ToString("x2") +
                (displayTimeout & 0xff).ToString("x2") +
                "00";

            // XAttribute throws ArgumentNullException on a null value, so a null e164 or callback
            // fails here and not at construction.
            element = new XElement("setup", 
                new XAttribute("e164", e164),
                new XAttribute("dsp", displayFormatter.FormatString(displayMessage)),
                new XAttribute("s1", s1),
                new XAttribute("cb", callback),
                new XAttribute("ext", ext));

            return element;
        }

        #endregion
    }
}
