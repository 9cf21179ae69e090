#!/usr/bin/env bash
# Stand-in for Microsoft SQL Server, which the programs reach through the ODBC data source BarrierFrame:
# PostgreSQL 15 (Debian) in $BF_WORK/pgsql on 127.0.0.1:$BF_PG_PORT, behind sqlproxy.py on
# 127.0.0.1:$BF_SQL_PORT, which turns the programs' T-SQL into PostgreSQL. builtins.sql adds what
# PostgreSQL lacks. $ODBCINI gets the DSN (psqlODBC, statement-level rollback as on SQL Server).
#   service.sh up     create the cluster, login bf/bf and database barrierframe on first use; start all
#   service.sh down   stop the proxy and the server
set -euo pipefail

HERE="$(cd "$(dirname "$0")" && pwd)"
: "${BF_WORK:?}" "${BF_PG_PORT:?}" "${BF_SQL_PORT:?}" "${ODBCINI:?}"
PGBIN=/usr/lib/postgresql/15/bin
BASE="$BF_WORK/pgsql"
DATA="$BASE/data"
SOCK="$BASE/run"
PROXY_PID="$BASE/proxy.pid"
cd /

# The server refuses to run as root: then it runs as the Debian package's user postgres.
if [ "$(id -u)" = 0 ]; then
	PGUSER_OS=postgres
	as_pg() { runuser -u postgres -- "$@"; }
else
	PGUSER_OS="$(id -un)"
	as_pg() { "$@"; }
fi

psql_pg() { as_pg "$PGBIN/psql" -h "$SOCK" -p "$BF_PG_PORT" -U postgres -X -q -v ON_ERROR_STOP=1 "$@"; }

up() {
	mkdir -p "$BASE"
	if [ ! -f "$DATA/PG_VERSION" ]; then
		chown "$PGUSER_OS" "$BASE"
		# Every folder above the cluster must let its user through.
		local d="$BASE"
		while ! as_pg test -w "$BASE" && [ "$d" != / ]; do
			d="$(dirname "$d")"
			as_pg test -x "$d" || chmod o+x "$d"
		done
		as_pg "$PGBIN/initdb" -D "$DATA" -U postgres -E UTF8 --locale=C.UTF-8 \
			--auth-local=peer --auth-host=scram-sha-256 >"$BASE/initdb.log"
	fi
	as_pg mkdir -p "$SOCK"
	if ! as_pg "$PGBIN/pg_ctl" -D "$DATA" status >/dev/null 2>&1; then
		as_pg "$PGBIN/pg_ctl" -D "$DATA" -l "$BASE/server.log" -w \
			-o "-c listen_addresses=127.0.0.1 -p $BF_PG_PORT -k $SOCK" start >/dev/null
	fi
	if [ -z "$(psql_pg -tAc "SELECT 1 FROM pg_roles WHERE rolname = 'bf'")" ]; then
		psql_pg -c "CREATE ROLE bf LOGIN PASSWORD 'bf'"
	fi
	if [ -z "$(psql_pg -tAc "SELECT 1 FROM pg_database WHERE datname = 'barrierframe'")" ]; then
		psql_pg -c "CREATE DATABASE barrierframe OWNER bf"
	fi
	psql_pg -d barrierframe -f "$HERE/builtins.sql"

	if ! { [ -f "$PROXY_PID" ] && kill -0 "$(cat "$PROXY_PID")" 2>/dev/null; }; then
		python3 -u "$HERE/sqlproxy.py" "127.0.0.1:$BF_SQL_PORT" "127.0.0.1:$BF_PG_PORT" \
			</dev/null >>"$BASE/proxy.log" 2>&1 &
		echo $! >"$PROXY_PID"
		local i
		for i in $(seq 50); do
			(exec 3<>"/dev/tcp/127.0.0.1/$BF_SQL_PORT") 2>/dev/null && break
			sleep 0.1
		done
	fi

	cat >"$ODBCINI" <<EOF
[BarrierFrame]
Description = BarrierFrame (SQL Server stand-in)
Driver = PostgreSQL Unicode
Servername = 127.0.0.1
Port = $BF_SQL_PORT
Database = barrierframe
SSLmode = disable
Protocol = 7.4-2
EOF
}

down() {
	if [ -f "$PROXY_PID" ]; then
		kill "$(cat "$PROXY_PID")" 2>/dev/null || true
		rm -f "$PROXY_PID"
	fi
	if [ -f "$DATA/PG_VERSION" ]; then
		as_pg "$PGBIN/pg_ctl" -D "$DATA" -m fast -w stop >/dev/null 2>&1 || true
	fi
}

case "${1:-}" in
	up) up ;;
	down) down ;;
	*) echo "usage: $0 up|down" >&2; exit 2 ;;
esac
