#!/usr/bin/env python3
"""Stand-in for the Web Companion download server and the analytics service, on 127.0.0.1.

GET /WebCompanion.zip answers a zip of the stand-in WebCompanion.exe (stubs/WebCompanion's build
output); a POST to any path is answered 200 {} and printed with its path, query and body."""
import argparse, glob, io, os, zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))


def package():
    found = glob.glob(os.path.join(HERE, "WebCompanion", "bin", "*", "net48", "WebCompanion.exe"))
    if not found:
        raise FileNotFoundError("build the stand-in first: dotnet build stubs/WebCompanion")
    data = io.BytesIO()
    with zipfile.ZipFile(data, "w") as archive:
        archive.write(max(found, key=os.path.getmtime), "WebCompanion.exe")
    return data.getvalue()


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body, kind):
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        if urlsplit(self.path).path != "/WebCompanion.zip":
            return self.answer(404, b"not found", "text/plain")
        self.answer(200, package(), "application/zip")

    def do_POST(self):
        url = urlsplit(self.path)
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        print("POST %s query=%s body=%s" % (url.path, url.query, body.decode("utf-8", "replace")), flush=True)
        self.answer(200, b"{}", "application/json")


if __name__ == "__main__":
    parser = argparse.ArgumentParser(description=__doc__)
    parser.add_argument("--port", type=int, default=8080)
    port = parser.parse_args().port
    print("serving on 127.0.0.1:%d" % port, flush=True)
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
