#!/bin/sh
# 替身：升级服务器。把 updates.example 指向本机，编译升级程序的替身到 pcTools/upgrade/upgrade.exe，
# 然后在 127.0.0.1:80 上用 HTTP 提供本目录（pcTools/zxUser/config.ini、pcTools/upgrade/upgrade.exe）。需要 root。
set -e
cd "$(dirname "$0")"
grep -q "updates.example" /etc/hosts || echo "127.0.0.1 updates.example" >> /etc/hosts
dotnet build upgrade -o pcTools/upgrade
exec python3 -m http.server 80 --bind 127.0.0.1
