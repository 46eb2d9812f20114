/*
 * Turns a display string into the text SubEventSetup writes to dsp.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    public interface IDisplayFormatter
    {
        string FormatString(string input);
    }
}
