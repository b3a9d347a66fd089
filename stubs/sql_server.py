#!/usr/bin/env python3
"""Stand-in for SQL Server, which no registry serves here.

Speaks enough TDS 7.4 for System.Data.SqlClient on 127.0.0.1 and runs each statement on SQLite:
one in-memory database that every connection shares. Takes the login in clear (no encryption),
SQL batches and RPC sp_executesql with its parameters (SQLite takes @name as it is); answers with
INTN 8, FLTN 8 or NVARCHAR columns, or an ERROR token. Offers SysObjects (Name, XType 'U' for
each table) and drops the "[db].." prefix before it. No more of T-SQL than that.
Usage: python3 stubs/sql_server.py PORT
"""
import re
import socketserver
import sqlite3
import struct
import sys
import threading

DB = sqlite3.connect(":memory:", check_same_thread=False, isolation_level=None)
DB.execute("CREATE VIEW SysObjects AS SELECT name AS Name, 'U' AS XType FROM sqlite_master WHERE type = 'table'")
LOCK = threading.Lock()
COLLATION = b"\x09\x04\xd0\x00\x34"  # Latin1_General, case-insensitive
DONE, DONEPROC = 0xFD, 0xFE
DONE_ERROR, DONE_COUNT = 0x02, 0x10
SELECT, INSERT = 0xC1, 0xC3


def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return b"\xe3" + struct.pack("<H", len(body)) + body


def done(token, status, cmd, count):
    return bytes([token]) + struct.pack("<HHQ", status, cmd, count)


def error(message):
    body = struct.pack("<iBB", 50000, 1, 16) + us_varchar(message) + b_varchar("sqlstub") + b_varchar("") + struct.pack("<i", 1)
    return b"\xaa" + struct.pack("<H", len(body)) + body


def column_type(values):
    """INTN 8 where every value is a whole number, FLTN 8 where every one is a number, else NVARCHAR."""
    present = [v for v in values if v is not None]
    if present and all(isinstance(v, int) for v in present):
        return "int"
    if present and all(isinstance(v, (int, float)) for v in present):
        return "float"
    return "text"


def column_value(kind, value):
    if value is None:
        return b"\xff\xff" if kind == "text" else b"\x00"
    if kind == "int":
        return b"\x08" + struct.pack("<q", value)
    if kind == "float":
        return b"\x08" + struct.pack("<d", value)
    data = str(value).encode("utf-16-le")[:8000]
    return struct.pack("<H", len(data)) + data


def run(sql, params, done_token):
    """Runs one statement and returns its reply tokens."""
    sql = re.sub(r"(\[(?:[^\]]|\]\])*\])?\.\.(?=\w)", "", sql)
    try:
        with LOCK:
            cursor = DB.execute(sql, params)
            rows = cursor.fetchall()
            description, rowcount = cursor.description, cursor.rowcount
    except sqlite3.Error as e:
        return error(str(e)) + done(done_token, DONE_ERROR, 0, 0)
    if description is None:
        status = DONE_COUNT if rowcount >= 0 else 0
        return done(done_token, status, INSERT, max(rowcount, 0))
    kinds = [column_type([row[i] for row in rows]) for i in range(len(description))]
    out = b"\x81" + struct.pack("<H", len(description))
    for kind, column in zip(kinds, description):
        out += struct.pack("<IH", 0, 0x0001)  # user type, nullable
        out += {"int": b"\x26\x08", "float": b"\x6d\x08"}.get(kind, b"\xe7\x40\x1f" + COLLATION)
        out += b_varchar(column[0])
    for row in rows:
        out += b"\xd1" + b"".join(column_value(k, v) for k, v in zip(kinds, row))
    return out + done(done_token, DONE_COUNT, SELECT, len(rows))


