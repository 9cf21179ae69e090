#!/usr/bin/env python3
"""Stand-in for the BarrierFrame engine service, the program behind the window of class BFENGINECLASS that the console
notifies (3025: a delivery was recorded, 3026: log deletion settings changed) and that commands the managed PCs.
That service is not rebuilt: this process only is that window for the Windows API stand-in (stubs/win32) and records
every message it receives, one line each, in $BF_WORK/engine.log:
    <time>\tSendMessage\tmsg=3025\twParam=0\tlParam=0
Requests, one line per connection on 127.0.0.1:$BF_ENGINE_PORT (the class and caption as "-" for NULL or "=text"):
    FIND\t<class>\t<caption>                      -> the window handle, 0 for any other window
    SEND|POST\t<hwnd>\t<msg>\t<wParam>\t<lParam>   -> "<1 if hwnd is this window> <result>"
"""
import os
import socketserver
import time

CLASS = "BFENGINECLASS"
# Outside the range of X window ids (29 bits), so it never stands for one of the programs' own windows.
HWND = 0x40000000 | (os.getpid() & 0x3FFFFFFF)
LOG = os.path.join(os.environ.get("BF_WORK", "."), "engine.log")


class Window(socketserver.StreamRequestHandler):
    def handle(self):
        line = self.rfile.readline()
        if not line:
            return
        f = line.decode("utf-8", "replace").rstrip("\r\n").split("\t")
        if f[0] == "FIND" and len(f) == 3:
            # A NULL caption matches any; the engine window has an empty caption.
            found = f[1] == "=" + CLASS and f[2] in ("-", "=")
            answer = str(HWND if found else 0)
        elif f[0] in ("SEND", "POST") and len(f) == 5:
            mine = int(f[1]) == HWND
            if mine:
                kind = "SendMessage" if f[0] == "SEND" else "PostMessage"
                with open(LOG, "a", encoding="utf-8") as log:
                    log.write("%s\t%s\tmsg=%s\twParam=%s\tlParam=%s\n"
                              % (time.strftime("%Y-%m-%d %H:%M:%S"), kind, f[2], f[3], f[4]))
            answer = "%d %d" % (1 if mine else 0, 1 if mine and f[0] == "POST" else 0)
        else:
            answer = "0"
        self.wfile.write((answer + "\n").encode())


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    Server(("127.0.0.1", int(os.environ.get("BF_ENGINE_PORT", "53025"))), Window).serve_forever()
