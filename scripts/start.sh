#!/usr/bin/env bash
# Installs what the site needs, builds it, and starts MariaDB with a fresh database, the SMS gateway
# stand-in, the Mono FastCGI host and nginx. Prints the site's address.
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT=$PWD RUN=$PWD/.run WEB=$PWD/src/Calleria/PdfToExcel
PACKAGES="mono-complete mono-fastcgi-server4 nginx mariadb-server"
dpkg -s $PACKAGES >/dev/null 2>&1 || { apt-get update; DEBIAN_FRONTEND=noninteractive apt-get install -y $PACKAGES; }

# Stop what an earlier start left running: rebuilding under a running host may kill it.
for pidfile in "$RUN"/*.pid; do
    [ -f "$pidfile" ] || continue
    pid=$(cat "$pidfile")
    kill "$pid" 2>/dev/null || true
    for _ in $(seq 100); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
done
rm -rf "$RUN" && mkdir -p "$RUN" "$WEB/files/upload" "$WEB/files/download"

dotnet build src/PdfToExcel.csproj -nologo -v q

mariadb-install-db --datadir="$RUN/db" --user=root --auth-root-authentication-method=normal >"$RUN/mariadb-install.log"
mariadbd --datadir="$RUN/db" --socket="$RUN/mysql.sock" --pid-file="$RUN/mariadb.pid" --port=3307 \
    --bind-address=127.0.0.1 --lower-case-table-names=1 --user=root >"$RUN/mariadb.log" 2>&1 &
for _ in $(seq 60); do [ -S "$RUN/mysql.sock" ] && break; sleep 0.5; done
mariadb -S "$RUN/mysql.sock" -u root -e "CREATE DATABASE pdftoexcel;
    CREATE USER 'pdftoexcel'@'localhost' IDENTIFIED BY 'pdftoexcel'; GRANT ALL ON pdftoexcel.* TO 'pdftoexcel'@'localhost';"
mariadb -S "$RUN/mysql.sock" -u root pdftoexcel <"$WEB/App_Data/schema.sql"

python3 stubs/sms-gateway/sms_gateway.py 8025 "$RUN/sms.log" >"$RUN/sms-gateway.log" 2>&1 &
echo $! >"$RUN/sms-gateway.pid"
fastcgi-mono-server4 --applications=/:"$WEB" --socket=tcp:127.0.0.1:9000 >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
nginx -p "$ROOT/" -c scripts/nginx.conf

for _ in $(seq 120); do curl -sf -o /dev/null http://127.0.0.1:8080/Login && break; sleep 1; done
echo "Site: http://127.0.0.1:8080/Login (SMS messages, OTPs among them: $RUN/sms.log)"
