/*
 * Each test writes two language files and one non-language XML file into a fresh temporary
 * directory, then loads them through CSprachManager. The tests cover choosing a language by ISO
 * code or by name, placeholder filling, falling back to the id, errors for unknown languages,
 * creating a new language file, and translating WinForms controls. Dispose removes the directory.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using PelnoVex.DORLEVIA.Sprachen;
using Xunit;

namespace PelnoVex.DORLEVIA.Tests
{
    public class SprachTests : IDisposable
    {
        private string mDir = Path.Combine(Path.GetTempPath(), "sprachen-" + Guid.NewGuid().ToString("N"));
        private CSprachManager mSm = new CSprachManager();

        // snippets: "id=Text;id=Text", written as XmlSerializer writes a CSprache
        private void schreibe(string datei, string bez, string iso, string snippets)
        {
            // Mirrors how XmlSerializer writes a CSprache, with each snippet as an item holding a
            // key and a value string.
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<CSprache>\n  <Bezeichnung>" + bez
                + "</Bezeichnung>\n  <SprachkennungISO639>" + iso + "</SprachkennungISO639>\n  <Snippets>\n";
            // Pairs are split at ';' and '=', so snippet texts here must contain neither
            // character.
            foreach (string paar in snippets.Split(';'))
            {
                string[] teile = paar.Split('=');
                xml += "    <item>\n      <key>\n        <string>" + teile[0] + "</string>\n      </key>\n      <value>\n        <string>"
                    + teile[1] + "</string>\n      </value>\n    </item>\n";
            }
            File.WriteAllText(Path.Combine(mDir, datei), xml + "  </Snippets>\n</CSprache>\n");
        }

        public SprachTests()
        {
            Directory.CreateDirectory(mDir);
            schreibe("deutsch.xml", "Deutsch", "de", "Titel=Mein Fenster;Info=Hinweis;Speichern=Sichern;Spalte=Kolonne;Datei=Ablage;Oeffnen=Öffnen;Gruss=Hallo {0};Zwei={0} und {1}");
            // The English "Zwei" names {1} before {0}, so "a","b" gives "b after a": placeholders
            // are filled by index, not by position.
            schreibe("english.xml", "English", "en", "Titel=My window;Info=Note;Speichern=Save;Spalte=Column;Datei=File;Oeffnen=Open;Gruss=Hello {0};Zwei={1} after {0}");
            File.WriteAllText(Path.Combine(mDir, "notiz.xml"), "<notiz>keine Sprache</notiz>");
            mSm.VerzeichnisSprachdateien = mDir;
            // notiz.xml is not a language and must not count, which the first test checks with a
            // count of 2.
            mSm.loadSprachen();
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        [Fact]
        public void LanguagesLoadAndAnswerInTheChosenOne()
        {
            Assert.Equal(2, mSm.Sprachen.Count);
            // "EN" finds "en" and "deutsch" finds "Deutsch", so both lookups ignore case.
            mSm.spracheWaehlenByISO("EN");
            Assert.Equal("Note", mSm.getSnippet("Info"));
            Assert.Equal("Hello Anna", mSm.getSnippet("Gruss", "Anna"));
            Assert.Equal("b after a", mSm.getSnippet("Zwei", "a", "b"));
            mSm.spracheWaehlenByBezeichnung("deutsch");
            Assert.Equal("Hinweis", mSm.getSnippet("Info"));
            Assert.Equal("a und b", mSm.getSnippet("Zwei", "a", "b"));
            // An id without a text comes back unchanged.
            Assert.Equal("Unbekannt", mSm.getSnippet("Unbekannt"));
            Assert.Throws<Exception>(() => mSm.spracheWaehlenByISO("fr"));
            Assert.Throws<Exception>(() => mSm.spracheWaehlenByBezeichnung("Français"));
        }

        [Fact]
        public void NewLanguageLiesInTheFolderAndNeedsAName()
        {
            // The new language's file lies in the language folder. The test writes it itself, so
            // the reload can find it by ISO code.
            CSprache neu = mSm.createNewSprache("Español");
            Assert.Equal("Español", neu.Bezeichnung);
            Assert.Equal(mDir, Path.GetDirectoryName(neu.Filename));
            neu.SprachkennungISO639 = "es";
            using (StreamWriter w = new StreamWriter(neu.Filename))
            {
                new XmlSerializer(typeof(CSprache)).Serialize(w, neu);
            }
            mSm.loadSprachen();
            mSm.spracheWaehlenByISO("es");
            Assert.Equal("Español", mSm.Sprache.Bezeichnung);
            // A name of only whitespace is rejected.
            Assert.Throws<Exception>(() => mSm.createNewSprache(" "));
        }

        [Fact]
        public void WidgetsAreTranslatedFromTheIdKeptInTag()
        {
            Form form = new Form { Text = "Titel" };
            Label label = new Label { Text = "Info" };
            Button button = new Button { Text = "Speichern" };
            TextBox textBox = new TextBox { Text = "Info" };
            ListView listView = new ListView();
            listView.Columns.Add("Spalte");
            DataGridView grid = new DataGridView();
            grid.Columns.Add("spalte", "Spalte");
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem datei = new ToolStripMenuItem("Datei");
            ToolStripMenuItem oeffnen = new ToolStripMenuItem("Oeffnen");
            datei.DropDownItems.Add(oeffnen);
            menu.Items.Add(datei);
            ToolStrip toolStrip = new ToolStrip();
            ToolStripButton toolButton = new ToolStripButton("Speichern");
            toolStrip.Items.Add(toolButton);
            ContextMenuStrip kontext = new ContextMenuStrip();
            ToolStripMenuItem kontextItem = new ToolStripMenuItem("Oeffnen");
            kontext.Items.Add(kontextItem);
            form.Controls.AddRange(new Control[] { label, button, textBox, listView, grid, menu, toolStrip });
            // Joining all texts lets one assertion check every control in a fixed order.
            Func<string> texte = () => string.Join("|", form.Text, label.Text, button.Text, textBox.Text, listView.Columns[0].Text,
                grid.Columns[0].HeaderText, datei.Text, oeffnen.Text, toolButton.Text, kontextItem.Text);

            mSm.spracheWaehlenByISO("en");
            mSm.widgetsUebersetzen(form);
            // The context menu is not among the form's controls, so it is translated on its own.
            mSm.widgetsUebersetzen(kontext);
            // The TextBox keeps "Info", so its Text is not translated.
            Assert.Equal("My window|Note|Save|Info|Column|Column|File|Open|Save|Open", texte());
            mSm.spracheWaehlenByISO("de");
            mSm.widgetsUebersetzen(form);
            mSm.widgetsUebersetzen(kontext);
            // Switching back to German works although the texts are now English: "My window"
            // becomes "Mein Fenster", so the original id must be kept apart from the shown text.
            Assert.Equal("Mein Fenster|Hinweis|Sichern|Info|Kolonne|Kolonne|Ablage|Öffnen|Sichern|Öffnen", texte());
            form.Dispose();
        }
    }
}
