#!/usr/bin/env bash
# Builds the solution and runs every test under Mono, GUI tests under Xvfb.
# libptyserial.so (stubs/native/ptyserial.c) lets SerialPort open the socat pseudo-terminals.
# Prints the runner's summary and a closing line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build build.slnx -nologo -v q -clp:ErrorsOnly || exit 1
# CIDAuthDB for the business-stack tests, made anew each run (PostgreSQL is started by .ci/run);
# the tests' registry key carries its user and password, cidauth/cidauth.
(cd / && su postgres -c 'psql -qX -v ON_ERROR_STOP=1') <<'SQL' && PGPASSWORD=cidauth psql -qX \
  -v ON_ERROR_STOP=1 -h 127.0.0.1 -U cidauth -d CIDAuthDB -f IxteLixDataAccess/db/cidauthdb.sql \
  || echo "CIDAuthDB not set up: is PostgreSQL running?"
SET client_min_messages = warning;
DROP DATABASE IF EXISTS "CIDAuthDB" WITH (FORCE);
DROP ROLE IF EXISTS cidauth;
CREATE ROLE cidauth LOGIN PASSWORD 'cidauth';
CREATE DATABASE "CIDAuthDB" OWNER cidauth;
SQL
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
log=$(mktemp)
MONO_IOMAP=all LD_PRELOAD="$PWD/out/libptyserial.so" xvfb-run -a -s "-screen 0 1024x768x24" mono "$runner" out/Tests.dll -noshadow -parallel none "$@" 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
total=$(grep -o 'Total: [0-9]*' "$log" | tail -1 | grep -o '[0-9]*')
failed=$(grep -o 'Failed: [0-9]*' "$log" | tail -1 | grep -o '[0-9]*')
errors=$(grep -o 'Errors: [0-9]*' "$log" | tail -1 | grep -o '[0-9]*')
skipped=$(grep -o 'Skipped: [0-9]*' "$log" | tail -1 | grep -o '[0-9]*')
total=${total:-0}; failed=$(( ${failed:-0} + ${errors:-0} )); skipped=${skipped:-0}
echo "$(( total - failed - skipped )) passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$total" -gt 0 ] && [ "$failed" -eq 0 ]
