/*
 * Shows the full round trip of the framework on a MySQL adapter. It wires adapter, manager,
 * application and mapper, then creates the table. A new article is created through the manager,
 * saved, listed with all rows ordered by id, and deleted. Finally the application is shut down.
 */
using System;
using PelnoVex.DORLEVIA.App;
using PelnoVex.DORLEVIA.Persistence;

namespace PelnoVex.DORLEVIA.Example
{
    /// <summary>
    /// Spielt das aufrufende Programm: speichert, liest und löscht einen Artikel in MariaDB/MySQL.
    /// </summary>
    public class Program
    {
        public const string DefaultConString = "Server=localhost;Database=dorlevia_test;Uid=dorlevia;Pwd=dorlevia";

        public static void Main(string[] args)
        {
            CDbSchemaMySql db = new CDbSchemaMySql();
            // A first command-line argument replaces the built-in connection string.
            db.setConString(args.Length > 0 ? args[0] : DefaultConString);
            CPersManager persMan = new CPersManager();
            persMan.DbSchema = db;
            CApplication app = new CApplication();
            app.PersManager = persMan;
            CArtikelMapper mapper = new CArtikelMapper();
            // Registration has to come before createTable, because the mapper reaches the database
            // only through its PersManager.
            persMan.addMapper(typeof(CArtikel), mapper);
            mapper.createTable();

            // Creating through the manager binds the object to it, which the object's own save and
            // delete calls rely on.
            CArtikel artikel = (CArtikel)persMan.create(typeof(CArtikel));
            artikel.Bezeichnung = "Schraube M4";
            artikel.Preis = 0.25m;
            // The object is new, so this is an INSERT and Id receives the generated key.
            artikel.save();
            Console.WriteLine("Gespeichert: " + artikel.Caption);
            foreach (CArtikel a in mapper.fetch(null, "id"))
            {
                Console.WriteLine(a.Caption + " " + a.Bezeichnung + " " + a.Preis);
            }
            artikel.delete();
            Console.WriteLine("Gelöscht: " + artikel.Caption);
            app.shutdown();
        }
    }
}
