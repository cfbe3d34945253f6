# Sourced by run.sh: starts a private MariaDB server on loopback (data in a temporary folder, a free port),
# creates the test database and user, exports their address as BM_MYSQL_* and stops the server on exit.
mdb_dir="$(mktemp -d)"
mariadb-install-db --no-defaults --datadir="$mdb_dir/data" --user="$(id -un)" --auth-root-authentication-method=normal >"$mdb_dir/install.log" 2>&1
BM_MYSQL_PORT="$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')"
mariadbd --no-defaults --datadir="$mdb_dir/data" --socket="$mdb_dir/sock" --pid-file="$mdb_dir/pid" \
	--bind-address=127.0.0.1 --port="$BM_MYSQL_PORT" --user="$(id -un)" >"$mdb_dir/server.log" 2>&1 &
mdb_pid=$!
trap 'kill $mdb_pid 2>/dev/null; wait $mdb_pid 2>/dev/null; rm -rf "$mdb_dir"' EXIT
for i in $(seq 60); do
	mariadb-admin --no-defaults --socket="$mdb_dir/sock" -uroot ping >/dev/null 2>&1 && break
	sleep 0.5
done
export BM_MYSQL_HOST=127.0.0.1 BM_MYSQL_PORT BM_MYSQL_DATABASE=bm_test BM_MYSQL_USER=bm_test BM_MYSQL_PASSWORD="pw-$RANDOM$RANDOM"
mariadb --no-defaults --socket="$mdb_dir/sock" -uroot -e "CREATE DATABASE $BM_MYSQL_DATABASE; CREATE USER '$BM_MYSQL_USER'@'127.0.0.1' IDENTIFIED BY '$BM_MYSQL_PASSWORD'; GRANT ALL ON $BM_MYSQL_DATABASE.* TO '$BM_MYSQL_USER'@'127.0.0.1';"
