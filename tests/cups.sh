# Sourced by run.sh: starts a private CUPS server (a socket in a temporary folder) with one queue that prints to
# /dev/null, so that Mono's printing (the print preview asks CUPS for the printers) has a printer; stops it on exit.
cups_dir="$(mktemp -d)"
mkdir -p "$cups_dir/spool" "$cups_dir/cache" "$cups_dir/state" "$cups_dir/ppd"
printf 'Listen %s/sock\n<Location />\n  Order allow,deny\n  Allow all\n</Location>\n<Location /admin>\n  Order allow,deny\n  Allow all\n</Location>\n' "$cups_dir" >"$cups_dir/cupsd.conf"
printf 'ServerRoot %s\nRequestRoot %s/spool\nCacheDir %s/cache\nStateDir %s/state\nErrorLog %s/error_log\nAccessLog %s/access_log\nPageLog %s/page_log\nFileDevice Yes\n' \
	"$cups_dir" "$cups_dir" "$cups_dir" "$cups_dir" "$cups_dir" "$cups_dir" "$cups_dir" >"$cups_dir/cups-files.conf"
cupsd -f -c "$cups_dir/cupsd.conf" -s "$cups_dir/cups-files.conf" >"$cups_dir/server.log" 2>&1 &
cups_pid=$!
trap 'kill $cups_pid 2>/dev/null; wait $cups_pid 2>/dev/null; rm -rf "$cups_dir"; '"$(trap -p EXIT | cut -d"'" -f2)" EXIT
export CUPS_SERVER="$cups_dir/sock"
for i in $(seq 60); do
	lpadmin -p Test -E -v file:/dev/null >/dev/null 2>&1 && break
	sleep 0.5
done
