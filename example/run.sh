#!/bin/bash
# Packs the sample content into a fresh data folder (out/example) and runs the example on it.
# A second run on the same folder: dotnet run --project example -- out/example 10
set -e
cd "$(dirname "$0")/.."
rm -rf out/example
bash example/pack.sh out/example
dotnet run --project example -- out/example "${1:-10}"
