/*
 * Holds the byte array passed to the constructor, storing the reference without copying, and
 * exposes it through a get-only RawData property.
 */
namespace Miretra.BoschNursecallTester
{
    class NursecallMessage
    {
        public byte[] RawData {
      		get { return rawData; }
        }

        public NursecallMessage(byte[] rawData)
        {
            this.rawData = rawData;
        }

        byte[] rawData;
    }
}
