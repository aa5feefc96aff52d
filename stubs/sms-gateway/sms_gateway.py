#!/usr/bin/env python3
"""Stand-in for the SMS gateway, an outside service that can't be had here.

Listens on loopback, takes what webcommon.smsMessageSend posts (type, mobile, message), appends
each mobile and message to a file, so that a person or a test can read the OTP, and answers with
the message's number. Usage: sms_gateway.py PORT FILE
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

port, path = int(sys.argv[1]), sys.argv[2]
sent = 0


class Gateway(BaseHTTPRequestHandler):
    def do_POST(self):
        global sent
        form = parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode())
        mobile, message = form.get("mobile", [""])[0], form.get("message", [""])[0]
        if not mobile or not message:
            self.answer(400, {"status": "error", "reason": "mobile and message are required"})
            return
        sent += 1
        with open(path, "a") as log:
            log.write(json.dumps({"id": sent, "mobile": mobile, "message": message}) + "\n")
        self.answer(200, {"status": "sent", "id": sent})

    def answer(self, code, body):
        data = json.dumps(body).encode()
        self.send_response(code)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


ThreadingHTTPServer(("127.0.0.1", port), Gateway).serve_forever()
