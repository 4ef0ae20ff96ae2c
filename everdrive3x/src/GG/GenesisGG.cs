using System;

namespace everdrive3x.GG
{
    /// <summary>
    /// Sega Genesis game codes. A GG code is 8 characters of ALPHABET, 5 bits each, written
    /// XXXX-XXXX; its 40 bits, first character first, are laid out as BIT_ORDER, where A..X are the
    /// 24 address bits and a..p the 16 value bits, both most significant first. The raw form is
    /// AAAAAA:VVVV, e.g. SCRA-BJX0 is 009C76:5478.
    /// </summary>
    class GenesisGG : GGInterface
    {
        const String ALPHABET = "ABCDEFGHJKLMNPRSTVWXYZ0123456789";
        const String BIT_ORDER = "ijklmnopIJKLMNOPABCDEFGHdefghabcQRSTUVWX";

        /// <summary>
        /// Drops spaces and dashes and uppercases, then needs 8 characters of the alphabet.
        /// </summary>
        public String fixGGString(String str)
        {
            str = str.Replace(" ", "").Replace("-", "").ToUpper();
            if (str.Length != 8) throw new Exception("gg code must have 8 characters: " + str);

            foreach (char ch in str)
            {
                if (ALPHABET.IndexOf(ch) < 0) throw new Exception("bad gg character: " + ch);
            }

            return str.Substring(0, 4) + "-" + str.Substring(4);
        }

        /// <summary>
        /// Drops spaces and the colon and uppercases, then needs 6 address and 4 value hex digits.
        /// </summary>
        public String fixHexString(String str)
        {
            str = str.Replace(" ", "").Replace(":", "").ToUpper();
            if (str.Length != 10) throw new Exception("hex code must be AAAAAA:VVVV: " + str);

            foreach (char ch in str)
            {
                if (!Uri.IsHexDigit(ch)) throw new Exception("bad hex character: " + ch);
            }

            return str.Substring(0, 6) + ":" + str.Substring(6);
        }

        public String GGToHexStr(String str)
        {
            str = fixGGString(str).Replace("-", "");
            int addr = 0;
            int val = 0;

            for (int i = 0; i < BIT_ORDER.Length; i++)
            {
                int bit = (ALPHABET.IndexOf(str[i / 5]) >> (4 - i % 5)) & 1;
                char name = BIT_ORDER[i];
                if (Char.IsUpper(name)) addr |= bit << (23 - (name - 'A'));
                else val |= bit << (15 - (name - 'a'));
            }

            return String.Format("{0:X6}:{1:X4}", addr, val);
        }

        public String hexToGGStr(String src)
        {
            src = fixHexString(src);
            int addr = Convert.ToInt32(src.Substring(0, 6), 16);
            int val = Convert.ToInt32(src.Substring(7), 16);
            int[] chars = new int[8];

            for (int i = 0; i < BIT_ORDER.Length; i++)
            {
                char name = BIT_ORDER[i];
                int bit = Char.IsUpper(name) ? (addr >> (23 - (name - 'A'))) & 1 : (val >> (15 - (name - 'a'))) & 1;
                chars[i / 5] |= bit << (4 - i % 5);
            }

            String ret = "";
            foreach (int ch in chars) ret += ALPHABET[ch];
            return fixGGString(ret);
        }

        /// <summary>
        /// Takes either form and writes the 16 bit value big-endian at the address of the 68000
        /// image.
        /// </summary>
        public void applyGGCode(String code, byte[] rom)
        {
            String hex;
            try
            {
                hex = GGToHexStr(code);
            }
            catch (Exception)
            {
                hex = fixHexString(code);
            }

            int addr = Convert.ToInt32(hex.Substring(0, 6), 16);
            int val = Convert.ToInt32(hex.Substring(7), 16);
            if (addr + 1 >= rom.Length) throw new Exception("address out of rom: " + hex);

            Misc.DataTool.write16(rom, addr, val);
        }
    }
}
