#!/usr/bin/env python3
"""Stand-in for a nurse-call central on the far end of the serial line.

Usage: nursecall_central.py PATH PROTOCOL
PROTOCOL: condigi, faci, bosch, omni, system4000, system5000 or vidiflex.

Prints every byte that arrives in hex (and as text for the text protocols). For VidiFlex it
answers each poll to address N with a poll response from N; for Bosch NurseCall it answers each
frame with an acknowledgement frame, so the tester's transmit queue drains.
"""
import os
import select
import sys
import termios
import tty

TEXT = {"faci", "omni", "system4000", "system5000"}
PROTOCOLS = TEXT | {"condigi", "bosch", "vidiflex"}

# VidiFlex wire format: STX 0xFE, SRC, DST, CMD, data, XOR checksum, ETX 0xFF; a body byte of
# 0xFD or more is sent as 0xFD and its difference to 0xFD.
VIDI_POLL, VIDI_POLL_RESPONSE = 1, 2
VIDI_NAMES = {1: "POLL", 2: "POLL_RESPONSE", 3: "REMOTE_CONTROL", 4: "ACKNOWLEDGE", 5: "FIRE_EVENT", 6: "FIRE_ALARM"}


def crc16_kermit(data):
    crc = 0
    for byte in data:
        crc ^= byte
        for _ in range(8):
            crc = (crc >> 1) ^ 0x8408 if crc & 1 else crc >> 1
    return crc


def vidiflex_frame(src, dst, cmd):
    body = [src, dst, cmd]
    checksum = 0xFE
    for byte in body:
        checksum ^= byte
    escaped = []
    for byte in body + [checksum]:
        escaped += [0xFD, byte - 0xFD] if byte >= 0xFD else [byte]
    return bytes([0xFE] + escaped + [0xFF])


def vidiflex_unescape(body):
    out, escape = [], False
    for byte in body:
        if escape:
            out.append(0xFD + byte)
            escape = False
        elif byte == 0xFD:
            escape = True
        else:
            out.append(byte)
    return out


def bosch_frame(payload):
    frame = bytes([0x18, 0x4E, 0x02, 12, 98, len(payload) + 6, 0]) + bytes(payload)
    crc = crc16_kermit(frame)
    return frame + bytes([crc & 0xFF, crc >> 8])


class Central:
    def __init__(self, fd, protocol):
        self.fd = fd
        self.protocol = protocol
        self.buffer = bytearray()

    def send(self, data, what):
        os.write(self.fd, data)
        print("-> %s  %s" % (data.hex(" "), what), flush=True)

    def feed(self, data):
        line = "<- " + data.hex(" ")
        if self.protocol in TEXT:
            line += "  " + repr(data.decode("latin-1"))
        print(line, flush=True)
        self.buffer += data
        if self.protocol == "vidiflex":
            self.vidiflex()
        elif self.protocol == "bosch":
            self.bosch()
        else:
            self.buffer.clear()

    def vidiflex(self):
        while 0xFF in self.buffer:
            end = self.buffer.index(0xFF)
            frame, self.buffer = self.buffer[:end], self.buffer[end + 1:]
            if 0xFE not in frame:
                continue
            body = vidiflex_unescape(frame[frame.index(0xFE) + 1:])
            if len(body) < 4:
                continue
            src, dst, cmd, data, checksum = body[0], body[1], body[2], body[3:-1], 0xFE
            for byte in body[:-1]:
                checksum ^= byte
            print("   VidiFlex %s from %d to %d, data %s, checksum %s" % (VIDI_NAMES.get(cmd, cmd), src, dst, bytes(data).hex(" "),
                                                                      "ok" if checksum == body[-1] else "WRONG"), flush=True)
            if cmd == VIDI_POLL:
                self.send(vidiflex_frame(dst, src, VIDI_POLL_RESPONSE), "poll response from %d" % dst)

    def bosch(self):
        while True:
            start = self.buffer.find(bytes([0x18, 0x4E, 0x02]))
            if start < 0 or len(self.buffer) < start + 7:
                return
            size = self.buffer[start + 5] | self.buffer[start + 6] << 8
            end = start + 7 + (size - 6) + 2
            if len(self.buffer) < end:
                return
            frame, self.buffer = bytes(self.buffer[start:end]), self.buffer[end:]
            payload = frame[7:-2]
            crc_ok = crc16_kermit(frame[:-2]) == (frame[-2] | frame[-1] << 8)
            print("   Bosch frame, payload type %d: %s, CRC %s" % (payload[0], payload.hex(" "), "ok" if crc_ok else "WRONG"), flush=True)
            if payload[0] != 11:
                self.send(bosch_frame([11]), "acknowledgement")


def main():
    if len(sys.argv) != 3 or sys.argv[2].lower() not in PROTOCOLS:
        print(__doc__.strip().splitlines()[2])
        print(__doc__.strip().splitlines()[3])
        return 1
    fd = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
    tty.setraw(fd)
    central = Central(fd, sys.argv[2].lower())
    print("nurse-call central (%s) on %s" % (central.protocol, sys.argv[1]), flush=True)
    while True:
        data = os.read(fd, 4096)
        # Bytes that follow within 50 ms belong to the same burst.
        while select.select([fd], [], [], 0.05)[0]:
            data += os.read(fd, 4096)
        central.feed(data)


if __name__ == "__main__":
    sys.exit(main())
