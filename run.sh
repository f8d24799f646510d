#!/usr/bin/env bash
set -e
cd "$(dirname "$0")"
here=$PWD
export TMPDIR=$here/obj/tmp
mkdir -p "$TMPDIR"
case "$1" in
db)
  pg_ctlcluster "$(ls /etc/postgresql | head -n 1)" main start 2>/dev/null || true
  echo "CREATE ROLE eshop LOGIN PASSWORD :'pw'" | runuser -u postgres -- psql -q -v pw=eshop 2>/dev/null || true
  for pair in eshopping:Eshopping/src/App_Data northwind:eShoppingDB/src/Data; do
    runuser -u postgres -- createdb -O eshop "${pair%%:*}" 2>/dev/null || continue
    (cd "${pair#*:}" && PGPASSWORD=eshop psql -h localhost -U eshop -d "${pair%%:*}" -v ON_ERROR_STOP=1 -q -f schema.sql)
  done ;;
shop)
  site=$here/Eshopping/src
  echo "daemon off; pid $TMPDIR/nginx.pid; events {} http { server { listen 8080; root $site; location / {
    include /etc/nginx/fastcgi_params; fastcgi_param PATH_INFO \"\"; fastcgi_pass 127.0.0.1:9071;
    fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; } } }" > "$TMPDIR/nginx.conf"
  fastcgi-mono-server4 /applications=/:"$site"/ /socket=tcp:127.0.0.1:9071 &
  exec nginx -c "$TMPDIR/nginx.conf" ;;
test)
  dotnet build eShopping.slnx
  setsid "$0" shop > obj/shop.log 2>&1 &
  shop=$!
  for i in $(seq 120); do curl -sf -o /dev/null localhost:8080/ && break; sleep 1; done
  status=0
  mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe tests/bin/Debug/Tests.dll -parallel none || status=$?
  kill -- -$shop
  exit $status ;;
service)
  exec mono eShoppingDB/src/bin/Debug/eShoppingDB.exe ;;
example)
  exec mono eShoppingBusiness/example/bin/Debug/Example.exe ;;
*)
  echo "usage: $0 db|test|shop|service|example" >&2
  exit 2 ;;
esac
