#!/bin/sh
# Builds, starts the game server stand-in on port 8090 in the background, then the game's start on this
# console; the server stops when the start ends.
cd "$(dirname "$0")"
dotnet build start -v q -nologo </dev/null >/dev/null && dotnet build stubs/GameServer -v q -nologo </dev/null >/dev/null || exit 1
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port 8090 </dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet start/bin/Debug/net10.0/Start.dll "$@"
