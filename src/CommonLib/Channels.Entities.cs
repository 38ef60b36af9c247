/*
 * Flag enums whose values TileStatus stores as a plain int and long.
 */
using System;

namespace CommonLib.Channels.Entities
{
    [Flags]
    public enum ChannelSubType { IMV_CAM = 1 }

    [Flags]
    public enum ProfileCapabilities : long { DIO_SIGNAL_INPUT = 1 }
}
