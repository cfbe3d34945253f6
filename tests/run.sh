#!/bin/bash
# Runs the xunit tests under Mono (with a virtual display where there is none).
set -euo pipefail
cd "$(dirname "$0")"
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all PATH="$PATH:/usr/sbin"
# MariaDB for the database tests, unless one is given by BM_MYSQL_HOST/PORT/DATABASE/USER/PASSWORD
if [ -z "${BM_MYSQL_HOST:-}" ] && command -v mariadbd >/dev/null; then source ./mariadb.sh; fi
# a printer for the print preview (010), unless CUPS_SERVER names one
if [ -z "${CUPS_SERVER:-}" ] && command -v cupsd >/dev/null; then source ./cups.sh; fi
if [ -z "${DISPLAY:-}" ]; then x="xvfb-run -a"; else x=""; fi
# a home of its own, so that state that Mono keeps there (the file dialog's last folder) does not carry over
HOME="$(mktemp -d)" $x mono "$runner" bin/Tests.dll -noshadow -parallel none "$@"
