#!/usr/bin/env bash
# Serves the site root (001_WebApplication1 by default) on 127.0.0.1:PORT with nginx in front of
# mono-fastcgi-server4, and runs until it is stopped; stopping it stops both servers.
# Usage: ./start-site.sh PORT [SITE_ROOT]
# With SITE_WATCH_PID set (the tests set it), it also stops when that process has ended.
set -u
port=${1:?usage: start-site.sh PORT [SITE_ROOT]}
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "${2:-$here/001_WebApplication1}" && pwd)
run=$(mktemp -d /tmp/site.XXXXXX)
export MONO_IOMAP=all
mkdir -p "$run/nginx"
cat > "$run/nginx.conf" <<CONF
daemon off;
user $(id -un);
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 256; }
http {
  access_log off;
  client_max_body_size 200m;
  client_body_temp_path $run/nginx/body;
  proxy_temp_path $run/nginx/proxy;
  fastcgi_temp_path $run/nginx/fastcgi;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  server {
    listen 127.0.0.1:$port;
    root $root;
    location / {
      index Default.aspx;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_read_timeout 600s;
      fastcgi_pass unix:$run/fastcgi.sock;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$root" /socket=unix:"$run/fastcgi.sock" \
  >"$run/fastcgi.log" 2>&1 &
fcgi=$!
nginx -c "$run/nginx.conf" -e "$run/nginx-error.log" &
web=$!
stop() { kill "$web" "$fcgi" 2>/dev/null; wait "$web" "$fcgi" 2>/dev/null; rm -rf "$run"; exit 0; }
trap stop INT TERM HUP EXIT
if [ -n "${SITE_WATCH_PID:-}" ]; then
  (while kill -0 "$SITE_WATCH_PID" 2>/dev/null; do sleep 2; done; kill -TERM $$) &
fi
echo "serving $root on http://127.0.0.1:$port/ (logs in $run)"
wait -n "$web" "$fcgi"
stop
