/*
 * Alert tone codes, written by SubEventSetup as one byte of ext: silence, nine numbered tones,
 * then handset preference, vibrator and feedback tones.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    public enum AlertTone
    {
        Silence = 0x00,
        Tone1 = 0x01,
        Tone2 = 0x02,
        Tone3 = 0x03,
        Tone4 = 0x04,
        Tone5 = 0x05,
        Tone6 = 0x06,
        Tone7 = 0x07,
        Tone8 = 0x08,
        Tone9 = 0x09,
        UseHandsetPreference = 0x0A,
        Vibrator = 0x0B,
        KeyClick = 0x0C,
        KeyBeep = 0x0D,
        AcceptTone = 0x0E,
        ErrorTone = 0x0F,
    }
}
