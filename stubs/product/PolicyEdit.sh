#!/bin/sh
# Stand-in for the sample product's policy editor (ポリシー作成 > SampleAgent...): the console starts it with the
# product's define folder; it writes a new policy file (policyN.pol) there and records the call in
# $BF_WORK/product.log.
DEFINE="$(printf '%s' "$1" | tr '\\' '/' | sed 's/ *$//')"
mkdir -p "$DEFINE"
N=1
while [ -e "$DEFINE/policy$N.pol" ]; do N=$((N + 1)); done
echo "; SampleAgent policy $N $(date '+%Y/%m/%d %H:%M:%S')" >"$DEFINE/policy$N.pol"
echo "$(date '+%Y/%m/%d %H:%M:%S') PolicyEdit $* -> policy$N.pol" >>"${BF_WORK:-/tmp}/product.log"
