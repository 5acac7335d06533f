#!/usr/bin/env bash
# Builds the solution into bin/ and runs all tests (under Mono, windows under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Connector.sln -nologo -v q
out=$(mktemp)
rc=0
xvfb-run -a dotnet test tests/Connector.Tests/Connector.Tests.csproj --no-build -nologo 2>&1 | tee "$out" || rc=$?
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/\2 passed, \1 failed/p' "$out" | tail -1
exit $rc
