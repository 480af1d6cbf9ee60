#!/usr/bin/env bash
# Starts the test Samba server of tests/samba/smb.conf on 127.0.0.1:445 with the user oblevan
# (password oblevan) and the share "videos" at /tmp/oblevan-samba/share. Running it again is harmless.
set -euo pipefail
conf="$(cd "$(dirname "$0")" && pwd)/smb.conf"
root=/tmp/oblevan-samba
mkdir -p "$root"/{private,state,cache,lock,pid,ncalrpc,log,share}
id oblevan >/dev/null 2>&1 || useradd -M -s /usr/sbin/nologin oblevan
chown oblevan "$root/share"
printf 'oblevan\noblevan\n' | smbpasswd -c "$conf" -s -a oblevan >/dev/null
up() { (exec 3<>/dev/tcp/127.0.0.1/445) 2>/dev/null; }
up || smbd -D -s "$conf"
for _ in $(seq 50); do
    up && exit 0
    sleep 0.2
done
echo "smbd did not answer on 127.0.0.1:445" >&2
exit 1
