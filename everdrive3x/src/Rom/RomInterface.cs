/*
 * Common view of a loaded ROM: image bytes, config bytes, name, platform, format, declared size
 * and region.
 */
using System;

namespace everdrive3x.Rom
{
    interface RomInterface
    {
        byte[] BinData { get; }

        byte[] Config { get; }

        String Name { get; }

        String Platform { get; }

        String RomType { get; }

        int DeclaratedSize { get; }

        String Region { get; set; }
    }
}
