#!/usr/bin/env bash
# Starts the game server stand-in (in the background, unless one already answers on the port; it keeps its users in memory,
# so later runs log in again) and the example against it. The example reads its commands from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${ALDETOR_SERVER_PORT:-3117}
dotnet build Program.slnx -v q -nologo | grep -E 'error|rror\(s\)' || true
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
	nohup dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" > /tmp/aldetor-gameserver-$port.log 2>&1 &
	echo "game server stand-in on 127.0.0.1:$port (pid $!, log /tmp/aldetor-gameserver-$port.log); stop it with: kill $!"
fi
exec dotnet example/bin/Debug/net10.0/Example.dll --port "$port"
