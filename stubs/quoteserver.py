#!/usr/bin/env python3
"""Stand-in for the Yahoo and MSN quote servers: a small HTTP proxy on 127.0.0.1 that PM
reaches through the http_proxy environment variable. It answers from quotedata.csv beside it:
  the quotes CSV (download.finance.yahoo.com/d/quotes.csv?s=A+B&f=sl1d1t1c1ohgv), a line each symbol;
  the MSN stock page (www.msn.com/.../stockdetails/fi-126.1.<SYMBOL>.NAS), one line of that form;
  the portfolio download (query1.finance.yahoo.com/.../portfolio/download), a header and every symbol.
Usage: quoteserver.py [port], 8642 by default."""
import csv, datetime, os, re, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "quotedata.csv")


def quotes():
    with open(DATA, newline="") as f:
        return {row["symbol"]: row for row in csv.DictReader(l for l in f if not l.startswith("#"))}


def line(symbol, data, quote='"'):
    """symbol, last price, date, time, change, open, high, low, volume; N/A for an unknown symbol."""
    row = data.get(symbol)
    if row is None:
        return '%s%s%s,0.00,"N/A","N/A",N/A,N/A,N/A,N/A,N/A' % (quote, symbol, quote)
    now = datetime.datetime.now()
    return '%s%s%s,%s,"%d/%d/%d","%d:%02d%s",%s,%s,%s,%s,%s' % (
        quote, symbol, quote, row["last"], now.month, now.day, now.year,
        (now.hour - 1) % 12 + 1, now.minute, "am" if now.hour < 12 else "pm",
        row["change"], row["open"], row["high"], row["low"], row["volume"])


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        data = quotes()
        msn = re.search(r"/stockdetails/fi-126\.1\.([^/?]+)\.NAS", url.path, re.IGNORECASE)
        if url.path.endswith("/d/quotes.csv"):
            symbols = parse_qs(url.query).get("s", [""])[0].split()
            body = [line(s.upper(), data) for s in symbols]
        elif msn:
            body = [line(msn.group(1).upper(), data)]
        elif url.path.endswith("/portfolio/download"):
            body = ["Symbol,Current Price,Date,Time,Change,Open,High,Low,Volume"]
            body += [line(s, data, "") for s in data]
        else:
            self.send_error(404)
            return
        payload = ("\r\n".join(body) + "\r\n").encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/csv")
        self.send_header("Content-Length", str(len(payload)))
        self.end_headers()
        self.wfile.write(payload)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8642
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
