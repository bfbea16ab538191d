#!/bin/sh
# Stand-in for POS for .NET's own installer. Run it once in the working directory every part uses
# (MONO_REGISTRY_PATH, when set, chooses Mono's registry folder). It leaves what that installer leaves:
# HKLM\SOFTWARE\POSfor.NET\ControlAssemblies (the setup tool adds the service-object folders to it), the
# uninstall entry the installer (002) looks for, and the configuration folder. MONO_IOMAP maps the Windows
# name of Configuration.xml when the file is opened but not in File.Exists or File.Delete, so the file is
# kept under that name in the working directory and the folder's Configuration.xml links to it.
set -e
csharp -e 'var lm = Microsoft.Win32.Registry.LocalMachine;
lm.CreateSubKey(@"SOFTWARE\POSfor.NET\ControlAssemblies");
lm.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\POSfor.NET").SetValue("DisplayName", "Microsoft POS for .NET 1.14.1");' >/dev/null
dir="C:/ProgramData/Microsoft/Point Of Service/Configuration"
file='C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml'
mkdir -p "$dir"
if [ -f "$dir/Configuration.xml" ] && [ ! -L "$dir/Configuration.xml" ]; then mv "$dir/Configuration.xml" "$file"; fi
ln -sfn "../../../../../$file" "$dir/Configuration.xml"
