#!/bin/sh
# Builds the solution and runs every test assembly under Mono (UI tests need a display: xvfb-run).
set -e
cd "$(dirname "$0")"
dotnet build MethodEditor.sln -c Debug
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
for t in tests/*/bin/Debug/net48/*.Tests.dll; do
  MONO_IOMAP=all mono "$runner" "$t"
done