class Reader:
    def __init__(self, data):
        self.data, self.at = data, 0

    def take(self, n):
        self.at += n
        return self.data[self.at - n:self.at]

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def skip_all_headers(self):
        self.take(self.unpack("<I") - 4)

    def value(self):
        """One RPC parameter: TYPE_INFO, then its value."""
        kind = self.unpack("B")
        if kind in (0x26, 0x68, 0x6D):  # INTN, BITN, FLTN
            self.take(1)
            size = self.unpack("B")
            if size == 0:
                return None
            if kind == 0x6D:
                return struct.unpack("<f" if size == 4 else "<d", self.take(size))[0]
            return int.from_bytes(self.take(size), "little", signed=True)
        if kind in (0xE7, 0xEF, 0xA7, 0xAF):  # NVARCHAR, NCHAR, BIGVARCHAR, BIGCHAR
            encoding = "utf-16-le" if kind in (0xE7, 0xEF) else "cp1252"
            max_size = self.unpack("<H")
            self.take(5)
            if max_size == 0xFFFF:  # (max): chunked
                if self.unpack("<Q") == 0xFFFFFFFFFFFFFFFF:
                    return None
                data = b""
                while True:
                    size = self.unpack("<I")
                    if size == 0:
                        return data.decode(encoding)
                    data += self.take(size)
            size = self.unpack("<H")
            return None if size == 0xFFFF else self.take(size).decode(encoding)
        raise ValueError("parameter type 0x%02X is not supported" % kind)


def rpc(payload):
    r = Reader(payload)
    r.skip_all_headers()
    if r.unpack("<H") != 0xFFFF or r.unpack("<H") != 10:
        return error("only sp_executesql is supported") + done(DONEPROC, DONE_ERROR, 0, 0)
    r.take(2)  # option flags
    params = []  # @stmt and @params come first, their names may be left out
    try:
        while r.at < len(payload):
            name = r.take(r.unpack("B") * 2).decode("utf-16-le")
            r.take(1)  # status flags
            params.append((name.lstrip("@"), r.value()))
    except ValueError as e:
        return error(str(e)) + done(DONEPROC, DONE_ERROR, 0, 0)
    return run(params[0][1], dict(params[2:]), DONEPROC)


class Handler(socketserver.BaseRequestHandler):
    def receive(self, n):
        data = b""
        while len(data) < n:
            part = self.request.recv(n - len(data))
            if not part:
                raise EOFError
            data += part
        return data

    def message(self):
        """A whole request: the packets up to the one marked end of message."""
        payload = b""
        while True:
            kind, status, length = struct.unpack(">BBH", self.receive(4))
            self.receive(4)
            payload += self.receive(length - 8)
            if status & 0x01:
                return kind, payload

    def send(self, data):
        size = self.packet_size - 8
        for i, at in enumerate(range(0, len(data) or 1, size)):
            last = at + size >= len(data)
            part = data[at:at + size]
            self.request.sendall(struct.pack(">BBHHBB", 0x04, 1 if last else 0, len(part) + 8, 0, (i + 1) % 256, 0) + part)

    def handle(self):
        self.packet_size = 4096
        try:
            while True:
                kind, payload = self.message()
                if kind == 0x12:  # PRELOGIN: VERSION, ENCRYPTION not supported
                    self.send(b"\x00\x00\x0b\x00\x06\x01\x00\x11\x00\x01\xff" + b"\x0e\x00\x00\x00\x00\x00" + b"\x02")
                elif kind == 0x10:  # LOGIN7
                    asked = struct.unpack("<I", payload[8:12])[0]
                    ack = b"\x01" + b"\x74\x00\x00\x04" + b_varchar("sqlstub") + b"\x0e\x00\x00\x00"
                    self.send(b"\xad" + struct.pack("<H", len(ack)) + ack
                              + envchange(7, bytes([5]) + COLLATION, b"\x00")
                              + envchange(4, b_varchar(str(asked)), b_varchar(str(self.packet_size)))
                              + done(DONE, 0, 0, 0))
                    self.packet_size = asked
                elif kind == 0x01:  # SQL batch
                    r = Reader(payload)
                    r.skip_all_headers()
                    self.send(run(payload[r.at:].decode("utf-16-le"), {}, DONE))
                elif kind == 0x03:  # RPC
                    self.send(rpc(payload))
                elif kind == 0x06:  # attention
                    self.send(done(DONE, 0x20, 0, 0))
                else:
                    self.send(error("request type 0x%02X is not supported" % kind) + done(DONE, DONE_ERROR, 0, 0))
        except (EOFError, ConnectionError):
            pass


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


if __name__ == "__main__":
    Server(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
