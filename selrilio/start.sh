#!/usr/bin/env bash
# Builds the terminal (selrilio), installs it into /Flash Disk as on the device, starts the
# stand-ins it talks to and runs it; the stand-ins stop when the terminal ends.
#   STANDIN_DIR   the device stand-ins' folder (default /tmp/standin): place a card there.
#   UPDATE_DIR    the update web server's folder (default $STANDIN_DIR/www): put the update
#                 files in $UPDATE_DIR/update/jwzd-800/ (downloadindex.htm and the files it lists).
#   UPDATE_NOW=1  makes this start fall in the auto-update window (AutoUpdateTime = now).
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
export STANDIN_DIR=${STANDIN_DIR:-/tmp/standin}
UPDATE_DIR=${UPDATE_DIR:-$STANDIN_DIR/www}
fd="/Flash Disk"

dotnet build "$root/build.slnx" -nologo -v q -clp:ErrorsOnly

# Install: the program, its libraries and the native stand-ins in one folder.
mkdir -p "$fd" "$STANDIN_DIR" "$UPDATE_DIR/update/jwzd-800"
for l in "/flash disk" "/FLASH DISK"; do [ -e "$l" ] || ln -s "$fd" "$l"; done
cd "$root/out"
cp selrilio.exe selrilio.exe.config CommonInterface.dll IxteLix.dll IxteLix.dll.config \
   System.Data.SqlServerCe.dll Microsoft.WindowsCE.Forms.dll lib*.so ScanOCR.exe "$fd/"
# Form4_Load shows the OCR button when cardall.dll (only looked for) and scanocr.exe are there.
ln -sf ScanOCR.exe "$fd/scanocr.exe"; touch "$fd/cardall.dll"
bash "$root/selrilio/db/makedb.sh" "$fd/sfcxdb.sdf"
# The serial ports are the terminal ends of the socat pairs made below.
sqlite3 "$fd/sfcxdb.sdf" ".parameter set @dir '$STANDIN_DIR'" \
  "UPDATE systemconfig SET serialport = @dir || '/ttyHost', chkpassword = @dir || '/ttyReader'"
bash "$root/selrilio/templates.sh" "$fd"
# The blank card face the main window draws on (pictureBox3, 320x240).
python3 - "$fd/CardShowNull-3.bmp" <<'EOF'
import os, struct, sys
w, h, f = 320, 240, sys.argv[1]
if not os.path.exists(f):
    row = b'\xff' * (w * 3)
    open(f, 'wb').write(b'BM' + struct.pack('<IHHI', 54 + len(row) * h, 0, 0, 54)
        + struct.pack('<IiiHHIIiiII', 40, w, h, 1, 24, 0, len(row) * h, 2835, 2835, 0, 0) + row * h)
EOF

# Settings: the update server's address (and the update window when asked for).
upport=8070
reg="var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(\"Drivers\\\\BuiltIn\\\\Touch\"); k.SetValue(\"UpdateHttpAddr\", \"127.0.0.1:$upport\");"
if [ "${UPDATE_NOW:-0}" = 1 ]; then
    reg="$reg k.SetValue(\"AutoUpdateTime\", System.DateTime.Now.ToString(\"HH:mm:ss\")); k.SetValue(\"UpdateDate\", \"2008-09-14\");"
fi
csharp -e "$reg k.Close();"

# Stand-ins: the centre (its default ports, HTTP on 8080 as the seed's serverip says), the print
# server when it is built, the update web server, and the serial lines (terminal end / far end).
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
mono "$root/out/center.exe" > "$STANDIN_DIR/center.log" 2>&1 & pids+=($!)
if [ -e "$root/out/printserver.exe" ]; then
    mono "$root/out/printserver.exe" --port 9080 > "$STANDIN_DIR/printserver.log" 2>&1 & pids+=($!)
fi
python3 -m http.server "$upport" --bind 127.0.0.1 --directory "$UPDATE_DIR" > "$STANDIN_DIR/update.log" 2>&1 & pids+=($!)
for tty in ttyHost ttyReader; do
    socat "pty,raw,echo=0,link=$STANDIN_DIR/$tty" "pty,raw,echo=0,link=$STANDIN_DIR/${tty}Far" & pids+=($!)
done
sleep 1

# libptyserial.so lets SerialPort open socat's pseudo-terminals (LD_PRELOAD takes no spaces).
cd "$fd"
export MONO_IOMAP=all LD_PRELOAD="$root/out/libptyserial.so"
if [ -n "${DISPLAY:-}" ]; then
    mono selrilio.exe
else
    xvfb-run -a -s "-screen 0 640x480x24" mono selrilio.exe
fi
