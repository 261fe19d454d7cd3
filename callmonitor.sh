#!/bin/sh
# Starts CallMonitor with what the stand-ins need: the help viewer (stubs/bin).
here=$(cd "$(dirname "$0")" && pwd)
export PATH="$here/stubs/bin:$PATH" MONO_HELP_VIEWER="$here/stubs/bin/helpviewer"
exec xvfb-run -a mono "$here/002_CallMonitor/bin/Debug/net48/CallMonitor.exe" "$@"
