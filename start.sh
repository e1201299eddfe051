#!/usr/bin/env bash
# Builds CariImport and serves it at http://127.0.0.1:8080/Service1.asmx: the SQL Server stand-in from stubs/
# (its databases kept in data/), fastcgi-mono-server4 serving src/ as "/", and nginx in front. Ctrl-C stops them.
set -e
cd "$(dirname "$0")"
dotnet build src/CariImport.csproj
dotnet build stubs/SqlServer/SqlServer.csproj
mkdir -p data
trap 'kill $(jobs -p) 2>/dev/null' EXIT
dotnet stubs/SqlServer/bin/SqlServer.dll 1433 data &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD" -c nginx.conf &
echo "CariImport: http://127.0.0.1:8080/Service1.asmx"
wait
