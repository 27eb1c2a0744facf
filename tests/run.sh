#!/usr/bin/env bash
# Runs the tests under Xvfb, with the serial-line stand-in (stubs/ptyshim) preloaded into mono so
# that the serial test can open its socat pty pair.
set -e
cd "$(dirname "$0")/.."
gcc -shared -fPIC -o stubs/ptyshim/ptyshim.so stubs/ptyshim/ptyshim.c -ldl
LD_PRELOAD="$PWD/stubs/ptyshim/ptyshim.so" xvfb-run -a dotnet test tests/ModbusSlaveToolPC.Tests "$@"
