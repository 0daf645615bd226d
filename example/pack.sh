#!/bin/bash
# Packs readable content (default example/content) into <data folder>/StreamingAssets/init.7z.
# A folder named *.u3d, or File/<platform>/<platform> (the manifest bundle), becomes a bundle: a ZIP
# with its files as entries. file.txt (module|md5|path|size|u3dmd5) is written for the bundles.
set -e
if [ -z "$1" ]; then echo "usage: $0 <data folder> [content folder]" >&2; exit 2; fi
content=$(realpath "${2:-$(dirname "$0")/content}")
mkdir -p "$1/StreamingAssets"
out=$(realpath "$1/StreamingAssets")
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
python3 - "$content" "$tmp" <<'PY'
import hashlib, lzma, os, shutil, sys, zipfile
src, dst = sys.argv[1:3]
def is_bundle(rel):
  parts = rel.split('/')
  return rel.endswith('.u3d') or (len(parts) == 3 and parts[0] == 'File' and parts[1] == parts[2])
for root, dirs, files in os.walk(src):
  rel = os.path.relpath(root, src).replace(os.sep, '/')
  if is_bundle(rel):
    dirs[:] = []
    os.makedirs(os.path.dirname(os.path.join(dst, rel)), exist_ok=True)
    with zipfile.ZipFile(os.path.join(dst, rel), 'w', zipfile.ZIP_DEFLATED) as z:
      for r, _, fs in sorted(os.walk(root)):
        for f in sorted(fs):
          name = os.path.relpath(os.path.join(r, f), root).replace(os.sep, '/')
          z.writestr(zipfile.ZipInfo(name, (1980, 1, 1, 0, 0, 0)), open(os.path.join(r, f), 'rb').read())
  else:
    for f in files:
      os.makedirs(os.path.join(dst, rel), exist_ok=True)
      shutil.copy(os.path.join(root, f), os.path.join(dst, rel, f))
for platform in os.listdir(os.path.join(dst, 'File')):
  folder = os.path.join(dst, 'File', platform)
  index = os.path.join(folder, 'file.txt')
  if os.path.exists(index):
    continue
  lines = []
  for root, dirs, files in sorted(os.walk(folder)):
    for f in sorted(files):
      rel = os.path.relpath(os.path.join(root, f), folder).replace(os.sep, '/')
      if not is_bundle('File/' + platform + '/' + rel):
        continue
      data = open(os.path.join(root, f), 'rb').read()
      module = rel.split('/')[0] if '/' in rel else ''
      u3d = lzma.compress(data, format=lzma.FORMAT_ALONE)
      lines.append('|'.join([module, hashlib.md5(data).hexdigest(), rel, str(len(data)), hashlib.md5(u3d).hexdigest()]))
  open(index, 'w').write(''.join(l + '\n' for l in lines))
PY
rm -f "$out/init.7z"
(cd "$tmp" && 7z a -bd "$out/init.7z" . >/dev/null)
echo "packed $out/init.7z"
