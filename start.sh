#!/usr/bin/env bash
# Starts the SQL Server stand-in on 127.0.0.1:14330 with the shipped schema (its databases kept in
# data/), then VelnoVik under Mono. Needs an X display: xvfb-run -a bash start.sh
set -e
cd "$(dirname "$0")"
dotnet build stubs/SqlServerStandIn -c Release -nologo -v q
dotnet build src/VelnoVik/VelnoVik.csproj -c Release -nologo -v q
exec 3< <(dotnet stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll 14330 data src/Database/schema.sql)
server=$!
trap 'kill $server' EXIT
read -r _ <&3
MONO_IOMAP=all mono src/VelnoVik/bin/Release/net48/VelnoVik.exe
