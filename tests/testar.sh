#!/usr/bin/env bash
# Tests of the launcher: builds it, then starts the exe under Mono as a user does (30 s each: a
# message box where none is due would wait for ever). Run it as `xvfb-run -a bash tests/testar.sh`.
set -u
cd "$(dirname "$0")/.."
export MONO_IOMAP=all PATH="$PWD/stubs:$PWD/.tools:$PATH"
tmp=$(mktemp -d)
# The exe of job 3, embedding nothing, then the usual one.
dotnet build src -nologo -v q -p:ProgramaDir= -o "$tmp/sem" >/dev/null && dotnet build src -nologo -v q >/dev/null || exit 1
saida=$PWD/src/bin/Debug/net48
passed=0 failed=0

confere() { # name, what came, what was expected
  if [ "$2" = "$3" ]; then passed=$((passed + 1)); echo "ok: $1"
  else failed=$((failed + 1)); printf 'FALHOU: %s\n[%s]\n!= [%s]\n' "$1" "$2" "$3"; fi
}

# Copies the exe alone into a new folder.
sozinho() { local d; d=$(mktemp -d "$tmp/XXXX"); cp "$1/Instalar Publicador.exe" "$d/"; echo "$d/Instalar Publicador.exe"; }

# Starts the exe with the given environment, closes its "Publicador Facebook" window with Return and
# prints "janela" when there was one, then what the exe and whatever it started printed.
com_janela() {
  local exe=$1 w; shift
  env "$@" mono "$exe" &
  w=$(timeout 30 xdotool search --sync --name "Publicador Facebook" | head -1)
  if [ -n "$w" ]; then echo janela; xdotool windowfocus --sync "$w" key Return 2>/dev/null; else kill $!; fi
  wait
}

confere "instalador ao lado do exe" "$(timeout 30 mono "$saida/Instalar Publicador.exe")" \
  "$saida/programa/instalador/instalar-janela.ps1
$saida/programa/instalador"

mkdir "$tmp/temp"
veio=$(TMPDIR=$tmp/temp timeout 30 mono "$(sozinho "$saida")")
pasta=$(ls -d "$tmp/temp"/PublicadorInstalador-*)
[[ $pasta =~ /PublicadorInstalador-[0-9a-f]{8}$ ]] && [ ! -e "$pasta/programa.zip" ] || veio="$veio ($pasta)"
confere "exe sozinho extrai o programa.zip" "$veio" "$pasta/programa/instalador/instalar-janela.ps1
$pasta/programa/instalador"

confere "sem instalador nem programa.zip" "$(com_janela "$(sozinho "$tmp/sem")")" janela
touch "$tmp/arquivo"
confere "falha ao preparar a pasta temporaria" "$(com_janela "$(sozinho "$saida")" TMPDIR="$tmp/arquivo")" janela
confere "powershell.exe ausente" "$(com_janela "$saida/Instalar Publicador.exe" PATH=/usr/bin:/bin)" janela

rm -rf "$tmp"
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
