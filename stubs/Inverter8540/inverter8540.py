#!/usr/bin/env python3
"""Stand-in for the 8540 inverter: a simulated inverter on a pseudo-terminal that answers RALLATOR's framed requests.

It opens a pseudo-terminal, links DIRECTORY/COMn to it (the first n not taken; RALLATOR.Initialize(n) opens "COMn"
relative to the working directory under Mono), prints n, and answers until its standard input closes; then it
removes the link. Mono needs libptyshim.so (ptyshim.c) preloaded to open the pseudo-terminal as a serial port.

Requests: ENQ, station "00", command (2 characters), wait digit, hex data, checksum (2 hex digits of the sum of the
characters after ENQ), CR LF. A read (no data) is answered STX "00" data ETX checksum CR, a write ACK "00" CR; a bad
checksum, an unknown command or data out of range gets NAK "00" CR and changes nothing.
Writes: 83 command mode (0 speed, 1 torque), FA run command (bit 1 forward, bit 2 reverse; none: stop), 82 direction,
ED speed set-point (rpm, at most 3600), 96 torque set-point (0.1 % of the rated 12.18 Nm, at most 4000; the torque
limit in speed mode), F3 which monitor the 72 read gives.
What it reports while running (all zero when stopped): in speed mode the set speed, with a load torque of 100 % at
1800 rpm, proportional to speed, at most the torque set-point; in torque mode the set torque, at the speed where the
load takes it (at most 3600 rpm). Voltage 230 V at 1800 rpm, proportional below; current 1 A plus 3 A at 100 %
torque; thermal load (current / 4 A) squared; output power torque times speed; input power output power / 0.9; peaks
are the values times the square root of 2.
Reads: 7B operation mode (2: computer link), 7A status (bit 0 running, 1 forward, 2 reverse), 6F speed (rpm), 70
current (0.01 A), 71 voltage (0.1 V), 72 the monitor chosen by F3: 06 speed, 07 torque (0.1 %), 0A thermal load
(0.1 %), 0B peak current (0.01 A), 0C peak voltage (0.1 V), 0D input power and 0E output power (10 W), 18 motor load
(0.1 %).
"""
import argparse
import math
import os
import pty
import select
import signal
import sys
import tty

RATED_SPEED, MAX_SPEED, MAX_TORQUE, RATED_TORQUE_NM = 1800, 3600, 4000, 12.18
LIMITS = {"83": 1, "82": 1, "FA": 0xFF, "ED": MAX_SPEED, "96": MAX_TORQUE}
MONITORS = ("06", "07", "0A", "0B", "0C", "0D", "0E", "18")


def checksum(text):
    return "%02X" % (sum(text.encode("ascii")) & 0xFF)


class Inverter:
    def __init__(self):
        self.held = {"83": 0, "82": 0, "FA": 0, "ED": 0, "96": 0, "F3": "06"}

    def running(self):
        return self.held["FA"] & 0x06 != 0

    def monitors(self):
        speed = torque = 0
        if self.running() and self.held["83"] == 0:
            speed = self.held["ED"]
            torque = min(speed * 1000 // RATED_SPEED, self.held["96"])
        elif self.running():
            torque = self.held["96"]
            speed = min(torque * RATED_SPEED // 1000, MAX_SPEED)
        voltage = min(2300 * speed // RATED_SPEED, 2300)
        current = 100 + torque * 300 // 1000 if self.running() else 0
        power = torque / 1000 * RATED_TORQUE_NM * speed * 2 * math.pi / 60
        return {"7B": 2, "7A": int(self.running()) | self.held["FA"] & 0x06, "6F": speed, "70": current,
                "71": voltage, "06": speed, "07": torque, "0A": current * current * 1000 // 400 ** 2,
                "0B": round(current * math.sqrt(2)), "0C": round(voltage * math.sqrt(2)),
                "0D": round(power / 0.9 / 10), "0E": round(power / 10), "18": torque}

    def answer(self, frame):
        """The reply to one request (without its CR LF), or a NAK."""
        nak = "\x15" + "00\r"
        if len(frame) < 8 or frame[0] != "\x05" or checksum(frame[1:-2]) != frame[-2:]:
            return nak
        command, data = frame[3:5], frame[6:-2]
        if not data:
            value = self.monitors().get(self.held["F3"] if command == "72" else command)
            if value is None:
                return nak
            body = "00" + "%04X" % value
            return "\x02" + body + "\x03" + checksum(body) + "\r"
        try:
            value = int(data, 16)
        except ValueError:
            return nak
        if command == "F3" and data in MONITORS:
            self.held["F3"] = data
        elif command in LIMITS and value <= LIMITS[command]:
            self.held[command] = value
        else:
            return nak
        return "\x06" + "00\r"


def serve(master, off, log):
    inverter, pending = Inverter(), b""
    while True:
        ready = select.select([master, 0], [], [])[0]
        if 0 in ready and not os.read(0, 1024):
            return
        if master in ready:
            pending += os.read(master, 1024)
        while b"\n" in pending:
            frame, pending = pending.split(b"\n", 1)
            frame = frame.rstrip(b"\r").decode("ascii", "replace")
            if not off:
                os.write(master, inverter.answer(frame).encode("ascii"))
            if log:
                log.write(frame[1:] + "\n")


def main():
    parser = argparse.ArgumentParser(description="Simulated 8540 inverter on a pseudo-terminal.")
    parser.add_argument("directory", help="where to put the COMn link (the working directory of the caller)")
    parser.add_argument("--off", action="store_true", help="switched off: the port is there, nothing answers")
    parser.add_argument("--log", help="a file that gets each request received, one a line, complete once it stops")
    args = parser.parse_args()
    for stop in (signal.SIGTERM, signal.SIGHUP):
        signal.signal(stop, lambda number, frame: sys.exit(0))
    master, slave = pty.openpty()
    tty.setraw(slave)
    n = 1
    while True:
        link = os.path.join(args.directory, "COM%d" % n)
        try:
            os.symlink(os.ttyname(slave), link)
            break
        except FileExistsError:
            n += 1
    print(n, flush=True)
    log = open(args.log, "a") if args.log else None
    try:
        serve(master, args.off, log)
    finally:
        os.unlink(link)
        if log:
            log.close()


if __name__ == "__main__":
    main()
