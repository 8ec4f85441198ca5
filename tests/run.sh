#!/usr/bin/env bash
# Builds Bits.exe and its tests, then runs every test under Mono (in Xvfb when no display is set).
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build -c Release "$root/src/Bits/Bits.csproj"
dotnet build -c Release "$root/tests/Bits.Tests/Bits.Tests.csproj"
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
run=(mono "$runner" "$root/tests/Bits.Tests/bin/Release/net48/Bits.Tests.dll" -parallel none -noshadow)
if [ -z "${DISPLAY:-}" ]; then run=(xvfb-run -a "${run[@]}"); fi
out=$(mktemp)
status=0
"${run[@]}" | tee "$out" || status=$?
# The runner's summary as the plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$out" |
  while read -r total errors failed skipped; do echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed"; done
rm -f "$out"
exit $status
