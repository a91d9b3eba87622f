#!/usr/bin/env bash
# Starts the stand-in server, then the client; stops the server when the client (and any client
# it restarted, e.g. after a language switch) has exited. Build first: dotnet build MelraVan.sln
cd "$(dirname "$0")"
export TZDIR="$PWD/tz" MONO_IOMAP=all
stubs/ADODB/db.sh start || echo "The database for the ODBC export is not running (see README)."
# The server keeps the exchange's time (Moscow), as the client expects of it.
env -u TZDIR TZ=Europe/Moscow mono bin/Server.exe & server=$!
sleep 1
mono bin/MelraVan.exe "$@"
while pgrep -f "mono.*MelraVan.exe" >/dev/null; do sleep 1; done
kill $server
