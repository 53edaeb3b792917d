#!/usr/bin/env bash
# Builds the installer and the stand-ins in stubs/, runs the installer under Mono with a fresh
# service database per case, and reads that database: the program's exit code is always 0.
set -u
cd "$(dirname "$0")/.."
dotnet build -v q src >/dev/null && dotnet build -v q stubs >/dev/null || exit 1
gcc -shared -fPIC -Wall -o stubs/bin/libadvapi32.so stubs/advapi32.c || exit 1
export LD_LIBRARY_PATH=$PWD/stubs/bin MONO_PATH=$PWD/stubs/bin
exe=$PWD/src/bin/Debug/net48/BExPrecServiceInstaller.exe
tab=$'\t'
installed="SAPBWPrecalculationService${tab}SAP BW Precalculation Service 7.0${tab}16${tab}3${tab}1${tab}\"*/net48\\\\BExPreCalcWindowsService.exe\"${tab}running"
passed=0 failed=0

fresh() { export SCM_DATABASE=$(mktemp -d)/services.db; }
run() { mono "$exe" "$@" >/dev/null 2>&1; }
check() { # a case's name, then a test that must hold
    if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi
}

fresh; run
check "install records the service, running" '[[ $(cat "$SCM_DATABASE") == $installed ]]'
cp "$SCM_DATABASE" "$SCM_DATABASE.before"; run
check "a second install leaves the database as it was" 'cmp -s "$SCM_DATABASE" "$SCM_DATABASE.before"'

fresh; dir="${SCM_DATABASE%/*}/Program Files"; mkdir "$dir"; cp "$exe" "$dir"; exe="$dir/${exe##*/}" run
check "a folder with a space: the path is quoted whole" '[[ $(cut -f6 "$SCM_DATABASE") == \"*"/Program Files\\BExPreCalcWindowsService.exe\"" ]]'

fresh; run uninstall install
check "the last argument counts" '[[ $(cat "$SCM_DATABASE") == $installed ]]'

export SCM_DATABASE=$(mktemp -d)/missing/services.db; run
check "no database: exit 0, nothing written" '[ $? = 0 ] && [ ! -e "${SCM_DATABASE%/*}" ]'

fresh; run; run Uninstall  # waits 60 s
check "uninstall stops and deletes the service" '[ $? = 0 ] && [ -e "$SCM_DATABASE" ] && [ ! -s "$SCM_DATABASE" ]'

fresh; printf 'Other\tOther\t16\t3\t1\tother.exe\trunning\n' > "$SCM_DATABASE"; cp "$SCM_DATABASE" "$SCM_DATABASE.before"; run uninstall
check "uninstall with nothing installed: exit 0, database as it was" '[ $? = 0 ] && cmp -s "$SCM_DATABASE" "$SCM_DATABASE.before"'

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
