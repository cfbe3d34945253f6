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
log="$(mktemp)"
set +e
# a home of its own, so that state that Mono keeps there (the file dialog's last folder) does not carry over
HOME="$(mktemp -d)" $x mono "$runner" bin/Tests.dll -noshadow -parallel none "$@" 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
# Mono at times crashes (SIGSEGV in its own code) while it unloads the tests' domain, after the last test has finished
if [ "$rc" -gt 128 ] && grep -q "^  Finished: *Tests$" "$log" && ! grep -q "\[FAIL\]" "$log"; then
	echo "(Mono crashed while unloading the tests' domain after they had all finished; none failed)"; rc=0
fi
exit "$rc"
