#!/usr/bin/env bash
# Stand-in for a null-modem serial cable: a socat pseudo-terminal pair, linked at two paths
# (default /tmp/ttyA and /tmp/ttyB). Builds ptyioctl.so, which lets Mono's SerialPort open a
# pseudo-terminal, and prints the LD_PRELOAD setting that the program on either path needs.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
first=${1:-/tmp/ttyA}
second=${2:-/tmp/ttyB}
gcc -shared -fPIC -O2 -o "$here/ptyioctl.so" "$here/ptyioctl.c" -ldl
echo "serial pair: $first <-> $second"
echo "export LD_PRELOAD=$here/ptyioctl.so"
exec socat pty,raw,echo=0,link="$first" pty,raw,echo=0,link="$second"
