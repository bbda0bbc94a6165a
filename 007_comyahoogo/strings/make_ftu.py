#!/usr/bin/env python3
# Writes res/<locale>_ftu.wbxml, the first-start string list Str.readFTUStrings reads, from
# <locale>_ftu.txt (one string a line; line 1 is the list's check number Str expects).
# WBXML 1.3, UTF-8, code page 0: the list tag 47 holds one string tag 3 per line (token = tag + 5).
import sys, os
here = os.path.dirname(os.path.abspath(__file__))
locale = sys.argv[1] if len(sys.argv) > 1 else "en_US"
lines = open(os.path.join(here, locale + "_ftu.txt"), encoding="utf-8").read().split("\n")
if lines and lines[-1] == "":
    lines.pop()
out = bytearray([0x03, 0x01, 0x6A, 0x00, 0x40 | (47 + 5)])
for s in lines:
    if s:
        out += bytes([0x40 | (3 + 5), 0x03]) + s.encode("utf-8") + b"\x00\x01"
    else:
        out.append(3 + 5)
out.append(0x01)
open(os.path.join(here, "..", "res", locale + "_ftu.wbxml"), "wb").write(out)
