#!/usr/bin/env bash
# Starts the game as a player would, with the stand-ins beside it: the device file system, the
# leaderboard server stand-in on 127.0.0.1 (port SCORES_PORT, default 8642; extra arguments such
# as "--ban ID" go to it), and the game pointed at it through SCORES_SERVER. The game reads its
# input script on standard input.
set -e
root="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
port="${SCORES_PORT:-8642}"
bash "$root/stubs/device_fs.sh"
dotnet build -v q -nologo "$root/stubs/ScoreServer/ScoreServer.csproj" > /dev/null
dotnet build -v q -nologo "$root/src/First.csproj" > /dev/null
dotnet "$root/stubs/ScoreServer/bin/Debug/net10.0/ScoreServer.dll" "$port" "$@" &
server=$!
trap 'kill $server 2> /dev/null' EXIT
sleep 1
SCORES_SERVER="http://127.0.0.1:$port/" dotnet "$root/src/bin/Debug/net10.0/First.dll"
