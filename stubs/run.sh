#!/usr/bin/env bash
# Makes the sample databases in run/ from stubs/ and src/Schema, then starts the agent on them:
#   bash stubs/run.sh Lots|Z|Ralderex
# For Ralderex it starts the legacy data service stand-in on 127.0.0.1 first, and stops it after.
set -e
cd "$(dirname "$0")/.."
source=$1
port=8731
rm -rf run
mkdir -p run/export
sqlite3 run/export/export.db < src/Schema/export.sql
sqlite3 run/ppp.db < src/Schema/ppp.sql
case "$source" in
  Lots) sqlite3 run/lots.db < stubs/lots.sql ;;
  Z) sqlite3 run/z.db < stubs/z.sql ;;
esac
sed "s|<Source>.*</Source>|<Source>$source</Source>|" src/agent.config > run/agent.config
dotnet build -v q -nologo
if [ "$source" = Ralderex ]; then
  dotnet stubs/LegacyDataService/bin/Debug/net10.0/LegacyDataService.dll stubs/legacy "http://127.0.0.1:$port/" &
  trap 'kill $!' EXIT
  until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.5; done
fi
dotnet run --no-build --project src -- run/agent.config
