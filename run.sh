#!/usr/bin/env bash
# ./run.sh test  — installs what is missing, builds, starts the stand-ins and runs all tests.
# ./run.sh       — builds, starts the stand-ins and runs the program against them.
set -euo pipefail
cd "$(dirname "$0")"
DB_PORT=14330
HTTP_PORT=15080

start_stand_ins() {
  dotnet build stubs/Services -c Release -v q -nologo
  dotnet stubs/Services/bin/Release/net10.0/Services.dll $DB_PORT $HTTP_PORT > stubs/Services/stand-ins.log 2>&1 &
  STAND_INS=$!
  trap 'kill $STAND_INS' EXIT
  for _ in $(seq 100); do
    (exec 3<>/dev/tcp/127.0.0.1/$HTTP_PORT) 2>/dev/null && return
    sleep 0.2
  done
  echo "stand-ins did not start: see stubs/Services/stand-ins.log" >&2
  exit 1
}

case "${1:-start}" in
  test)
    packages="mono-devel libmono-system-windows-forms4.0-cil xvfb xauth"
    dpkg -s $packages > /dev/null 2>&1 || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $packages; }
    start_stand_ins
    xvfb-run -a dotnet test tests/TokenKontrol.Tests
    ;;
  start)
    dotnet build src/TokenKontrol.csproj -v q -nologo
    start_stand_ins
    cd src/bin/Debug/net48
    printf 'Data Source=127.0.0.1,%s;User ID=sa;Password=sa' $DB_PORT > 'C:\Program Files (x86)\Vega\Sefim\connectionstring.txt'
    printf '{"Kestrel":{"Endpoints":{"Http":{"Url":"http://127.0.0.1:%s"}}}}' $HTTP_PORT > 'C:\Program Files (x86)\Vega\Sefim\sefimWebApp\appsettings.json'
    sed -i "s#value=\"[^\"]*check_token.php\"#value=\"http://127.0.0.1:$HTTP_PORT/api/check_token.php\"#" TokenKontrol.exe.config
    if [ -n "${DISPLAY:-}" ]; then mono TokenKontrol.exe; else xvfb-run -a mono TokenKontrol.exe; fi
    ;;
esac
