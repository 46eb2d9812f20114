/*
 * Implements a single-byte System.Text.Encoding over three named character tables. Each table is a
 * string whose position i gives the character for byte value i. The static constructor builds one
 * shared instance per table and stores it in a map keyed by upper-case name, which GetEncoding
 * reads; the private constructor is called nowhere else. Each instance keeps the table for
 * decoding and builds an inverse two-level lookup for encoding, so either direction costs one or
 * two array reads per character. Every method maps exactly one byte to one character, so counts
 * equal lengths, and unmapped input on either side becomes '?'.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections;

namespace Miretra.Protocols.Kirk.Msf
{
    /// <summary>
    /// Class which handles encoding and decoding between characters
    /// and binary representations of data.
    /// </summary>
    public class CobsEncoding : Encoding
    {
        /// <summary>
        /// Names in the order the tables are registered; callers only ever get copies through
        /// AllNames.
        /// </summary>
        private static string[] allNames;

        /// <summary>
        /// Name-to-instance map, filled once in the static constructor and only read afterwards; a
        /// missing key yields null, which GetEncoding turns into an exception.
        /// </summary>
        private static readonly IDictionary encodingMap;

        static CobsEncoding()
        {
            encodingMap = new Hashtable();

            // Each table string must hold at least 256 characters. ConstructCharToByteMaps reads
            // indexes 0 to 255, and a shorter table makes the static constructor throw, which
            // leaves the whole type unusable.
            string cobs1content = "??????????\n??\r??????????????????" +
                                  " !\"#$%&´()*+,-./0123456789:" +
                                  ";<=>?@ABCDEFGHIJKLMNOPQRSTUVW" +
                                  "XYZ[\\]^_`abcdefghijklmnopqrs" +
                                  "tuvwxyz{|}~?????????????????" +
                                  "????????????????" +
                                  "?¡¢£¤¥¦§¨?ª«????°±²³´µ?·??" +
                                  "º»¼½¾¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏ?????" +
                                  "ÕÖ×ØÙÚÛÜÝÞßàáâãäåæçèéêë" +
                                  "ìíîïðñòóôõö÷øùúûüýþÿ";

            string cobs2content = "??????????\n??\r??????????????????" +
                                  " !\"#$%&´()*+,-./0123456789:" +
                                  ";<=>?@ABCDEFGHIJKLMNOPQRSTUVW" +
                                  "XYZ[\\]^_`abcdefghijklmnopqrs" +
                                  "tuvwxyz{|}~?ÇüéâäàåçêëéïîìÄÅ" +
                                  "ÉæÆôöòûùÿÖÜ¢£¥  áíóúñÑª§¿ ª½¼¡" +
                                  "«»°±²³´µ?·??º»¼½¾¿ÀÁÂÃÄÅÆÇÈÉ" +
                                  "ÊËÌÍÎÏ?????ÕÖ×ØÙÚÛÜÝÞßàáâãäåæç" +
                                  "èéêëìíîïðñòóôõö÷øùúûüýþÿ";

            string cobs3content = "??????????\n??\r??????????????????" +
                                  " !\"#$%&´()*+,-./0123456789:" +
                                  ";<=>?@ABCDEFGHIJKLMNOPQRSTUVW" +
                                  "XYZÄÖÅ^_`abcdefghijklmnopqrs" +
                                  "tuvwxyz{|}~?ÇüéâäàåçêëéïîìÄÅ" +
                                  "ÉæÆôöòûùÿÖÜ¢£¥  áíóúñÑª§¿ ª½¼" +
                                  "¡«»°±²³´µ?·??º»¼½¾¿ÀÁÂÃÄÅÆÇÈ" +
                                  "ÉÊËÌÍÎÏ?????ÕÖ×ØÙÚÛÜÝÞßàáâãäå" +
                                  "æçèéêëìíîïðñòóôõö÷øùúûüýþÿ";

            allNames = new string[] { "COBS1", "COBS2", "COBS3" };

            // Keys must be upper case, because GetEncoding upper-cases the requested name before
            // the lookup.
            encodingMap["COBS1"] = new CobsEncoding("COBS1", cobs1content.ToCharArray());
            encodingMap["COBS2"] = new CobsEncoding("COBS2", cobs2content.ToCharArray());
            encodingMap["COBS3"] = new CobsEncoding("COBS3", cobs3content.ToCharArray());
        }

        /// <summary>
        /// Decoding table: the index is the byte value and the entry is the character.
        /// </summary>
        private readonly char[] byteToCharMap;

        /// <summary>
        /// Encoding lookup split by the character's high byte: entry h holds a 256-byte block for
        /// characters h*256 to h*256+255, or null when the table has no character in that range.
        /// </summary>
        private readonly byte[][] charBlockToByteBlockMap = new byte[0x100][];

        private string name;

        /// <summary>
        /// Byte written for any character the table cannot encode; the constructor sets it to the
        /// code of '?'.
        /// </summary>
        private byte unknownCharacterByte;

        public string Name
        {
            get
            {
                return name;
            }
        }

        public static string[] AllNames
        {
            get
            {
                // Returns a copy so callers cannot change the shared array.
                return (string[])allNames.Clone();
            }
        }

        public static CobsEncoding GetEncoding(string name)
        {
            // Lookup ignores case, so "cobs2" finds "COBS2". A null name throws
            // NullReferenceException from ToUpper before the lookup.
            CobsEncoding encoding = (CobsEncoding)encodingMap[name.ToUpper(CultureInfo.InvariantCulture)];
            if (encoding == null) throw new NotSupportedException("No COBS encoding named " + name + " found.");

            return encoding;
        }

        /// <summary>
        /// byteToCharMap must be assigned before ConstructCharToByteMaps runs, because the inverse
        /// lookup is built from it.
        /// </summary>
        private CobsEncoding(string name, char[] byteToCharMap)
        {
            this.name = name;
            this.byteToCharMap = byteToCharMap;

            ConstructCharToByteMaps();

            unknownCharacterByte = (byte)'?';
        }

        private void ConstructCharToByteMaps()
        {
            // Fills the inverse lookup from every byte value in ascending order. If two bytes map
            // to the same character, the higher byte overwrites the lower one, so encoding that
            // character yields the higher byte.
            for(int byteValue=0; byteValue < 256; byteValue++)
            {
                char character = byteToCharMap[byteValue];

                // Find the block of character mappings corresponding to
                // this character (or the next byte if not present)
                byte[] characterBlock = charBlockToByteBlockMap[character >> 8];

                // If it's not present, create it
                if(characterBlock == null)
                {
                    characterBlock = new byte[0x100];
                    charBlockToByteBlockMap[character >> 8] = characterBlock;
                }

                // Example: a byte whose table character is U+00E9 is stored in block 0x00 at index
                // 0xE9.
                characterBlock[character & 0xff] = (byte)byteValue;
            }
        }

        private byte Encode(char character)
        {
            byte returnValue;

            // The high byte selects the block and the low byte the entry. Both a missing block and
            // an unset entry give 0. Example: U+4E2D looks in block 0x4E, and if no table
            // character falls in that range the result is the unknown byte.
            byte[] block = charBlockToByteBlockMap[character >> 8];

            if (block == null)
            {
                returnValue = 0;
            }
            else
            {
                returnValue = block[character & 0xff];
            }

            // Invalid to have null character encoded as anything other than a null character!
            if (returnValue == 0 && character != 0)
            {
                // Because 0 also means "not found", a non-null character that the table places at
                // byte 0 also comes out as the unknown byte.
                return unknownCharacterByte;
            }

            return returnValue;
        }

        /// <summary>
        /// Decodes a byte value into a character using the current character map.
        /// If the entry in the character map is 0, and the value of the byte
        /// to convert is not 0, returns '?' instead.
        /// </summary>
        /// <param name="byteValue">The value to decode</param>
        /// <returns>The code point of corresponding character</returns>
        private char Decode(byte byteValue)
        {
            // Get the character from the map
            char character = byteToCharMap[byteValue];

            // Sub in ? for unknown characters
            if(character == 0 && byteValue != 0)
            {
                // Only a nonzero byte is replaced, so byte 0 decodes to whatever the table holds
                // at index 0.
                character = '?';
            }

            return character;
        }

        /// <summary>
        /// One byte per character, so once the range is valid the result is simply the input count.
        /// </summary>
        public override int GetByteCount(char[] chars, int index, int count)
        {
            // We're just validating the parameters here, other methods of this class will actually check their return
            // values themselves
            ValidateParameters(chars, index, count, "GetByteCount");

            return count;
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            ValidateParameters(chars, charIndex, charCount, "GetBytes");
            // With a count of 0 this only checks that byteIndex lies within bytes; the next check
            // makes sure there is room for the output.
            ValidateParameters(bytes, byteIndex, 0, "GetBytes");

            // Example: byteIndex 3 with charCount 5 needs 8 bytes, so a 7-byte array is rejected.
            if (byteIndex + charCount > bytes.Length)
            {
                throw new ArgumentException("Byte array passed to GetBytes is too short");
            }

            for(int count = 0; count < charCount; count++)
            {
                bytes[byteIndex + count] = Encode(chars[charIndex + count]);
            }

            return charCount;
        }

        /// <summary>
        /// Exactly one byte per character, with no allowance for state carried between calls.
        /// </summary>
        public override int GetMaxByteCount(int charCount)
        {
            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            ValidateParameters(bytes, index, count, "GetCharCount");

            return count;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            ValidateParameters(bytes, byteIndex, byteCount, "GetChars");
            // Same layout as GetBytes: a zero-count check on the target, then an explicit room
            // check.
            ValidateParameters(chars, charIndex, 0, "GetChars");

            if (charIndex + byteCount > chars.Length)
            {
                throw new ArgumentException("Character array passed to GetChars is too short");
            }

            for (int count = 0; count < byteCount; count++)
            {
                chars[charIndex + count] = Decode(bytes[byteIndex + count]);
            }

            return byteCount;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount;
        }

        /// <summary>
        /// Rejects a null array, a negative index or count, and any range past the end. An index
        /// equal to the length with a count of 0 passes, which allows an empty range at the end.
        /// </summary>
        private static void ValidateParameters(Array array, int index, int count, string methodName)
        {
            if (array == null)
            {
                throw new ArgumentNullException("Null array passed to " + methodName);
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("Negative index passed to " + methodName);
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("Negative count passed to " + methodName);
            }

            if (index + count > array.Length)
            {
                throw new ArgumentOutOfRangeException("index+count > length in " + methodName);
            }
        }
    }
}
