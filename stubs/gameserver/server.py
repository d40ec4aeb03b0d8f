#!/usr/bin/env python3
"""Stand-in for the game's server: a plain HTTPS server on localhost that serves the few pages and
API calls the client makes. It holds one character's artifacts in memory, loaded from
artifacts.json beside it, and logs each request. The port is GAME_PORT (8443 by default)."""
import http.server
import json
import os
import ssl
import urllib.parse
import uuid
from xml.sax.saxutils import quoteattr

HERE = os.path.dirname(os.path.abspath(__file__))
PORT = int(os.environ.get("GAME_PORT", "8443"))
ATTRIBUTES = ("id", "artikul_id", "picture", "cnt", "weight", "slot_id", "slot_num", "dest_slot_id")
SESSION = "session=" + uuid.uuid4().hex

with open(os.path.join(HERE, "artifacts.json"), encoding="utf-8") as f:
    ARTIFACTS = json.load(f)
with open(os.path.join(HERE, "blank.png"), "rb") as f:
    BLANK = f.read()


class Handler(http.server.BaseHTTPRequestHandler):
    def answer(self, code, body, content_type="text/html; charset=utf-8", cookie=None):
        self.send_response(code)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        if cookie:
            self.send_header("Set-Cookie", cookie + "; Path=/")
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        query = dict(urllib.parse.parse_qsl(url.query))
        logged_in = SESSION in self.headers.get("Cookie", "")
        if url.path == "/":
            page = "<html><head><title>Игра</title></head><body>Персонаж в игре</body></html>"
            self.answer(200, page.encode("utf-8"), cookie=SESSION)
        elif url.path == "/user_conf.php" and query.get("mode") == "artifacts":
            if not logged_in:
                return self.answer(403, b"<error>not logged in</error>", "text/xml")
            items = "".join("<artifact %s/>" % " ".join("%s=%s" % (name, quoteattr(str(a[name]))) for name in ATTRIBUTES)
                            for a in ARTIFACTS)
            self.answer(200, ("<artifacts>%s</artifacts>" % items).encode("utf-8"), "text/xml; charset=utf-8")
        elif url.path == "/action_run.php":
            self.answer(200, self.action(query.get("code"), query.get("artifact_id"), query.get("in[slot_num]")).encode("utf-8"), "text/xml")
        elif url.path.startswith("/images/data/artifacts/"):
            self.answer(200, BLANK, "image/png")
        else:
            self.answer(404, b"not found")

    def action(self, code, artifact_id, slot_num):
        artifact = next((a for a in ARTIFACTS if str(a["id"]) == artifact_id), None)
        if artifact is None:
            return "<error>no such artifact</error>"
        if code == "PUT_ON":
            slot_num = int(slot_num or 0)
            for worn in ARTIFACTS:
                if worn["slot_id"] == artifact["dest_slot_id"] and worn["slot_num"] == slot_num:
                    worn["slot_id"] = ""
            artifact["slot_id"], artifact["slot_num"] = artifact["dest_slot_id"], slot_num
        elif code == "PUT_OFF":
            artifact["slot_id"] = ""
        else:
            return "<error>unknown action</error>"
        return "<ok/>"


if __name__ == "__main__":
    server = http.server.ThreadingHTTPServer(("localhost", PORT), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(os.path.join(HERE, "cert.pem"), os.path.join(HERE, "key.pem"))
    server.socket = context.wrap_socket(server.socket, server_side=True)
    print("game server stand-in on https://localhost:%d/" % PORT, flush=True)
    server.serve_forever()
