#!/usr/bin/env bash
# Installs what the build and tests need (Debian's Mono, Xvfb, xauth), builds the solution and
# runs every test assembly under Mono inside Xvfb. Prints "N passed, N failed" at the end.
set -uo pipefail
cd "$(dirname "$0")"
SUDO=""; [ "$(id -u)" != 0 ] && SUDO=sudo
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null; then
  $SUDO apt-get update -qq && DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq mono-complete xvfb xauth >/dev/null || exit 1
fi
dotnet build All.sln -nologo -v q -clp:ErrorsOnly || { echo "0 passed, 0 failed (build failed)"; exit 1; }
RUNNER="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passed=0; failed=0; rc=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  [ -f "$dll" ] || continue
  out=$(xvfb-run -a mono "$RUNNER" "$dll" -noshadow 2>&1) || rc=1
  echo "$out"
  line=$(echo "$out" | grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" | tail -1)
  [ -n "$line" ] || { rc=1; continue; }
  t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); e=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
  f=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); s=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
  passed=$((passed + t - f - s)); failed=$((failed + f + e))
done
[ "$failed" -gt 0 ] && rc=1
echo "$passed passed, $failed failed"
exit $rc
