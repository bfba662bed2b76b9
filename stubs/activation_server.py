#!/usr/bin/env python3
"""Stand-in for the activation server, which cannot be had here.

A small SOAP web service on this machine at the path of the client's setting
(http://localhost:8731/activation/activation.asmx in src/App.config). It reads the serial number
and machine hash of each Activate or Deactivate request and always refuses, answering with the
error report that the client's LicenceParser reads (Title, Description, Help, ManualButton).

Start: python3 stubs/activation_server.py [port]   (port 8731 by default, bound to 127.0.0.1)
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from xml.etree import ElementTree
from xml.sax.saxutils import escape

PATH = '/activation/activation.asmx'
SERVICE = 'http://zalrilio.example/licensing/activation'
SOAP = 'http://schemas.xmlsoap.org/soap/envelope/'


def refusal(serial_number, machine_hash):
    return ('<Error><Title>Activation refused</Title>'
            '<Description><p>The activation server refused serial number <b>%s</b> '
            'for the computer %s.</p></Description>'
            '<Help>http://localhost/activation/help</Help>'
            '<ManualButton show="true" /></Error>' % (escape(serial_number), escape(machine_hash)))


class ActivationHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path != PATH:
            self.send_error(404)
            return
        body = self.rfile.read(int(self.headers.get('Content-Length', '0')))
        try:
            call = ElementTree.fromstring(body).find('{%s}Body' % SOAP)[0]
            request = ElementTree.fromstring(call.findtext('{%s}request' % SERVICE))
        except (ElementTree.ParseError, IndexError, TypeError):
            self.send_error(400)
            return
        method = call.tag.split('}')[1]
        answer = refusal(request.findtext('data/serialnumber', ''), request.findtext('data/machinehash', ''))
        reply = ('<?xml version="1.0" encoding="utf-8"?>'
                 '<soap:Envelope xmlns:soap="%s"><soap:Body><%sResponse xmlns="%s"><%sResult>%s</%sResult>'
                 '</%sResponse></soap:Body></soap:Envelope>'
                 % (SOAP, method, SERVICE, method, escape(answer), method, method)).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


if __name__ == '__main__':
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8731
    HTTPServer(('127.0.0.1', port), ActivationHandler).serve_forever()
