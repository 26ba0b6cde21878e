/*
 * Wraps one SqlConnection and at most one open SqlTransaction and turns .NET values into SQL
 * literal text for statements built by string concatenation. setConString must run first to create
 * the connection; execute, query, executeInsert and getSqlCommand then open it on demand and
 * attach the current transaction if one exists. transBegin, transCommit and transRollback manage
 * that single transaction, and the parse methods convert values read back through Convert.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace PelnoVex.DORLEVIA.Persistence
{
    /// <summary>
    /// Provides methods to read/write to a SQL Server database.
    /// </summary>
    [Serializable]
    public class CDbSchemaSqlServer : IDbSchema
    {
        /// <summary>
        /// Created by the first setConString call and reused afterwards; later calls only change
        /// its connection string.
        /// </summary>
        private SqlConnection mDbCon;
        /// <summary>
        /// Non-null only between transBegin and transCommit or transRollback; every command built
        /// here is given it, so statements join the open transaction.
        /// </summary>
        private SqlTransaction mTransaction;
        /// <summary>
        /// Formats only the date part in strip(DateTime); a non-midnight time is appended
        /// separately.
        /// </summary>
        private string mDateTimeFormatString;
        private string mConnectionString;

        /// <summary>
        /// Not read by setConString or by the connection, so setting it does not change where
        /// commands go.
        /// </summary>
        public string ConnectionString
        {
            set { mConnectionString = value; }
            get { return mConnectionString; }
        }


        public string DateTimeFormatString
        {
            set { mDateTimeFormatString = value; }
            get { return mDateTimeFormatString; }
        }

        public CDbSchemaSqlServer()
        {
            mDateTimeFormatString = "yyyy-MM-dd";
        }

        //##########################
        // allg. Methoden
        //##########################
        // Diese Methode fügt den SQL-Code für Escape-Sequenzen ein und ergänzt Anführung bei String-Werten
        public string strip(string s)
        {
            // Doubling single quotes keeps the value inside one literal, e.g. O'Neil becomes
            // 'O''Neil'; null becomes the unquoted keyword NULL.
            if (s == null) return "NULL";
            return  "'" + s.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Convert.ToString returns an empty string for both null and DBNull.Value.
        /// </summary>
        public string parseString(object o)
        {
            return Convert.ToString(o);
        }

        /// <summary>
        /// A string argument is parsed with the current culture, so "1,5" reads as 1.5 under a
        /// German culture.
        /// </summary>
        public double parseDouble(object o)
        {
            return Convert.ToDouble(o);
        }

        public decimal parseDecimal(object o)
        {
            return Convert.ToDecimal(o);
        }

        /// <summary>
        /// Convert.ToInt32 rounds fractions to the nearest even integer, so 2.5 gives 2 and 3.5
        /// gives 4; DBNull.Value throws.
        /// </summary>
        public int parseInt32(object o)
        {
            return Convert.ToInt32(o);
        }

        public DateTime parseDateTime(object o)
        {
            return Convert.ToDateTime(o);
        }

        public bool parseBoolean(object o)
        {
            return Convert.ToBoolean(o);
        }

        public object getDbCon()
        {
            return getOpenDbCon();
        }

        /// <summary>
        /// Opens only a closed connection with a non-empty connection string, and each fresh open
        /// runs SET LANGUAGE english so the session interprets dates and messages with English
        /// settings. Returns null before setConString.
        /// </summary>
        private SqlConnection getOpenDbCon()
        {
            if (mDbCon == null) { return null; }

            if (mDbCon.State == ConnectionState.Closed && mDbCon.ConnectionString.Length > 0)
            {
                mDbCon.Open();
                SqlCommand cmd = new SqlCommand("SET LANGUAGE english", mDbCon, mTransaction);
                cmd.ExecuteNonQuery();
            }

            return mDbCon;
        }


        /// <summary>
        /// Close errors are swallowed so setConString can always go on; the SqlConnection object
        /// itself is kept for reuse.
        /// </summary>
        public void closeDbCon()
        {
            if(mDbCon == null) return;
            if(mDbCon.State != ConnectionState.Closed)
            {
               try
               {
                  mDbCon.Close();
               }
               catch {}
            }
        }

        //##########################
        // allg. Methoden
        //##########################
        // wie strip, allerdings wird der String auf die angegebene Länge
        // beschränkt
        public string strip(string s, int maxSize)
        {
            if(s==null)return "NULL";
            // String kürzen
            if(s.Length > maxSize)
            {
                // Truncation happens before quote doubling, so the literal can be longer than
                // maxSize: with maxSize 3, ab'c becomes ab' and then 'ab'''. A negative maxSize
                // makes Substring throw.
                s = s.Substring(0,maxSize);
            }

            // wie strip...
            return strip(s);
        }

        public string strip(int i)
        {
            return i.ToString();
        }

        public string strip(double i)
        {
            // Convert.ToString uses the current culture, so under a German culture 1234.5 comes
            // out as 1234,5; the comma is then turned into the decimal point SQL expects.
            string result = System.Convert.ToString(i);
            result = result.Replace(",", ".");

            return result;
        }

        public string strip(decimal d)
        {
            // Same culture handling as the double overload.
            string result = System.Convert.ToString(d);
            result = result.Replace(",", ".");

            return result;
        }

        public string strip(bool b)
        {
            // SQL Server bit columns take 1 and 0.
            if (b)
                return "1";
            else
                return "0";
        }


        public string strip(DateTime dt)
        {
            string sRet;

            // Tick 0 means no date and is written unquoted as NULL; every other value becomes a
            // quoted literal.
            if (dt == new DateTime(0))
            {
                sRet = "NULL";
            }
            else
            {
                sRet = "'" + dt.ToString(mDateTimeFormatString);
                // The time is added only when it is not midnight, so a value at 14:05:09 gives
                // 'date 14:05:09' and one at midnight only 'date'; milliseconds are dropped.
                if (dt.ToString("HH:mm:ss") != "00:00:00")
                {
                    sRet += " " + dt.ToString("HH:mm:ss");
                }
                sRet += "'";
            }

            return sRet;
        }

        public void execute(string sql)
        {
            this.getOpenDbCon();

            // Runs on the connection opened above and inside the current transaction if any;
            // returned row counts are discarded.
            SqlCommand dbCmd = new SqlCommand(sql, mDbCon, mTransaction);
            dbCmd.ExecuteNonQuery();
        }

        public SqlCommand getSqlCommand(string sql)
        {
            // Lets the caller add parameters or choose how to execute; the command shares the
            // connection and the current transaction.
            this.getOpenDbCon();
            SqlCommand dbCmd = new SqlCommand(sql, mDbCon, mTransaction);
            return dbCmd;
        }

        public int executeInsert(string sql)
        {
            this.getOpenDbCon();

            // Appends the separator only if missing; an empty string throws at Substring.
            if (!sql.Substring(sql.Length - 1, 1).Equals(";"))
                sql += ";";

            // Same batch, so the scalar result is the last identity generated in this session,
            // e.g. INSERT ... VALUES (1) runs as INSERT ... VALUES (1);SELECT @@IDENTITY.
            sql += "SELECT @@IDENTITY";
            SqlCommand dbCmd = new SqlCommand(sql, mDbCon, mTransaction);
            // If no identity value was generated, ExecuteScalar yields DBNull and Convert.ToInt32
            // throws.
            return Convert.ToInt32(dbCmd.ExecuteScalar());
        }

        public void setConString(string s)
        {
            if (mDbCon == null)
            {
                mDbCon = new SqlConnection(s);
            }

            // SqlConnection only accepts a new connection string while closed, so the connection
            // is closed before the change.
            closeDbCon();
            mDbCon.ConnectionString = s;
        }

        public DataSet query(string sql)
        {
            this.getOpenDbCon();

            DataSet ds = new DataSet();
            SqlCommand dbCmd = new SqlCommand(sql, mDbCon, mTransaction);
            SqlDataAdapter da = new SqlDataAdapter(dbCmd);
            // Each result set of the batch becomes one table in the new DataSet.
            da.Fill(ds);

            return ds;
        }

        public void transBegin()
        {
            string sMsg;
            SqlConnection dbCon = this.getOpenDbCon();
            // Only one transaction at a time: a second transBegin before commit or rollback
            // throws. The connection is opened first because BeginTransaction needs an open one.
            if (mTransaction != null)
            {
                sMsg = "Es ist bereits eine Transaktion auf fachlicher Ebene gestartet!";
                throw new Exception(sMsg);
            }

            try
            {
                // Any failure here, including a missing connection, is rethrown wrapped, with the
                // original as inner exception.
                mTransaction = dbCon.BeginTransaction();
            }
            catch (Exception ex)
            {
                sMsg = "Transaktion konnte nicht gestartet werden!";
                mTransaction = null;
                throw new Exception(sMsg, ex);
            }
        }

        public void transCommit()
        {
            try
            {
                // The field is cleared even if Commit throws, so a new transaction can be started
                // afterwards; without transBegin, Commit throws on the null field.
                mTransaction.Commit();
            }
            finally
            {
                mTransaction = null;
            }
        }

        public void transRollback()
        {
            try
            {
                // Same rule as transCommit: the field is cleared whether Rollback succeeds or not.
                mTransaction.Rollback();
            }
            finally
            {
                mTransaction = null;
            }
        }

        public string stripTableName(string tblName)
        {
            // Square brackets let a table name contain spaces or reserved words.
            return "[" + tblName + "]";
        }
    }
}
