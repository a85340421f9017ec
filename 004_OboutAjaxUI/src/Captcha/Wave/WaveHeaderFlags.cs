/*
 * Flags enum with five single-bit values, so members combine through bitwise OR.
 */
namespace Obout.Ajax.UI.Captcha.Wave
{
    using System;

    [Flags]
    public enum WaveHeaderFlags
    {
        BeginLoop = 4,
        Done = 1,
        EndLoop = 8,
        InQueue = 0x10,
        Prepared = 2
    }
}
