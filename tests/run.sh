#!/usr/bin/env bash
# Builds NetworkReset, then runs each of its jobs under mono, as root, in a network namespace of its own
# with a veth pair (nr0, nr1), so that the machine's own interfaces are never touched.
set -u
cd "$(dirname "$0")/.."
dotnet build src/NetworkReset -nologo -v q || exit 1
exe=src/NetworkReset/bin/Debug/net48/NetworkReset.exe
ns=nrtest$$
ip netns add $ns || exit 1
trap 'ip netns del $ns' EXIT
ip -n $ns link add nr0 address 02:00:00:00:0a:01 type veth peer name nr1 address 02:00:00:00:0b:02
passed=0 failed=0

run() { out=$(ip netns exec $ns mono $exe "$@" </dev/null 2>&1); }
set_link() { ip -n $ns link set dev $1 $2; }
is_up() { ip -n $ns -o link show dev $1 | grep -Eq '[<,]UP[,>]'; }
has() { printf '%s\n' "$out" | grep -qxF -- "$1"; }
check() {
    if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; printf '%s\n' "$out"; fi
}

run
check "no argument prints the usage" 'has "可用参数为:" && has "按任意键退出..." && ! has "操作已完成"'

run list
check "list names each adapter with a MAC" 'has "Name:nr0" && has "MAC:02:00:00:00:0A:01" && has "Name:nr1" && has "MAC:02:00:00:00:0B:02" && ! has "Name:lo"'

set_link nr0 down; run mac 02:00:00:00:0A:01
check "mac resets the adapter" 'has "正在重置:nr0" && is_up nr0'

set_link nr0 down; run name nr0
check "name resets the adapter" 'has "正在重置:nr0" && is_up nr0'

set_link nr0 up; run dismac 02:00:00:00:0A:01
check "dismac disables the adapter" 'has "正在停止:nr0" && ! is_up nr0'

set_link nr0 up; run disname nr0
check "disname disables the adapter" 'has "正在停止:nr0" && ! is_up nr0'

set_link nr0 down; run enmac 02:00:00:00:0A:01
check "enmac enables the adapter" 'has "正在启用:nr0" && is_up nr0'

set_link nr0 down; run enname nr0
check "enname enables the adapter" 'has "正在启用:nr0" && is_up nr0'

# the paths the jobs rest on
set_link nr0 up; run dismac 02:00:00:00:0A:99
check "a MAC that no adapter has changes nothing" 'has "未找到对应的MAC地址网卡" && ! has "操作已完成" && is_up nr0'

run mac
check "a command without its second argument is refused" 'has "执行时发生了错误:参数错误" && has "操作已完成"'

set_link nr0 up; run dismac 02:00:00:00:0a:01
check "a MAC in lower case is found" 'has "正在停止:nr0" && ! is_up nr0'

run enname NR0
check "a name in another case is found" 'has "正在启用:NR0" && is_up nr0'

run enname lo
check "loopback, not a LAN connection, is left alone" '! has "正在启用:lo" && ! is_up lo'

echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
