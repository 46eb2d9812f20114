using System;
using System.IO;
using System.Text;

namespace Miretra.SosAccess
{
    /// <summary>
    /// Stops returning data right after the closing tag of the root element. This lets
    /// XmlDocument.Load finish on a socket that stays open instead of waiting for end of stream.
    /// </summary>
    public class XmlStreamReader : StreamReader
    {
        
        /// <summary>
        /// States: 0 scanning, 1 after '&lt;', 2 waiting for '&gt;' that closes the root, 3 done, 4
        /// after '/' outside a '&lt;' opening.
        /// </summary>
        private int parserState = 0;
        /// <summary>
        /// Depth of open elements; -1 until the first start tag is seen.
        /// </summary>
        private int tagState = -1;
        /// <summary>
        /// Leading whitespace before the message is dropped, so whitespace left over from an
        /// earlier message does not reach the parser.
        /// </summary>
        private bool skipBlanks = true;

        public XmlStreamReader(Stream stream, Encoding encoding)
            : base(stream, encoding)
        {            
        }

        /// <summary>
        /// Must be called before reading each new message; otherwise state 3 makes every Read
        /// return 0.
        /// </summary>
        public void Reset()
        {
            parserState = 0; 
            tagState = -1; 
            skipBlanks = true;
        }

        public override int Read(char[] buffer, int index, int count)
        {
            // This method will read one character at a time until the closing
            // tag of the root element has been read. All the characters will be cached in 
            // the supplied 'buffer'.
            // The 'parserState' variable will contain the current parsing state.

            int i = 0;
            // Once the root is closed, Read returns 0, which the caller reads as end of input.
            if (parserState != 3) // if this is not the closing element
            {
                do
                {
                    int character = this.Read();
                    if (character != -1) // EOF
                    {
                        // Only whitespace before the first non-blank character is skipped;
                        // everything after it is kept.
                        if (!(this.skipBlanks && Char.IsWhiteSpace((char)character)))
                        {
                            this.skipBlanks = false;

                            buffer[i + index] = (char)character;
                            i++; // Update the buffer index
                            // ---------- Parser starts here -----------
                            // This loop can be viewd as a state machine with 5 different states
                            switch (parserState)
                            {
                                case 0: // looking for the next '<' token
                                    if (character == '<') parserState = 1;
                                    // A '/' seen in state 0 may start a self-closing '/>'; state 4
                                    // drops it again unless '>' follows at once.
                                    if (character == '/') parserState = 4; // end element        
                                    break;
                                case 1: // just read '<' looking for something that tells us this is a node or a start-element
                                    parserState = 0;
                                    if (character == '/') // end element
                                    {
                                        tagState--; // End of current tag.
                                        if (tagState == 0) parserState = 2;
                                    }
                                    else
                                    {
                                        // Declarations and comments starting with '<?' or '<!' do
                                        // not count as elements.
                                        if (character == '?' || character == '!') break;  // Just a node. Keep state as it was
                                        // The first real start tag lifts depth from -1 to 1.
                                        if (tagState < 0) tagState = 0;
                                        tagState++; // Start new tag
                                    }
                                    break;
                                case 2: // looking for a '>' char with a previous '/'
                                    if (character == '>') parserState = 3; // I am done!
                                    break;
                                case 4: // previous '/', looking for the '>' that makes it '/>'
                                    if (character == '>')
                                    {
                                        // A self-closing element closes itself, so depth goes back
                                        // down; a self-closing root ends the message here.
                                        tagState--; // We have just get out from somewhere...
                                        if (tagState == 0) parserState = 3; else parserState = 0;
                                    }
                                    else
                                    {
                                        // The '/' was in an attribute value or text.
                                        parserState = 0;
                                        goto case 0;
                                    }
                                    break;
                            }
                            // ---------- Parser stops here -----------
                        }
                    }
                    else break;
                } while (parserState != 3 && i < count);
            }
            // Returns the number of characters copied, which is at most count.
            return i;
        }
    }
}
