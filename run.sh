#!/usr/bin/env bash
# ./run.sh start | stop | test
# start: installs what the machine lacks, builds, starts PostgreSQL, the mail server stand-in, the site
# test:  the same, runs the tests, then stops what it started
set -euo pipefail
cd "$(dirname "$0")"
top=$PWD
run=$top/.run
mkdir -p "$run"

install() {
    local need=""
    for p in mono-devel mono-fastcgi-server4 nginx-light postgresql python3 curl; do
        dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
    done
    if [ -n "$need" ]; then
        echo "installing$need"
        { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $need; } >"$run/apt.log" 2>&1
    fi
}

database() {
    service postgresql start >"$run/postgresql.log" 2>&1
    sql() { su postgres -c "psql -qtAc \"$1\""; }
    [ "$(sql "SELECT 1 FROM pg_roles WHERE rolname='evretix'")" = 1 ] || sql "CREATE ROLE evretix LOGIN PASSWORD 'evretix'"
    [ "$(sql "SELECT 1 FROM pg_database WHERE datname='evretix'")" = 1 ] || sql "CREATE DATABASE evretix OWNER evretix"
    PGPASSWORD=evretix psql -q -h 127.0.0.1 -U evretix -d evretix -f db/schema.sql >>"$run/postgresql.log" 2>&1
}

start() {
    install
    dotnet build src -nologo -v q >"$run/build.log" 2>&1 || { cat "$run/build.log"; exit 1; }
    database
    stop
    # 邮件服务器替身：接收全部邮件并原样写入 .run/mail.log
    nohup python3 -u -m smtpd -n -c DebuggingServer 127.0.0.1:2525 >"$run/mail.log" 2>&1 &
    echo $! >"$run/mail.pid"
    nohup fastcgi-mono-server4 /applications=/:"$top/src/" /socket=tcp:127.0.0.1:9000 >"$run/mono.log" 2>&1 &
    echo $! >"$run/mono.pid"
    nginx -p "$top/" -c conf/nginx.conf -e .run/nginx-error.log
    for i in $(seq 120); do
        curl -sf -o /dev/null http://127.0.0.1:8080/AdminZone/Mail/Mail.aspx && break
        sleep 1
    done
    echo "EvreTix 邮件管理: http://127.0.0.1:8080/AdminZone/Mail/Mail.aspx (sign in as admin / admin888)"
}

stop() {
    [ ! -f "$run/nginx.pid" ] || nginx -p "$top/" -c conf/nginx.conf -e .run/nginx-error.log -s quit 2>/dev/null || true
    for p in mail mono; do
        [ ! -f "$run/$p.pid" ] || kill "$(cat "$run/$p.pid")" 2>/dev/null || true
        rm -f "$run/$p.pid"
    done
}

case "${1:-}" in
    start) start ;;
    stop) stop; service postgresql stop >/dev/null ;;
    test)
        start
        trap 'stop; service postgresql stop >/dev/null' EXIT
        MAIL_LOG="$run/mail.log" dotnet test tests -nologo
        ;;
    *) echo "usage: $0 start|stop|test"; exit 2 ;;
esac
