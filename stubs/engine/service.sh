#!/usr/bin/env bash
# Starts (up) or stops (down) the stand-in for the BarrierFrame engine service (window class BFENGINECLASS,
# engine.py) on 127.0.0.1:$BF_ENGINE_PORT; pid and log (engine.log: one line per message received) under $BF_WORK.
set -euo pipefail
WORK="${BF_WORK:?}"
PORT="${BF_ENGINE_PORT:-53025}"
PIDF="$WORK/engine.pid"
case "${1:-}" in
	up)
		if [ -f "$PIDF" ] && kill -0 "$(cat "$PIDF")" 2>/dev/null; then exit 0; fi
		mkdir -p "$WORK"
		touch "$WORK/engine.log"
		BF_ENGINE_PORT="$PORT" python3 -u "$(dirname "$0")/engine.py" >>"$WORK/engine.out" 2>&1 &
		echo $! >"$PIDF"
		for _ in $(seq 50); do
			(exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && exit 0
			sleep 0.1
		done
		echo "engine stand-in did not start (see $WORK/engine.out)" >&2
		exit 1
		;;
	down)
		if [ -f "$PIDF" ]; then
			kill "$(cat "$PIDF")" 2>/dev/null || true
			rm -f "$PIDF"
		fi
		;;
	*) echo "usage: $0 up|down" >&2; exit 2 ;;
esac
