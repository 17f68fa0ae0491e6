#!/usr/bin/env bash
# Registers the library managers of the help viewers 1.x, 2.0 and 2.1 for the example, all three
# pointing at the stand-in stubs/tools/HelpLibManager.exe: "none", "one" (1.x only) or "all".
set -eu
tools=$(cd "$(dirname "$0")/../stubs/tools" && pwd)
case "${1:-all}" in none) count=0 ;; one) count=1 ;; *) count=3 ;; esac
code=
i=0
for version in v1.0 v2.0 v2.1; do
  code+="using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\Microsoft\\Help\\$version\")) "
  if [ $i -lt $count ]; then
    code+="key.SetValue(\"HelpLibManagerPath\", @\"$tools/HelpLibManager.exe\");"
  else
    code+="key.DeleteValue(\"HelpLibManagerPath\", false);"
  fi
  i=$((i + 1))
done
csharp -e "$code"
echo "Help viewers registered: ${1:-all}"
