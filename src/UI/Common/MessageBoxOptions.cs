/*
 * Lists button choices and flag styles to OR together, e.g. Text | Ok = 6.
 */
using System;

namespace UI.Common
{
    public enum MessageBoxButton
    {
        Ok = 0,
        Cancel = 1,
    }

    [Flags]
    public enum MessageBoxStyle
    {
        Picture = 1,
        Text = 2,
        Ok = 4,
        Cancel = 8,
    }
}
