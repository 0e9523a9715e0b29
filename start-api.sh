#!/usr/bin/env bash
# Starts the Web API on https://localhost:44380 (it creates the tables when it starts).
set -e
cd "$(dirname "$0")"
pg_lsclusters -h | grep -q ' online ' || pg_ctlcluster 15 main start
su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'postgres'\""
dotnet dev-certs https --trust >/dev/null 2>&1 || true
dotnet run --project NwndEntFwkWaWebAPI
