#!/usr/bin/env bash
# Builds the client, its tests and the BugTracking stand-in, starts the stand-in on localhost:8080,
# runs the tests under Xvfb and ends the stand-in.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
	apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel xvfb xauth
fi
dotnet build stubs/BugTracking -c Release --disable-build-servers
dotnet build tests --disable-build-servers
dotnet stubs/BugTracking/bin/Release/net10.0/BugTracking.dll --urls http://localhost:8080 &
StubPid=$!
trap 'kill $StubPid' EXIT
for i in $(seq 60); do curl -s -o /dev/null http://localhost:8080/BugTracking.asmx && break; sleep 0.5; done
xvfb-run -a dotnet test tests --no-build
