/*
 * Kinds an IMsfMessage reports through its Type property, from login steps to Unknown.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    public enum MsfMessageTypes
    {
        LoginUserRequested,
        LoginPasswordRequested,
        LoginOk,
        Id,
        Send,
        Poll,
        Unknown,
        Close,
        NewCr,
        RelInd,
        Msf,
    }
}
