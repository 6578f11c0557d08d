# Generator of blank placeholder content. It stands in for the missing art and sound of the
# console game: one plain colour per texture, a plain box per model, silence for the music and
# the XACT cues. Run by hand from the repo root:  python3 stubs/make_placeholders.py
# Its outputs (src/Content/..., src/Audio/...) are committed, so a build never needs it.
# Needs Python 3 (stdlib only) and `oggenc` (Debian package vorbis-tools).
import math, os, struct, subprocess, zlib

CONTENT, AUDIO = "src/Content", "src/Audio"


def write(path, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


# ---- PNG: one plain RGBA colour ----
def png(w, h, rgba):
    def chunk(kind, body):
        return struct.pack(">I", len(body)) + kind + body + struct.pack(">I", zlib.crc32(kind + body))
    raw = (b"\0" + bytes(rgba) * w) * h  # filter byte 0 per row
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 6, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw, 9)) + chunk(b"IEND", b""))


# ---- XNB container ----
def v7(n):  # .NET 7-bit encoded int
    out = b""
    while n >= 0x80:
        out += bytes([n & 0x7F | 0x80]); n >>= 7
    return out + bytes([n])


def s7(s):  # BinaryWriter string
    b = s.encode(); return v7(len(b)) + b


def xnb(readers, shared_count, body):
    r = v7(len(readers)) + b"".join(s7("Microsoft.Xna.Framework.Content." + n) + struct.pack("<i", 0) for n in readers)
    data = r + v7(shared_count) + body
    return b"XNBd" + bytes([5, 0]) + struct.pack("<I", 10 + len(data)) + data


