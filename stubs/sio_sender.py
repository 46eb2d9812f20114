#!/usr/bin/env python3
"""Stand-in for the alarm system on the far end of the KIRK SIO serial link.

Usage: sio_sender.py PATH LOCAL-NUMBER TEXT

Sends a setup request (MsfSetupReqFormatII) for LOCAL-NUMBER with TEXT, then asks for the release
indication and prints what it reads, decoded.
"""
import datetime
import os
import select
import sys
import tty

ENQ, ACK, DLE, ETB, END = 0x05, 0x06, 0x10, 0x17, 0x1E


def read(fd, count, timeout=10):
    data = b""
    while len(data) < count:
        if not select.select([fd], [], [], timeout)[0]:
            sys.exit("timed out after %s" % data.hex(" "))
        data += os.read(fd, count - len(data))
    return data


def stuff(frame):
    return b"".join(bytes([b, DLE]) if b == DLE else bytes([b]) for b in frame)


def setup_request(local_number, text):
    local, display = local_number.encode("latin-1"), text.encode("latin-1")
    now = datetime.datetime.now()
    body = (bytes([0x01]) + local + b"\0" + display + b"\0" + b"\0"    # spec 1, number, text, no callback
            + bytes([0x01, 0x00, 4, 1, 0, 0, 0x06])                    # spec 2 (save in stack), spec 3, pattern, tone, timeouts
            + bytes([now.day, now.month, now.hour, now.minute, now.year & 0xFF, now.second]))
    return bytes([0x21, 0x20, len(body) + 3]) + body


def main():
    if len(sys.argv) != 4:
        print(__doc__.strip().splitlines()[2])
        return 1
    fd = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
    tty.setraw(fd)

    os.write(fd, bytes([ENQ, ord("2")]))
    print("ENQ 2 ->", read(fd, 1).hex(), "(ACK)")
    frame = setup_request(sys.argv[2], sys.argv[3])
    sequence = 0x01
    os.write(fd, bytes([sequence]) + stuff(frame) + bytes([DLE, END, sum(frame) & 0xFF]))
    print("setup request for %s: %s" % (sys.argv[2], frame.hex(" ")))
    print("answer:", read(fd, 2).hex(" "), "(sequence number, ACK)")

    os.write(fd, bytes([ENQ, ord("1")]))
    print("ENQ 1 -> first byte", read(fd, 1).hex())
    release = bytearray()
    while True:
        b = read(fd, 1)[0]
        if b == DLE:
            b = read(fd, 1)[0]
            if b == END:
                break
        release.append(b)
    checksum = read(fd, 1)[0]
    os.write(fd, bytes([sequence, ACK]))
    print("answer to sequence number and ACK:", read(fd, 3).hex(" "), "(DLE ETB 00)")

    number = bytes(release[3:release.index(0, 3)]).decode("latin-1") if 0 in release[3:] else "?"
    print("release indication: %s, checksum %s" % (release.hex(" "), "ok" if checksum == sum(release) & 0xFF else "WRONG"))
    print("  group %02x code %02x length %d local number %s reason %02x" % (release[0], release[1], release[2], number, release[-1]))
    return 0


if __name__ == "__main__":
    sys.exit(main())
