#!/usr/bin/env python3
"""Stand-in for the report API and the public-address service, on one port of 127.0.0.1.

POST /api/update takes a JSON report whatever its content type, keeps the latest one for each
Hostname, prints it and answers a line made from it; a body that is not a JSON report gets 400.
A GET of any path, the absolute form a proxy gets included, answers the caller's address.

Usage: python3 stubs/server.py PORT
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

latest = {}
counts = {}


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, text):
        body = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        self.answer(200, self.client_address[0] + "\n")

    def do_POST(self):
        if urlsplit(self.path).path != "/api/update":
            self.answer(404, "not found\n")
            return
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            report = json.loads(body)
        except ValueError:
            report = None
        if not isinstance(report, dict) or not report.get("Hostname"):
            self.answer(400, "not a JSON report\n")
            return
        host = report["Hostname"]
        latest[host] = report
        counts[host] = counts.get(host, 0) + 1
        print(json.dumps(report), flush=True)
        self.answer(200, "report %d from %s\n" % (counts[host], host))


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
