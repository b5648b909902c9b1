#!/usr/bin/env python3
"""Stand-in for the vendor's web server.

Answers the world clock's request for http://www.vendor.example/price.txt with the text of a
price file. The program reaches it through the http_proxy setting, so the program's code and
its address stay unchanged.

Usage: price_server.py PORT PRICE_FILE
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class PriceHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        if not self.path.endswith("/price.txt"):
            self.send_error(404)
            return
        with open(sys.argv[2], "rb") as price_file:
            body = price_file.read()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), PriceHandler).serve_forever()
