#!/bin/bash
# Lays out an update server folder from readable content (default example/content), packed as pack.sh
# packs it: info.txt (the content's own, else "version$<version.txt>"), module_dependency.txt (from
# module_dependency.u3d), and every bundle of file.txt, and file.txt itself, LZMA-compressed.
set -e
if [ -z "$1" ]; then echo "usage: $0 <server folder> [content folder]" >&2; exit 2; fi
content=$(realpath "${2:-$(dirname "$0")/content}")
mkdir -p "$1"
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
bash "$(dirname "$0")/pack.sh" "$tmp" "$content" >/dev/null
7z x -bd -o"$tmp/x" "$tmp/StreamingAssets/init.7z" >/dev/null
python3 - "$content" "$tmp/x/File/Android" "$1" <<'PY'
import lzma, os, sys
content, src, out = sys.argv[1:4]
def put(path, data):
  os.makedirs(os.path.dirname(os.path.join(out, path)), exist_ok=True)
  open(os.path.join(out, path), 'wb').write(data)
index = open(os.path.join(src, 'file.txt'), 'rb').read()
for line in index.decode().splitlines():
  path = line.split('|')[2]
  put(path, lzma.compress(open(os.path.join(src, path), 'rb').read(), format=lzma.FORMAT_ALONE))
put('file.txt', lzma.compress(index, format=lzma.FORMAT_ALONE))
put('module_dependency.txt', open(os.path.join(content, 'File/Android/module_dependency.u3d/module_dependency.txt'), 'rb').read())
info = os.path.join(content, 'info.txt')
put('info.txt', open(info, 'rb').read() if os.path.exists(info) else b'version$' + open(os.path.join(content, 'version.txt'), 'rb').read().strip() + b'\n')
PY
echo "laid out $(realpath "$1")"
