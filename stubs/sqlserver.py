"""Stand-in for Microsoft SQL Server, which can't be had here: not SQL Server.
It answers Mono's SqlClient with just the TDS 7.4 that the site uses (PRELOGIN,
LOGIN7, SQL batch, sp_executesql RPC) and runs the statements in SQLite.
Usage: python3 stubs/sqlserver.py PORT SCHEMA.sql"""
import re
import socketserver
import sqlite3
import struct
import sys
import threading

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # SQL_Latin1_General_CP1_CI_AS
db = sqlite3.connect(":memory:", check_same_thread=False, isolation_level=None)
lock = threading.Lock()


def utf16(text, width, unit=2):
    # Length-prefixed UTF-16LE: the length in characters (unit 2) or bytes (unit 1).
    data = text.encode("utf-16-le")
    return (len(data) // unit).to_bytes(width, "little") + data


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def done(status, count=0):
    return struct.pack("<BHHQ", 0xFD, status, 0, count)


def error(message):
    body = struct.pack("<IBB", 50000, 1, 16) + utf16(message, 2) + utf16("", 1) + utf16("", 1) + struct.pack("<I", 1)
    return token(0xAA, body) + done(0x02)


def prelogin(data):
    # VERSION 15.0 and ENCRYPTION = not supported, so the login goes without TLS.
    return struct.pack(">BHHBHHB", 0, 11, 6, 1, 17, 1, 0xFF) + bytes([15, 0, 0x07, 0xD0, 0, 0, 2])


def login(data):
    ack = bytes([1, 0x74, 0, 0, 4]) + utf16("sqlserver.py", 1) + bytes([15, 0, 0x07, 0xD0])
    return token(0xE3, bytes([7, 5]) + COLLATION + bytes([0])) + token(0xAD, ack) + done(0)


def batch(data):
    return run(data[struct.unpack_from("<I", data)[0]:].decode("utf-16-le"), {})


def rpc(data):
    # ALL_HEADERS, 0xFFFF and ProcID 10 (sp_executesql), option flags, then the parameters.
    pos, values = struct.unpack_from("<I", data)[0] + 6, []
    while pos < len(data):
        name = data[pos + 1:pos + 1 + 2 * data[pos]].decode("utf-16-le")
        pos += 1 + 2 * data[pos]
        kind = data[pos + 1]  # after the status flags
        pos += 2
        if kind == 0x26:  # INTN
            size = data[pos + 1]
            value = int.from_bytes(data[pos + 2:pos + 2 + size], "little", signed=True) if size else None
            pos += 2 + size
        else:  # NVARCHAR with its collation
            size = struct.unpack_from("<H", data, pos + 7)[0]
            value = None if size == 0xFFFF else data[pos + 9:pos + 9 + size].decode("utf-16-le")
            pos += 9 + (0 if size == 0xFFFF else size)
        values.append((name[1:], value))
    return run(values[0][1], dict(values[2:]))


def run(sql, params):
    # SQLite has no database or schema: [TESTDB].[dbo].[Table_1] becomes [Table_1].
    sql = re.sub(r"(\[?\w+\]?\.){2}(?=[\[\w])", "", sql)
    with lock:
        try:
            cursor = db.execute(sql, params)
            rows = cursor.fetchall()
        except sqlite3.Error as e:
            return error(str(e))
    if cursor.description is None:
        return done(0x10, max(cursor.rowcount, 0))
    columns = list(zip(*rows)) or [()] * len(cursor.description)
    ints = [any(v is not None for v in c) and all(v is None or isinstance(v, int) for v in c) for c in columns]
    result = b"\x81" + struct.pack("<H", len(ints))
    for (name, *_), is_int in zip(cursor.description, ints):
        result += struct.pack("<IH", 0, 1) + (bytes([0x26, 4]) if is_int else b"\xE7" + struct.pack("<H", 8000) + COLLATION) + utf16(name, 1)
    for row in rows:
        result += b"\xD1"
        for value, is_int in zip(row, ints):
            if value is None:
                result += b"\x00" if is_int else b"\xFF\xFF"
            else:
                result += b"\x04" + struct.pack("<i", value) if is_int else utf16(str(value), 2, 1)
    return result + done(0x10, len(rows))


class Connection(socketserver.StreamRequestHandler):
    def handle(self):
        answers = {0x12: prelogin, 0x10: login, 0x01: batch, 0x03: rpc}
        while True:
            data, last = b"", 0
            while not last:
                header = self.rfile.read(8)
                if len(header) < 8:
                    return
                kind, last, size = struct.unpack(">BBH", header[:4])
                last &= 1
                data += self.rfile.read(size - 8)
            payload = answers[kind](data)
            chunks = [payload[i:i + 4088] for i in range(0, len(payload), 4088)]
            for number, chunk in enumerate(chunks, 1):
                self.wfile.write(struct.pack(">BBHHBB", 4, number == len(chunks), len(chunk) + 8, 0, number % 256, 0) + chunk)


if __name__ == "__main__":
    with open(sys.argv[2]) as schema:
        db.executescript(schema.read())
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1])), Connection).serve_forever()
