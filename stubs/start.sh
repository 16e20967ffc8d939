#!/usr/bin/env bash
# Stand-in for the controller's drives: lays the sample files of stubs/ under each Windows path
# that the mode reads and that is still missing (under Mono on Linux each path is one file name in
# the folder controller/), then starts the program there with the mode.
# Usage: stubs/start.sh [D|R|P|S]
set -e
here=$(cd "$(dirname "$0")" && pwd)
exe="$here/../src/bin/Debug/net48/NetworkInstall.exe"
[ -f "$exe" ] || dotnet build "$here/../src"
mkdir -p "$here/../controller"
cd "$here/../controller"
lay() { [ -e "$2" ] || cp "$here/$1" "$2"; }
kli='C:\KRC\ROBOTER\Config\User\Common\KLIConfig.xml'
user='C:\KRC\ROBOTER\Config\User\Common\EthernetKRL.xml'
uninst='C:\KRC_OPTION\EthernetKRL\REINST\Internat\KrcSetup\Krc\Roboter\Config\User\Common\EthernetKRL.xml'
case "${1:-}" in
  D) lay UserConfig.xml "$uninst"
     lay KLIConfig.xml "$kli" ;;
  R) lay UserConfig.xml "$uninst"
     lay KLIConfig.xml "$kli"
     lay KLIConfig.xml 'C:\KRC_OPTION\EthernetKRL\REINST\Internat\KLI\KLIConfig.xml'
     lay UserConfig.xml 'C:\KRC_OPTION\EthernetKRL\REINST\Internat\KLI\EthernetKRL.xml' ;;
  P) lay UserConfig.xml 'D:\LANDALIA_OPT\EthernetKRL\INTERNAT\KRCSETUP\KRC\Roboter\Config\User\Common\EthernetKRL.xml'
     lay KLIConfig.xml "$kli" ;;
  S) lay UserConfig.xml "$user"
     lay KLIConfig.xml "$kli"
     lay KLIConfig.xml 'C:\KRC_OPTION\EthernetKRLtmp\PREPNET\KLIConfig.xml'
     lay UserConfig.xml 'C:\KRC_OPTION\EthernetKRLtmp\PREPNET\EthernetKRL.xml' ;;
  *) lay UserConfig.xml "$user"
     lay KLIConfig.xml "$kli" ;;
esac
exec mono "$exe" "$@"
