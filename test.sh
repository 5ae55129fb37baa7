#!/usr/bin/env bash
# The test command: installs the Debian packages that are missing, builds, serves a copy of web/ (tests/site, with its
# own database from db/schema.sql and tests/data.sql) on http://127.0.0.1:8081/, runs the tests in tests/ against it
# with xunit.console under Mono, stops that site and exits with the runner's code. web/App_Data is never touched.
set -euo pipefail
cd "$(dirname "${BASH_SOURCE[0]}")"
PORT=8081
SITE=tests/site

bash start.sh packages
dotnet build src/Welririx.Billing.csproj -nologo -v quiet
dotnet build tests/Welririx.Billing.Tests.csproj -nologo -v quiet

rm -rf "$SITE"
mkdir -p "$SITE/App_Data"
tar -C web --exclude=./App_Data -cf - . | tar -C "$SITE" -xf -
cat db/schema.sql $([ -f tests/data.sql ] && echo tests/data.sql) | sqlite3 -bail "$SITE/App_Data/billing.db"

runner=$(dotnet msbuild tests/Welririx.Billing.Tests.csproj -getProperty:PkgXunit_runner_console)/tools/net48/xunit.console.exe
trap 'bash start.sh stop $PORT' EXIT
trap 'exit 130' INT TERM
bash start.sh serve "$SITE" $PORT

rm -f tests/bin/results.xml
set +e
TEST_BASE_URL=http://127.0.0.1:$PORT/ mono "$runner" \
  tests/bin/Debug/net48/Welririx.Billing.Tests.dll -parallel none -noshadow -xml tests/bin/results.xml
rc=$?
set -e
count() { grep -o "<assembly [^>]* $1=\"[0-9]*\"" tests/bin/results.xml 2>/dev/null | sed 's/.*="\([0-9]*\)"/\1/' || echo 0; }
echo "$(count passed) passed, $(count failed) failed"
exit $rc
