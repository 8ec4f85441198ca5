#!/usr/bin/env bash
# Starts the built Bits.exe under Mono as a user does, with the arguments given, e.g.
#   ./start.sh -editionid 1.0 -unitGuid UNIT1
# Lays the stand-ins of stubs/ beside the exe (kernel32, curl), starts the UIF stand-in on
# 127.0.0.1:$UIF_PORT serving $UIF_FOLDER and points Bits.exe.config at it, and runs Bits in Xvfb
# when no display is set. Exits with Bits's exit code.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
bin=${BITS_BIN:-$here/src/Bits/bin/Release/net48}
port=${UIF_PORT:-8731}
folder=${UIF_FOLDER:-$here/example}

gcc -shared -fPIC -o "$bin/libkernel32.so" "$here/stubs/kernel32.c"
# Mono's own config sends every kernel32 import to the runtime itself: leave that entry out.
sed '/"i:kernel32.dll"/,/<\/dllmap>/d' /etc/mono/config > "$bin/mono.config"
# Downloader starts C:\Windows\System32\curl.exe; under Mono both spellings must exist.
mkdir -p "$bin/C:/Windows/System32"
ln -sf "$(command -v curl)" "$bin/C:/Windows/System32/curl.exe"
ln -sf "$(command -v curl)" "$bin/C:\\Windows\\System32\\curl.exe"
sed -i "s#key=\"UIFServiceUrl\" value=\"[^\"]*\"#key=\"UIFServiceUrl\" value=\"http://127.0.0.1:$port/OpenHubWS/UIF.asmx\"#" "$bin/Bits.exe.config"

python3 "$here/stubs/uif/uif.py" "$port" "$folder" &
uif=$!
trap 'kill $uif 2>/dev/null' EXIT
for _ in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done

cd "$bin"
run=(mono --config "$bin/mono.config" "$bin/Bits.exe" "$@")
if [ -z "${DISPLAY:-}" ]; then run=(xvfb-run -a "${run[@]}"); fi
set +e
"${run[@]}"
exit $?
