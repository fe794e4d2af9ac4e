#!/usr/bin/env bash
# Starts the Use inspections module: builds it, creates the database when missing (schema files and the
# example's data), starts fastcgi-mono-server4 and nginx on 127.0.0.1 and prints the URL.
#   ./run.sh          start (PORT, default 8080; FASTCGI_PORT, default 9000)
#   ./run.sh stop     stop both servers
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
WEB=$ROOT/src
RUN=$ROOT/.run
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
DB=$WEB/App_Data/welririx.db

stop() {
	if [ -f "$RUN/nginx.pid" ]; then kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true; rm -f "$RUN/nginx.pid"; fi
	if [ -f "$RUN/fastcgi.pid" ]; then kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true; rm -f "$RUN/fastcgi.pid"; fi
}

if [ "${1:-}" = "stop" ]; then
	stop
	exit 0
fi

stop
dotnet build -nologo -v q src/Welririx.CDR.Use.csproj
mkdir -p "$RUN/tmp" "$WEB/App_Data"
if [ ! -f "$DB" ]; then
	cat stubs/schema.sql src/schema.sql example/sample.sql | sqlite3 "$DB"
fi

cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 64; }
http {
	access_log $RUN/nginx-access.log;
	client_body_temp_path $RUN/tmp/body;
	proxy_temp_path $RUN/tmp/proxy;
	fastcgi_temp_path $RUN/tmp/fastcgi;
	uwsgi_temp_path $RUN/tmp/uwsgi;
	scgi_temp_path $RUN/tmp/scgi;
	server {
		listen 127.0.0.1:$PORT;
		location = / { return 302 /index.html; }
		location / {
			root $WEB;
			fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
		}
	}
}
CONF

nohup fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:$FASTCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx.conf"

for _ in $(seq 1 60); do
	if curl -sf -o /dev/null "http://127.0.0.1:$PORT/index.html"; then break; fi
	sleep 1
done
echo "Use inspections: http://127.0.0.1:$PORT/index.html"
