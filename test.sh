#!/usr/bin/env bash
# Builds the solution and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
export AWS_ENDPOINT_URL="${AWS_ENDPOINT_URL:-http://127.0.0.1:5000}"
if ! (exec 3<>/dev/tcp/127.0.0.1/5000) 2>/dev/null; then
	setsid nohup moto_server -H 127.0.0.1 -p 5000 >/dev/null 2>&1 &
	for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/5000) 2>/dev/null && break; sleep 0.2; done
fi
dotnet test Client.sln
