#!/usr/bin/env python3
"""Stand-in for the UIF service, the unit-management server that Bits.UIFService.UIF calls.

A plain replacement, not the real server: it answers the four SOAP operations of the client
(document/literal, namespace http://tempuri.org/) from a folder, and serves that folder's files over
HTTP GET with Content-Length, Last-Modified and byte ranges. The folder holds:
  units/<unitID>/Jobs.xml         the unit's Jobs element (Job: JobID, State, StatusCode, Action, Data)
  units/<unitID>/unit.xml         the unit's configuration, named by GetConfiguration
  editions/<editionID>/<any>.edd  the edition config, named by GetBitsAndPieces2Configuration
  heartbeat.log                   written here: one line per Heartbeat, the unit ID and its payload
Usage: uif.py PORT FOLDER   (listens on 127.0.0.1 only)
"""
import email.utils
import glob
import os
import sys
import urllib.parse
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

NS = "http://tempuri.org/"
FOLDER = ""


def url_of(base, path):
    return base + urllib.parse.quote(os.path.relpath(path, FOLDER).replace(os.sep, "/"))


def operation(name, args, base):
    """Returns (methodResult, methodPayload inner XML) for one call."""
    unit = args.get("unitID", "")
    unit_folder = os.path.join(FOLDER, "units", unit)
    if not unit or not os.path.isdir(unit_folder):
        return "Unknown unit " + unit, ""
    if name == "Jobs":
        jobs = os.path.join(unit_folder, "Jobs.xml")
        return "OK", open(jobs, encoding="utf-8").read() if os.path.exists(jobs) else "<Jobs/>"
    if name == "GetConfiguration":
        config = os.path.join(unit_folder, "unit.xml")
        if not os.path.exists(config):
            return "No configuration for unit " + unit, ""
        return "OK", "<ConfigurationUrl>%s</ConfigurationUrl>" % escape(url_of(base, config))
    if name == "GetBitsAndPieces2Configuration":
        edition = args.get("editionID", "")
        edds = sorted(glob.glob(os.path.join(FOLDER, "editions", glob.escape(edition), "*.edd"))) if edition else []
        if not edds:
            return "Unknown edition " + edition, ""
        return "OK", "<ConfigurationUrl>%s</ConfigurationUrl>" % escape(url_of(base, edds[0]))
    if name == "Heartbeat":
        with open(os.path.join(FOLDER, "heartbeat.log"), "a", encoding="utf-8") as log:
            log.write(unit + "\t" + args.get("payload", "").replace("\n", " ") + "\n")
        return "OK", ""
    return "Unknown operation " + name, ""


class Server(ThreadingHTTPServer):
    def handle_error(self, request, client_address):
        pass  # a client that closes early, as a GET read only for its headers does


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, *args):
        pass

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        call = ET.fromstring(body).find("{http://schemas.xmlsoap.org/soap/envelope/}Body")[0]
        name = call.tag.split("}")[-1]
        args = {child.tag.split("}")[-1]: child.text or "" for child in call}
        result, payload = operation(name, args, "http://%s/" % self.headers.get("Host"))
        reply = ('<?xml version="1.0" encoding="utf-8"?>'
                 '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
                 '<{0}Response xmlns="{1}"><{0}Result><methodResult xmlns="">{2}</methodResult>'
                 '<methodPayload xmlns="">{3}</methodPayload></{0}Result></{0}Response>'
                 '</soap:Body></soap:Envelope>').format(name, NS, escape(result), payload).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def do_HEAD(self):
        self.do_GET(head=True)

    def do_GET(self, head=False):
        relative = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path).replace("\\", "/").lstrip("/")
        path = os.path.realpath(os.path.join(FOLDER, relative))
        if not path.startswith(os.path.realpath(FOLDER) + os.sep) or not os.path.isfile(path):
            self.send_error(404)
            return
        size = os.path.getsize(path)
        start, end, status = 0, size - 1, 200
        ranges = self.headers.get("Range", "")
        if ranges.startswith("bytes=") and size > 0:
            first, _, last = ranges[6:].split(",")[0].partition("-")
            if first:
                start, end = int(first), min(int(last), size - 1) if last else size - 1
            elif last:
                start = max(size - int(last), 0)
            if start > end:
                self.send_response(416)
                self.send_header("Content-Range", "bytes */%d" % size)
                self.send_header("Content-Length", "0")
                self.end_headers()
                return
            status = 206
        self.send_response(status)
        self.send_header("Content-Length", str(end - start + 1))
        self.send_header("Last-Modified", email.utils.formatdate(os.path.getmtime(path), usegmt=True))
        self.send_header("Accept-Ranges", "bytes")
        if status == 206:
            self.send_header("Content-Range", "bytes %d-%d/%d" % (start, end, size))
        self.end_headers()
        if not head:
            with open(path, "rb") as f:
                f.seek(start)
                self.wfile.write(f.read(end - start + 1))


if __name__ == "__main__":
    FOLDER = os.path.abspath(sys.argv[2])
    Server(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
