#!/usr/bin/env python3
"""Stand-in for the activation server (not the real one): it refuses every activation.

Listens on 127.0.0.1 at the port given on the command line and answers every GET, whatever its
query (idProduct, key, name, firma, email), with the body UngueltigerKey, the name of the
EActivationResult for an invalid key. It keeps no keys and never answers AktivierungErfolgreich.

    python3 stubs/activation_server.py 8765
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def do_GET(self):
        body = b"UngueltigerKey"
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Refuse)
    print("ready", flush=True)
    server.serve_forever()
