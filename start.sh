#!/usr/bin/env bash
# The start command: builds, creates web/App_Data/billing.db from db/schema.sql when it is missing, and serves web/
# with fastcgi-mono-server4 behind nginx on http://127.0.0.1:8080/, leaving both running in the background.
#   bash start.sh                 build, create the database when missing, serve web/ on 8080
#   bash start.sh stop [PORT]     stop what was started on PORT (8080)
#   bash start.sh serve DIR PORT  serve the site folder DIR on PORT as it is (no build, no database); test.sh uses it
#   bash start.sh packages        install the Debian packages that are missing (apt-get, as root)
# Runtime files (nginx.conf, pid files, logs) go to .run/PORT/.
set -euo pipefail
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
PACKAGES="mono-runtime libmono-system-web4.0-cil libmono-system-net-http4.0-cil mono-mcs mono-fastcgi-server4
  libmono-sqlite4.0-cil libsqlite3-0 sqlite3 nginx-light curl"

packages() {
  local missing="" p
  for p in $PACKAGES; do
    dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q 'install ok installed' || missing="$missing $p"
  done
  [ -z "$missing" ] && return 0
  echo "Installing Debian packages:$missing"
  export DEBIAN_FRONTEND=noninteractive
  apt-get update
  apt-get install -y --no-install-recommends $missing
}

# alive PIDFILE TEXT: the pid in PIDFILE runs and its command line holds TEXT (so a reused pid is never touched)
alive() {
  local pid
  pid=$(cat "$1" 2>/dev/null) || return 1
  [ -n "$pid" ] && tr '\0' ' ' < "/proc/$pid/cmdline" 2>/dev/null | grep -qF -- "$2"
}

# kill_pid NAME PIDFILE TEXT: ends that process (TERM, then KILL after 5 s) when alive, and removes PIDFILE
kill_pid() {
  local pid i
  if alive "$2" "$3"; then
    pid=$(cat "$2")
    kill "$pid"
    for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    kill -0 "$pid" 2>/dev/null && kill -9 "$pid"
    echo "stopped $1 ($pid)"
  fi
  rm -f "$2"
}

stop() {
  local run=$ROOT/.run/$1
  kill_pid nginx "$run/nginx.pid" "$run/nginx.conf"
  kill_pid fastcgi-mono-server4 "$run/mono.pid" "tcp:127.0.0.1:$(($1 + 1000))"
}

serve() {
  local web port run mono_port url code i
  web=$(cd "$1" && pwd) port=$2 run=$ROOT/.run/$2 mono_port=$(($2 + 1000)) url=http://127.0.0.1:$2/
  stop "$port" >/dev/null
  mkdir -p "$run"
  # Mono's fastcgi server gets every request, static files included; nginx refuses bin/ and App_Data/, which Mono
  # would serve. HTTP_HOST keeps the port, unlike Debian's fastcgi_params.
  cat > "$run/nginx.conf" <<EOF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 256; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/client_body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  scgi_temp_path $run/scgi;
  uwsgi_temp_path $run/uwsgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$port;
    root $web;
    location ~* ^/(bin|app_data|app_code|obj)(/|$) { return 404; }
    location / {
      fastcgi_pass 127.0.0.1:$mono_port;
      fastcgi_param QUERY_STRING \$query_string;
      fastcgi_param REQUEST_METHOD \$request_method;
      fastcgi_param CONTENT_TYPE \$content_type;
      fastcgi_param CONTENT_LENGTH \$content_length;
      fastcgi_param SCRIPT_NAME \$fastcgi_script_name;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_param REQUEST_URI \$request_uri;
      fastcgi_param DOCUMENT_URI \$document_uri;
      fastcgi_param DOCUMENT_ROOT \$document_root;
      fastcgi_param SERVER_PROTOCOL \$server_protocol;
      fastcgi_param GATEWAY_INTERFACE CGI/1.1;
      fastcgi_param SERVER_SOFTWARE nginx;
      fastcgi_param REMOTE_ADDR \$remote_addr;
      fastcgi_param REMOTE_PORT \$remote_port;
      fastcgi_param SERVER_ADDR \$server_addr;
      fastcgi_param SERVER_PORT \$server_port;
      fastcgi_param SERVER_NAME \$server_name;
      fastcgi_param HTTP_HOST \$http_host;
    }
  }
}
EOF
  # MONO_IOMAP=all: the code has backslash paths.
  MONO_IOMAP=all nohup fastcgi-mono-server4 "/applications=/:$web" "/socket=tcp:127.0.0.1:$mono_port" \
    /printlog /loglevels=Standard > "$run/mono.log" 2>&1 < /dev/null &
  echo $! > "$run/mono.pid"
  nginx -p "$run/" -c "$run/nginx.conf" -e "$run/nginx-error.log" || { stop "$port"; return 1; }
  for i in $(seq 240); do
    code=$(curl -s -o /dev/null -m 60 -w '%{http_code}' "$url" || true)
    case $code in 000|502|503|504) ;; *) break ;; esac
    if ! alive "$run/mono.pid" "tcp:127.0.0.1:$mono_port"; then
      cat "$run/mono.log" >&2; echo "fastcgi-mono-server4 stopped; see $run/mono.log" >&2; stop "$port"; return 1
    fi
    sleep 0.5
  done
  case $code in
    000|502|503|504) echo "no answer from $url; see $run/" >&2; stop "$port"; return 1 ;;
    200) ;;
    *) echo "warning: $url answers HTTP $code" >&2 ;;
  esac
  echo "Serving $web at $url (stop: bash start.sh stop $port)"
}

case ${1:-start} in
  packages) packages ;;
  stop) stop "${2:-8080}" ;;
  serve) serve "$2" "$3" ;;
  start)
    packages
    cd "$ROOT"
    dotnet build src/Welririx.Billing.csproj -nologo -v quiet
    if [ ! -f web/App_Data/billing.db ]; then
      mkdir -p web/App_Data
      sqlite3 -bail web/App_Data/billing.db < db/schema.sql || { rm -f web/App_Data/billing.db; exit 1; }
      echo "created web/App_Data/billing.db from db/schema.sql"
    fi
    serve web 8080 ;;
  *) sed -n '2,8p' "$0"; exit 2 ;;
esac
