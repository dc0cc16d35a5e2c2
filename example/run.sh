#!/usr/bin/env bash
# Builds the library and serves the example site on http://127.0.0.1:$PORT/ (default 8080):
# Debian's fastcgi-mono-server4 runs the site, nginx passes it the requests and serves /Images/
# from src/Images/. SITE names another site folder to serve instead. Ctrl-C stops both servers.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$here")
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1000))}
SITE=$(cd "${SITE:-$here}" && pwd)
tmp=$(mktemp -d)
pids=""
cleanup() {
	[ -z "$pids" ] || kill $pids 2>/dev/null || true
	wait 2>/dev/null || true
	rm -rf "$tmp"
}
trap cleanup EXIT
trap 'exit 130' INT TERM

dotnet build "$root/src/UserWebControl.csproj" -c Release -nologo >"$tmp/build.log" 2>&1 || { cat "$tmp/build.log"; exit 1; }
mkdir -p "$SITE/bin"
cp "$root/src/bin/Release/net48/UserWebControl.dll" "$SITE/bin/"

sed -e "s|@TMP@|$tmp|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" \
	-e "s|@SITE@|$SITE|g" -e "s|@IMAGES@|$root/src/Images|g" "$here/nginx.conf.in" >"$tmp/nginx.conf"

fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:"$FCGI_PORT" &
pids="$!"
nginx -c "$tmp/nginx.conf" &
pids="$pids $!"
echo "http://127.0.0.1:$PORT/"
wait
