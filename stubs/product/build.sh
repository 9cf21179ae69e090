#!/usr/bin/env bash
# Stand-in for the sample product's own programs (Setting/SampleAgent/SampleAgent.ini): installs its policy
# editor and its add-in tool into <bin>/Products/SampleAgent, the product's install folder (relative to bin/).
set -euo pipefail
BIN="${1:?build.sh <bin>}"
DIR="$(cd "$(dirname "$0")" && pwd)"
mkdir -p "$BIN/Products/SampleAgent/Define" "$BIN/Products/SampleAgent/Log"
install -m 755 "$DIR/PolicyEdit.sh" "$DIR/AddinTool.sh" "$BIN/Products/SampleAgent/"
