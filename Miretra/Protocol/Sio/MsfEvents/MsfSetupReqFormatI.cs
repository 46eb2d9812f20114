using System.Text;

namespace Miretra.Protocol.Sio.MsfEvents
{
	class MsfSetupReqFormatI : SioNdu
	{
		public const byte Code = 0x20;
		
		private string localNo = string.Empty;
		private string displayText = string.Empty;
		private string callbackNumber = string.Empty;
		/// <summary>
		/// The default SetupSpec1 has all flags off and alert index 1, so it writes 0x01.
		/// </summary>
		private SetupSpec1 setupSpec1 = new SetupSpec1();
		
		public MsfSetupReqFormatI()
		{
		}
		
		/// <summary>
		/// callbackNumber stays empty here, which still writes its zero terminator.
		/// </summary>
		public MsfSetupReqFormatI(string localNo, string displayText)
		{
			this.localNo = localNo;
			this.displayText = displayText;
		}
		
		public MsfSetupReqFormatI(string localNo, string displayText, string callbackNumber)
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
		
		public SetupSpec1 SetupSpec1
		{
			get { return setupSpec1; }
			set { setupSpec1 = value; }
		}
		
		protected override byte[] MakeByteArray()
		{
			byte[] localNoData = encoding.GetBytes(localNo);
			byte[] displayTextData = encoding.GetBytes(displayText);
			byte[] callbackNumberData = encoding.GetBytes(callbackNumber);
			
			// Four header bytes, the three encoded strings and one terminator after each; with
			// "12", "Hi" and "" at one byte per character this gives 4+2+2+0+3 = 11.
			int length = 4 + localNoData.Length + displayTextData.Length + callbackNumberData.Length + 3;
			byte[] data = new byte[length];
			
			data[0] = (byte) Events.Msf;
			data[1] = Code;
			// The length byte counts the whole array, header included.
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
			// The last terminator lands at length - 1, index 10 in the example above.
			data[index] = 0x00;
			return data;
		}
	}
}
