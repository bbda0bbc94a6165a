#!/bin/sh
# Stand-in for the device's \Windows folder, for starting 002_SlideSound by hand.
# Usage: with-windows.sh DIR COMMAND [ARGS...]
# Runs COMMAND with the folder DIR seen as /Windows, which is where \Windows\x goes under
# MONO_IOMAP=all. A DIR that does not exist yet is made with a Startup folder and the service
# stand-in SlideSoundService.exe (built beside this script). The machine's own / is left as it
# is: COMMAND runs in a private mount namespace (root needed) whose root binds each entry of /
# beside DIR, and in the same current folder.
set -eu
if [ ! -e "$1" ]; then
	mkdir -p "$1/Startup"
	cp "$(dirname "$0")/bin/Debug/net48/SlideSoundService.exe" "$1/"
fi
dir=$(cd "$1" && pwd)
shift
root=$(mktemp -d)
status=0
unshare -m sh -c '
	set -e
	root=$1 dir=$2 cwd=$3
	shift 3
	mount --make-rprivate /
	for e in /* /.[!.]*; do
		[ -e "$e" ] || continue
		n=${e#/}
		[ "$n" = Windows ] && continue
		if [ -d "$e" ]; then mkdir "$root/$n"; else : > "$root/$n"; fi
		mount --rbind "$e" "$root/$n"
	done
	mkdir "$root/Windows"
	mount --bind "$dir" "$root/Windows"
	exec chroot "$root" sh -c "cd \"\$0\" && exec \"\$@\"" "$cwd" "$@"
' sh "$root" "$dir" "$PWD" "$@" || status=$?
# Outside that namespace the mount points are empty: remove them one by one, never recursively.
find "$root" -mindepth 1 -maxdepth 1 -type f -empty -delete
find "$root" -mindepth 1 -maxdepth 1 -type d -empty -delete
rmdir "$root"
exit $status
