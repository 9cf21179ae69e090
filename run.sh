#!/usr/bin/env bash
# BarrierFrame on Linux under Mono: one script for everything.
#   ./run.sh setup               install the Debian packages (as root)
#   ./run.sh build               build the native stand-ins and every program into bin/
#   ./run.sh test                build, bring up the stand-ins, run all tests under Xvfb
#   ./run.sh start NAME [args]   bring up what NAME needs, then run bin/NAME.exe
#   ./run.sh stop                stop the stand-ins and the Xvfb this script started
set -euo pipefail

ROOT="$(cd "$(dirname "$0")" && pwd)"
BIN="$ROOT/bin"
WORK="$ROOT/work"
mkdir -p "$WORK"

# The code's "\" paths, the registry (a folder of ours), the ODBC DSN file, the stand-ins' loopback ports.
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$WORK/registry"
export ODBCINI="$WORK/odbc.ini"
export BF_WORK="$WORK"
export BF_PG_PORT="${BF_PG_PORT:-55432}"
export BF_SQL_PORT="${BF_SQL_PORT:-51433}"
export BF_SMTP_PORT="${BF_SMTP_PORT:-2525}"
export BF_ENGINE_PORT="${BF_ENGINE_PORT:-53025}"

PACKAGES=(mono-complete xvfb imagemagick xdotool unixodbc odbc-postgresql postgresql-15 python3 python3-aiosmtpd
	gcc libc6-dev libmono-2.0-dev libx11-dev gcab libgcab-dev openbox)

setup() {
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y "${PACKAGES[@]}"
}

build() {
	mkdir -p "$BIN"
	local s
	for s in "$ROOT"/stubs/*/build.sh; do
		[ -f "$s" ] && bash "$s" "$BIN"
	done
	# The console's own native library, BFComm.dll (libBFComm.so).
	bash "$ROOT/002_TORTELIOBFMainUI/BFComm/build.sh" "$BIN"
	dotnet build "$ROOT/BarrierFrame.sln" -nologo -clp:ErrorsOnly -v:q
}

# Xvfb when there is no display.
display() {
	[ -n "${DISPLAY:-}" ] && return 0
	local n
	if [ -f "$WORK/xvfb.pid" ] && kill -0 "$(cat "$WORK/xvfb.pid")" 2>/dev/null; then
		export DISPLAY="$(cat "$WORK/xvfb.display")"
		return 0
	fi
	for n in $(seq 90 140); do
		if [ ! -e "/tmp/.X$n-lock" ]; then
			Xvfb ":$n" -screen 0 1280x1024x24 -nolisten tcp >/dev/null 2>&1 &
			echo $! >"$WORK/xvfb.pid"
			echo ":$n" >"$WORK/xvfb.display"
			export DISPLAY=":$n"
			sleep 1
			echo "Xvfb on DISPLAY=:$n"
			return 0
		fi
	done
	echo "no free X display" >&2
	return 1
}

# A window manager on the Xvfb this script opened, for the programs a user starts: without one, no window gets the
# focus back when a dialog closes, and the console's list and tree no longer take clicks or keys.
wm() {
	[ -f "$WORK/xvfb.pid" ] && [ "$DISPLAY" = "$(cat "$WORK/xvfb.display")" ] || return 0
	if [ -f "$WORK/wm.pid" ] && kill -0 "$(cat "$WORK/wm.pid")" 2>/dev/null; then return 0; fi
	openbox >/dev/null 2>&1 &
	echo $! >"$WORK/wm.pid"
	sleep 1
}

# Each stand-in in stubs/NAME/ has a service.sh taking up|down; mail is Debian's aiosmtpd (Debian's python3), run here.
service() {
	local name="$1" action="$2"
	if [ "$name" = smtp ]; then
		smtp "$action"
	elif [ -f "$ROOT/stubs/$name/service.sh" ]; then
		bash "$ROOT/stubs/$name/service.sh" "$action"
	fi
}

smtp() {
	local pidf="$WORK/smtp.pid"
	if [ "$1" = up ]; then
		if [ -f "$pidf" ] && kill -0 "$(cat "$pidf")" 2>/dev/null; then return 0; fi
		/usr/bin/python3 -u -m aiosmtpd -n -l "127.0.0.1:$BF_SMTP_PORT" >>"$WORK/smtp.log" 2>&1 &
		echo $! >"$pidf"
		sleep 1
	elif [ -f "$pidf" ]; then
		kill "$(cat "$pidf")" 2>/dev/null || true
		rm -f "$pidf"
	fi
}

ALL_SERVICES=(sqlserver wkflow engine smtp)

needs() {
	case "$1" in
		RALLAZA) echo smtp ;;
		BFMainUI) echo sqlserver wkflow engine smtp ;;
		BFDBConnect | OrgImport | OrgExport) echo sqlserver ;;
		*) echo "unknown program $1 (BFDBConnect BFMainUI RALLAZA OrgImport OrgExport)" >&2; return 1 ;;
	esac
}

# The installer's value: where the programs and Setting\ live.
install_path() {
	csharp -e 'var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TORTELIO\BarrierFrame\MainManager");
		if (k.GetValue("InstallPath") == null) k.SetValue("InstallPath", "'"$BIN"'"); k.Close();'
}

stop() {
	local s
	for s in "${ALL_SERVICES[@]}"; do service "$s" down; done
	if [ -f "$WORK/wm.pid" ]; then
		kill "$(cat "$WORK/wm.pid")" 2>/dev/null || true
		rm -f "$WORK/wm.pid"
	fi
	if [ -f "$WORK/xvfb.pid" ]; then
		kill "$(cat "$WORK/xvfb.pid")" 2>/dev/null || true
		rm -f "$WORK/xvfb.pid"
	fi
}

test_all() {
	build
	display
	local s
	for s in "${ALL_SERVICES[@]}"; do service "$s" up; done
	install_path
	# The runner goes beside the programs: Application.StartupPath is then bin/ in the tests as in the programs.
	local xunit="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48"
	cp "$xunit"/xunit.console.exe "$xunit"/xunit.console.exe.config "$xunit"/xunit.runner.*.dll "$BIN"/
	local rc=0
	(cd "$BIN" && mono "$BIN/xunit.console.exe" "$BIN/BarrierFrame.Tests.dll" -parallel none -noshadow "$@") || rc=$?
	stop
	return $rc
}

start() {
	local name="${1:?start NAME [args]}"
	shift
	local list
	list="$(needs "$name")"
	[ -f "$BIN/$name.exe" ] || build
	display
	wm
	local s
	for s in $list; do service "$s" up; done
	install_path
	cd "$BIN"
	exec mono "$BIN/$name.exe" "$@"
}

case "${1:-}" in
	setup) setup ;;
	build) build ;;
	test) shift; test_all "$@" ;;
	start) shift; start "$@" ;;
	stop) stop ;;
	*) sed -n '2,7p' "$0" | sed 's/^# \?//'; exit 2 ;;
esac
