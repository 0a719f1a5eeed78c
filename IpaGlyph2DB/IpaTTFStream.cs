/*
 * Reads a TrueType/OpenType font file opened read-only and finds the glyf, loca, head and post
 * tables from its table directory. It then maps each glyph name starting with "mj" (any case) to
 * the absolute file offset of that glyph's record. After construction, getGlypfData decodes one
 * simple glyph's flags and delta-coded coordinates into contours of PATH_DATA entries, turning
 * quadratic segments into cubic Béziers and centring the glyph within the largest box found by
 * setMaxGlypfSize. Static helpers write bounds and PATH_DATA as one-line text records and parse
 * them back, and MakeGlyphPath rebuilds a GraphicsPath from such records held in a DataTable.
 * Format problems found while opening are recorded in ErrMessage and leave beSet false, so callers
 * check beSet before asking for glyphs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IpaGlyph2DB
{
    /// <summary>
    /// IPA明朝の基本文字領域の外字に関するOpenType 仕様での実装
    /// </summary>
    public class IpaTTFStream : System.IO.FileStream
    {
        /// <summary>
        /// TrueTypeのGLYPHスルー定義のI／F
        /// 「er」での作成ファイルを読み込んで使うためのスルー定義として定義した。
        /// </summary>
        public class PATH_DATA
        {
            /// <summary>
            /// スルー経路のモード
            /// </summary>
            public enum MODE : int { START, LINE, BEZIER }

            // * Path Mode
            public MODE mode;
            // * On-Curveの時は P のみ
            // * Off-Curveの時の　C1,C2のコントロールポイントは絶対座標値で保持 
            public PointF C1;
            public PointF C2;
            /// <summary>
            /// P is always the end point of the segment: the new contour start for START, the line
            /// end for LINE, or the curve end for BEZIER.
            /// </summary>
            public PointF P;

            /// <summary>
            /// Used for START and LINE entries; C1 and C2 keep their default (0,0), which is what
            /// makeGlyphPath then writes for them.
            /// </summary>
            public PATH_DATA(MODE iMode, PointF iP1)
            {
                mode = iMode;
                P = iP1;
            }

            /// <summary>
            /// Used for BEZIER entries: C1 and C2 are the two cubic control points, in the same
            /// absolute glyph coordinates as P.
            /// </summary>
            public PATH_DATA(MODE iMode, PointF iC1, PointF iC2, PointF iP3)
            {
                mode = iMode;
                C1 = iC1;
                C2 = iC2;
                P = iP3;
            }

        }


        /// <summary>
        /// 作成対象のグリフデータ
        /// </summary>
        public class GLYPH_DATA : IDisposable
        {
            /// <summary>
            /// グリフ名
            /// </summary>
            public string gname;

            /// <summary>
            /// グリフの外接最小値
            /// </summary>
            public PointF bMin;
            /// <summary>
            /// グリフの外接最大値
            /// </summary>
            public PointF bMax;

            /// <summary>
            /// グリフ内で想定されるグリフ間最大値のサイズとのズレ値（デフォルトは0,0でズレ無し）
            /// これをゲタとして座標値に足し算すると、Left／Bottom側に配置できる。
            /// </summary>
            public SizeF offset;

            /// <summary>
            /// グリフパスを作成する
            /// </summary>
            public List<PATH_DATA>[] Contours;

            /// <summary>
            /// Only the name is set here; Contours stays null until Initial is called, which
            /// getGlypfData does once it has read the contour count.
            /// </summary>
            public GLYPH_DATA(string iGName)
            {
                gname = iGName;
            }

            /// <summary>
            /// Creates one slot per contour, each null; getGlypfData fills every slot with a new
            /// list before adding points. A count of zero gives an empty array.
            /// </summary>
            public void Initial(int iNumberOfContours)
            {
                Contours = new List<PATH_DATA>[iNumberOfContours];
            }


            #region IDisposable メンバ

            /// <summary>
            /// Empties each contour list and drops the array, so the instance can be filled again
            /// through Initial; the name, bounds and offset are kept.
            /// </summary>
            public void Dispose()
            {
                if (Contours != null)
                {
                    foreach (List<PATH_DATA> plist in Contours)
                    {
                        if (plist != null)
                        {
                            plist.Clear();
                        }
                    }
                }
                Contours = null;
            }

            #endregion
        }


        /// <summary>
        /// 指定バイト数をIntegerにして返却
        /// （いーろ！！先行でBigendianなので　inByte 配列の上位から引く）
        /// </summary>
        protected int Byte2Int(byte[] inByte, int iBytes)
        {
            int r = 0;
            // Big-endian: the last byte has weight 1 and each earlier byte is 256 times heavier.
            // For {0x01, 0x02} with iBytes 2 the result is 2 + 1*256 = 258. Callers cast the
            // result to short when the field is signed.
            for (int i = iBytes - 1; i >= 0; i--)
            {
                r += inByte[i] * (int)Math.Pow(256, iBytes - 1 - i);
            }
            return r;
        }
        protected long CByte2Long(byte[] inByte, int iBytes)
        {
            long r = 0;
            // Little-endian, the reverse of Byte2Int: byte i has weight 256^i, so {0x01, 0x02}
            // gives 1 + 2*256 = 513.
            for (int i = 0; i < iBytes; i++)
            {
                r += inByte[i] * (long)Math.Pow(256, i);
            }
            return r;
        }


        #region スルーデータファイルの書き込みサポート

        /// <summary>
        /// スルーデータのヘッダ１行目を作る。
        /// </summary>
        public static string makeGlyphAllHead(ref IpaTTFStream ist)
        {
            // Produces one header line such as
            // "min{X=-10,Y=-20}max{X=1000,Y=900}mjbox{Width=950,Height=930}", from the PointF and
            // SizeF ToString forms with every space removed. allotGlyphAllHead parses this exact
            // layout.
            return ("min" + ist.bMin.ToString() +
                    "max" + ist.bMax.ToString() +
                    "mjbox" + ist.maxGlyphSize.ToString() // * ISダイアグラムの記法がMjBox に事故ってたwww
                    ).Replace(" ", "");
        }

        /// <summary>
        /// スルーデータのヘッダ（各グリフ）を作る。
        /// </summary>
        public static string makeGlyphHead(ref GLYPH_DATA gdata)
        {
            // Same layout as the whole-font header, but the third part is
            // "off{Width=..,Height=..}" with the centring offset computed in getGlypfData; read
            // back by allotGlyphHead.
            return ("min" + gdata.bMin.ToString() +
                    "max" + gdata.bMax.ToString() +
                    "off" + gdata.offset.ToString()
                    ).Replace(" ", "");
        }

        /// <summary>
        /// スルーデータのパスデータを作る。
        /// </summary>
        public static string makeGlyphPath(PATH_DATA item)
        {
            // The mode becomes its first letter (S, L or B), which is the only form
            // allotGlyphPath's regex accepts, e.g. "L:C1{X=0,Y=0}C2{X=0,Y=0}P{X=10,Y=20}".
            return ("" + item.mode.ToString()[0] +      // * 先頭1文字のみ
                        ":C1" + item.C1.ToString() +
                        "C2" + item.C2.ToString() +
                        "P" + item.P.ToString()         // * On-Curveの場合は、C1,C2 も無いが ","が残るだけなので気にしない
                        ).Replace(" ", "");
        }

        /// <summary>
        /// glyphDiagram ISデータの全グリフ記述の先頭行の記述への文字列から
        /// 全グリフMJBox,ミン最小値,ミン最大値を返す
        /// </summary>
        public static void allotGlyphAllHead(string param, ref PointF bMin, ref PointF bMax, ref SizeF glyphSize)
        {
            // Anchored only at the start, so trailing text after the mjbox part is ignored.
            // Numbers may contain only digits, '.' and '-'.
            string findstrWk = "^min{X=(?<minx>[-.0-9]+),Y=(?<miny>[-.0-9]+)}max{X=(?<maxx>[-.0-9]+),Y=(?<maxy>[-.0-9]+)}mjbox{Width=(?<width>[-.0-9]+),Height=(?<height>[-.0-9]+)}";
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(findstrWk, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            System.Text.RegularExpressions.Match m = r.Match(param);
            // Values are parsed with float.Parse under the current culture. A line that does not
            // match throws instead of leaving the ref arguments partly filled.
            if (m.Success)
            {
                bMin.X = float.Parse(m.Groups["minx"].Value);
                bMin.Y = float.Parse(m.Groups["miny"].Value);
                bMax.X = float.Parse(m.Groups["maxx"].Value);
                bMax.Y = float.Parse(m.Groups["maxy"].Value);
                glyphSize.Width = float.Parse(m.Groups["width"].Value);
                glyphSize.Height = float.Parse(m.Groups["height"].Value);
            }
            else
            {
                throw new Exception("グリフ全体のヘッダ情報が異常です。");
            }
        }

        /// <summary>
        /// glyphDiagram ISデータの各グリフ記述の先頭行からミン最小値／ミン最大値／オフセット値を取得
        /// min<>max<>off<>
        /// </summary>
        public static void allotGlyphHead(string param, ref PointF bMin, ref PointF bMax, ref SizeF offset)
        {
            // IS gDiag では「XY」形式で出力されるので本仕様に従う。
            // そもそも「on」な点はまだしも「off」C1 , C2 の緒点はその辺の相対はないんだよな、で矛盾わるとしたら
            // ISgDiag より TTF関連の方になっちまうんだが説明下手糞だなオレ・・・・
            string findstrWk = "^min{X=(?<minx>[-.0-9]+),Y=(?<miny>[-.0-9]+)}max{X=(?<maxx>[-.0-9]+),Y=(?<maxy>[-.0-9]+)}off{Width=(?<width>[-.0-9]+),Height=(?<height>[-.0-9]+)}";
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(findstrWk, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            System.Text.RegularExpressions.Match m = r.Match(param);
            if (m.Success)
            {
                bMin.X = float.Parse(m.Groups["minx"].Value);
                bMin.Y = float.Parse(m.Groups["miny"].Value);
                bMax.X = float.Parse(m.Groups["maxx"].Value);
                bMax.Y = float.Parse(m.Groups["maxy"].Value);
                offset.Width = float.Parse(m.Groups["width"].Value);
                offset.Height = float.Parse(m.Groups["height"].Value);
            }
            else
            {
                throw new Exception("グリフ全体のヘッダ情報が異常です。");
            }
        }

        /// <summary>
        /// glyphDiagram ISデータの各グリフのパスをスルーデータ用の情報として返す。
        /// </summary>
        public static void allotGlyphPath(string param, ref PATH_DATA item)
        {
            // The C1 and C2 groups are required even for S and L lines, so records must always
            // carry all three points as makeGlyphPath writes them.
            string findstrWk = @"^(?<mode>[SBL]):C1{X=(?<c1x>[-.0-9]+),Y=(?<c1y>[-.0-9]+)}C2{X=(?<c2x>[-.0-9]+),Y=(?<c2y>[-.0-9]+)}P{X=(?<px>[-.0-9]+),Y=(?<py>[-.0-9]+)}";
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(findstrWk, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            System.Text.RegularExpressions.Match m = r.Match(param);
            if (m.Success)
            {
                // * 座標値は先に
                item.P.X = float.Parse(m.Groups["px"].Value);
                // P is read for every mode before the switch; only the B case also reads C1 and
                // C2.
                item.P.Y = float.Parse(m.Groups["py"].Value);
                // * 経路モードによって、制御コントロール点を　処理
                switch (m.Groups["mode"].Value)
                {
                    // For S and L, C1 and C2 are not touched, so a reused item keeps the control
                    // points of the last B line it held.
                    case "S":
                        item.mode = PATH_DATA.MODE.START;
                        return;
                    // * On-Curve
                    case "L":
                        item.mode = PATH_DATA.MODE.LINE;
                        return;
                    // * Off-Curve
                    case "B":
                        item.mode = PATH_DATA.MODE.BEZIER;
                        item.C1.X = float.Parse(m.Groups["c1x"].Value);
                        item.C1.Y = float.Parse(m.Groups["c1y"].Value);
                        item.C2.X = float.Parse(m.Groups["c2x"].Value);
                        item.C2.Y = float.Parse(m.Groups["c2y"].Value);
                        return;
                }

            }
            else
            {
                throw new Exception("グリフ全体のヘッダ情報が異常です。");
            }
        }

        /// <summary>
        /// TTFのパスデータレコードを渡加し、外接値とオフセット値をゲタとして返す。
        /// </summary>
        public static GraphicsPath MakeGlyphPath(ref System.Data.DataTable iDataTable, ref PointF outbMin, ref PointF outbMax, ref SizeF outOffset)
        {
            // first turns true once the header row (seq1 = seq2 = 0) has been seen, and rows
            // before it are skipped. firsted turns true after the first START, so later STARTs and
            // the end close the figure before it.
            bool first = false;
            bool firsted = false;
            PointF nowP = new PointF(0, 0);
            PATH_DATA WkData = new PATH_DATA(PATH_DATA.MODE.START, new PointF(0, 0));
            //　最終的に Value を返却するので、初めて GraphPath を作るのはバリューが決まってから。
            GraphicsPath rResult = null;

            // Rows are taken in table order, so the DataTable must already be sorted into path
            // order; seq1 and seq2 only pick out the header row. Both must parse as integers.
            foreach (System.Data.DataRow row in iDataTable.Rows)
            {
                int seq1 = int.Parse(row["seq1"].ToString());    // * 1〜rowcount まで。EOD ならnull。0なら最初
                int seq2 = int.Parse(row["seq2"].ToString());    // * 0 が始め。
                string param = row["params"].ToString();
                // The header row fills the out bounds and offset and creates the path. Without any
                // header row the method returns null.
                if (seq1 == 0 && seq2 == 0)
                {
                    first = true;
                    // 1行目情報は min/max/Off 情報即ち　outbMin,outbMax,outOffset
                    IpaTTFStream.allotGlyphHead(param, ref outbMin, ref outbMax, ref outOffset);
                    // * 次に Graphic瑞上へのパスを開く。
                    rResult = new GraphicsPath();
                }
                else if (first == true)
                {
                    // * Pathデータ取得
                    IpaTTFStream.allotGlyphPath(param, ref WkData);
                    // * 経路モードによって処理する。
                    switch (WkData.mode)
                    {
                        case PATH_DATA.MODE.START:
                            // Closing the previous figure before StartFigure keeps each contour a
                            // separate closed subpath.
                            if (firsted)
                            {
                                rResult.CloseFigure();
                            }
                            rResult.StartFigure();
                            firsted = true;
                            nowP = WkData.P;
                            break;
                        case PATH_DATA.MODE.LINE:
                            rResult.AddLine(nowP, WkData.P);
                            break;
                        case PATH_DATA.MODE.BEZIER:
                            rResult.AddBezier(nowP, WkData.C1, WkData.C2, WkData.P);
                            break;
                    }
                    // Every segment starts from the previous entry's end point, so nowP must
                    // follow each row, including START.
                    nowP = WkData.P;
                }
            }
            // A path that got a header but no START row is returned empty rather than null.
            if (firsted)
            {
                rResult.CloseFigure();
            }
            // * オフセット値や境界値を out へ保持して リソースデータを返す。
            return rResult;
        }

        #endregion


        /// <summary>
        /// IPAMJ超拡張字形DB2010で使用した checked の m_GlyphDiagramを 処理する。
        /// </summary>
        public IpaTTFStream(string path)
            : base(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
        {
            // The file is opened for reading while other processes may still write to it. Format
            // problems do not throw here; they set ErrMessage and leave beSet false.
            InitialSetting();
        }

        #region 各オープンTypeの属性項目から MJxxxx のグリフ名(gname)からの グリフへの位置(dictionary)とゲタ数

        /// <summary>
        /// OpenType(sfnt)があれば正常に展開できるよ^^
        /// </summary>
        protected void InitialSetting()
        {
            // Reading needs both read and seek access; otherwise only ErrMessage is set.
            if (CanRead && CanSeek)
            {
                Encoding enc = Encoding.GetEncoding("Shift_JIS");
                string tbname = "";
                byte[] bret = new byte[256];
                byte[] goalTag = new byte[4];

                // * 先頭４バイトがバージョン("true")なのでスルー ここには sfntのバージョン情報となる。
                Seek(4, SeekOrigin.Begin);

                // The sfnt header holds a 4-byte version and then the 2-byte big-endian table
                // count at offset 4.
                Read(bret, 0, 2);
                int numTable = Byte2Int(bret, 2);

                // * Table情報は必ず16バイトの長さ	
                int glyfLoc = -1;
                int locaLoc = -1;
                int headLoc = -1;
                int postLoc = -1;

                // The table records start right after the 12-byte offset table. Each record is 16
                // bytes: tag, checksum, offset and length, read in that order below.
                Seek(12, SeekOrigin.Begin);

                int ucount = 0;
                for (int i = 0; i < numTable; i++)
                {
                    Read(goalTag, 0, 4);
                    // Tags are lower-cased, so matching the four tables does not depend on letter
                    // case.
                    tbname = (enc.GetString(goalTag)).ToLower();
                    // Skips the 4-byte checksum so that bret receives the table's offset from the
                    // start of the file.
                    Seek(4, SeekOrigin.Current);
                    Read(bret, 0, 4);
                    switch (tbname)
                    {
                        case "glyf":
                            glyfLoc = Byte2Int(bret, 4);
                            break;
                        case "post":
                            postLoc = Byte2Int(bret, 4);
                            break;
                        case "head":
                            headLoc = Byte2Int(bret, 4);
                            break;
                        case "loca":
                            locaLoc = Byte2Int(bret, 4);
                            break;
                    }

                    // Reads the length and discards it, only to move to the next 16-byte record.
                    Read(bret, 0, 4);
                }
                // * もし 必要なテーブル情報を見つけてなかったら閉じる
                if (glyfLoc < 0 || postLoc < 0 || locaLoc < 0 || headLoc < 0)
                {
                    // All four tables are needed; when any is missing the map stays empty and
                    // beSet stays false.
                    m_ErrMessage = "glyf／post／loca／head のタグ情報が読み込めません。";
                    return;
                }

                // * HEADのグリフ外接最小値／最大値
                Seek(headLoc + 36, SeekOrigin.Begin);
                // head offset 36 holds the font-wide xMin, yMin, xMax and yMax as signed 16-bit
                // values; the short casts keep negative values negative.
                Read(bret, 0, 2);
                m_bMin.X = (short)Byte2Int(bret, 2);
                Read(bret, 0, 2);
                m_bMin.Y = (short)Byte2Int(bret, 2);
                Read(bret, 0, 2);
                m_bMax.X = (short)Byte2Int(bret, 2);
                Read(bret, 0, 2);
                m_bMax.Y = (short)Byte2Int(bret, 2);
                // * 必要かどうかは別で収得しとこ。
                Seek(6, SeekOrigin.Current);
                Read(bret, 0, 2);
                // After the 6-byte skip the stream sits at head offset 50 (indexToLocFormat): 1
                // means loca entries are 4 bytes, any other value 2 bytes.
                int offpos = (Byte2Int(bret, 2) == 1) ? 4 : 2;

                // * Post へ移動（木は使わないが。１？）
                Seek(postLoc, SeekOrigin.Begin);
                Read(bret, 0, 4);
                numTable = Byte2Int(bret, 4);
                // 0x00020000 is post format 2.0, the only format that stores glyph names as Pascal
                // strings, which the name loop below relies on.
                if (numTable != 0x00020000)
                {
                    m_ErrMessage = "postフォーマットIDが（2.0）ではありません。";
                    return;
                }

                // * グリフ数（using MJ... only）が最大数の根拠になる。32で固定すればよいのだが。
                Seek(28, SeekOrigin.Current); // * numGlyphs の位置まで
                Read(bret, 0, 2);
                // numGlyphs sits at post offset 32, 28 bytes past the 4-byte version just read.
                ucount = Byte2Int(bret, 2);
                // Skips the glyphNameIndex array of numGlyphs 2-byte entries that starts at post
                // offset 34, landing on the first Pascal string.
                Seek(postLoc + 34 + (ucount * 2), SeekOrigin.Begin);
                // * pascal string な記憶式
                for (int i = 0; i < ucount; i++)
                {
                    // Each name is a length byte followed by that many ASCII bytes; a length of at
                    // most 255 always fits the 256-byte buffer.
                    Read(bret, 0, 1);
                    numTable = bret[0];  // * 行数流用
                    Read(bret, 0, numTable);
                    string gName = Encoding.ASCII.GetString(bret, 0, numTable);
                    // Only names beginning with "mj" (any case) are recorded. The name at position i
                    // belongs to glyph i, whose offset is loca[i].
                    if (gName.ToLower().IndexOf("mj") == 0)
                    {
                        // The position is saved because the loca lookup moves the stream, and the
                        // next name must be read from right after this one.
                        long backup = this.Position;
                        // * locaの途中に移る。offpos は 2 or 4 にしている。
                        Seek(locaLoc + (i * offpos), SeekOrigin.Begin);
                        // For glyph i the entry is at locaLoc + i*2 for the short format or
                        // locaLoc + i*4 for the long one.
                        Read(bret, 0, offpos);
                        // The short format stores the offset divided by two.
                        numTable = Byte2Int(bret, offpos) * ((offpos == 2) ? 2 : 1);
                        // The stored value is an absolute file position (glyf start plus the loca
                        // offset). Dictionary.Add throws on a repeated name.
                        m_GlyfTbl.Add(gName, numTable + glyfLoc);
                        // * Backup をもどす。
                        Seek(backup, SeekOrigin.Begin);
                    }
                }

                // * グリフ大きさのハンデ計算のため、各図形の大きさを得る。
                setMaxGlypfSize();

                // * true にして　成功させる
                m_beSet = true;
            }
            else
            {
                // The stream could not be read or seeked, so no table is looked at.
                m_ErrMessage = "ファイルを読み込めません。";
                return;
            }
        }

        /// <summary>
        /// Runs over every mapped glyph and keeps the largest width (xMax - xMin) and the largest
        /// height (yMax - yMin) seen, giving the box that getGlypfData centres each glyph in.
        /// </summary>
        protected void setMaxGlypfSize()
        {
            byte[] bret = new byte[8];
            foreach (KeyValuePair<string, long> kvp in m_GlyfTbl)
            {
                // * 移動して 外辺Xmin,Ymin,Xmax,Ymax　を取得する
                Seek(kvp.Value, SeekOrigin.Begin);
                Read(bret, 0, 2);
                // numberOfContours is signed: negative marks a composite glyph and zero an empty
                // one; both are left out of the maximum.
                int contours = (short)Byte2Int(bret, 2);
                // * 1以上。マイナスは化けているので涙。
                if (contours > 0)
                {
                    Read(bret, 0, 2);
                    short xmin = (short)Byte2Int(bret, 2);
                    Read(bret, 0, 2);
                    short ymin = (short)Byte2Int(bret, 2);
                    Read(bret, 0, 2);
                    // * min値をこの時点でセットするのは　頂点の x,y 値でとっぱらいを計算しても抜け毛はF全角で抜けない限りは無い。
                    xmin = (short)(Byte2Int(bret, 2) - xmin);
                    Read(bret, 0, 2);
                    ymin = (short)(Byte2Int(bret, 2) - ymin);
                    // Each dimension grows on its own, so the width and height can come from
                    // different glyphs.
                    if (m_maxGlyphSize.Width < xmin) { m_maxGlyphSize.Width = xmin; }
                    if (m_maxGlyphSize.Height < ymin) { m_maxGlyphSize.Height = ymin; }
                }
            }
        }



        #endregion

        #region  Glyph の 明朝文字抽出

        /// <summary>
        /// glypfスルー情報　取得
        /// 呼び元で m_bMin,m_bMax も必要なら取得するだろう。
        /// </summary>
        public bool getGlypfData(ref GLYPH_DATA ioData)
        {
            // * 明朝情報が読み込めていなかったら。
            if (!m_beSet) { return false; }
            // * グリフの数が０？
            if (m_GlyfTbl.Count <= 0) { return false; }
            // * その名前のグリフが無い場合。
            if (!m_GlyfTbl.ContainsKey(ioData.gname)) { return false; }
            byte[] bret = new byte[8];
            // Moves to the glyph record whose absolute offset was stored while reading the name
            // table.
            Seek(m_GlyfTbl[ioData.gname], SeekOrigin.Begin);
            // * Count は定義点だが、グリフがMJスルー は常に　char値　しかないだけなので・・・
            Read(bret, 0, 2);
            // Glyph header: numberOfContours, then the four bounds, then endPtsOfContours, the
            // instructions, the flags and the coordinates, read below in that order.
            int contours = (short)Byte2Int(bret, 2);
            // * 複合コントロールの場合は想定内ではないので例外
            if (contours < 0)
            {
                // Composite glyphs are built from other glyphs and have no point list of their
                // own, so they throw instead of returning false.
                throw new Exception("[" + ioData.gname + "] はシンプルグリフでは無いので処理できない。");
            }
            else
            {
                // The contour lists must exist before the point loop adds to them by contour
                // index.
                ioData.Initial(contours);
            }
            // * 境界情報
            Read(bret, 0, 2);
            // The glyph's own bounds are signed 16-bit values and become the GLYPH_DATA bounds.
            ioData.bMin.X = (short)Byte2Int(bret, 2);
            Read(bret, 0, 2);
            ioData.bMin.Y = (short)Byte2Int(bret, 2);
            Read(bret, 0, 2);
            ioData.bMax.X = (short)Byte2Int(bret, 2);
            Read(bret, 0, 2);
            ioData.bMax.Y = (short)Byte2Int(bret, 2);
            // * グリフ共通のオフセット値の計算
            ioData.offset.Width = (m_maxGlyphSize.Width - (ioData.bMax.X - ioData.bMin.X)) / 2;
            // Half the leftover space on each axis centres the glyph in the largest box. With a
            // largest width of 900 and a glyph width of 700, offset.Width is (900 - 700) / 2 =
            // 100.
            ioData.offset.Height = (m_maxGlyphSize.Height - (ioData.bMax.Y - ioData.bMin.Y)) / 2;

            // * 境界情報の後から endPointCoord の取得
            //　ここらへんは、ISファイルをスルーする上でページフォーマットを定義してるが、ごっそり消してやった方が早い。
            int[] endPointCoord = new int[contours];
            int ptsSize = 0;
            // End-point values are cumulative indices of each contour's last point. After the loop
            // ptsSize is the last one plus one, e.g. end points {3, 9} give 10 points.
            for (int i = 0; i < contours; i++)
            {
                Read(bret, 0, 2);
                endPointCoord[i] = Byte2Int(bret, 2);
                ptsSize = endPointCoord[i] + 1;
                // * グリフpathの定義
                ioData.Contours[i] = new List<PATH_DATA>();
            }
            Read(bret, 0, 2);
            // instructionLength; the hinting bytes are skipped because only outlines are wanted.
            int insCode = Byte2Int(bret, 2);
            // * 命令コードの内容は必要ないので　スルー
            Seek(insCode, SeekOrigin.Current);
            // * flags　のところへ　通常 0、    ※全角などを含めたグリフでは　フラグの方法がちがう。小文字
            // * フラグのバイト列
            byte[] flags = new byte[ptsSize];
            // * フラグ構成から　countPtXs, countPtYs（実点数）
            int countPtXs = 0;
            int countPtYs = 0;
            // repeat counts how many following points copy the same flag; repeatedValue is that
            // flag with the repeat bit cleared.
            int repeat = 0;
            byte repeatedValue = 0;
            // One flag is built per point. Stored flags may be fewer than points because of
            // repeats, so the loop counts points, not bytes.
            for (int i = 0; i < ptsSize; i++)
            {
                if (repeat > 0)
                {
                    flags[i] = repeatedValue;
                    repeat--;
                }
                else
                {
                    Read(bret, 0, 1);
                    flags[i] = bret[0];
                    // Bit 8 is the repeat flag: the next byte gives how many more points reuse
                    // this flag. Masking with 247 clears bit 8, so the copies are not read as
                    // repeats again.
                    if ((flags[i] & 8) != 0)
                    {
                        repeatedValue = (byte)(flags[i] & 247);
                        flags[i] = repeatedValue;
                        Read(bret, 0, 1);
                        repeat = bret[0];
                    }
                }
                // Both counters assume the point stores a coordinate, then take it back when the
                // flags say it stores none.
                countPtXs++;
                countPtYs++;
                // Bit 2 clear with bit 16 set means the x value equals the previous one and no
                // bytes are stored. Bits 4 and 32 mean the same for y.
                if ((flags[i] & 2) == 0 && (flags[i] & 16) != 0)
                {
                    countPtXs--;
                }
                if ((flags[i] & 4) == 0 && (flags[i] & 32) != 0)
                {
                    countPtYs--;
                }
            }

            // * Points are saved as shorts -> 'x' * 2
            // * X,Y値の始め。（初期値の方を作る）
            short[] WkWPTbl = new short[countPtXs];
            // Both arrays hold only the stored deltas; points without a stored value get no slot
            // and add 0 in the plotting loop.
            short[] WKHPTbl = new short[countPtYs];
            // Counters are reset to become write indices into the delta arrays.
            countPtXs = 0;
            int cols = 0;
            int vali = 0;
            // * X 値の格納
            for (int i = 0; i < ptsSize; i++)
            {
                if ((((flags[i] & 2) == 0) && ((flags[i] & 16) != 0)) == false)
                {
                    // Bit 2 set means a 1-byte x delta, otherwise a 2-byte signed one read
                    // big-endian.
                    cols = ((flags[i] & 2) != 0) ? 1 : 2;
                    // For a 1-byte delta, bit 16 is the sign: set gives positive, clear gives
                    // negative. 2-byte deltas keep their own sign through the short cast.
                    vali = (((flags[i] & 2) != 0) && ((flags[i] & 16) == 0)) ? -1 : 1;
                    Read(bret, 0, cols);
                    WkWPTbl[countPtXs++] = (short)(Byte2Int(bret, cols) * vali);
                }
            }
            // * Y値の格納
            countPtYs = 0;
            // All y deltas follow all x deltas in the file, so the y pass can only start after the
            // x pass has consumed its bytes.
            for (int i = 0; i < ptsSize; i++)
            {
                if ((((flags[i] & 4) == 0) && ((flags[i] & 32) != 0)) == false)
                {
                    // Same size and sign rules as for x, with bits 4 and 32.
                    cols = ((flags[i] & 4) != 0) ? 1 : 2;
                    vali = (((flags[i] & 4) != 0) && ((flags[i] & 32) == 0)) ? -1 : 1;
                    Read(bret, 0, cols);
                    WKHPTbl[countPtYs++] = (short)(Byte2Int(bret, cols) * vali);
                }
            }

            // * ISページのヘッダに記載する情報を集めて試行していた１イテレーション
            int ptnum = 0;								// * Contours　分の Path定義
            // * onCurvepoint->1 / offCurvepoint->0
            bool isNowOncurve = true;				// * Path
            // isBeforeOncurve marks that the next point opens a new contour. Before the update at
            // the end of each pass, isNowOncurve still holds whether the previous point was on the
            // curve.
            bool isBeforeOncurve = true;
            // * X,Y 値の保持（On-Curve）
            PointF now_pt = new PointF(0, 0);
            // * Off-Curve用の保持
            PointF next_pt;
            // first_pt is the on-curve start of the segment being built, and Cont1_pt the pending
            // quadratic control point; start_pt is the contour's first point, used to close it.
            PointF first_pt = new PointF(0, 0);
            // * Cont1 座標値も Off-Curve である。
            PointF Cont1_pt = new PointF(0, 0);
            PointF start_pt = new PointF(0, 0);
            // Plot_pt holds this point's delta, and now_pt the running absolute position.
            PointF Plot_pt = new PointF(0, 0);

            // The counters now become read indices into the delta arrays.
            countPtXs = 0;
            countPtYs = 0;

            for (int i = 0; i < flags.Length; i++)
            {
                // * x Only
                if ((((flags[i] & 2) == 0) && ((flags[i] & 16) != 0)) == false)
                {
                    // Points with no stored x delta get 0, so their x stays the same as the
                    // previous point's.
                    Plot_pt.X = WkWPTbl[countPtXs++];
                }
                else { Plot_pt.X = 0f; }
                // * Y Only
                if ((((flags[i] & 4) == 0) && ((flags[i] & 32) != 0)) == false)
                {
                    Plot_pt.Y = WKHPTbl[countPtYs++];
                }
                else { Plot_pt.Y = 0f; }
                // * 最初は吸着
                if (i == 0) { now_pt = Plot_pt; }
                else
                {
                    // Deltas build up across contour boundaries, so each contour's first point is
                    // also relative to the previous contour's last point.
                    now_pt.X += Plot_pt.X;
                    now_pt.Y += Plot_pt.Y;
                }


                // The first point of each contour must be on-curve; it opens the contour with
                // START and is kept in start_pt to close the contour.
                if (isBeforeOncurve)
                {
                    // Opens the contour at the current absolute point.
                    first_pt = now_pt;
                    ioData.Contours[ptnum].Add(new PATH_DATA(PATH_DATA.MODE.START, first_pt));
                }
                else if (isNowOncurve)
                {
                    // Previous point on the curve: an on-curve point gives a straight LINE, while
                    // an off-curve one is only kept as the control point for the next segment.
                    if ((flags[i] & 1) != 0)
                    {
                        ioData.Contours[ptnum].Add(new PATH_DATA(PATH_DATA.MODE.LINE, now_pt));
                        first_pt = now_pt;
                    }
                    else
                    {
                        Cont1_pt = now_pt;
                    }
                }
                else // * Next_pt　を前提に、iCurvepoint を稼働させる。
                {
                    // Previous point off the curve, so a quadratic segment ends here: either at
                    // this on-curve point or, when two off-curve points meet, at their implied
                    // midpoint.
                    if ((flags[i] & 1) != 0)
                    {
                        next_pt = now_pt;
                        // A quadratic (P0, Q, P2) becomes a cubic with C1 = P0 + 2/3(Q - P0) and
                        // C2 = Q + 1/3(P2 - Q). With P0 (0,0), Q (30,60) and P2 (90,0) this gives
                        // C1 (20,40) and C2 (50,40).
                        PointF localpt1 = new PointF(first_pt.X + 2 * (Cont1_pt.X - first_pt.X) / 3, first_pt.Y + 2 * (Cont1_pt.Y - first_pt.Y) / 3);
                        PointF localpt2 = new PointF(Cont1_pt.X + 1 * (next_pt.X - Cont1_pt.X) / 3, Cont1_pt.Y + 1 * (next_pt.Y - Cont1_pt.Y) / 3);
                        ioData.Contours[ptnum].Add(new PATH_DATA(PATH_DATA.MODE.BEZIER, localpt1, localpt2, next_pt));
                        first_pt = next_pt;
                    }
                    else
                    {
                        next_pt = now_pt;
                        // Between two consecutive off-curve points the outline passes through
                        // their midpoint, e.g. (30,60) and (90,60) give (60,60), which ends this
                        // segment and starts the next with the current point as its control.
                        PointF midpt = new PointF((Cont1_pt.X + next_pt.X) / 2, (Cont1_pt.Y + next_pt.Y) / 2);
                        PointF localpt1 = new PointF(first_pt.X + 2 * (Cont1_pt.X - first_pt.X) / 3, first_pt.Y + 2 * (Cont1_pt.Y - first_pt.Y) / 3);
                        PointF localpt2 = new PointF(Cont1_pt.X + 1 * (midpt.X - Cont1_pt.X) / 3, Cont1_pt.Y + 1 * (midpt.Y - Cont1_pt.Y) / 3);
                        ioData.Contours[ptnum].Add(new PATH_DATA(PATH_DATA.MODE.BEZIER, localpt1, localpt2, midpt));
                        Cont1_pt = next_pt;
                        first_pt = midpt;
                    }
                }

                // Updated only after the branches, so during the next point's pass it describes
                // this point.
                isNowOncurve = ((flags[i] & 1) != 0);

                if (isBeforeOncurve)
                {
                    if (!isNowOncurve)
                    {
                        // A contour whose first point is off the curve is rejected rather than
                        // drawn.
                        throw new Exception(
                            "[glyph:" + ioData.gname + "] " +
                            "[Path:" + ptnum.ToString() + " / Idx:" + i.ToString() + "]\n" +
                            "開始点が端点「On-Curve」でない。"
                            );
                    }
                    // Saved so the contour can be closed back to its first point when its last
                    // index is reached.
                    start_pt = now_pt;
                    isBeforeOncurve = false;
                }
                // When i reaches this contour's end index, the contour is closed: with a line if
                // the last point is on the curve, or with a converted quadratic through the
                // pending control point to start_pt.
                if (endPointCoord[ptnum] == i)
                {
                    if (isNowOncurve)
                    {
                        ioData.Contours[ptnum].Add(new PATH_DATA(PATH_DATA.MODE.LINE, start_pt));
                    }
                    else
                    {
                        next_pt = start_pt;
                        PointF localpt1 = new PointF(first_pt.X + 2 * (Cont1_pt.X - first_pt.X) / 3, first_pt.Y + 2 * (Cont1_pt.Y - first_pt.Y) / 3);
                        PointF localpt2 = new PointF(Cont1_pt.X + 1 * (next_pt.X - Cont1_pt.X) / 3, Cont1_pt.Y + 1 * (next_pt.Y - Cont1_pt.Y) / 3);
                        ioData.Contours[ptnum].Add(new PATH_DATA(PATH_DATA.MODE.BEZIER, localpt1, localpt2, next_pt));
                    }
                    // Moves to the next contour, whose first point will again open with START.
                    ptnum++;
                    isBeforeOncurve = true;
                }
            } // * for (int i = 0; i < flags.Length; i++)
            // True means every contour list is filled; the method throws rather than returning
            // false for glyphs it cannot draw.
            return true;
        }

        #endregion

        /// <summary>
        /// Dispose メソッドのオーバーライド
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // 基本クラスの　Dispose処理
            base.Dispose(disposing);

            // 自分で作ったオブジェクトを破棄する
            if (m_GlyfTbl != null) { m_GlyfTbl.Clear(); m_GlyfTbl = null; }
        }


        #region Property

        /// <summary>
        /// 処理を終えたら true に
        /// </summary>
        protected bool m_beSet;
        /// <summary>
        /// True only after all four tables were found, post format 2.0 was confirmed and the name
        /// map and largest box were built.
        /// </summary>
        public bool beSet
        {
            get { return m_beSet; }
        }
        /// <summary>
        /// 必要に応じてエラー情報がつっこまれてる
        /// </summary>
        protected string m_ErrMessage = "";
        /// <summary>
        /// Empty unless opening stopped early; holds the reason when beSet is false.
        /// </summary>
        public string ErrMessage
        {
            get { return m_ErrMessage; }
        }

        /// <summary>
        /// Count のシンプル数
        /// </summary>
        public int GlyphCount
        {
            // Counts only the "mj" glyphs that were mapped.
            get { return m_GlyfTbl.Count; }
        }

        /// <summary>
        /// サボったスルーグリフ情報から抽出したグリフ
        /// </summary>
        private Dictionary<string, long> m_GlyfTbl = new Dictionary<string, long>();
        // * m_GlyfTbl の　参照プロパティ
        public Dictionary<string, long> GlyfTbl
        {
            // The live map of names to absolute glyph offsets; it is null after the stream has
            // been disposed.
            get { return m_GlyfTbl; }
        }
        /// <summary>
        /// グリフ全体の外接値
        /// </summary>
        protected PointF m_bMin;
        protected PointF m_bMax;
        /// <summary>
        /// Font-wide bounds from head, written into the first header line by makeGlyphAllHead.
        /// </summary>
        public PointF bMin
        {
            get { return m_bMin; }
        }
        public PointF bMax
        {
            get { return m_bMax; }
        }

        /// <summary>
        /// MJグリフ全体の大きさ
        /// </summary>
        protected SizeF m_maxGlyphSize = new SizeF(0, 0);
        /// <summary>
        /// Largest width and height over all mapped simple glyphs; stays (0,0) when none have
        /// contours.
        /// </summary>
        public SizeF maxGlyphSize
        {
            get { return m_maxGlyphSize; }
        }

        /// <summary>
        /// グリフ総数計算用　カウンタ
        /// </summary>
        protected int m_count;

        #endregion

    }
}
