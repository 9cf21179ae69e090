#!/usr/bin/env bash
# Stand-in for the workflow product WKFlow, whose database the console's 時限ポリシー適用 writes. That product
# is not rebuilt: "up" installs what the console reads of it, on the server of the SQL Server stand-in
# (stubs/sqlserver, which must be up):
#   - the database wkflow (owner bf) with the RN_* tables of wkflow.sql and the server's built-ins
#     (../sqlserver/builtins.sql), and the ODBC data source WKFlow for it in $ODBCINI;
#   - the installation: HKLM\SOFTWARE\TORTELIO\WKFlow\MainManager\INSTALLPATH = $BF_WORK/wkflow, whose
#     Setting\WKSettings.ini names that data source ([DATABASE_WF]), and WKInfoSettings.ini in the
#     console's Setting folder (the submitter and the codes of the cases it issues).
# "down" leaves it all: nothing runs (the database is the SQL Server stand-in's).
set -euo pipefail

HERE="$(cd "$(dirname "$0")" && pwd)"
: "${BF_WORK:?}" "${BF_PG_PORT:?}" "${BF_SQL_PORT:?}" "${ODBCINI:?}"
BIN="$(dirname "$(dirname "$HERE")")/bin"
PGBIN=/usr/lib/postgresql/15/bin
SOCK="$BF_WORK/pgsql/run"
cd /

# As the SQL Server stand-in does: its server runs as postgres when this runs as root.
if [ "$(id -u)" = 0 ]; then
	as_pg() { runuser -u postgres -- "$@"; }
else
	as_pg() { "$@"; }
fi
psql_pg() { as_pg "$PGBIN/psql" -h "$SOCK" -p "$BF_PG_PORT" -U postgres -X -q -v ON_ERROR_STOP=1 "$@"; }

up() {
	if [ -z "$(psql_pg -tAc "SELECT 1 FROM pg_database WHERE datname = 'wkflow'")" ]; then
		psql_pg -c "CREATE DATABASE wkflow OWNER bf"
	fi
	psql_pg -d wkflow -f "$HERE/../sqlserver/builtins.sql"
	psql_pg -d wkflow -c "SET ROLE bf" -f "$HERE/wkflow.sql"

	if ! grep -q '^\[WKFlow\]' "$ODBCINI" 2>/dev/null; then
		cat >>"$ODBCINI" <<EOF
[WKFlow]
Description = WKFlow (workflow product stand-in)
Driver = PostgreSQL Unicode
Servername = 127.0.0.1
Port = $BF_SQL_PORT
Database = wkflow
SSLmode = disable
Protocol = 7.4-2
EOF
	fi

	mkdir -p "$BF_WORK/wkflow/Setting" "$BIN/Setting"
	printf '%s\r\n' '[DATABASE_WF]' 'DATASOURCE_WF=WKFlow' 'USER_WF=bf' 'PASSWORD_WF=bf' \
		>"$BF_WORK/wkflow/Setting/WKSettings.ini"
	[ -f "$BIN/Setting/WKInfoSettings.ini" ] ||
		printf '%s\r\n' '[SEND_POLICY_FOR_TIME_LIMIT_INFO]' 'SUBMIT_USER_ID=bfadmin' 'SUBMIT_USER_NAME=BarrierFrame管理者' \
			'CO_CODE=100000001' 'BUSINESS_CODE=BF01' >"$BIN/Setting/WKInfoSettings.ini"
	csharp -e 'var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TORTELIO\WKFlow\MainManager");
		k.SetValue("INSTALLPATH", "'"$BF_WORK/wkflow"'"); k.Close();'
}

case "${1:-}" in
	up) up ;;
	down) ;;
	*) echo "usage: $0 up|down" >&2; exit 2 ;;
esac
