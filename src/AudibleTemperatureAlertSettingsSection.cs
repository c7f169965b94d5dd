/*
 * Defines alert levels and a flags set of notification channels, where All combines sound, popup
 * and email.
 */
using System;

namespace DirecTemp
{
    public enum AlertType
    {
        Invalid = 0,
        NormalAlert = 1,
        LowAlert = 2,
        HighAlert = 3,
    }

    [Flags()]
    public enum AlertNotification
    {
        None = 0,
        SoundAlert = 1,
        PopupAlert = 2,
        EmailAlert = 4,
        All = SoundAlert | PopupAlert | EmailAlert,
    }
}
