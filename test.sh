#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono with an X display.
set -e
cd "$(dirname "$0")"
dotnet build stubs/SqlServerStandIn -c Release -nologo -v q
dotnet build tests/Tests.csproj -c Release -nologo -v q
cd tests/bin/Release/net48
MONO_IOMAP=all xvfb-run -a mono xunit.console.exe Tests.dll -noshadow
