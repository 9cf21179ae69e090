#!/usr/bin/env bash
# Builds the console's BFComm.dll (BFComm.c) for Linux into $1 (the bin/ folder) as libBFComm.so, the name
# BFMainUI's .exe.config maps BFComm.dll to. Needs Debian's libgcab-dev.
set -euo pipefail
OUT="$(cd "${1:?bin folder}" && pwd)"
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -fvisibility=hidden -I../../stubs/win32 $(pkg-config --cflags libgcab-1.0) -o "$OUT/libBFComm.so" BFComm.c \
	$(pkg-config --libs libgcab-1.0)
