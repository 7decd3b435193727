#!/usr/bin/env bash
# Builds everything and runs the tests under Xvfb with mono; ends with "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")/.."
[ -d stubs/pbx/node_modules ] || (cd stubs/pbx && npm ci --silent)
dotnet build example/DialerHost/DialerHost.csproj -nologo -v q
dotnet build tests/Dialer.Tests/Dialer.Tests.csproj -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
out=$(mktemp)
export MONO_IOMAP=all
set +e
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/Dialer.Tests/bin/Debug/net48/Dialer.Tests.dll -noshadow -parallel none 2>&1 | tee "$out"
code=${PIPESTATUS[0]}
set -e
line=$(grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$out" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $code
