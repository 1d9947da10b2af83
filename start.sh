#!/usr/bin/env bash
# Builds and starts the game with the game-server stand-in on this machine: the server listens on
# 127.0.0.1:$PORT and the game's requests to its fixed domain go there through http_proxy.
# Type commands on standard input (see README). The game keeps its files in $PERSISTENT_DATA_PATH.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-8085}"
dotnet build host/Host.csproj -nologo -v q >&2
dotnet build stubs/Server/Server.csproj -nologo -v q >&2
mono stubs/Server/bin/Debug/net48/Server.exe "$PORT" > "${SERVER_LOG:-/dev/null}" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break; sleep 0.1; done
export PERSISTENT_DATA_PATH="${PERSISTENT_DATA_PATH:-$PWD/PersistentData}"
http_proxy="http://127.0.0.1:$PORT" mono host/bin/Debug/net48/Host.exe
