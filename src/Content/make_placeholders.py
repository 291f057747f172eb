#!/usr/bin/env python3
# Writes placeholder content, because the first commit holds none of the game's art or sound:
#  - graphics/*.png: one opaque white PNG per texture Game1.LoadContent loads (sizes chosen so the
#    hitboxes the code derives from Width/Height stay plausible);
#  - bft.xgs, sfx/bgm/introspeech .xwb + .xsb: XACT files as MonoGame 3.8.3 reads them, with the
#    categories, 3D variables and every cue name the code uses; each cue plays 0.1 s of silence;
#  - Content.mgcb, which builds the PNGs and the three hand-written .spritefont files and copies
#    the XACT files into the output Content/ folder.
# MonoGame DesktopGL cannot play from a streaming wave bank (NotImplementedException), so the
# music and speech cues play the silent wave of the in-memory "sfx" bank; bgm.xwb and
# introspeech.xwb still exist for the game's streaming WaveBank constructors.
# Run: python3 make_placeholders.py (standard library only).
import os, struct, zlib

os.chdir(os.path.dirname(os.path.abspath(__file__)))
T = {}  # texture name -> (width, height)
def add(size, *names): T.update(dict.fromkeys(names, size))
r = lambda fmt, a, b: [fmt % i for i in range(a, b)]
add((64, 64), 'white-small', 'olr', *r('pets%d', 0, 9), *r('ferret%ds', 1, 6), 'ferret-tlb',
    'ferret-tlb-white', 'ferret-tlb-attack', 'dynamite-outline', 'ferret-outline', 'earthfromspace',
    'brick-building', 'dish', 'wolfnews-grad', 'wolfnews-intro', 'wolfnews-logo', 'wolfnews-inset',
    'wolfnews-bg', 'flag-greyscale', 'may', 'mayblink1mouthopen1', *r('mayblink%d', 1, 4),
    *r('maymouthopen%d', 1, 3), *r('bird-%d', 1, 11), 'explode', 'missile', 'slash', 'blank',
    'bg-mountains', 'gradient1', *r('chip-%d', 1, 7), 'chip-8', 'chip-10', 'chip-blank',
    *r('cloud%d', 0, 9), 'sky-day', 'sky-dusk', 'ground', 'title-b', 'title-f', 'title-t', 'bg-back-wide')
add((200, 150), 'dude', 'dude-dead')                      # player hitbox ~9 x 30
add((400, 192), *r('heli%d', 1, 5))                       # heli hitbox ~48 x 36
add((290, 140), *[p + '-' + s for p in ('enemy', 'Renemy', 'Henemy', 'RIenemy', 'leader')  # ~16 x 32
                  for s in ['normal', 'aiming', 'flinching', 'down'] + r('walk%d', 1, 9)],
    'leader-crown', 'leader-whiteflag', 'ninja',
    *['ninja-' + s for s in 'flinching down walking jumping slashing falling'.split()])
add((2000, 700), 'blimp')                                 # blimp hitbox ~120 x 60
add((21, 21), 'quaddamage', 'invincible', 'pickupexplode', 'homing', 'slow', '1up')  # pickup ~29
add((22, 22), 'white-round')                              # bullet radius ~3..5

def chunk(t, d): return struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d))
os.makedirs('graphics', exist_ok=True)
for name, (w, h) in T.items():
    with open('graphics/%s.png' % name, 'wb') as f:
        f.write(b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 2, 0, 0, 0))
                + chunk(b'IDAT', zlib.compress((b'\0' + b'\xff' * 3 * w) * h, 9)) + chunk(b'IEND', b''))

def write(name, data):
    with open(name, 'wb') as f: f.write(data)

# bft.xgs: categories Default (0) and Music (1); cue-instance variables for Cue.Apply3D.
cats, vars_ = b'Default\0Music\0', b'Distance\0OrientationAngle\0'
write('bft.xgs', struct.pack('<4sHHHIIB7H11I', b'XGSF', 46, 42, 0, 0, 0, 1, 2, 2, 0, 0, 0, 0, 0,
                             77, 97, 0, 0, 0, 0, 123, 123 + len(cats), 0, 0, 0)
      + struct.pack('<BHHBHBB', 255, 0, 0, 0, 0, 0xb4, 2) + struct.pack('<BHHBHBB', 255, 0, 0, 0, 0, 0xb4, 3)
      + struct.pack('<Bfff', 0x0d, 0, 0, 3.4e38) + struct.pack('<Bfff', 0x0d, 0, -180, 180) + cats + vars_)

# Wave bank (version 46): one entry, 0.1 s of silence, PCM mono 22050 Hz 16-bit (block align 2).
wave = bytes(4410)
fmt = 1 << 2 | 22050 << 5 | 2 << 23 | 1 << 31
for bank in ('sfx', 'bgm', 'introspeech'):
    write(bank + '.xwb', b'WBND' + struct.pack('<10i', 46, 44, 52, 84, 136, 24, 0, 0, 0, 0)
          + struct.pack('<2i', 160, len(wave)) + struct.pack('<2i64s3i', 0, 1, bank.encode(), 24, 64, 4)
          + struct.pack('<iIiiii', 2205 << 4, fmt, 0, len(wave), 0, 0) + wave)

# Sound bank (version 43): simple cues sharing one sound (track 0 of wave bank 0 = "sfx").
def xsb(name, category, cues):
    names = b''.join(c.encode() + b'\0' for c in cues)
    n, at = len(cues), 138 + len(names)
    write(name, struct.pack('<4sHHHIIB4HB3H10I', b'SDBK', 46, 43, 0, 0, 0, 1, n, 0, 0, n, 1, 1,
                            len(names), 0, at, 0, 138, 0, 0, 0, 74, 0, 0, at + 5 * n)
          + b'sfx'.ljust(64, b'\0') + names + struct.pack('<BI', 0, at + 5 * n) * n
          + struct.pack('<BHBhBHHB', 0, category, 0xb4, 0, 0, 0, 0, 0))

xsb('sfx.xsb', 0, '''bird-squawk bonus-tick bulletCancel chip dude-dead dude-hurt dude-hurtbad enemy-death
    enemy-fire enemy-hurt explode extend ferret-2sec ferret-explode ferret-thrown ferret-willexplode
    fever-activate fever-max heavy-dead heavy-firing heavy-hurt heli heli-hit mostlyrandom ninja-attack
    ninja-death ninja-hurt ninja-jump ninja-swordhitheli ninja-swordswing pickup-fevermax pickup-homing
    pickup-invincible pilot-gameclear-hard pilot-gameclear-normal powerup-wearingoff quad-hit
    quad-pickup rifle-dead rifle-fire rifle-hurt roundstart splat warningBeep'''.split())
xsb('bgm.xsb', 1, ['music-intro', 'music-boss', 'music-tlb', 'music-ending', 'music-credits']
    + r('music-stage%d', 1, 6))
xsb('introspeech.xsb', 0, ['olr'])

write('Content.mgcb', ''.join('/build:graphics/%s.png\n' % n for n in T).encode()
      + b'/build:tradfontsmall.spritefont\n/build:mrg.spritefont\n/build:duel.spritefont\n'
      + b''.join(b'/copy:%s\n' % f.encode() for f in ['bft.xgs'] + [b + e for b in ('sfx', 'bgm', 'introspeech') for e in ('.xwb', '.xsb')]))
