#!/usr/bin/env bash
# Builds the Windows API stand-in (kernel32/user32, win32.c) into $1 (the bin/ folder) as libwin32.so, which the
# programs' .exe.config files map kernel32.dll and user32.dll to. The Mono functions it calls are those of the mono
# process that loads it, so it is not linked against a Mono library.
set -euo pipefail
OUT="$(cd "${1:?bin folder}" && pwd)"
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -fvisibility=hidden $(pkg-config --cflags mono-2) -o "$OUT/libwin32.so" win32.c -lX11
