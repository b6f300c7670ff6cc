#!/usr/bin/env bash
# Builds one web app if needed and serves it in the foreground: fastcgi-mono-server4 behind nginx, on loopback.
# Usage: bash hosting/serve.sh blog|messages|contacts   (Ctrl-C stops both)
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
case "${1:-}" in
  blog)     root=WeBlog; port=8081; proj=WeBlog/WeBlog.csproj ;;
  messages) root=ZALTALOR.SitePointPrivateMessages.Web; port=8082; proj=ZALTALOR.SitePointPrivateMessages.Web/ZALTALOR.SitePointPrivateMessages.Web.csproj ;;
  contacts) root=Website; port=8083; proj=Website/Website.csproj ;;
  *) echo "usage: $0 blog|messages|contacts" >&2; exit 2 ;;
esac
root=$top/$root
run=$top/.run/$1
mkdir -p "$run"
dotnet build "$top/$proj" -nologo -v q
sed -e "s|@RUN@|$run|g" -e "s|@PORT@|$port|g" -e "s|@FCGI@|$((port + 1000))|g" -e "s|@ROOT@|$root|g" \
  "$top/hosting/nginx.conf" > "$run/nginx.conf"
nginx -c "$run/nginx.conf" -p "$run" &
nginx_pid=$!
trap 'kill $nginx_pid 2>/dev/null' EXIT
export MONO_IOMAP=all
echo "serving $root on http://127.0.0.1:$port/"
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$((port + 1000)) /logfile="$run/fastcgi.log" /printlog=True
