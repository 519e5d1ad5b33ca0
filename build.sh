#!/usr/bin/env bash
# Builds every project of the solution and runs the tests under mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build ABControlPanel.slnx -nologo -v q -clp:NoSummary
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noappdomain
