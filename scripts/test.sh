#!/usr/bin/env bash
# Installs, builds and starts everything (scripts/start.sh), then runs the HTTP tests against the site.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/start.sh
dotnet test tests/SiteTests -nologo
