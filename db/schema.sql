-- KanjiiFinder / IpaGlyph2DB database (SQLite). Absent values are NULL.

-- 文字情報
create table mojiinfo (
    glyphName    text primary key,  -- MJ glyph name in the font, e.g. mj000001
    glyphIndex   integer,           -- glyph index in the font
    ucs          text,              -- e.g. U+3005
    jisx0213     text,              -- e.g. 1-1-25
    kougiJiten   text,
    shindaiJiten integer,
    daikanwa     integer,
    daikanwaHo   text,
    busyuNo      integer,           -- busyu.code
    yomiList     text               -- readings separated by ","
);

-- 読み
create table yomi (
    glyphName text not null,
    yomi      text not null
);
create index yomi_yomi on yomi (yomi);

-- 部首 (image: base64 of an image)
create table busyu (
    code  integer not null,
    seq   integer not null,
    name  text,
    image text,
    primary key (code, seq)
);

-- グリフのパス (written by IpaGlyph2DB)
-- seq1 0, seq2 0: the glyph's head (IpaTTFStream.makeGlyphHead);
-- then seq1 is the contour from 1, seq2 the point from 0, params from IpaTTFStream.makeGlyphPath.
create table glyph (
    glyphName text not null,
    seq1      integer not null,
    seq2      integer not null,
    params    text not null,
    primary key (glyphName, seq1, seq2)
);

-- 全グリフのヘッダ 1 行 (IpaTTFStream.makeGlyphAllHead)
create table glyphhead (
    params text not null
);
