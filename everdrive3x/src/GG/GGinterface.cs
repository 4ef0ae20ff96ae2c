/*
 * Declares clean-up and conversion between GG code strings and hex strings, and patching a ROM
 * byte array with a code.
 */
using System;

namespace everdrive3x.GG
{
    interface GGInterface
    {
        String fixGGString(String str);

        String fixHexString(String str);

        String GGToHexStr(String str);

        String hexToGGStr(String src);

        void applyGGCode(String code, byte[] rom);
    }
}
