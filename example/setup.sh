#!/usr/bin/env bash
# Prepares what the example needs outside its own folder: a code-signing certificate, made with
# openssl and filed in the signtool stand-in's "my" store under its SHA-1 thumbprint, and the
# registry value that points at the IVI master configuration store, a new empty one in example/out;
# a strong-name key pair with its public key, made with Mono's sn; the Help 2 compiler's COM
# registration and the three help viewers' library managers, pointing at the stand-ins in
# stubs/tools.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
out="$here/out"
store="${SIGNTOOL_STORE:-$HOME/.signtool}/my"
mkdir -p "$out" "$store"

openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=Nimbus Example Code Signing" \
  -keyout "$out/signing.key" -out "$out/signing.crt" 2>/dev/null
thumbprint=$(openssl x509 -in "$out/signing.crt" -noout -fingerprint -sha1 | sed 's/.*=//; s/://g' | tr 'A-F' 'a-f')
cat "$out/signing.crt" "$out/signing.key" > "$store/$thumbprint.pem"
echo "$thumbprint" > "$out/thumbprint.txt"
echo "Code-signing certificate $thumbprint filed in $store"

echo '<IviConfigStore />' > "$out/IviConfigurationStore.xml"
csharp -e "Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\IVI Foundation\\IviConfigurationStore\", \"MasterStore\", @\"$out/IviConfigurationStore.xml\");"
echo "IVI master configuration store: $out/IviConfigurationStore.xml"

rm -f "$out/SampleDriver.snk" "$out/SampleDriver.pub"
sn -q -k "$out/SampleDriver.snk" && sn -q -p "$out/SampleDriver.snk" "$out/SampleDriver.pub"
echo "Strong-name key pair: $out/SampleDriver.snk, public key: $out/SampleDriver.pub"

tools=$(cd "$here/../stubs/tools" && pwd)
csharp -e "Microsoft.Win32.Registry.SetValue(@\"HKEY_CLASSES_ROOT\\CLSID\\{DA538D92-1049-11D2-A4B4-00104BD35090}\\LocalServer32\", \"\", @\"\"\"$tools/HxComp.exe\"\"\");"
echo "Help 2 compiler: $tools/HxComp.exe"
bash "$here/help-viewers.sh" all
