#!/usr/bin/env bash
# Builds the program, the server stand-in and the tests, and runs the tests under Mono with a
# virtual screen (the screenshots need one). Installs Mono and Xvfb first where they are missing.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb
fi

# dotnet test builds only the tests and what they reference: the stand-in that they start is built here.
dotnet build Ralleza.Windows.sln
log=$(mktemp)
status=0
xvfb-run -a dotnet test Ralleza.Windows.sln --no-build 2>&1 | tee "$log" || status=$?
# The closing line in the plain form: "N passed, N failed".
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/\2 passed, \1 failed/p' "$log" | tail -n 1
rm -f "$log"
exit $status
