#!/usr/bin/env bash
# 足りないパッケージを入れ、ビルドし、全テストを実行する(失敗があれば 0 以外で終わる)
set -eu
cd "$(dirname "$0")/.."

if ! dpkg -s mono-devel xvfb xauth dovecot-pop3d openssl >/dev/null 2>&1; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel xvfb xauth dovecot-pop3d openssl
fi

dotnet build example
dotnet build tests/WinAlertForClient.Tests

tests/pop3server.sh start
trap 'tests/pop3server.sh stop' EXIT

runner="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
LANG=ja_JP.UTF-8 MONO_IOMAP=all timeout 900 xvfb-run -a mono "$runner" \
	tests/WinAlertForClient.Tests/bin/Debug/net48/WinAlertForClient.Tests.dll 2>&1 | tee /tmp/winalert-tests.log
rc=${PIPESTATUS[0]}
set -e
# xunit の集計行から "N passed, N failed" を出す
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/winalert-tests.log |
	awk '{ print $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
exit $rc
