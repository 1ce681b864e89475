#!/usr/bin/env bash
# Stand-in for the device with its server: builds and starts the dispatch server stand-in on 127.0.0.1
# (port 5060 unless given) and an app on the device stand-in, which reads typed commands (`help`) from stdin.
# Usage: bash stubs/Device/start.sh mobile|sos [port] [--root DIR] [--model NAME]
# With NO_SERVER=1 it starts no server: one started by hand (for its console commands) is used.
# Without --root the device's storage is a new empty folder; the same --root again is a restart of the app.
set -euo pipefail
cd "$(dirname "$0")/../.."
unset BUILD_SLOT
app=${1:-mobile}
port=${2:-5060}
case "$app" in
  mobile) project=GartaRo/GartaRo.csproj; dll=GartaRo/bin/Debug/net10.0/GartaRo.dll ;;
  sos) project=GartaRoSOS/GartaRoSOS.csproj; dll=GartaRoSOS/bin/Debug/net10.0/GartaRoSOS.dll ;;
  *) echo "usage: $0 mobile|sos [port]" >&2; exit 2 ;;
esac
for p in "$project" stubs/Server/Server.csproj stubs/Device/Device.csproj; do
  dotnet build -nologo -v q "$p" >&2
done
if [ -z "${NO_SERVER:-}" ]; then
  dotnet stubs/Server/bin/Debug/net10.0/DispatchServer.dll "$port" < /dev/null &
  server=$!
  trap 'kill $server 2>/dev/null' EXIT
  sleep 1
fi
options=("${@:3}")
[[ " ${options[*]-} " == *" --root "* ]] || options+=(--root "$(mktemp -d)")
dotnet stubs/Device/bin/Debug/net10.0/Device.dll "$dll" "${options[@]}"
