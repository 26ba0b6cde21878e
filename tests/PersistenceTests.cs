/*
 * KeyTests check key-based equality, Caption and WhereClause without a database. PersistenceTests
 * run against MySQL, using DORLEVIA_DB or the example's default connection string, and empty the
 * artikel table before each test. Parallel runs are disabled because all these tests share that
 * table. Manager events are collected in mEvents, and observer messages through CRecorder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PelnoVex.DORLEVIA.App;
using PelnoVex.DORLEVIA.BO;
using PelnoVex.DORLEVIA.EX;
using PelnoVex.DORLEVIA.Example;
using PelnoVex.DORLEVIA.Persistence;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelnoVex.DORLEVIA.Tests
{
    /// <summary>
    /// A two-part key with no mapper registered, used to test identity and the missing-mapper
    /// error.
    /// </summary>
    public class CPosition : CPersObj
    {
        private string mAuftrag;
        private int mNr;
        public string Auftrag { get { return mAuftrag; } set { mAuftrag = value; } }
        public int Nr { get { return mNr; } set { mNr = value; } }
        public override string[] getPkPropertyNames() { return new string[] { "Auftrag", "Nr" }; }
    }

    public class CRecorder : IObserver
    {
        public List<DorleviaMessageType> Types = new List<DorleviaMessageType>();
        /// <summary>
        /// Records only the message type of each CMessage an observed object sends.
        /// </summary>
        public void handleEvent(object sender, object obj) { Types.Add(((CMessage)obj).DorleviaTyp); }
    }

    public class KeyTests
    {
        [Fact]
        public void RecordsAreIdentifiedByAllKeyValues()
        {
            CPosition a = new CPosition { Auftrag = "A1", Nr = 2 };
            Assert.Equal(a, new CPosition { Auftrag = "A1", Nr = 2 });
            Assert.Equal(a.GetHashCode(), new CPosition { Auftrag = "A1", Nr = 2 }.GetHashCode());
            Assert.NotEqual(a, new CPosition { Auftrag = "A1", Nr = 3 });
            Assert.NotEqual(a, new CPosition { Auftrag = "A2", Nr = 2 });
            // A different type is never equal, even though both hold key value 2.
            Assert.False(new CArtikel { Id = 2 }.Equals(a));
            // The order of the key parts in Caption is not fixed, so both orders are accepted.
            Assert.Contains(Assert.IsType<string>(a.Caption), new[] { "CPosition (Auftrag: A1, Nr: 2)", "CPosition (Nr: 2, Auftrag: A1)" });
            // Without a PersManager there is no mapper to build a where clause, and WhereClause is
            // null.
            Assert.Null(a.WhereClause);
        }
    }

    public class PersistenceTests : IDisposable
    {
        private CDbSchemaMySql mDb = new CDbSchemaMySql();
        private CPersManager mPersMan = new CPersManager();
        private CArtikelMapper mMapper = new CArtikelMapper();
        private List<EPersObjectEventType> mEvents = new List<EPersObjectEventType>();

        public PersistenceTests()
        {
            mDb.setConString(Environment.GetEnvironmentVariable("DORLEVIA_DB") ?? Program.DefaultConString);
            mPersMan.DbSchema = mDb;
            mPersMan.addMapper(typeof(CArtikel), mMapper);
            mPersMan.PersObjectEvent += (sender, args) => mEvents.Add(args.EventType);
            mMapper.createTable();
            // Emptying the table gives each test a known start; fetch results and row counts count
            // only its own rows.
            mDb.execute("DELETE FROM artikel");
        }

        public void Dispose()
        {
            mPersMan.shutdown();
        }

        [Fact]
        public void SaveStoresAndDeleteRemovesTheRecordAndTellsObservers()
        {
            CArtikel artikel = new CArtikel { Bezeichnung = "Mutter", Preis = 1.5m, PersManager = mPersMan };
            CRecorder recorder = new CRecorder();
            artikel.addObserver(recorder);
            artikel.save();
            // The saved object's where clause selects exactly the inserted row, and the loaded
            // copy equals it by key.
            CArtikel stored = (CArtikel)Assert.Single(mMapper.fetch(artikel.WhereClause, null));
            Assert.Equal(artikel, stored);
            Assert.Equal("Mutter", stored.Bezeichnung);
            Assert.Equal(1.5m, stored.Preis);
            artikel.delete();
            Assert.Empty(mMapper.fetch(null, null));
            // The observer sees the save and the delete in that order.
            Assert.Equal("ObjektGespeichert,ObjektGeloescht", string.Join(",", recorder.Types));
            Assert.Equal("Saved,Deleted", string.Join(",", mEvents));
        }

        [Fact]
        public void SaveStopsWithoutManagerWithoutMapperAndOnFailedValidation()
        {
            // An object without a manager cannot be saved.
            Assert.Throws<Exception>(() => new CArtikel { Bezeichnung = "Mutter" }.save());
            Assert.Contains("CPosition", Assert.Throws<Exception>(() => new CPosition { PersManager = mPersMan }.save()).Message);
            CArtikel leer = new CArtikel { PersManager = mPersMan };
            CRecorder recorder = new CRecorder();
            leer.addObserver(recorder);
            // A blank Bezeichnung fails validate, so no row, observer message or manager event may
            // follow.
            Assert.Throws<CCOFValidateException>(() => leer.save());
            Assert.Empty(mMapper.fetch(null, null));
            Assert.Empty(recorder.Types);
            Assert.Empty(mEvents);
        }

        [Fact]
        public void CreateHandsOutTheMappersObjectAndWhereClauseComesFromTheMapper()
        {
            CArtikel artikel = Assert.IsType<CArtikel>(mPersMan.create(typeof(CArtikel)));
            Assert.Same(mPersMan, artikel.PersManager);
            Assert.Equal("Created", string.Join(",", mEvents));
            artikel.Id = 7;
            // WhereClause comes from CArtikelMapper, so Id 7 gives "id = 7".
            Assert.Equal("id = 7", artikel.WhereClause);
        }

        [Fact]
        public void ApplicationShutdownClosesTheConnection()
        {
            CApplication app = new CApplication();
            app.PersManager = mPersMan;
            // Getting the connection opens it; shutdown through the application must close it.
            IDbConnection con = (IDbConnection)mDb.getDbCon();
            Assert.Equal(ConnectionState.Open, con.State);
            app.shutdown();
            Assert.Equal(ConnectionState.Closed, con.State);
        }

        [Fact]
        public void MySqlAdapterRunsStatementsInsertsAndTransactions()
        {
            // The verbatim string holds a quote, backslashes and the two characters backslash and
            // n, which must come back unchanged.
            string text = @"O'Brien \ C:\temp\n";
            int id = mDb.executeInsert("INSERT INTO artikel (bezeichnung) VALUES (" + mDb.strip(text) + ")");
            Assert.True(id > 0);
            // A trailing semicolon is accepted, and the next generated key is one higher.
            Assert.Equal(id + 1, mDb.executeInsert("INSERT INTO artikel (bezeichnung) VALUES ('b');"));
            DataTable rows = mDb.query("SELECT bezeichnung FROM artikel WHERE id = " + mDb.strip(id)).Tables[0];
            Assert.Equal(text, mDb.parseString(((DataRow)Assert.Single(rows.Rows))[0]));
            mDb.execute("DELETE FROM artikel WHERE id = " + mDb.strip(id));

            mDb.transBegin();
            // A second begin while a transaction is open throws.
            Assert.Throws<Exception>(() => mDb.transBegin());
            mDb.execute("INSERT INTO artikel (bezeichnung) VALUES ('verworfen')");
            mDb.transRollback();
            mDb.transBegin();
            mDb.execute("INSERT INTO artikel (bezeichnung) VALUES ('bestaetigt')");
            mDb.transCommit();
            DataTable all = mDb.query("SELECT bezeichnung FROM artikel ORDER BY id").Tables[0];
            // The rolled-back row is gone and the row with id was deleted, so only "b" and
            // "bestaetigt" remain.
            Assert.Equal(new[] { "b", "bestaetigt" }, new[] { all.Rows[0][0], all.Rows[1][0] });
            Assert.Equal(2, all.Rows.Count);
        }
    }
}
