using System;
using System.Data;
using Mono.Data.Sqlite;

namespace TorleVio.Dev.Common.DB
{
    /// <summary>
    /// SQLite データベースへの簡易アクセス
    /// </summary>
    public class DBUtility : IDisposable
    {
        private SqliteConnection m_connection;

        /// <summary>
        /// 接続文字列（例 "Data Source=kanji.db"）で接続を開く。
        /// </summary>
        public DBUtility(string connectString)
        {
            m_connection = new SqliteConnection(connectString);
            m_connection.Open();
        }

        /// <summary>
        /// select * from テーブル [where 条件] [order by 並び] の結果を返す。行が無ければ null。
        /// </summary>
        public DataTable EasySelectToDataTable(string table, string where, string order)
        {
            string select = "select * from " + table;
            if (!string.IsNullOrEmpty(where)) { select += " where " + where; }
            if (!string.IsNullOrEmpty(order)) { select += " order by " + order; }
            return EasySelectToDataTable(select);
        }

        /// <summary>
        /// select 文の結果を返す。行が無ければ null。
        /// 値は @p0, @p1 ... のパラメータとして渡す。
        /// </summary>
        public DataTable EasySelectToDataTable(string select, params object[] values)
        {
            DataTable dt = new DataTable();
            using (SqliteCommand cmd = MakeCommand(select, values))
            using (SqliteDataAdapter da = new SqliteDataAdapter(cmd))
            {
                da.Fill(dt);
            }
            if (dt.Rows.Count == 0)
            {
                dt.Dispose();
                return null;
            }
            return dt;
        }

        /// <summary>
        /// select count(*) などの件数を返す。
        /// </summary>
        public int GetRowCount(string select)
        {
            using (SqliteCommand cmd = MakeCommand(select, new object[0]))
            {
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// 更新系の SQL を実行する。値は @p0, @p1 ... のパラメータとして渡す。
        /// </summary>
        public int ExecuteNonQuery(string sql, params object[] values)
        {
            using (SqliteCommand cmd = MakeCommand(sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        private SqliteCommand MakeCommand(string sql, object[] values)
        {
            SqliteCommand cmd = new SqliteCommand(sql, m_connection);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i.ToString(), values[i]);
            }
            return cmd;
        }

        public void Dispose()
        {
            m_connection.Dispose();
        }
    }
}
