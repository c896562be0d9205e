#!/bin/bash
# Builds everything, then runs all tests with the xunit runner copied into the test output folder.
set -e
cd "$(dirname "$0")"
dotnet build SwitchBMP.slnx
cd tests/bin/Debug
PATH="$PWD:$PATH" MONO_IOMAP=all mono xunit.console.exe Tests.dll -noappdomain -parallel none -xml results.xml
