#!/usr/bin/env bash
# Builds the solution and runs every test: starts PostgreSQL if it is down, sets the password
# of the default connection string, trusts the development certificate for both programs.
set -e
cd "$(dirname "$0")"
pg_lsclusters -h | grep -q ' online ' || pg_ctlcluster 15 main start
su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'postgres'\""
dotnet dev-certs https --trust >/dev/null 2>&1 || true
export SSL_CERT_DIR="$HOME/.aspnet/dev-certs/trust:/usr/lib/ssl/certs"
dotnet test NwndEntFwkWa.sln
