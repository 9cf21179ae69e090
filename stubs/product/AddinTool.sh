#!/bin/sh
# Stand-in for the sample product's add-in tool (アドイン > SampleAgent ツール): records the call in
# $BF_WORK/product.log.
echo "$(date '+%Y/%m/%d %H:%M:%S') AddinTool $*" >>"${BF_WORK:-/tmp}/product.log"
