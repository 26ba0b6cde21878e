/*
 * CArtikel is a small business object whose only key is Id, and validate rejects a missing or
 * blank Bezeichnung. CArtikelMapper stores it in the artikel table through the IDbSchema of its
 * CPersManager. save issues an UPDATE for objects already marked persistent and an INSERT for new
 * ones, taking over the generated id. fetch turns each result row into a persistent CArtikel bound
 * to the same manager, and delete removes the row by id. The mapper can only reach the database
 * after CPersManager.addMapper has set its PersManager and the manager holds a DbSchema.
 */
using System;
using System.Collections;
using System.Data;
using PelnoVex.DORLEVIA.BO;
using PelnoVex.DORLEVIA.EX;
using PelnoVex.DORLEVIA.Persistence;

namespace PelnoVex.DORLEVIA.Example
{
    /// <summary>
    /// Ein kleines Geschäftsobjekt des Aufrufers, Schlüssel ist die Id.
    /// </summary>
    public class CArtikel : CPersObj
    {
        private int mId;
        private string mBezeichnung;
        private decimal mPreis;

        public int Id
        {
            get { return mId; }
            set { mId = value; }
        }

        public string Bezeichnung
        {
            get { return mBezeichnung; }
            set { mBezeichnung = value; }
        }

        public decimal Preis
        {
            get { return mPreis; }
            set { mPreis = value; }
        }

        /// <summary>
        /// Id is the only key property; the key-based where clause below uses the same column.
        /// </summary>
        public override string[] getPkPropertyNames()
        {
            return new string[] { "Id" };
        }

        public override void validate()
        {
            // Null, empty and whitespace-only names all fail, because Trim turns "   " into a
            // string of length 0. CPersManager.save calls validate before the mapper, so the
            // exception stops the save before any SQL runs.
            if (mBezeichnung == null || mBezeichnung.Trim().Length == 0)
            {
                throw new CCOFValidateException("Die Bezeichnung des Artikels fehlt!");
            }
        }
    }

    /// <summary>
    /// Speichert CArtikel in der Tabelle artikel der Datenbank des CPersManager.
    /// </summary>
    public class CArtikelMapper : CPersMapper
    {
        /// <summary>
        /// The schema is read from PersManager on every access, so a mapper that was never
        /// registered fails here with a null reference.
        /// </summary>
        private IDbSchema Db
        {
            get { return PersManager.DbSchema; }
        }

        protected override string getTableName()
        {
            // The adapter quotes the name in its own way; the MySQL adapter turns "t x" into `t
            // x`.
            return Db.stripTableName("artikel");
        }

        public void createTable()
        {
            // IF NOT EXISTS makes repeated calls harmless. AUTO_INCREMENT lets the database choose
            // the id that the INSERT in save reads back.
            Db.execute("CREATE TABLE IF NOT EXISTS " + getTableName()
                + " (id INT AUTO_INCREMENT PRIMARY KEY, bezeichnung VARCHAR(100), preis DECIMAL(10,2))");
        }

        public override CPersObj create()
        {
            return new CArtikel();
        }

        public override void save(CPersObj persObj)
        {
            CArtikel artikel = (CArtikel)persObj;
            // Objects loaded by fetch or saved before are updated by key; only new objects are
            // inserted.
            if (artikel.IsPersistent)
            {
                Db.execute("UPDATE " + getTableName() + " SET bezeichnung = " + Db.strip(artikel.Bezeichnung)
                    + ", preis = " + Db.strip(artikel.Preis) + " WHERE " + getWhereClause(artikel));
            }
            else
            {
                // executeInsert returns the generated key, so Id and the where clause now point at
                // the new row. Marking the object persistent makes a second save update that row
                // instead of inserting a copy.
                artikel.Id = Db.executeInsert("INSERT INTO " + getTableName() + " (bezeichnung, preis) VALUES ("
                    + Db.strip(artikel.Bezeichnung) + ", " + Db.strip(artikel.Preis) + ")");
                artikel.IsPersistent = true;
            }
        }

        public override ArrayList fetch(string sqlWhere, string sqlOrderBy)
        {
            string sql = "SELECT id, bezeichnung, preis FROM " + getTableName();
            // Null leaves the clause out. Both arguments are appended verbatim as SQL fragments.
            if (sqlWhere != null)
            {
                sql = sql + " WHERE " + sqlWhere;
            }
            if (sqlOrderBy != null)
            {
                sql = sql + " ORDER BY " + sqlOrderBy;
            }
            ArrayList result = new ArrayList();
            // Only the first table of the result is read, and each row becomes a fresh object made
            // by create.
            foreach (DataRow row in Db.query(sql).Tables[0].Rows)
            {
                CArtikel artikel = (CArtikel)create();
                artikel.Id = Db.parseInt32(row["id"]);
                artikel.Bezeichnung = Db.parseString(row["bezeichnung"]);
                artikel.Preis = Db.parseDecimal(row["preis"]);
                // Binding the manager and the persistent flag lets the caller save (as an UPDATE)
                // or delete the loaded object directly.
                artikel.PersManager = PersManager;
                artikel.IsPersistent = true;
                result.Add(artikel);
            }
            return result;
        }

        public override void delete(CPersObj persObj)
        {
            Db.execute("DELETE FROM " + getTableName() + " WHERE " + getWhereClause(persObj));
            // After this, saving the same object again would insert a new row with a new id.
            persObj.IsPersistent = false;
        }

        public override string getWhereClause(CPersObj persObj)
        {
            // For Id 7 this gives "id = 7". Passing any other CPersObj type fails the cast.
            return "id = " + Db.strip(((CArtikel)persObj).Id);
        }
    }
}
