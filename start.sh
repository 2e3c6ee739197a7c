#!/usr/bin/env bash
# Starts the game's server stand-in (stubs/Servers) on 127.0.0.1, runs the example host (example/)
# against it, then stops the server.
set -u
cd "$(dirname "$0")"
HTTP_PORT=${HTTP_PORT:-8080}
TCP_PORT=${TCP_PORT:-9000}

dotnet build stubs/Servers/Servers.csproj -v q -nologo >/dev/null && dotnet build example/HostExample.csproj -v q -nologo >/dev/null || exit 1
dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll --http "$HTTP_PORT" --tcp "$TCP_PORT" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/"$HTTP_PORT") 2>/dev/null && break; sleep 0.2; done
dotnet run --project example/HostExample.csproj --no-build -- "http://127.0.0.1:$HTTP_PORT"
