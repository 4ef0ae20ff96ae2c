/*
 * Locates the serial port where a device answers and builds a Device from its control channel and
 * a profile. search first tries the last port that worked, then every port in turn. A constructor
 * exception counts as "not on this port". In bootloader mode the device ID is not queried, so the
 * profile is always ProfileDefault.
 */
using System;
using System.IO.Ports;

namespace everdrive3x.Hardware
{
    class Device
    {
        private DeviceControl control;
        private DeviceProfile profile;
        /// <summary>
        /// Static cache of the last port that produced a Device. It is shared by normal and
        /// bootloader searches.
        /// </summary>
        private static string port_cash = null;
        
        private Device() { }

        /// <summary>
        /// Throws if opening the control channel or querying the ID or version fails, which search
        /// treats as the wrong port. IDs without a case, ID_ED32 among them, get ProfileDefault.
        /// </summary>
        private Device(string port_name, bool boot_loader)
        {
            control = boot_loader ? DeviceControl.getBootLoaderControl(port_name) : DeviceControl.getDeviceControl(port_name);
            
            int dev_id = boot_loader ? DeviceList.ID_UNKNOWN : control.getDeviceID();
            int firmware_v = control.getFirmwareVersion();

            switch (dev_id)
            {
                case DeviceList.ID_ED64R2:
                    profile = new ProfileED64R2(firmware_v);
                    break;
                case DeviceList.ID_ED32R2:
                    profile = new ProfileED32R2(firmware_v);
                    break;
                case DeviceList.ID_NUS_PROG:
                    profile = new ProfileNUS_PROG(firmware_v);
                    break;
                case DeviceList.ID_SNES64:
                    profile = new ProfileSN64(firmware_v);
                    break;
                default:
                    profile = new ProfileDefault(firmware_v);
                    break;
            }//switch
        }//Device()        

        public DeviceControl Control
        { get { return control; } }

        public DeviceProfile Profile
        { get { return profile; } }

        public void close()
        {
            control.close();
        }
        
        public static Device searchDevice()
        {
            return search(false);
        }

        public static Device search(bool boot_loader)
        {
            string[] port_names = SerialPort.GetPortNames();
            if (port_cash != null)
            {
                try
                {
                    return new Device(port_cash, boot_loader);
                }
                catch (Exception) { }
            }//if


            foreach (string item in port_names)
            {
                try
                {
                    Device cur = new Device(item, boot_loader);
                    port_cash = item;
                    return cur;
                }
                catch (Exception) { continue; }
            }
            // Reached only when every port failed. The individual errors are discarded.
            throw new Exception("device not detected");
        }//search

        public static Device searchBootLoader()
        {
            return search(true);
        }
    }//class Device
}//everdrive3x.Hardware
