#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono with an X display of their own.
set -e
cd "$(dirname "$0")"
dotnet build stubs/SqlServerStandIn -c Release -nologo -v q
dotnet build tests/Tests.csproj -c Release -nologo -v q
cd tests/bin/Release/net48
# Xvfb picks a free display and writes its number once it accepts clients; -ac needs no cookie.
rm -f xvfb.display
Xvfb -displayfd 3 -ac -nolisten tcp -screen 0 1280x1024x24 3>xvfb.display 2>xvfb.log &
xvfb=$!
trap 'kill $xvfb 2>/dev/null; wait $xvfb' EXIT
for i in $(seq 200); do [ -s xvfb.display ] && break; sleep 0.1; done
[ -s xvfb.display ] || { echo "Xvfb did not start:"; cat xvfb.log; exit 1; }
export DISPLAY=:$(tr -d '\n' < xvfb.display)
MONO_IOMAP=all mono xunit.console.exe Tests.dll -noshadow || { rc=$?; echo "Xvfb's log:"; cat xvfb.log; exit $rc; }
