#!/usr/bin/env bash
# Serves the ASMX application (Service.asmx, WebService.asmx) on 127.0.0.1: nginx passes the
# requests to fastcgi-mono-server4, and the centre stand-in serves the /idquery/ site.
# Build first (dotnet build build.slnx). Ports from the environment:
#   HTTP_PORT (nginx, default 8080), FCGI_PORT (default 9000), CENTER_PORT (default 8090).
# APP_DIR (default this folder) holds web.config, the .asmx files and bin/; its database
# App_Data/orcl.db is made from db/schema.sql and db/seed.sql when absent, its T_SETTING
# pointing at the centre stand-in. Ctrl-C (or TERM) stops all three.
set -u
here=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$here")
app=${APP_DIR:-$here}
HTTP_PORT=${HTTP_PORT:-8080}; FCGI_PORT=${FCGI_PORT:-9000}; CENTER_PORT=${CENTER_PORT:-8090}

mkdir -p "$app/App_Data"
if [ ! -f "$app/App_Data/orcl.db" ]; then
  { cat "$here/db/schema.sql"; sed "s/127\.0\.0\.1:8090/127.0.0.1:$CENTER_PORT/" "$here/db/seed.sql"; } \
    | sqlite3 "$app/App_Data/orcl.db" || exit 1
fi

tmp=$(mktemp -d)
cat > "$tmp/nginx.conf" <<CONF
daemon off;
pid $tmp/nginx.pid;
error_log $tmp/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $tmp/body;
  fastcgi_temp_path $tmp/fastcgi;
  proxy_temp_path $tmp/proxy;
  uwsgi_temp_path $tmp/uwsgi;
  scgi_temp_path $tmp/scgi;
  server {
    listen 127.0.0.1:$HTTP_PORT;
    root $app;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF

pids=()
stop() { kill "${pids[@]}" 2>/dev/null; wait; rm -rf "$tmp"; }
trap stop EXIT
trap 'exit 0' INT TERM
# ServiceBase's Ws2_32.dll and Iphlpapi.dll are the native stand-ins in bin/.
LD_LIBRARY_PATH="$app/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" fastcgi-mono-server4 \
  /socket=tcp:127.0.0.1:$FCGI_PORT /applications=/:"$app" & pids+=($!)
nginx -e "$tmp/error.log" -p "$tmp" -c "$tmp/nginx.conf" & pids+=($!)
mono "$root/out/center.exe" --http "$CENTER_PORT" --tcp1 0 --tcp2 0 --tcp7 0 & pids+=($!)
echo "Service: http://127.0.0.1:$HTTP_PORT/Service.asmx"
wait
