#!/usr/bin/env bash
# Builds the library, its stand-ins, the example and the tests, then runs the tests under Mono
# and Xvfb; the last line is "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -c Release -nologo -v q
dotnet build example/Example.csproj -c Release -nologo -v q
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
out=tests/bin/Release/net48
rc=0
# No separate AppDomain: Mono can hang unloading it once every test has finished.
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  "$out/Tests.dll" -parallel none -noappdomain -xml "$out/results.xml" || rc=$?
sed -n 's/.*<assembly [^>]*passed="\([0-9]*\)" failed="\([0-9]*\)".*/\1 passed, \2 failed/p' "$out/results.xml"
exit $rc
