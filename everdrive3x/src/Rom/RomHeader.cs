/*
 * Reads the first 0x20000 bytes (128 KB) of the cartridge from address 0 in 4 KB blocks and picks
 * a ROM type. SNES is tried first, and any exception from its constructor falls through. N64 is
 * chosen next if getRomType returns non-null. Sega is the fallback. getHeader always takes this
 * path.
 */
using System;
using everdrive3x.Hardware;

namespace everdrive3x.Rom
{
    class RomHeader
    {
        public static RomInterface getHeader(Device device)
        {
            return getSegaHeader(device);
        }

        private static RomInterface getSegaHeader(Device device)
        {
            byte[] head = new byte[0x20000];
            device.Control.setAddr(0);
            device.Control.resetByPass();
            int blk_size = 0x01000;
            int offs = 0;

            while (offs < head.Length)
            {
                Array.Copy(device.Control.readBlock(blk_size), 0, head, offs, blk_size);
                offs += blk_size;
            }

            try
            {
                return new SnesRom(head, 0, head.Length);
            }
            catch (Exception)
            {
            }

            if (N64Rom.getRomType(head, 0) != null)
            {
                return new N64Rom(head, 0, head.Length);
            }
            else
            {
                return new SegaRom(head, 0, head.Length);
            }

        }

    }
}
