namespace Miretra.Protocols.Kirk.Msf
{
    using System;

    #region Message flags
    /// <summary>
    /// Bits 0-7 go into the "s1" attribute and bits 8-23 go into the first two bytes of "ext".
    /// </summary>
    [Flags]
    public enum SetupFlags : int
    {
        TextCall                = 0x00000080,   // Text call flag

        // Display flags. Left and right arrow is shown in the display, and it is possible to enable one or both at will. Enabling on will properly interrupt a call.
        DisplayRightArrow       = 0x00000040,   // Display the right arrow key
        /// <summary>
        /// The display arrows and the key enables are separate bits, so an arrow can be shown
        /// without its key doing anything.
        /// </summary>
        DisplayLeftArrow        = 0x00000020,   // Display the left arrow key

        // Key flags
        RightArrowKeyEnabled    = 0x00000010,   // The arrow key interrupts current loop and lets you determine what to do next
        LeftArrowKeyEnabled     = 0x00000008,   // The arrow key interrupts current loop and lets you determine what to do next

        // Alert types controlling alert behaviors during an incomming call. Alerttypes with vibrate works without alarm tone
        AlertTypeSilence        = 0x00000000,   // No ringing alert
        /// <summary>
        /// The alert type takes up the low three bits as a number, not as a single bit. Combining
        /// two alert types with OR gives a different type, for example Pattern2 | Pattern3 equals
        /// Pattern4. HasFlag(AlertTypeSilence) is always true, because that value is zero.
        /// </summary>
        AlertTypePattern2       = 0x00000001,   // Known pattern
        AlertTypePattern3       = 0x00000002,   // Known pattern
        AlertTypePattern4       = 0x00000003,   // Known pattern
        AlertTypePattern5       = 0x00000004,   // Known pattern
        AlertTypePattern6       = 0x00000005,   // Known pattern
        AlertTypePattern7       = 0x00000006,   // Known pattern
        AlertTypeVibrate        = 0x00000007,   // Ignores the alert tone and selects only the vibrate alert

        // Stack flags controlling if the event is placed on top/bottom in the alarm queue, or if it should not be stacked (will then overwrite current alarm)
        // The alert tone chooses handset alert tone on the last pattern if the pattern is the standard one.
        SaveInStack             = 0x00000100,   // 1: The message is a push-message and need to be displayed even in headset mode (when power button is disabled). The alarm is stored in the alarm stack. Placed at the end of the last stored alarm. 0: Old message. The message is shown immediately and not stored
        KeyNotification         = 0x00000200,   // 1: Each key pressed on the handset during the call is reported back as a user-info event. 0: Key presses are not reported
        /// <summary>
        /// Bits 12 and 16 end up in the first "ext" byte along with SaveInStack.
        /// </summary>
        PartialUnlock           = 0x00001000,   // 1: Only the Power and ? key is enabled support both left and right arrow beacons (param1 bits 2 and 3) for interruption of a call 0: Normal. Partial unlock based on Id Event parameter 1

        // Background flags
        MsfUp                   = 0x00010000,   // Notify that Staffboard is available

        // Extension flags according to the spec
        VibrateAlways           = 0x00020000,   // In stack mode, the vibrator is always activated regardless of the handset settings. Also ignored in Headset mode
        /// <summary>
        /// These flags sit in bits 17-23, so they are written as the second "ext" byte.
        /// </summary>
        AlertAlways             = 0x00040000,   // In stack mode, the standard alert tone is always played regardless of the handset settings. Also ignored in Headset mode
        VibrateTone             = 0x00080000,   // Synchronize the alert tone with the vibrator.
        TurnOffLED              = 0x00200000,   // Turn off the notification LED for Stack messages when the message is removed from the stack
        TurnOnLED               = 0x00400000,   // Turn on the notification LED for Stack messages when the message is added to the stack
        /// <summary>
        /// 0x600000 contains TurnOffLED and TurnOnLED, so HasFlag(TurnOnLED) is also true when
        /// FlashLED is set.
        /// </summary>
        FlashLED                = 0x00600000,   // Flash the LED for Stack messages when the message is added to the stack. Only when TURN_ON_LED is set
        TurnOffEnvelopeIcon     = 0x00800000,   // Remove the envelope icon when message is removed from the stack
        /// <summary>
        /// The icon values share bits 21-23 with the LED values. For example, 0xA00000 equals
        /// TurnOffEnvelopeIcon | TurnOffLED, so these values have to be compared as a whole field,
        /// not tested one bit at a time.
        /// </summary>
        TurnOnEnvelopeIcon      = 0x00A00000,   // Activate the envelope icon when message is added to the stack
        FlashEnvelopeIcon       = 0x00C00000,   // Flash the envelope icon when message is added to the stack. Only when TURN_ON_ENVELOPE_ICON is set
        /// <summary>
        /// 0xE00000 sets all three of bits 21-23, so HasFlag reports every LED and icon value as
        /// present.
        /// </summary>
        ReleaseIndicators       = 0x00E00000,   // This clears the message waiting indicatorns and removes messages from the message stack, but doesn't remove the envelope icon.
    };
    #endregion
}
