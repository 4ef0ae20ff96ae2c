/*
 * Numeric device IDs paired with name strings. Device's constructor switches on these IDs to
 * choose a profile, and ID_UNKNOWN is what bootloader mode uses.
 */
namespace everdrive3x.Hardware
{
    class DeviceList
    {
        public const int ID_UNKNOWN = 0;
        public const int ID_ED32 = 4;
        public const int ID_ED64R2 = 5;
        public const int ID_ED32R2 = 6;
        public const int ID_NUS_PROG = 7;

        public const int ID_SNES64 = 8;

        public const string NAME_UNKNOWN = "UNKNOWN";
        public const string NAME_ED32 = "ED-32";
        public const string NAME_ED32R2 = "ED-32-R2";
        public const string NAME_ED64R2 = "ED-64-R2";
        public const string NAME_NUS_PROG = "NUS programmer";

        public const string NAME_SNES_64 = "SNES-64";
    }//DeviceList
}//everdrive3x.Hardware
