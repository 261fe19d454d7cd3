#!/bin/sh
# Starts TalkerListener with what the stand-ins need: notepad.exe and the help viewer (stubs/bin).
# Usage: ./talkerlistener.sh [resource]
here=$(cd "$(dirname "$0")" && pwd)
export PATH="$here/stubs/bin:$PATH" MONO_HELP_VIEWER="$here/stubs/bin/helpviewer"
exec xvfb-run -a mono "$here/003_TalkerListener/bin/Debug/net48/TalkerListener.exe" "$@"
