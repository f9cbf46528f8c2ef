#!/usr/bin/env bash
# Creates the terminal's database file (a SQLite file standing in for the .sdf) from schema.sql
# and seed.sql beside this script, when the file is absent. Usage: makedb.sh FILE
set -eu
[ -e "$1" ] || python3 -c 'import sqlite3, sys; c = sqlite3.connect(sys.argv[1]); c.executescript(open(sys.argv[2], encoding="utf-8").read() + open(sys.argv[3], encoding="utf-8").read()); c.commit()' "$1" "$(dirname "$0")/schema.sql" "$(dirname "$0")/seed.sql"
