#!/bin/sh
# Puts launchers where the two programs start each other (run as root, after a build): Mono looks for
# C:\VXIPNP\...\Bin\X.exe at /VXIPNP/.../Bin/X.exe. Each launcher runs this checkout's program with mono,
# passing its arguments on; started from the other program, it keeps that program's environment.
here=$(cd "$(dirname "$0")" && pwd)
launcher() {
	mkdir -p "$(dirname "$1")"
	printf '#!/bin/sh\n# Launcher put here by %s/install.sh.\nexec mono "%s" "$@"\n' "$here" "$here/$2" > "$1"
	chmod 755 "$1"
}
launcher /VXIPNP/WinNT/TekVISA/Bin/CallMonitor.exe 002_CallMonitor/bin/Debug/net48/CallMonitor.exe
launcher /VXIPNP/WinNT/BeltaraVISA/Bin/TalkerListener.exe 003_TalkerListener/bin/Debug/net48/TalkerListener.exe
