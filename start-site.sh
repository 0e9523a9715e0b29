#!/usr/bin/env bash
# Starts the site on https://localhost:44390; the API (start-api.sh) must be running.
set -e
cd "$(dirname "$0")"
dotnet dev-certs https --trust >/dev/null 2>&1 || true
export SSL_CERT_DIR="$HOME/.aspnet/dev-certs/trust:/usr/lib/ssl/certs"
dotnet run --project NwndEntFwkWa
