/*
 * Internal flags enum with six single-bit values, from 1 to 0x20, that can be OR-ed together.
 */
namespace Obout.Ajax.UI.Captcha.Wave
{
    using System;

    [Flags]
    internal enum WaveOutSupport
    {
        LRVolume = 8,
        Pitch = 1,
        PlaybackRate = 2,
        SampleAccurate = 0x20,
        Sync = 0x10,
        Volume = 4
    }
}
