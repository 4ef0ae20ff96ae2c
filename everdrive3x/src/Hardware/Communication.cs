/*
 * Wraps a SerialPort with framed command and data exchange. A command is a two-byte header of
 * CMD_NEW and a code. Data payloads are staged in tx_buff after two reserved header bytes by
 * write8, write16, write32 and write, then sent together by txData. rxData fills rx_buff with an
 * exact byte count, which the read methods consume through the rx_prt cursor. The port is created
 * at the bootloader baud rate. close raises stop_tx so concurrent sends spin until the close
 * finishes.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace everdrive3x.Hardware
{
    class Communication
    {
        public static int BAUDRATE_BOOTLOADER = 19200;
        public static int BAUDRATE_WORK = 921600;
        public static int BUFF_SIZE = 2048;

        private SerialPort port;
        private byte[] tx_buff;
        private byte[] rx_buff;
        private int tx_ptr;
        private int rx_len;
        private int rx_prt;

        private bool stop_tx;

        public Communication(string port_name)
        {
            port = new SerialPort(port_name);
            port.BaudRate = BAUDRATE_BOOTLOADER;
            port.WriteTimeout = 1000;
            // Buffers hold 2 × BUFF_SIZE bytes. The write methods do not check bounds, so the
            // header plus the staged payload must fit within that size.
            tx_buff = new byte[BUFF_SIZE * 2];
            rx_buff = new byte[BUFF_SIZE * 2];
            // Starts at 2, leaving the two header bytes that txData fills in.
            tx_ptr = 2;
            rx_len = 0;
            rx_prt = 0;
            port.WriteBufferSize = BUFF_SIZE;
            port.ReadBufferSize = BUFF_SIZE;
        }

        public SerialPort Port
        { get { return port; } }

        #region cmd
        /// <summary>
        /// Busy-waits while close has stop_tx raised.
        /// </summary>
        public void txCmd(int cmd_code)
        {
            while (stop_tx) ;

            byte[] buffer = new byte[2];
            //tx header
            buffer[0] = CmdTable.CMD_NEW;
            //tx cmd code
            buffer[1] = (byte)cmd_code;

            port.Write(buffer, 0, buffer.Length);
        }//txCmd

        public int rxCmd()
        {
            return port.ReadByte();
        }

        public void rxOk()
        {
            int ok = port.ReadByte();
            if (ok != CmdTable.CMD_OK)
                throw new Exception("unknown cmd:" + ok + ":" + (char)ok);
        }//rxOk

        public void rxOkInf(string inf)
        {
            int ok = port.ReadByte();
            if (ok != CmdTable.CMD_OK)
                throw new Exception(inf + " : unknown cmd:" + ok + ":" + (char)ok);
        }//rxOkInf
        #endregion cmd

        #region data
        /// <summary>
        /// Writes the header into the two reserved bytes, sends the header and the staged payload
        /// in one write, then resets the pointer for the next payload. A single write16 followed by
        /// txData therefore sends 4 bytes.
        /// </summary>
        public void txData(int cmd_code)
        {
            while (stop_tx) ;

            tx_buff[0] = CmdTable.CMD_NEW;
            tx_buff[1] = (byte)cmd_code;

            port.Write(tx_buff, 0, tx_ptr);
            tx_ptr = 2;
        }//txData

        /// <summary>
        /// SerialPort.Read can return fewer bytes than requested, so this loops until len reaches
        /// 0, placing each read at offset rx_len - len. If a 10-byte read returns 6, the next read
        /// asks for 4 bytes at offset 6. The cursor is reset so the read methods start at byte 0.
        /// </summary>
        public void rxData(int len)
        {
            rx_len = len;
            rx_prt = 0;

            while (len != 0)
                len -= port.Read(rx_buff, rx_len - len, len);
        }//rxData

        public void write8(int data)
        {
            tx_buff[tx_ptr++] = (byte)data;
        }

        public void write16(int data)
        {
            Misc.DataTool.write16(tx_buff, tx_ptr, data);
            tx_ptr += 2;
        }

        public void write32(int data)
        {
            Misc.DataTool.write32(tx_buff, tx_ptr, data);
            tx_ptr += 4;
        }

        public void write(byte[] src, int offset, int len)
        {
            Array.Copy(src, offset, tx_buff, tx_ptr, len);
            tx_ptr += len;
        }

        public int read8()
        {
            return rx_buff[rx_prt++];
        }

        /// <summary>
        /// Advances the cursor first, then decodes from the previous position.
        /// </summary>
        public int read16()
        {
            rx_prt += 2;
            return Misc.DataTool.read16(rx_buff, rx_prt - 2);
        }

        public int read32()
        {
            rx_prt += 4;
            return Misc.DataTool.read32(rx_buff, rx_prt - 4);
        }

        public int readAvailable()
        {
            return rx_len - rx_prt;
        }

        public void read(byte[] src, int offset, int len)
        {
            Array.Copy(rx_buff, rx_prt, src, offset, len);
            rx_prt += len;
        }

        public byte[] read(int len)
        {
            byte[] buff = new byte[len];
            Array.Copy(rx_buff, rx_prt, buff, 0, len);
            rx_prt += len;
            return buff;
        }

        /// <summary>
        /// Copies whichever is smaller: the space left in src after offset, or the received bytes
        /// not yet consumed.
        /// </summary>
        public void read(byte[] src, int offset)
        {
            int len = Math.Min(src.Length - offset, readAvailable());
            Array.Copy(rx_buff, rx_prt, src, offset, len);
            rx_prt += len;
        }
        #endregion data

        /// <summary>
        /// stop_tx is held for 500 ms before the port closes, so txCmd and txData callers wait
        /// instead of writing. It is cleared after the close.
        /// </summary>
        public void close()
        {
            stop_tx = true; //block other transmitions
            Thread.Sleep(500);
            port.Close();
            stop_tx = false; 
        }
    }//class Communication
}//everdrive3x.Hardware
