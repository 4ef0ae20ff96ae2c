#!/usr/bin/env python3
"""Stand-in for the serial flash-cartridge programmer that everdrive3x drives (a host these
machines lack). It opens a pseudo-terminal, links it as /dev/ttyUSB<N> so that the program's
port search finds it, and answers the protocol of Hardware/DeviceControl.cs: 0x2d, a command
byte, a big-endian payload; 'k' means OK. It keeps real state: cartridge flash of the profile's
size, a current address, a 256-byte EEPROM and a firmware memory. Like the device it runs its
application only at 921600 baud and its bootloader only at 19200, at the speed of that rate;
bytes at another rate are lost.
Mono's SerialPort needs ptyfix.so preloaded to open a pseudo-terminal (see README).
Usage: device_emulator.py [--id 5] [--version 9] [--boot-version 2]; stop it with Ctrl-C.
"""
import argparse, binascii, os, select, signal, sys, termios, time, tty

MEMORY_SIZE = {5: 8 << 20, 6: 4 << 20, 7: 64 << 20, 8: 8 << 20}
ERASE_BLOCK = 0x10000
PAGE_SIZE = 256
APP_END = 0x1BFF  # last byte of the application area, 28 pages
APP_LEN = {'t': 0, 'n': 0, 'v': 0, 'b': 0, 'B': 0, 'e': 0, 'R': 0,
           'a': 4, 'd': 2, 'u': 4, 'w': 2, 'r': 1, 'C': 8, 'p': 2}
BOOT_LEN = {'t': 0, 'v': 0, 'E': 0, 'z': 0, 'A': 0, 'm': 0, 'c': 0, 'g': 0,
            'a': 4, 'f': PAGE_SIZE}
OK = b'k'


def u16(val):
    return val.to_bytes(2, 'big')


class Device:
    def __init__(self, dev_id, version, boot_version):
        self.dev_id, self.version, self.boot_version = dev_id, version, boot_version
        self.flash = bytearray(b'\xff') * MEMORY_SIZE.get(dev_id, 8 << 20)
        self.eeprom = bytearray(b'\xff') * 256
        self.firmware = bytearray(b'\xff') * (APP_END + 1)
        self.addr = 0
        self.boot = False
        self.buf = bytearray()

    def feed(self, data):
        """Takes the bytes that came in and returns the replies to the whole commands."""
        self.buf += data
        out = bytearray()
        while True:
            start = self.buf.find(0x2d)
            if start < 0:
                self.buf.clear()
                return bytes(out)
            del self.buf[:start]
            if len(self.buf) < 2:
                return bytes(out)
            code = chr(self.buf[1])
            lengths = BOOT_LEN if self.boot else APP_LEN
            if code not in lengths:
                del self.buf[:2]
                continue
            need = 2 + lengths[code]
            if code == 'p':
                if len(self.buf) < 4:
                    return bytes(out)
                need += int.from_bytes(self.buf[2:4], 'big')
            if len(self.buf) < need:
                return bytes(out)
            payload = bytes(self.buf[2:need])
            del self.buf[:need]
            out += self.boot_cmd(code, payload) if self.boot else self.app_cmd(code, payload)

    def app_cmd(self, code, payload):
        if code in 'tbB':
            return OK
        if code == 'n':
            return OK + u16(self.dev_id)
        if code == 'v':
            return OK + u16(self.version)
        if code == 'a':
            self.addr = int.from_bytes(payload, 'big')
            return OK
        if code == 'd':
            size = int.from_bytes(payload, 'big')
            data = self.flash[self.addr:self.addr + size]
            self.addr += size
            return bytes(data) + b'\xff' * (size - len(data))
        if code == 'p':
            data = payload[2:]
            old = self.flash[self.addr:self.addr + len(data)]
            # flash programming only clears bits, so a byte written over another is their AND
            self.flash[self.addr:self.addr + len(old)] = (
                int.from_bytes(old, 'big') & int.from_bytes(data[:len(old)], 'big')).to_bytes(len(old), 'big')
            self.addr += len(data)
            return OK
        if code in 'eu':
            size = len(self.flash) if code == 'e' else int.from_bytes(payload, 'big')
            size = min(len(self.flash), -(-size // ERASE_BLOCK) * ERASE_BLOCK)
            self.flash[:size] = b'\xff' * size
            return OK
        if code == 'w':
            self.eeprom[payload[0]] = payload[1]
            return OK
        if code == 'r':
            return OK + bytes([self.eeprom[payload[0]]])
        if code == 'C':
            offset, size = int.from_bytes(payload[:4], 'big'), int.from_bytes(payload[4:], 'big')
            return OK + u16(binascii.crc_hqx(bytes(self.flash[offset:offset + size]), 0))
        if code == 'R':
            self.boot = True
            return OK

    def boot_cmd(self, code, payload):
        if code in 'tm':
            return OK
        if code == 'v':
            return OK + u16(self.boot_version)
        if code == 'E':
            self.boot = False
            return OK
        if code == 'z':
            return OK + u16(PAGE_SIZE)
        if code == 'A':
            return OK + u16(APP_END)
        if code == 'c':
            self.firmware[:] = b'\xff' * len(self.firmware)
            return OK
        if code == 'a':
            self.addr = int.from_bytes(payload, 'big')
            return OK
        if code == 'g':
            page = self.firmware[self.addr:self.addr + PAGE_SIZE]
            self.addr += PAGE_SIZE
            return OK + bytes(page) + b'\xff' * (PAGE_SIZE - len(page))
        if code == 'f':
            room = max(0, min(PAGE_SIZE, len(self.firmware) - self.addr))
            self.firmware[self.addr:self.addr + room] = payload[:room]
            self.addr += PAGE_SIZE
            return OK


def main():
    parser = argparse.ArgumentParser(description='serial programmer stand-in')
    parser.add_argument('--id', type=int, default=5, help='device id (5 ED-64-R2, 6 ED-32-R2, 7 NUS programmer, 8 SNES-64)')
    parser.add_argument('--version', type=int, default=9, help='application firmware version')
    parser.add_argument('--boot-version', type=int, default=2, help='bootloader version')
    args = parser.parse_args()

    master, slave = os.openpty()
    tty.setraw(slave)
    n = 0
    while os.path.lexists('/dev/ttyUSB%d' % n):
        n += 1
    link = '/dev/ttyUSB%d' % n
    os.symlink(os.ttyname(slave), link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    device = Device(args.id, args.version, args.boot_version)
    last_baud = None
    print('device emulator on %s (id %d)' % (link, args.id), flush=True)

    try:
        while True:
            select.select([master], [], [])
            data = os.read(master, 65536)
            baud = termios.tcgetattr(slave)[5]
            if baud != last_baud:
                # the program reopened the port at another rate: what it left unread is lost
                termios.tcflush(slave, termios.TCIFLUSH)
                device.buf.clear()
                last_baud = baud
            if baud != (termios.B19200 if device.boot else termios.B921600):
                continue
            rate = 19200 if device.boot else 921600
            reply = device.feed(data)
            # the serial line carries 10 bits a byte at the rate in force
            time.sleep((len(data) + len(reply)) * 10.0 / rate)
            while reply:
                reply = reply[os.write(master, reply):]
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(link)


if __name__ == '__main__':
    main()
