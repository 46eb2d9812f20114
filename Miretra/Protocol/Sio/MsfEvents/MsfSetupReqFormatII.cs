using System;
using System.Text;

namespace Miretra.Protocol.Sio.MsfEvents
{
	class MsfSetupReqFormatII : SioNdu
	{
		/// <summary>
		/// Continous is 1, so Internal, External and Alarm are 2, 3 and 4; MakeByteArray writes
		/// this number as a byte.
		/// </summary>
		public enum AlertPatternType
		{
			Continous = 1,
			Internal,
			External,
			Alarm
		}
		
		public const byte Code = 0x20;
		
		private string localNo = string.Empty;
		private string displayText = string.Empty;
		private string callbackNumber = string.Empty;
		private byte displayTimeout;
		private SetupSpec1 setupSpec1 = new SetupSpec1();
		private SetupSpec2 setupSpec2 = new SetupSpec2();
		private SetupSpec3 setupSpec3 = new SetupSpec3();
		AlertPatternType alertPattern = AlertPatternType.Alarm;
		private byte alertTone = 1;
		private byte alertTimeout;
		/// <summary>
		/// Taken when the object is created, not when it is serialized, so a request built early
		/// carries that earlier time unless DateAndTime is set.
		/// </summary>
		private DateTime dateAndTime = DateTime.Now;
		
		public MsfSetupReqFormatII()
		{
		}
		
		public MsfSetupReqFormatII(byte[] data)
		{
			// Null or fewer than 4 bytes leaves every default in place, including the
			// creation-time date.
			if (data == null || data.Length < 4)
			{
				return;
			}
			
			// Byte 2, the length, is not read; string extents come from the zero terminators.
			
			setupSpec1 = new SetupSpec1(data[3]);
			
			// For the 9 bytes [h, h, h, spec, '1', '2', 0, 'H', 'i'], localNo is "12", displayText
			// runs from 7 to the array end as "Hi", and callbackNumber starts at Math.Min(10, 9) =
			// 9 and is empty.
			int position = 4;
			int end = FindTerminator(data, position);
			localNo = encoding.GetString(data, position, end - position);
			
			position = Math.Min(end + 1, data.Length);
			end = FindTerminator(data, position);
			displayText = encoding.GetString(data, position, end - position);
			
			position = Math.Min(end + 1, data.Length);
			end = FindTerminator(data, position);
			callbackNumber = encoding.GetString(data, position, end - position);
		}
		
		/// <summary>
		/// Returns the index of the first zero at or after position, or data.Length when there is
		/// none, so the caller's end - position is never negative; a position equal to data.Length
		/// returns data.Length.
		/// </summary>
		private static int FindTerminator(byte[] data, int position)
		{
			int end = Array.IndexOf(data, (byte) 0, position);
			return end < 0 ? data.Length : end;
		}
		
		public MsfSetupReqFormatII(string localNo, string displayText)
		{
			this.localNo = localNo;
			this.displayText = displayText;
		}
		
		public MsfSetupReqFormatII(string localNo, string displayText, string callbackNumber)
		{
			this.localNo = localNo;
			this.displayText = displayText;
			this.callbackNumber = callbackNumber;
		}
		
		public string LocalNo
		{
			get { return localNo; }
			set { localNo = value; }
		}
		
		public string DisplayText
		{
			get { return displayText; }
			set { displayText = value; }
		}
		
		public string CallbackNumber
		{
			get { return callbackNumber; }
			set { callbackNumber = value; }
		}
		
		public byte DisplayTimeout
		{
			get { return displayTimeout; }
			set { displayTimeout = value; }
		}
		
		public DateTime DateAndTime
		{
			get { return dateAndTime; }
			set { dateAndTime = value; }
		}
		
		public byte AlertTone
		{
			get { return alertTone; }
			set { alertTone = value; }
		}
		
		public byte AlertTimeout
		{
			get { return alertTimeout; }
			set { alertTimeout = value; }
		}
		
		public AlertPatternType AlertPattern
		{
			get { return alertPattern; }
			set { alertPattern = value; }
		}
		
		public SetupSpec1 SetupSpec1
		{
			get { return setupSpec1; }
			set { setupSpec1 = value; }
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
		
		protected override byte[] MakeByteArray()
		{
			byte[] localNoData = encoding.GetBytes(localNo);
			byte[] displayTextData = encoding.GetBytes(displayText);
			byte[] callbackNumberData = encoding.GetBytes(callbackNumber);
			
			// Beyond format I's layout, 6 bytes hold SetupSpec2, SetupSpec3, alert pattern, tone,
			// alert timeout and display timeout, and 7 hold the 0x06 byte plus six date and time
			// fields; "12", "Hi" and "" give 11+6+7 = 24.
			int length = 4 + localNoData.Length + displayTextData.Length + callbackNumberData.Length + 3 + 6 + 7;
			byte[] data = new byte[length];
			
			data[0] = (byte) Events.Msf;
			data[1] = Code;
			data[2] = (byte) length;
			data[3] = setupSpec1.ToByte();
			
			int index = 4;
			localNoData.CopyTo(data, index);
			index += localNoData.Length;
			data[index++] = 0x00;
			displayTextData.CopyTo(data, index);
			index += displayTextData.Length;
			data[index++] = 0x00;
			callbackNumberData.CopyTo(data, index);
			index += callbackNumberData.Length;
			data[index++] = 0x00;
			// In that example the fixed fields start at index 11 and the seconds byte ends up at
			// 23, which is length - 1.
			data[index++] = setupSpec2.ToByte();
			data[index++] = setupSpec3.ToByte();
			data[index++] = (byte) alertPattern;
			data[index++] = alertTone;
			data[index++] = alertTimeout;
			data[index++] = displayTimeout;
			// 0x06 is followed by exactly six date and time bytes in the order day, month, hour,
			// minute, year, second, each cast to a byte.
			data[index++] = 0x06;
			data[index++] = (byte) dateAndTime.Day;
			data[index++] = (byte) dateAndTime.Month;
			data[index++] = (byte) dateAndTime.Hour;
			data[index++] = (byte) dateAndTime.Minute;
			data[index++] = (byte) dateAndTime.Year;
			data[index] = (byte) dateAndTime.Second;
			
			return data;
		}
	}
}
