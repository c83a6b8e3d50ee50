#!/usr/bin/env bash
# Stand-in for the PlayStation Mobile device file system: on the device /Application is the
# game's read-only content and /Documents its save data, mounted by the runtime. Here
# /Application is linked to src/First of this checkout and /Documents is created (runs as root).
set -e
root="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
ln -sfn "$root/src/First" /Application
mkdir -p /Documents
