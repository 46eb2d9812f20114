/*
 * Carries a received text message's destination, text, source and source name to
 * TextMessageReceived handlers. The channel handler fills Text from the message's display text and
 * Source from its e164 attribute.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class TextMessageReceivedEventArgs : EventArgs
    {   
        public string Destination { get; private set; }
        public string Text { get; private set; }
        public string Source { get; private set; }
        public string SourceName { get; private set; }
        public TextMessageReceivedEventArgs(string destination, string text, string source, string sourceName)
        {
            this.Destination = destination;
            this.Text = text;
            this.Source = source;
            this.SourceName = sourceName;
        }
    }
}
