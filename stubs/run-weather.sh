#!/usr/bin/env bash
# Starts the weather screen example with what it needs from stubs/, all on 127.0.0.1:
# the sample pages (python3 http.server), the NTP replacement, then the example for the given seconds.
set -e
cd "$(dirname "$0")/.."
SECONDS_TO_RUN=${1:-20}
dotnet build -v q -nologo example/Example.csproj >/dev/null
dotnet build -v q -nologo stubs/Services/Services.csproj >/dev/null
python3 -m http.server 18080 --bind 127.0.0.1 -d stubs/pages >/dev/null 2>&1 & PAGES=$!
dotnet stubs/Services/bin/Debug/net10.0/Services.dll ntp 18123 & NTP=$!
trap 'kill $PAGES $NTP 2>/dev/null' EXIT
sleep 1
UNITY_WWW_BASE_URL=http://127.0.0.1:18080 WEATHER_NTP_SERVER=127.0.0.1:18123 dotnet example/bin/Debug/net10.0/Example.dll "$SECONDS_TO_RUN"
