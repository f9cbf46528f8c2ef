#!/usr/bin/env bash
# Creates the terminal's database file (a SQLite file standing in for the .sdf) from schema.sql
# and seed.sql beside this script, when the file is absent. Usage: makedb.sh FILE
set -eu
d=$(dirname "$0")
[ -e "$1" ] || cat "$d/schema.sql" "$d/seed.sql" | sqlite3 -bail "$1" || { rm -f "$1"; exit 1; }
