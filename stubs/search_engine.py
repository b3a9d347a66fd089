#!/usr/bin/env python3
"""Stand-in for the 神马 search engine (m.sm.cn), which can't be reached from here.

A small HTTP server on 127.0.0.1 that the program reaches as its HTTP proxy
(http_proxy=http://127.0.0.1:PORT), so the rules file keeps the engine's real address.
  GET /s?q=KEYWORD   result page for the sites in sites.txt that contain the keyword,
                     most occurrences first, in the layout that src/AdminSeo.xml reads
  GET /link?url=X    the engine's redirect link: 302 to X
Usage: python3 stubs/search_engine.py PORT
"""
import html
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, urlsplit

SITES = os.path.join(os.path.dirname(os.path.abspath(__file__)), "sites.txt")


def load_sites():
    with open(SITES, encoding="utf-8") as f:
        return [line.rstrip("\n").split("\t") for line in f if line.strip()]


def search(keyword):
    """Sites whose title or text holds the keyword, most occurrences first."""
    counted = []
    for address, title, text in load_sites():
        n = (title + " " + text).lower().count(keyword.lower())
        if n:
            counted.append((n, address, title, text))
    counted.sort(key=lambda site: -site[0])
    return [site[1:] for site in counted]


def result_page(host, keyword):
    blocks = []
    for address, title, text in search(keyword):
        shown = address.split("://", 1)[-1]
        link = "http://%s/link?url=%s" % (host, quote(address, safe=""))
        blocks.append('<div class="result"><h3><a href="%s">%s</a></h3><p>%s</p>'
                      '<p class="showurl"><span>%s</span></p></div>'
                      % (html.escape(link), html.escape(title), html.escape(text), html.escape(shown)))
    k = html.escape(keyword)
    return ('<!DOCTYPE html>\n<html><head><meta charset="utf-8">\n<title>%s - 神马搜索</title></head>\n'
            '<body><form action="/s"><input name="q" value="%s"></form>\n%s\n</body></html>\n'
            % (k, k, "\n".join(blocks)))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        host = url.netloc or self.headers.get("Host", "m.sm.cn")
        query = parse_qs(url.query)
        if url.path == "/s" and query.get("q"):
            body = result_page(host, query["q"][0]).encode("utf-8")
            self.send_response(200)
            self.send_header("Content-Type", "text/html; charset=utf-8")
            self.send_header("Content-Length", str(len(body)))
            self.end_headers()
            self.wfile.write(body)
        elif url.path == "/link" and query.get("url"):
            self.send_response(302)
            self.send_header("Location", query["url"][0])
            self.send_header("Content-Length", "0")
            self.end_headers()
        else:
            self.send_error(404)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
