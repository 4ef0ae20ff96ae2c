using System;

namespace everdrive3x.Hardware
{
    /// <summary>
    /// Same capabilities as ED-64-R2 with half the memory, 4 MB, and device id 6.
    /// </summary>
    class ProfileED32R2 : ProfileED64R2
    {
        public ProfileED32R2(int firm_ver):base(firm_ver)
        {
        }

        public override int MemorySize 
        {
            get { return (1024 * 1024 * 4); }
        }

        public override String Name
        {
            get { return DeviceList.NAME_ED32R2; }
        }

        public override int ID
        {
            get { return DeviceList.ID_ED32R2; }
        }
    }
}
