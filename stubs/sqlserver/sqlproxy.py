#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server's T-SQL dialect, in front of PostgreSQL.

Listens on LISTEN (host:port), passes the PostgreSQL protocol through to SERVER (authentication
included, SSL refused) and rewrites the text of Query and Parse messages: the T-SQL constructs that
the programs send (TOP, CONVERT with styles, ISNULL, DATEDIFF units, declare/exec of procedures,
[dbo]., INSERT without INTO, UPDATE ... FROM the same table, a SELECT followed by INSERT, COUNT as
int, quoted numbers in INSERT ... SELECT DISTINCT/UNION, LIKE without case). GETDATE, CHARINDEX,
DATEDIFF, '+' on strings, sp_configure and RECONFIGURE are functions of builtins.sql. Result columns
are named as spelled in the statement, else in upper case, as SQL Server names them.

    sqlproxy.py LISTEN SERVER
"""
import re
import socket
import struct
import sys
import threading
from collections import deque

TOKEN = re.compile(r"""
	(?P<ws>\s+)
	|(?P<comment>--[^\n]*|/\*.*?\*/)
	|(?P<str>'(?:[^']|'')*')
	|(?P<dollar>\$\$.*?\$\$|\$(?P<tag>[A-Za-z_]\w*)\$.*?\$(?P=tag)\$)
	|(?P<qid>"(?:[^"]|"")*"|\[[^\]]*\])
	|(?P<num>\d+(?:\.\d*)?(?:[eE][+-]?\d+)?|\.\d+)
	|(?P<word>[A-Za-z_@#\u0080-\uffff][\w@#$]*|\$\d+)
	|(?P<op>::|<>|!=|<=|>=|\|\||.)
""", re.X | re.S)

# Scripts of the product's own (SQLComm) and the driver's commands pass untouched.
PASS_WORDS = {"CREATE", "ALTER", "DROP", "DO", "COMMENT", "GRANT", "REVOKE"}

DATE_STYLES = {"20": "YYYY-MM-DD HH24:MI:SS", "120": "YYYY-MM-DD HH24:MI:SS", "108": "HH24:MI:SS",
	"111": "YYYY/MM/DD", "112": "YYYYMMDD"}


class Tok:
	__slots__ = ("kind", "text")

	def __init__(self, kind, text):
		self.kind = kind
		self.text = text

	@property
	def up(self):
		return self.text.upper() if self.kind == "word" else None


def tokenize(sql):
	return [Tok(m.lastgroup if m.lastgroup != "tag" else "dollar", m.group()) for m in TOKEN.finditer(sql)]


def join(toks):
	return "".join(t.text for t in toks)


def sig(toks):
	"""Indexes of the tokens that are not blanks or comments."""
	return [i for i, t in enumerate(toks) if t.kind not in ("ws", "comment")]


def close_paren(toks, i):
	"""Index of the ')' that closes the '(' at i."""
	depth = 0
	for j in range(i, len(toks)):
		if toks[j].text == "(":
			depth += 1
		elif toks[j].text == ")":
			depth -= 1
			if depth == 0:
				return j
	return len(toks) - 1


def split_args(toks):
	"""Splits tokens at the commas outside parentheses."""
	args, cur, depth = [], [], 0
	for t in toks:
		if t.text == "(":
			depth += 1
		elif t.text == ")":
			depth -= 1
		if t.text == "," and depth == 0:
			args.append(cur)
			cur = []
		else:
			cur.append(t)
	args.append(cur)
	return args


def strip(toks):
	s = sig(toks)
	return toks[s[0]:s[-1] + 1] if s else []


class Session:
	"""The statements of one client connection, and the T-SQL variables they declare."""

	def __init__(self):
		self.vars = {}

	# --- statement level -------------------------------------------------------------------

	def rewrite(self, sql):
		toks = tokenize(sql)
		out, cur = [], []
		for t in toks:
			if t.text == ";":
				out.append(cur)
				cur = []
			else:
				cur.append(t)
		out.append(cur)
		parts = []
		for stmt in out:
			for piece in self.split_batch(stmt):
				piece = self.statement(piece)
				if piece is not None:
					parts.append(piece)
		return ";".join(parts)

	def split_batch(self, toks):
		"""A SELECT with an INSERT written straight after it is two statements."""
		s = sig(toks)
		if s and toks[s[0]].up == "SELECT":
			depth = 0
			for i, t in enumerate(toks):
				depth += (t.text == "(") - (t.text == ")")
				if depth == 0 and t.up == "INSERT":
					return [toks[:i], toks[i:]]
		return [toks]

	def statement(self, toks):
		s = sig(toks)
		if not s or toks[s[0]].up in PASS_WORDS or any(t.kind == "dollar" for t in toks):
			return join(toks)
		toks = self.declares(toks)
		if toks is None:
			return None
		s = sig(toks)
		if s and toks[s[0]].up in ("EXEC", "EXECUTE"):
			return self.exec_call(toks, s)
		if s and toks[s[0]].up == "RECONFIGURE":
			return "SELECT * FROM reconfigure()"
		return join(self.expr(toks))

	def declares(self, toks):
		"""Takes DECLARE @v type and SET @v = value off the front; None when nothing is left."""
		orig, toks = toks, strip(toks)
		had = False
		while toks:
			s = sig(toks)
			head = toks[s[0]].up
			if head == "DECLARE" and len(s) > 2 and toks[s[1]].text.startswith("@"):
				had = True
				self.vars[toks[s[1]].text.upper()] = "NULL"
				end = s[2]
				if len(s) > 3 and toks[s[3]].text == "(":
					end = close_paren(toks, s[3])
				toks = strip(toks[end + 1:])
			elif head == "SET" and len(s) > 3 and toks[s[1]].text.startswith("@") and toks[s[2]].text == "=":
				had = True
				self.vars[toks[s[1]].text.upper()] = toks[s[3]].text
				toks = strip(toks[s[3] + 1:])
			else:
				break
		if not had:
			return orig
		return toks or None

	def exec_call(self, toks, s):
		"""EXEC proc a, b, @x OUTPUT -> SELECT * FROM proc(a, b): the caller reads its result set."""
		body = self.expr(toks[s[0] + 1:])
		b = sig(body)
		name = body[b[0]].text
		args = []
		for a in split_args(body[b[0] + 1:]):
			a = strip(a)
			if not a:
				continue
			if a[-1].up in ("OUTPUT", "OUT"):
				continue
			if len(a) == 1 and a[0].text.startswith("@"):
				args.append(self.vars.get(a[0].text.upper(), "NULL"))
				continue
			if name.lower() == "prdgetloginfo" and len(args) == 1 and len(a) == 1 and a[0].kind == "str":
				# The log search hands its WHERE clause over inside a literal: rewrite it too.
				inner = a[0].text[1:-1].replace("''", "'")
				inner = join(self.expr(tokenize(inner)))
				args.append("'" + inner.replace("'", "''") + "'")
				continue
			args.append(join(a))
		return "SELECT * FROM %s(%s)" % (name, ", ".join(args))

	# --- expression level --------------------------------------------------------------------

	def expr(self, toks):
		toks = self.dbo(toks)
		toks = self.top(toks)
		toks = self.functions(toks)
		s = sig(toks)
		if s and toks[s[0]].up == "INSERT":
			if len(s) > 1 and toks[s[1]].up != "INTO":
				toks.insert(s[0] + 1, Tok("word", " INTO"))
			self.quoted_numbers(toks)
		if s and toks[s[0]].up == "UPDATE":
			toks = self.update_from(toks, s)
		for t in toks:
			if t.up == "LIKE":
				t.text = "ILIKE"
		return toks

	def dbo(self, toks):
		out = []
		i = 0
		while i < len(toks):
			t = toks[i]
			if t.up == "DBO" or (t.kind == "qid" and t.text.lower() == "[dbo]"):
				if i + 1 < len(toks) and toks[i + 1].text == ".":
					i += 2
					continue
			if t.kind == "qid" and t.text.startswith("["):
				inner = t.text[1:-1]
				t = Tok("word", inner) if re.fullmatch(r"\w+", inner) else Tok("qid", '"%s"' % inner)
			out.append(t)
			i += 1
		return out

	def top(self, toks):
		"""SELECT [DISTINCT] TOP n ... -> SELECT ... LIMIT n at the end of that SELECT."""
		s = sig(toks)
		for k, i in enumerate(s):
			if toks[i].up != "TOP" or k == 0:
				continue
			prev = toks[s[k - 1]].up
			if prev not in ("SELECT", "DISTINCT", "ALL"):
				continue
			j = s[k + 1]
			if toks[j].text == "(":
				end = close_paren(toks, j)
				n = join(toks[j + 1:end])
			else:
				end, n = j, toks[j].text
			depth, stop = 0, len(toks)
			for m in range(end + 1, len(toks)):
				depth += (toks[m].text == "(") - (toks[m].text == ")")
				if depth < 0:
					stop = m
					break
			return self.top(toks[:i] + toks[end + 1:stop] + [Tok("word", " LIMIT " + n)] + toks[stop:])
		return toks

	def functions(self, toks):
		out = []
		i = 0
		while i < len(toks):
			t = toks[i]
			nxt = i + 1
			while nxt < len(toks) and toks[nxt].kind == "ws":
				nxt += 1
			if t.kind == "word" and nxt < len(toks) and toks[nxt].text == "(":
				end = close_paren(toks, nxt)
				inner = self.functions(toks[nxt + 1:end])
				name = t.up
				if name == "ISNULL":
					out += [Tok("word", "COALESCE"), Tok("op", "(")] + inner + [Tok("op", ")")]
				elif name == "CONVERT" and self.convert(inner, out):
					pass
				elif name == "DATEDIFF" and sig(inner) and inner[sig(inner)[0]].kind == "word":
					unit = inner[sig(inner)[0]]
					out += [t, Tok("op", "("), Tok("str", "'%s'" % unit.text.lower())] + inner[sig(inner)[0] + 1:] + [Tok("op", ")")]
				elif name == "COUNT" and not self.windowed(toks, end):
					out += [Tok("word", "CAST"), Tok("op", "("), t, Tok("op", "(")] + inner + [Tok("op", ")"), Tok("word", " AS int"), Tok("op", ")")]
				else:
					out += toks[i:nxt + 1] + inner + [toks[end]]
				i = end + 1
				continue
			out.append(t)
			i += 1
		return out

	@staticmethod
	def windowed(toks, end):
		s = [i for i in sig(toks) if i > end]
		return bool(s) and toks[s[0]].up in ("OVER", "FILTER")

	@staticmethod
	def convert(inner, out):
		"""CONVERT(type, x) -> CAST(x AS type); with a date style, CAST(to_char(x, format) AS type)."""
		args = split_args(inner)
		if len(args) not in (2, 3):
			return False
		typ, val = join(strip(args[0])), strip(args[1])
		if len(args) == 3:
			style = join(strip(args[2]))
			if style not in DATE_STYLES:
				return False
			val = [Tok("word", "to_char"), Tok("op", "(")] + val + [Tok("op", ","), Tok("ws", " "), Tok("str", "'%s'" % DATE_STYLES[style]), Tok("op", ")")]
		out += [Tok("word", "CAST"), Tok("op", "(")] + val + [Tok("word", " AS " + typ), Tok("op", ")")]
		return True

	@staticmethod
	def quoted_numbers(toks):
		"""In INSERT ... SELECT DISTINCT ... UNION, '0' items of the select lists become 0 (their type
		would otherwise be text, which PostgreSQL does not put into integer columns)."""
		s = sig(toks)
		words = {toks[i].up for i in s}
		if "SELECT" not in words or not ({"DISTINCT", "UNION"} & words):
			return
		for k in range(1, len(s) - 1):
			t = toks[s[k]]
			if t.kind == "str" and re.fullmatch(r"'-?\d+'", t.text):
				before, after = toks[s[k - 1]], toks[s[k + 1]]
				if (before.text == "," or before.up in ("SELECT", "DISTINCT")) and (after.text == "," or after.up == "FROM"):
					t.kind, t.text = "num", t.text[1:-1]

	@staticmethod
	def update_from(toks, s):
		"""UPDATE t SET ... FROM t WHERE ...: the FROM names the same table, PostgreSQL takes it out."""
		if len(s) < 2:
			return toks
		target = toks[s[1]].text.upper()
		depth = 0
		for k, i in enumerate(s):
			t = toks[i]
			depth += (t.text == "(") - (t.text == ")")
			if depth == 0 and t.up == "FROM" and k + 1 < len(s) and toks[s[k + 1]].text.upper() == target:
				if k + 2 >= len(s) or toks[s[k + 2]].up == "WHERE":
					return toks[:i] + toks[s[k + 1] + 1:]
		return toks


def spellings(sql):
	"""Upper-cased name -> its spelling in the statement: where it names a result column (before ','
	or FROM, after AS) if it does so anywhere, else where it first stands."""
	toks = tokenize(sql)
	s = sig(toks)
	named, seen = {}, {}
	for k, i in enumerate(s):
		t = toks[i]
		if t.kind not in ("word", "qid"):
			continue
		n = t.text[1:-1] if t.kind == "qid" else t.text
		after = toks[s[k + 1]] if k + 1 < len(s) else None
		if (k and toks[s[k - 1]].up == "AS") or (after and (after.text == "," or after.up == "FROM")):
			named.setdefault(n.upper(), n)
		seen.setdefault(n.upper(), n)
	seen.update(named)
	return seen


# --- protocol ------------------------------------------------------------------------------------

def read_exact(f, n):
	b = f.read(n)
	if len(b) < n:
		raise EOFError
	return b


def read_msg(f):
	t = read_exact(f, 1)
	n = struct.unpack("!i", read_exact(f, 4))[0]
	return t, read_exact(f, n - 4)


def msg(t, body):
	return t + struct.pack("!i", len(body) + 4) + body


def cstr(body, pos):
	end = body.index(b"\0", pos)
	return body[pos:end].decode("utf-8", "surrogateescape"), end + 1


def enc(s):
	return s.encode("utf-8", "surrogateescape") + b"\0"


class Connection:
	def __init__(self, client, server):
		self.client = client
		self.server = server
		self.session = Session()
		self.stmts = {}
		self.portals = {}
		self.pending = deque()
		self.lock = threading.Lock()

	def rewritten(self, sql):
		new = self.session.rewrite(sql)
		if new.strip() == sql.strip():
			return sql
		print("T-SQL: %s\n   PG: %s" % (sql.strip(), new.strip()), file=sys.stderr, flush=True)
		return new

	def from_client(self, f):
		while True:
			t, body = read_msg(f)
			with self.lock:
				if t == b"Q":
					sql, _ = cstr(body, 0)
					self.pending.append(("Q", spellings(sql)))
					body = enc(self.rewritten(sql))
				elif t == b"P":
					name, pos = cstr(body, 0)
					sql, pos = cstr(body, pos)
					self.stmts[name] = spellings(sql)
					body = enc(name) + enc(self.rewritten(sql)) + body[pos:]
				elif t == b"B":
					portal, pos = cstr(body, 0)
					stmt, _ = cstr(body, pos)
					self.portals[portal] = stmt
				elif t == b"D":
					name, _ = cstr(body, 1)
					if body[:1] == b"P":
						name = self.portals.get(name, "")
					self.pending.append(("D", self.stmts.get(name, {})))
				elif t in (b"S", b"F"):
					self.pending.append(("S", None))
			self.server.sendall(msg(t, body))
			if t == b"X":
				return

	def from_server(self, f):
		while True:
			t, body = read_msg(f)
			with self.lock:
				if t == b"T":
					names = {}
					if self.pending and self.pending[0][0] in ("Q", "D"):
						names = self.pending[0][1]
						if self.pending[0][0] == "D":
							self.pending.popleft()
					body = self.row_description(body, names)
				elif t == b"n" and self.pending and self.pending[0][0] == "D":
					self.pending.popleft()
				elif t == b"Z":
					while self.pending:
						kind = self.pending.popleft()[0]
						if kind in ("Q", "S"):
							break
			self.client.sendall(msg(t, body))

	@staticmethod
	def row_description(body, names):
		count = struct.unpack("!h", body[:2])[0]
		out, pos = [body[:2]], 2
		for _ in range(count):
			name, pos = cstr(body, pos)
			out.append(enc(names.get(name.upper(), name.upper())))
			out.append(body[pos:pos + 18])
			pos += 18
		return b"".join(out)


def pump(fn, f, socks):
	try:
		fn(f)
	except (EOFError, OSError, ValueError):
		pass
	finally:
		for s in socks:
			try:
				s.shutdown(socket.SHUT_RDWR)
			except OSError:
				pass


def serve(client, server_addr):
	try:
		cf = client.makefile("rb")
		while True:
			n = struct.unpack("!i", read_exact(cf, 4))[0]
			first = read_exact(cf, n - 4)
			code = struct.unpack("!i", first[:4])[0]
			if code in (80877103, 80877104):  # SSLRequest, GSSENCRequest: refused
				client.sendall(b"N")
				continue
			break
		server = socket.create_connection(server_addr)
		server.sendall(struct.pack("!i", n) + first)
		if code == 80877102:  # CancelRequest goes straight to the server
			server.close()
			client.close()
			return
		conn = Connection(client, server)
		socks = (client, server)
		threading.Thread(target=pump, args=(conn.from_server, server.makefile("rb"), socks), daemon=True).start()
		pump(conn.from_client, cf, socks)
	except (EOFError, OSError):
		client.close()


def main():
	lhost, lport = sys.argv[1].rsplit(":", 1)
	shost, sport = sys.argv[2].rsplit(":", 1)
	ls = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
	ls.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
	ls.bind((lhost, int(lport)))
	ls.listen(16)
	while True:
		c, _ = ls.accept()
		threading.Thread(target=serve, args=(c, (shost, int(sport))), daemon=True).start()


if __name__ == "__main__":
	main()
