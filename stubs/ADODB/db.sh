#!/bin/sh
# Stand-in database for the ODBC export: a private PostgreSQL cluster (Debian's postgresql, odbc-postgresql and
# unixodbc) listening on 127.0.0.1:5433, with database "tradex" owned by user "tradex" (password "tradex").
#   db.sh start   creates the cluster on first use, then starts it (nothing to do if it runs)
#   db.sh stop    stops it
# ODBC connection string: Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5433;Database=tradex;Uid=tradex;Pwd=tradex
# Run as root, the cluster belongs to the postgres user. TRADEX_DB_DIR and TRADEX_DB_PORT change folder and port.
set -e
PORT=${TRADEX_DB_PORT:-5433}
BIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
if [ "$(id -u)" = 0 ]; then
  DIR=${TRADEX_DB_DIR:-/var/lib/postgresql/tradex-export}
  run() { runuser -u postgres -- "$@"; }
else
  DIR=${TRADEX_DB_DIR:-$HOME/.local/share/tradex-db}
  run() { "$@"; }
fi
case "$1" in
  start)
    fresh=
    if [ ! -f "$DIR/PG_VERSION" ]; then
      run mkdir -p "$DIR"
      run "$BIN/initdb" -D "$DIR" -U postgres -A trust --auth-host=scram-sha-256 -E UTF8 --locale=C.UTF-8 >/dev/null
      fresh=1
    fi
    if ! run "$BIN/pg_ctl" -D "$DIR" status >/dev/null 2>&1; then
      run "$BIN/pg_ctl" -D "$DIR" -l "$DIR/server.log" -w -o "-p $PORT -k $DIR -c listen_addresses=127.0.0.1" start >/dev/null
    fi
    if [ -n "$fresh" ]; then
      run "$BIN/psql" -h "$DIR" -p "$PORT" -U postgres -q -c "CREATE ROLE tradex LOGIN PASSWORD 'tradex'" -c "CREATE DATABASE tradex OWNER tradex"
    fi
    ;;
  stop)
    run "$BIN/pg_ctl" -D "$DIR" -m fast stop >/dev/null
    ;;
  *)
    echo "usage: $0 start|stop" >&2
    exit 2
    ;;
esac
