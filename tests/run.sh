#!/bin/bash
# Builds the program and its tests, then runs the tests with the xunit console runner under Mono and Xvfb.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/CPlusToPythonConverter.Tests/CPlusToPythonConverter.Tests.csproj -o build/tests -nologo -v q
RUNNER=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$RUNNER" build/tests/CPlusToPythonConverter.Tests.dll "$@"
