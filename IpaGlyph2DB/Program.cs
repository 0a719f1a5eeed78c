using System;
using System.Data;
using TorleVio.Dev.Common.DB;

namespace IpaGlyph2DB
{
    /// <summary>
    /// IPAmj明朝の MJ グリフのパスを DB に格納する。
    /// IpaGlyph2DB.exe FONT CONNECTION-STRING
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: IpaGlyph2DB.exe FONT CONNECTION-STRING");
                return 2;
            }
            using (IpaTTFStream ist = new IpaTTFStream(args[0]))
            {
                if (!ist.beSet)
                {
                    Console.Error.WriteLine(ist.ErrMessage);
                    return 1;
                }
                using (DBUtility dbu = new DBUtility(args[1]))
                {
                    int count = 0;
                    IpaTTFStream wkIst = ist;
                    dbu.ExecuteNonQuery("begin transaction");
                    // * 全グリフのヘッダ
                    dbu.ExecuteNonQuery("delete from glyphhead");
                    dbu.ExecuteNonQuery("insert into glyphhead (params) values (@p0)", IpaTTFStream.makeGlyphAllHead(ref wkIst));
                    // * mojiinfo にあり、フォントにもあるグリフ
                    DataTable dt = dbu.EasySelectToDataTable("select glyphName from mojiinfo");
                    for (int r = 0; dt != null && r < dt.Rows.Count; r++)
                    {
                        string glyphName = dt.Rows[r]["glyphName"].ToString();
                        IpaTTFStream.GLYPH_DATA gdata = new IpaTTFStream.GLYPH_DATA(glyphName);
                        if (!ist.getGlypfData(ref gdata))
                        {
                            continue;
                        }
                        dbu.ExecuteNonQuery("delete from glyph where glyphName = @p0", glyphName);
                        InsertGlyphRow(dbu, glyphName, 0, 0, IpaTTFStream.makeGlyphHead(ref gdata));
                        for (int i = 0; i < gdata.Contours.Length; i++)
                        {
                            for (int j = 0; j < gdata.Contours[i].Count; j++)
                            {
                                InsertGlyphRow(dbu, glyphName, i + 1, j, IpaTTFStream.makeGlyphPath(gdata.Contours[i][j]));
                            }
                        }
                        gdata.Dispose();
                        count++;
                    }
                    if (dt != null) { dt.Dispose(); }
                    dbu.ExecuteNonQuery("commit");
                    Console.WriteLine(count.ToString() + " glyphs stored.");
                }
            }
            return 0;
        }

        private static void InsertGlyphRow(DBUtility iDbu, string iGlyphName, int iSeq1, int iSeq2, string iParams)
        {
            iDbu.ExecuteNonQuery("insert into glyph (glyphName, seq1, seq2, params) values (@p0, @p1, @p2, @p3)", iGlyphName, iSeq1, iSeq2, iParams);
        }
    }
}
