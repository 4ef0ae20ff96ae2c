/*
 * Byte constants for the command codes sent to and from the device. They form two groups: plain
 * commands and commands prefixed CMD_BOOT_.
 */
namespace everdrive3x.Hardware
{
    class CmdTable
    {
         public const byte CMD_NEW = 0x2d;
         public const byte CMD_OK = 0x6b;
         public const byte CMD_ERASE = 0x65;
         public const byte CMD_PROG_BLOCK = 0x70;
         public const byte CMD_DUMP_BLOCK = 0x64;
         public const byte CMD_FIRM_VERSION = 0x76;
         public const byte CMD_TEST_DEVICE = 0x74;
         public const byte CMD_SET_ADDR = 0x61;
         public const byte CMD_DEVICE_ID = 0x6e;
         public const byte CMD_UNLOCK_BYPASS = 0x62;
         public const byte CMD_RESET_BYPASS = 0x42;
         /// <summary>
         /// CMD_NO_CART and CMD_BOOT_ERASE share the value 0x63, so that byte alone does not tell
         /// the two groups apart.
         /// </summary>
         public const byte CMD_NO_CART = 0x63;
         public const byte CMD_ERASE_BLOCKS = 0x53;
         public const byte CMD_WRITE_EEPROM = 0x77;
         public const byte CMD_READ_EEPROM = 0x72;
         public const byte CMD_BED_DATA = 0x21;
         public const byte CMD_RESET = 0x52;
         public const byte CMD_CRC_FOR_AREA = 0x43;
         public const byte CMD_ERASE_AUTO = 0x75;

         public const byte CMD_BOOT_EXIT_BOOT = 0x45;
         public const byte CMD_BOOT_WRITE_PAGE = 0x66;
         public const byte CMD_BOOT_READ = 0x67;
         public const byte CMD_BOOT_ERASE = 0x63;
         public const byte CMD_BOOT_ENTER_PROG_MODE = 0x6d;
         public const byte CMD_BOOT_EXIT_PROG_MODE = 0x73;
         public const byte CMD_BOOT_APP_END = 0x41;
         public const byte CMD_BOOT_PAGE_SIZE = 0x7a;
    }
}