# ---- Model: one bone "Root", one mesh, one part, one BasicEffect; a box of half-extents h ----
def box_model(h, colour):
    verts, idx = [], []
    for axis in range(3):
        for sign in (1, -1):
            n = [0.0] * 3; n[axis] = sign
            u = [0.0] * 3; u[(axis + 1) % 3] = 1
            v = [0.0] * 3; v[(axis + 2) % 3] = 1
            if sign < 0:
                u, v = v, u  # keep u x v = n
            base = len(verts)
            # corners -u-v, -u+v, +u+v, +u-v: clockwise seen from outside
            for a, b in ((-1, -1), (-1, 1), (1, 1), (1, -1)):
                verts.append([(n[i] + a * u[i] + b * v[i]) * h[i] for i in range(3)] + n)
            idx += [base, base + 1, base + 2, base, base + 2, base + 3]
    ident = struct.pack("<16f", *[1.0 if i % 5 == 0 else 0.0 for i in range(16)])
    radius = math.sqrt(sum(x * x for x in h))
    body = (v7(1) + struct.pack("<I", 1) + v7(2) + s7("Root") + ident   # bones
            + b"\x00" + struct.pack("<I", 0)                                # hierarchy: no parent, no children
            + struct.pack("<i", 1) + v7(2) + s7("Cube") + b"\x01"          # mesh, parent bone 1
            + struct.pack("<4f", 0, 0, 0, radius) + v7(0) + struct.pack("<i", 1)
            + struct.pack("<4i", 0, len(verts), 0, len(idx) // 3) + v7(0) + v7(1) + v7(2) + v7(3)
            + b"\x01" + v7(0))                                              # root bone 1, no tag
    vb = (v7(3) + struct.pack("<10i", 24, 2, 0, 2, 0, 0, 12, 2, 3, 0) + struct.pack("<I", len(verts))
          + b"".join(struct.pack("<6f", *p) for p in verts))
    ib = v7(5) + b"\x01" + struct.pack("<i", 2 * len(idx)) + struct.pack("<%dH" % len(idx), *idx)
    fx = v7(6) + s7("") + struct.pack("<3f3f3fff", *colour, 0, 0, 0, .2, .2, .2, 16, 1) + b"\x00"
    return xnb(["ModelReader", "StringReader", "VertexBufferReader", "VertexDeclarationReader",
                "IndexBufferReader", "BasicEffectReader"], 3, body + vb + ib + fx)


# ---- Song: .xnb naming a silent .ogg beside it ----
def song(name, ms):
    pcm = b"\0" * (44100 * 2 * ms // 1000)
    ogg = subprocess.run(["oggenc", "-Q", "-r", "-B", "16", "-C", "1", "-R", "44100", "-s", "1", "-o", "-", "-"],
                         input=pcm, stdout=subprocess.PIPE, check=True).stdout
    write(f"{CONTENT}/Sounds/{name}.ogg", ogg)
    write(f"{CONTENT}/Sounds/{name}.xnb", xnb(["SongReader", "Int32Reader"], 0,
                                              v7(1) + s7(name + ".ogg") + v7(2) + struct.pack("<i", ms)))


# ---- XACT: global settings, in-memory wave bank, sound bank of simple cues ----
def xgs(categories):
    names = b"".join(c.encode() + b"\0" for c in categories)
    cats = b"".join(struct.pack("<BHHBHBB", 255, 0, 0, 0, 0xFFFF, 180, 0) for _ in categories)
    end = 77 + len(cats)
    head = struct.pack("<4s3H2IB7H11I", b"XGSF", 45, 42, 0, 0, 0, 1, len(categories), 0, 0, 0, 0, 0, 0,
                       77, end, 0, 0, 0, 0, end, end + len(names), end + len(names), end + len(names), end + len(names))
    return head + cats + names


def xwb(bank, count, samples):
    size = samples * 2
    entries = b"".join(struct.pack("<6I", samples << 4, 0x81158884, i * size, size, 0, 0) for i in range(count))
    data = struct.pack("<II64sIII12x", 0, count, bank.encode(), 24, 0, 4)
    at_entries = 52 + len(data); at_waves = at_entries + len(entries)
    head = struct.pack("<4sII10I", b"WBND", 46, 44, 52, len(data), at_entries, len(entries), 0, 0, 0, 0,
                       at_waves, size * count)
    return head + data + entries + b"\0" * (size * count)


def xsb(bank, cues, category):
    names = b"".join(c.encode() + b"\0" for c in cues)
    at_cues = 202; at_sounds = at_cues + 5 * len(cues); at_names = at_sounds + 12 * len(cues)
    head = struct.pack("<4s3H2IB4HB3H10I", b"SDBK", 46, 43, 0, 0, 0, 1, len(cues), 0, 0, len(cues), 1, len(cues),
                       len(names), 0, at_cues, 0xFFFFFFFF, at_names, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF, 138,
                       0xFFFFFFFF, 0xFFFFFFFF, at_sounds)
    table = b"".join(struct.pack("<BI", 4, at_sounds + 12 * i) for i in range(len(cues)))
    sounds = b"".join(struct.pack("<BHBhBHHB", 0, category, 180, 0, 0, 12, i, 0) for i in range(len(cues)))
    return head + b"\0" * 64 + bank.encode().ljust(64, b"\0") + table + sounds + names


# ---- What the game loads ----
SCREEN = (1280, 720)
TEXTURES = {  # asset -> (width, height, RGBA)
    **{n: SCREEN + ((30, 30, 40, 255),) for n in ("background", "splashbit", "finalScore720", "TrophieRoom",
                                                  "Quests", "paused720", "player2")},
    **{"Menu/" + n: SCREEN + ((40, 40, 60, 255),) for n in ("menu720", "spmenuQT720", "qmenu720",
                                                            "helpbasicsmenu720", "helpcontrolsmenu720",
                                                            "helpscoringmenu720")},
    "textures/gui720sp": SCREEN + ((0, 0, 0, 0),),  # drawn over the board: fully transparent
    **{"Menu/Buttons/" + n: (290, 50, (200, 200, 160, 255)) for n in (
        "singleplayer", "multiplayer", "help", "trophies", "exit", "Quest", "Timed",
        "loki", "freyja", "thor", "odin", "valhalla")},
    "Menu/trial": (400, 100, (160, 60, 60, 255)),
    **{n: (40, 40, (120, 120, 120, 255)) for n in ("padlock", "padlock2")},
    **{f"textures/{n}GUI": (240, 80, (70, 70, 90, 255)) for n in ("Thor", "Odin", "Freyja", "Loki", "Valhalla",
                                                                  "Timed")},
    "textures/rednext": (80, 80, (200, 30, 30, 255)), "textures/greennext": (80, 80, (30, 180, 30, 255)),
    "textures/bluenext": (80, 80, (30, 60, 200, 255)), "textures/purplenext": (80, 80, (130, 30, 160, 255)),
    "textures/blacknext": (80, 80, (25, 25, 25, 255)),
    "textures/levelComplete": (1280, 120, (40, 120, 40, 255)), "textures/timeup": (1280, 120, (140, 40, 40, 255)),
    **{"numbers/" + n: (20, 30, (120 + 12 * i,) * 3 + (255,)) for i, n in enumerate(
        "zero one two three four five six seven eight nine".split())},
    **{n: (100, 80, (90, 90, 60, 255)) for n in ("XGUI", "MultiplierGUI")},
    "P2Bit": (400, 150, (0, 0, 0, 0)),  # drawn over player two's queue: fully transparent
    **{"Trophies/" + n: (170, 200, (180, 150, 50, 255)) for n in ("LokiT", "freyjaT", "thorT", "odinT",
                                                                    "valhallaT")},
}
MODELS = {  # name -> diffuse colour; "block" models are flat slabs, the rest smaller boxes
    "r3dblock": (.5, .5, .5), "r3dblockred": (.8, .1, .1), "r3dblockBlue": (.1, .2, .8),
    "r3dblockPurple": (.5, .1, .6), "r3dredrune": (.9, .1, .1), "r3dgreenrune": (.1, .7, .1),
    "r3dbluerune": (.1, .2, .9), "r3dpurplerune": (.6, .1, .7), "r3dblackrune": (.1, .1, .1),
    "r3dGodrune": (1, .8, .1), "r3dstopper": (.3, .22, .15),
}
CUES = ["tick", "TimeUp", "levelComplete", "levelfin", "p2fire", "destroyed", "GodRune"]


def main():
    for name, (w, h, rgba) in TEXTURES.items():
        write(f"{CONTENT}/{name}.png", png(w, h, rgba))
    for name, colour in MODELS.items():
        # drawn at scale 0.05, cells 2 units apart: 18 -> 1.8 units wide
        half = (18, 8, 18) if name.startswith("r3dblock") else (14, 10, 14)
        write(f"{CONTENT}/models/{name}.xnb", box_model(half, colour))
    song("runic3dtheme", 500)
    write(f"{AUDIO}/runeSound.xgs", xgs(["Global", "Default", "Music"]))
    write(f"{AUDIO}/Wave Bank.xwb", xwb("Wave Bank", len(CUES), 4410))
    write(f"{AUDIO}/Sound Bank.xsb", xsb("Wave Bank", CUES, 1))
    if not os.path.lexists(f"{CONTENT}/menu"):  # the code spells the folder "menu" and "Menu"
        os.symlink("Menu", f"{CONTENT}/menu")


if __name__ == "__main__":
    main()
