#!/usr/bin/env python3
# Plain stand-in for the game server that SimpleHttpLoader asks for games; it is not the real server.
# Serves HTTP on 127.0.0.1 at the port given as its argument. Every GET is answered with 200; for
# action=level the page holds one field per given digit of a puzzle from the list below, picked by
# the level code (-c 2, 3, 4) and the date asked.
# Start: python3 stubs/game_server.py PORT, and point the program at it with http_proxy.
import datetime
import http.server
import sys
import urllib.parse

# 81 cells row by row, "." for an empty cell; each is finished by the rules the solver applies
PUZZLES = [
    "79...5426..4......351...8...2.8679.3.....35..1.....6....75..2.868.9...5......87.1",
    "5.4.........1..8..68...2.54.45.36....2....7.6.......852.3.4...8491.7.62.75...39..",
    "......3..65......7..2.74.....5.38.........6..86...24.5...241..6576.9..1412...5839",
    ".2..7.....1.9.8..3..53.....7.....62..62...385.3..26.171598.....84.2.7....7...5.3.",
]


def game_page(query):
    """The page for one game, with the fields in the form that the loader reads."""
    level = int(query["level"][0].split()[-1])
    date = datetime.date(int(query["year"][0]), int(query["month"][0]), int(query["day"][0]))
    puzzle = PUZZLES[(date.toordinal() + level) % len(PUZZLES)]
    fields = ['<input type="text" name="FELD%d"\nmaxlength="1" value="%s" readonly>' % (n + 1, digit)
              for n, digit in enumerate(puzzle) if digit != "."]
    return "<html><body><form>\n" + "\n".join(fields) + "\n</form></body></html>\n"


class GameHandler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        # behind a proxy setting the path is the whole URL; the query is all that is read
        query = urllib.parse.parse_qs(urllib.parse.urlsplit(self.path).query)
        if query.get("action") == ["level"]:
            body = game_page(query)
        else:
            body = "<html><body>Sudoku</body></html>\n"
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    http.server.HTTPServer(("127.0.0.1", int(sys.argv[1])), GameHandler).serve_forever()
