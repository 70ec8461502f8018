; Builds a small NSIS installer for the DeployForge tests, with version information.
Name "Sample App"
OutFile "SampleSetup.exe"
InstallDir "$PROGRAMFILES\SampleApp"
RequestExecutionLevel user
VIProductVersion "4.5.6.0"
VIAddVersionKey "ProductName" "Sample App"
VIAddVersionKey "CompanyName" "Contoso Labs"
VIAddVersionKey "FileVersion" "4.5.6.0"
VIAddVersionKey "ProductVersion" "4.5.6"
VIAddVersionKey "FileDescription" "Sample App Setup"
VIAddVersionKey "LegalCopyright" "Contoso Labs"
Section
  SetOutPath "$INSTDIR"
  WriteUninstaller "$INSTDIR\uninstall.exe"
SectionEnd
Section "Uninstall"
  Delete "$INSTDIR\uninstall.exe"
SectionEnd
