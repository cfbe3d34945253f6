#!/bin/bash
# Runs the xunit tests under Mono (with a virtual display where there is none).
set -euo pipefail
cd "$(dirname "$0")"
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then x="xvfb-run -a"; else x=""; fi
$x mono "$runner" bin/Tests.dll -noshadow -parallel none "$@"
