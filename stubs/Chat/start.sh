#!/usr/bin/env bash
# Chat server stand-in's start: installs Debian's prosody when missing, runs it with prosody.cfg.lua on 127.0.0.1:5222 and registers the test users.
# Data (accounts, rooms, log, pid) go to $PROSODY_DATA, by default a folder under $TMPDIR. Stop: kill "$(cat "$PROSODY_DATA/prosody.pid")".
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
cfg="$here/prosody.cfg.lua"
export PROSODY_PLUGINS="$here"
export PROSODY_DATA="${PROSODY_DATA:-${TMPDIR:-/tmp}/game-chat-prosody}"
# user:password, one pair a word: a chat test logs in as these (n + user id, the clan's password); the game server stand-in
# makes its clans' members' accounts itself.
users="n1001:clan77"

if ! command -v prosody >/dev/null; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q prosody
	# The package's own service (its default config) would hold the port: stop it when the install started it.
	service prosody stop >/dev/null 2>&1 || true
fi

mkdir -p "$PROSODY_DATA/certs"
for pair in $users; do
	prosodyctl --config "$cfg" register "${pair%%:*}" localhost "${pair#*:}" >/dev/null
done

pidfile="$PROSODY_DATA/prosody.pid"
if [ -f "$pidfile" ] && grep -qs prosody "/proc/$(cat "$pidfile")/cmdline"; then
	echo "prosody already running (pid $(cat "$pidfile"))"
	exit 0
fi
nohup prosody -F --config "$cfg" >"$PROSODY_DATA/prosody.out" 2>&1 </dev/null &
echo $! >"$pidfile"
for _ in $(seq 1 100); do
	if (exec 3<>/dev/tcp/127.0.0.1/5222) 2>/dev/null; then
		echo "prosody running on 127.0.0.1:5222 (pid $(cat "$pidfile"))"
		exit 0
	fi
	kill -0 "$(cat "$pidfile")" 2>/dev/null || break
	sleep 0.1
done
echo "prosody did not start; see $PROSODY_DATA/prosody.err" >&2
cat "$PROSODY_DATA/prosody.out" "$PROSODY_DATA/prosody.err" >&2 2>/dev/null || true
exit 1
