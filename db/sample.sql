-- Sample characters of the IPAmj Mincho font (glyph names, indexes and Unicode values from
-- the font's own post and cmap tables). Radical images are blank placeholders.

insert into mojiinfo (glyphName, glyphIndex, ucs, jisx0213, busyuNo, yomiList) values
    ('mj000001',  2006, 'U+3005', '1-1-25',   3, NULL),
    ('mj022335', 23477, 'U+845B', NULL,     140, 'カツ,くず,かずら'),
    ('mj022336', 23478, 'U+845B', NULL,     140, 'カツ,くず,かずら'),
    ('mj025758', 26793, 'U+8FBA', '1-42-53', 162, 'ヘン,あたり,べ'),
    ('mj015525', 16997, 'U+6E07', '1-19-73', 85, 'カツ,かわく'),
    ('mj008468', 10206, 'U+559D', '1-19-69', 30, 'カツ'),
    ('mj024062', 25139, 'U+8910', '1-19-76', 145, 'カツ');

insert into yomi (glyphName, yomi) values
    ('mj022335', 'カツ'), ('mj022335', 'くず'), ('mj022335', 'かずら'),
    ('mj022336', 'カツ'), ('mj022336', 'くず'), ('mj022336', 'かずら'),
    ('mj025758', 'ヘン'), ('mj025758', 'あたり'), ('mj025758', 'べ'),
    ('mj015525', 'カツ'), ('mj015525', 'かわく'),
    ('mj008468', 'カツ'),
    ('mj024062', 'カツ');

insert into busyu (code, seq, name, image) values
    (3,   1, 'てん',         'iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAG0lEQVR4nGP4//8/AyWYIs2jBowaMGrAYDIAAMWt/R9U+nmLAAAAAElFTkSuQmCC'),
    (30,  1, 'くち',         'iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAG0lEQVR4nGP4//8/AyWYIs2jBowaMGrAYDIAAMWt/R9U+nmLAAAAAElFTkSuQmCC'),
    (85,  1, 'さんずい',     'iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAG0lEQVR4nGP4//8/AyWYIs2jBowaMGrAYDIAAMWt/R9U+nmLAAAAAElFTkSuQmCC'),
    (140, 1, 'くさかんむり', 'iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAG0lEQVR4nGP4//8/AyWYIs2jBowaMGrAYDIAAMWt/R9U+nmLAAAAAElFTkSuQmCC'),
    (145, 1, 'ころもへん',   'iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAG0lEQVR4nGP4//8/AyWYIs2jBowaMGrAYDIAAMWt/R9U+nmLAAAAAElFTkSuQmCC'),
    (162, 1, 'しんにょう',   'iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAG0lEQVR4nGP4//8/AyWYIs2jBowaMGrAYDIAAMWt/R9U+nmLAAAAAElFTkSuQmCC');
