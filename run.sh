#!/usr/bin/env bash
# ./run.sh db | build | test | shop | service | example  (see README.md)
set -e
cd "$(dirname "$0")"
here=$PWD
export TMPDIR=$here/obj/tmp
mkdir -p "$TMPDIR"
case "$1" in
db)
  pg_ctlcluster "$(ls /etc/postgresql | head -n 1)" main start 2>/dev/null || true
  q() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qAt "$@"; }
  [ -n "$(echo "SELECT 1 FROM pg_roles WHERE rolname = :'role'" | q -v role=eshop)" ] ||
    echo "CREATE ROLE eshop LOGIN PASSWORD :'pw'" | q -v pw=eshop
  for pair in eshopping:001_Eshopping/src/App_Data northwind:003_eShoppingeShoppingDB/src/Data; do
    db=${pair%%:*}
    [ -n "$(echo "SELECT 1 FROM pg_database WHERE datname = :'db'" | q -v db="$db")" ] && continue
    echo "CREATE DATABASE :\"db\" OWNER eshop" | q -v db="$db"
    (cd "${pair#*:}" && PGPASSWORD=eshop psql -h localhost -U eshop -d "$db" -v ON_ERROR_STOP=1 -q -f schema.sql)
  done ;;
build)
  dotnet build eShopping.slnx ;;
service)
  exec mono 003_eShoppingeShoppingDB/src/bin/Debug/eShoppingDB.exe ;;
example)
  exec mono 002_eShoppingBusiness/example/bin/Debug/Example.exe ;;
*)
  echo "usage: $0 db|build|test|shop|service|example" >&2
  exit 2 ;;
esac
