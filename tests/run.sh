#!/usr/bin/env bash
# Builds Bits.exe and its tests, then runs every test under Mono (in Xvfb when no display is set).
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build -c Release "$root/src/Bits/Bits.csproj"
dotnet build -c Release "$root/tests/Bits.Tests/Bits.Tests.csproj"
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
run=(mono "$runner" "$root/tests/Bits.Tests/bin/Release/net48/Bits.Tests.dll" -parallel none -noshadow)
if [ -z "${DISPLAY:-}" ]; then run=(xvfb-run -a "${run[@]}"); fi
"${run[@]}"
