/*
 * Holds the fields of an outgoing message indication with code 0x30 and can fill them from a
 * received byte array. The byte constructor reads six fixed bytes from offsets 3 to 8, then four
 * zero-terminated strings in the order local number, destination id, display text and callback
 * number, decoded with the encoding inherited from SioNdu.
 */
using System;

namespace Miretra.Protocol.Sio.MsfEvents
{
	class MsfOutgMessageInd : SioNdu
	{
		public const byte Code = 0x30;
		
		private string localNo = string.Empty;
		private string callbackNumber = string.Empty;
		private string displayText = string.Empty;
		private string destinationId = string.Empty;
		private byte displayTimeout;
		private byte alertTimeout;
		private byte alertTone;
		private byte alertPattern;
		private SetupSpec2 setupSpec2;
		private SetupSpec3 setupSpec3;
		
		public MsfOutgMessageInd()
		{
		}
		
		public MsfOutgMessageInd(byte[] data)
		{
			// Null or fewer than 9 bytes leaves every field at its default: empty strings, zero
			// bytes and null SetupSpec2 and SetupSpec3. Bytes 0 to 2 are never read.
			if (data == null || data.Length < 9)
			{
				return;
			}
			
			setupSpec2 = new SetupSpec2(data[3]);
			setupSpec3 = new SetupSpec3(data[4]);
			alertPattern = data[5];
			alertTone = data[6];
			alertTimeout = data[7];
			displayTimeout = data[8];
			
			int index = 9;
			int end = index;
			// Each scan stops at a zero byte or at the array end, so a missing last terminator
			// makes the rest of the array the string.
			while (end < data.Length && data[end] != 0x00)
				end++;
			localNo = encoding.GetString(data, index, end - index);
			
			// Math.Min keeps index at most data.Length, so once the array runs out the remaining
			// strings decode zero bytes and come out empty; a 9-byte array gives four empty
			// strings.
			index = Math.Min(end + 1, data.Length);
			end = index;
			while (end < data.Length && data[end] != 0x00)
				end++;
			destinationId = encoding.GetString(data, index, end - index);
			
			index = Math.Min(end + 1, data.Length);
			end = index;
			while (end < data.Length && data[end] != 0x00)
				end++;
			displayText = encoding.GetString(data, index, end - index);
			
			index = Math.Min(end + 1, data.Length);
			end = index;
			while (end < data.Length && data[end] != 0x00)
				end++;
			callbackNumber = encoding.GetString(data, index, end - index);
		}
		
		public string LocalNo
		{
			get { return localNo; }
			set { localNo = value; }
		}
		
		public string CallbackNumber
		{
			get { return callbackNumber; }
			set { callbackNumber = value; }
		}
		
		public string DisplayText
		{
			get { return displayText; }
			set { displayText = value; }
		}
		
		public string DestinationId
		{
			get { return destinationId; }
			set { destinationId = value; }
		}
		
		public byte DisplayTimeout
		{
			get { return displayTimeout; }
			set { displayTimeout = value; }
		}
		
		public byte AlertTimeout
		{
			get { return alertTimeout; }
			set { alertTimeout = value; }
		}
		
		public byte AlertTone
		{
			get { return alertTone; }
			set { alertTone = value; }
		}
		
		public byte AlertPattern
		{
			get { return alertPattern; }
			set { alertPattern = value; }
		}
		
		public SetupSpec2 SetupSpec2
		{
			get { return setupSpec2; }
			set { setupSpec2 = value; }
		}
		
		public SetupSpec3 SetupSpec3
		{
			get { return setupSpec3; }
			set { setupSpec3 = value; }
		}
	}
}
