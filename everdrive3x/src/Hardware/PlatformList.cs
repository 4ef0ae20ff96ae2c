/*
 * Each line pairs a platform name string with its numeric ID.
 */
namespace everdrive3x.Hardware
{
    class PlatformList
    {
        public const string NAME_UNKNOWN = "UNKNOWN"; public const int ID_UNKNOWN = 0;
        public const string NAME_SEGA = "SEGA"; public const int ID_SEGA = 1;
        public const string NAME_N64 = "N64"; public const int ID_N64 = 2;
        public const string NAME_SNES = "SNES"; public const int ID_SNES = 3;
        public const string NAME_SMS = "SEGA MASETER SYSTEM"; public const int ID_SMS = 4;
    }//PlatformList
}//everdrive3x.Hardware
