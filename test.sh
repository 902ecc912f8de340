#!/usr/bin/env bash
# Builds the solution and runs every test. Starts MariaDB (its own data folder under /tmp) when
# no server is running, with a test database and user the tests read from RDM_TEST_MARIADB_*.
set -euo pipefail
cd "$(dirname "$0")"

export RDM_TEST_MARIADB_HOST=localhost RDM_TEST_MARIADB_DATABASE=rdm_test RDM_TEST_MARIADB_USER=rdm_test RDM_TEST_MARIADB_PASSWORD=rdm_test
if mariadb-admin ping >/dev/null 2>&1; then
	export RDM_TEST_MARIADB_PORT=3306
	sql=(mariadb -u root)
else
	export RDM_TEST_MARIADB_PORT=3307
	dir=/tmp/rdm-mariadb
	sql=(mariadb -u "$(id -un)" --socket=$dir/mysqld.sock)
	if ! mariadb-admin --socket=$dir/mysqld.sock ping >/dev/null 2>&1; then
		mkdir -p $dir
		[ -d $dir/data ] || mariadb-install-db --user="$(id -un)" --datadir=$dir/data --auth-root-authentication-method=socket >$dir/install.log 2>&1
		nohup mariadbd --user="$(id -un)" --datadir=$dir/data --socket=$dir/mysqld.sock --port=3307 --pid-file=$dir/mysqld.pid >$dir/mysqld.log 2>&1 &
		for _ in $(seq 60); do mariadb-admin --socket=$dir/mysqld.sock ping >/dev/null 2>&1 && break; sleep 0.5; done
	fi
fi
"${sql[@]}" -e "CREATE DATABASE IF NOT EXISTS rdm_test; CREATE USER IF NOT EXISTS 'rdm_test'@'%' IDENTIFIED BY 'rdm_test'; CREATE USER IF NOT EXISTS 'rdm_test'@'localhost' IDENTIFIED BY 'rdm_test'; GRANT ALL ON rdm_test.* TO 'rdm_test'@'%'; GRANT ALL ON rdm_test.* TO 'rdm_test'@'localhost';"

export AWS_ENDPOINT_URL="${AWS_ENDPOINT_URL:-http://127.0.0.1:5000}"
if ! (exec 3<>/dev/tcp/127.0.0.1/5000) 2>/dev/null; then
	setsid nohup moto_server -H 127.0.0.1 -p 5000 >/dev/null 2>&1 &
	for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/5000) 2>/dev/null && break; sleep 0.2; done
fi
log=$(mktemp)
status=0
dotnet test Client.sln | tee "$log" || status=$?
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\), Skipped: *\([0-9]*\).*/Tests: \2 passed, \1 failed, \3 skipped/p' "$log"
exit $status
