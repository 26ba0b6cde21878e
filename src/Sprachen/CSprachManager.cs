/*
 * Loads translations from XML language files in one folder, keeps one current language and
 * translates strings and whole WinForms control trees with it. The language list is read lazily on
 * first access to Sprachen, from every *.xml file in VerzeichnisSprachdateien deserialized as
 * CSprache; the current language is then picked from that list by ISO code or by name. getSnippet
 * forwards ids to the current language and returns the id itself when none is selected.
 * widgetsUebersetzen walks controls recursively and stores each control's original text in its Tag
 * on the first visit, so later calls translate from that key again instead of from already
 * translated text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace PelnoVex.DORLEVIA.Sprachen
{
    /// <summary>
    /// Multilanguage support.
    /// </summary>
    public class CSprachManager
    {
        /// <summary>
        /// Null means the folder of the running executable, resolved lazily by
        /// VerzeichnisSprachdateien.
        /// </summary>
        private String _VerzeichnisSprachdateien = null;
        /// <summary>
        /// Null until Sprachen is first read.
        /// </summary>
        private List<CSprache> _Sprachen;
        /// <summary>
        /// Current language; while null, every snippet comes back as its id.
        /// </summary>
        private CSprache _Sprache;

        public CSprache Sprache
        {
            get { return _Sprache; }
            set { _Sprache = value; }
        }

        /// <summary>
        /// Picks the language of the current UI culture. If nothing matches or the folder cannot be
        /// read, the manager starts without a current language instead of throwing; after a failed
        /// folder read the list stays empty and Sprachen does not reload it by itself.
        /// </summary>
        public CSprachManager()
        {
            try
            {
                this.spracheAutomatischWaehlen();
            }
            catch (Exception)
            {
                // ignore
            }
        }

        public void spracheAutomatischWaehlen()
        {
            // Gives codes such as de or en.
            String iso = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            this.spracheWaehlenByISO(iso);
        }

        /// <summary>
        /// Compares with SprachkennungISO639 ignoring case and takes the first match; a null code
        /// changes nothing, and an unknown code throws and keeps the previous language.
        /// </summary>
        public void spracheWaehlenByISO(string iso)
        {
            if (iso == null) { return; }

            Boolean gefunden = false;
            foreach (CSprache s in this.Sprachen)
            {
                if (iso.Equals(s.SprachkennungISO639, StringComparison.CurrentCultureIgnoreCase))
                {
                    _Sprache = s;
                    gefunden = true;
                    break;
                }
            } //foreach

            if (!gefunden)
            {
                throw new Exception("Unknown ISO language code: " + iso);
            }
        }


        /// <summary>
        /// Same search over Bezeichnung; first match wins, null changes nothing, no match throws.
        /// </summary>
        public void spracheWaehlenByBezeichnung(string bez)
        {
            if (bez == null) { return; }

            Boolean gefunden = false;
            foreach (CSprache s in this.Sprachen)
            {
                if (bez.Equals(s.Bezeichnung, StringComparison.CurrentCultureIgnoreCase))
                {
                    _Sprache = s;
                    gefunden = true;
                    break;
                }
            } //foreach

            if (!gefunden)
            {
                throw new Exception("Unknown language: " + bez);
            }
        }

        public string getSnippet(string id)
        {
            // Returns the id itself when there is no id or no current language, so untranslated UI
            // keeps its original text.
            if (id == null) { return id; }
            if (_Sprache == null) { return id; }

            return _Sprache.getSnippet(id);
        }

        public string getSnippet(string id, string var1)
        {
            string[] vars = { var1 };
            return this.getSnippet(id, vars);
        }

        public string getSnippet(string id, string var1, string var2)
        {
            string[] vars = { var1, var2 };
            return this.getSnippet(id, vars);
        }

        public string getSnippet(string id, string[] vars)
        {
            // The one- and two-value overloads pack their values into this array; filling them
            // into the text is done by CSprache.getSnippet.
            if (id == null) { return id; }
            if (_Sprache == null) { return id; }

            return _Sprache.getSnippet(id, vars);
        }


        public List<CSprache> Sprachen
        {
            get
            {
                // The first read creates the list and loads every file; later reads return the
                // same list.
                if (_Sprachen == null)
                {
                    _Sprachen = new List<CSprache>();
                    this.loadSprachen();
                }

                return _Sprachen;
            }
        }

        /// <summary>
        /// Returns the full path in which the language files reside.
        /// If no path has been set, the default path is: Application.ExecutablePath.DirectoryName
        /// </summary>
        public String VerzeichnisSprachdateien
        {
            get
            {
                // Defaults to the executable's folder.
                if (_VerzeichnisSprachdateien == null)
                {
                    FileInfo fi = new FileInfo(Application.ExecutablePath);
                    if (fi != null)
                    {
                        _VerzeichnisSprachdateien = fi.DirectoryName;
                    }
                }

                if (_VerzeichnisSprachdateien != null)
                {
                    // Trailing backslashes are stripped, also from a value set by hand, so callers
                    // can append a backslash and a file name, as createNewSprache does.
                    while (_VerzeichnisSprachdateien.EndsWith("\\"))
                    {
                        _VerzeichnisSprachdateien = _VerzeichnisSprachdateien.Substring(0, _VerzeichnisSprachdateien.Length - 1);
                    }
                }


                return _VerzeichnisSprachdateien;
            }
            set { _VerzeichnisSprachdateien = value; }
        }

        /// <summary>
        /// Loads all available languages from all xml files in the specified directory.
        /// </summary>
        public void loadSprachen()
        {
            // Expects the list to exist; the Sprachen getter creates it before calling. Clearing
            // first makes a repeated call replace the list rather than append to it.
            _Sprachen.Clear();

            DirectoryInfo di = new DirectoryInfo(this.VerzeichnisSprachdateien);
            if (di == null) { return; }

            // Only the top folder is searched; subfolders are ignored.
            FileInfo[] files = di.GetFiles("*.xml", SearchOption.TopDirectoryOnly);
            foreach (FileInfo fi in files)
            {
                // A file that cannot be read or is not a valid CSprache document is skipped, so
                // one bad file does not stop the others.
                try
                {
                    // Read the whole file as UTF-8
                    String xml = File.ReadAllText(fi.FullName, Encoding.UTF8);

                    // Convert that string to a UTF-8 byte array
                    UTF8Encoding encoding = new UTF8Encoding();
                    // The text was read as UTF-8 and is encoded back to UTF-8 bytes, so the
                    // serializer gets a stream without the file's byte-order mark.
                    byte[] bAsUtf8Encoded = encoding.GetBytes(xml);

                    // Convert that byte[] into a MemoryStream
                    MemoryStream ms = new MemoryStream(bAsUtf8Encoded);

                    // Hand it to the serialization routine as though it were a StreamReader
                    XmlSerializer serializer = new XmlSerializer(typeof(CSprache));
                    CSprache neueSprache = (CSprache)serializer.Deserialize(ms);
                    if (neueSprache != null)
                    {
                        // Records the source path on the loaded language.
                        neueSprache.Filename = fi.FullName;
                        _Sprachen.Add(neueSprache);
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            } //foreach
        }


        /// <summary>
        /// Lädt eine Sprache aus der angegebenen Datei.
        /// Sollte diese nicht existieren, wird eine Exception geworfen.
        /// </summary>
        public CSprache loadSprache(String filename)
        {
            // Read the whole file as UTF-8
            String xml = File.ReadAllText(filename, Encoding.UTF8);

            // Convert that string to a UTF-8 byte array
            UTF8Encoding encoding = new UTF8Encoding();
            // Same UTF-8 round trip as loadSprachen, but errors reach the caller: a missing file
            // or invalid XML throws, and the result is not added to Sprachen.
            byte[] bAsUtf8Encoded = encoding.GetBytes(xml);

            // Convert that byte[] into a MemoryStream
            MemoryStream ms = new MemoryStream(bAsUtf8Encoded);

            // Hand it to the serialization routine as though it were a StreamReader
            XmlSerializer serializer = new XmlSerializer(typeof(CSprache));
            CSprache neueSprache = (CSprache)serializer.Deserialize(ms);
            neueSprache.Filename = filename;
            return neueSprache;
        }


        /// <summary>
        /// Erzeugt eine neue Sprache. Die aktuell gewählte Sprache ist davon 
        /// nicht berührt.
        /// </summary>
        public CSprache createNewSprache(String bez)
        {
            // Rejects null, empty and whitespace-only names.
            if (bez == null || bez.Trim().Length == 0)
            {
                throw new Exception("Languagename required!");
            }

            // Removes every non-word character to form a file name, e.g. Français (CA) becomes
            // FrançaisCA; \w keeps accented letters, digits and underscores.
            String filenameTemp = Regex.Replace(bez, @"[^\w]*", "");
            if (filenameTemp.Trim().Length == 0)
            {
                // A name made only of symbols, such as ---, falls back to NeueSprache.
                filenameTemp = "NeueSprache";
            }
            // The file is neither created nor checked here, so an existing file with the same name
            // goes unnoticed.
            filenameTemp = this.VerzeichnisSprachdateien + @"\" + filenameTemp + ".xml";

            CSprache sp = new CSprache();
            sp.Bezeichnung = bez;
            sp.Filename = filenameTemp;

            // The new language is not added to Sprachen and does not become current.
            return sp;
        }

        public void widgetsUebersetzen(Control c)
        {
            // Type checks throughout are exact, so a subclass of TextBox is translated like any
            // other control, and TextBox, ComboBox, WebBrowser and ListBox themselves keep their
            // Text.
            if (c == null) { return; }

            // alle Standard-Controls:
            if (c.GetType() != typeof(TextBox)
                && c.GetType() != typeof(ComboBox)
                && c.GetType() != typeof(WebBrowser)
                && c.GetType() != typeof(ListBox)
                )
            {
                // The Tag keeps the untranslated text as lookup key, so calling again after
                // switching language translates from the original key rather than from the last
                // translation. A Tag already set to something else is used as key through
                // Convert.ToString.
                if (c.Tag == null)
                {
                    c.Tag = c.Text;
                }

                c.Text = this.getSnippet(Convert.ToString(c.Tag));
            }

            // alle Sonderfälle:
            // -> ListView
            if (c.GetType() == typeof(ListView))
            {
                // Column headers get the same Tag handling as controls.
                foreach (ColumnHeader h in ((ListView)c).Columns)
                {
                    if (h.Tag == null)
                    {
                        h.Tag = h.Text;
                    }

                    h.Text = this.getSnippet(Convert.ToString(h.Tag));
                }
            }

            // -> DataGridView
            if (c.GetType() == typeof(DataGridView))
            {
                // DataGridView columns keep their original header text in the column's Tag.
                foreach (DataGridViewColumn col in ((DataGridView)c).Columns)
                {
                    if (col.Tag == null)
                    {
                        col.Tag = col.HeaderText;
                    }

                    col.HeaderText = this.getSnippet(Convert.ToString(col.Tag));
                }
            }

            // -> MenuStrip
            if (c.GetType() == typeof(MenuStrip))
            {
                try
                {
                    // Menu items are not child controls, so they are reached through Items and
                    // handed to the ToolStripMenuItem overload; only exact ToolStripMenuItem
                    // entries are followed, and an error ends the loop for the remaining items.
                    for (int i = 0; i < ((MenuStrip)c).Items.Count; i++)
                    {
                        if (((MenuStrip)c).Items[i].GetType() == typeof(ToolStripMenuItem))
                        {
                            ToolStripMenuItem mn = (ToolStripMenuItem)((MenuStrip)c).Items[i];
                            this.widgetsUebersetzen(mn);
                        }
                    } //for
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            // -> ContextMenuStrip
            if (c.GetType() == typeof(ContextMenuStrip))
            {
                try
                {
                    // Context menus are handled only when passed in directly or found among the
                    // child controls.
                    for (int i = 0; i < ((ContextMenuStrip)c).Items.Count; i++)
                    {
                        if (((ContextMenuStrip)c).Items[i].GetType() == typeof(ToolStripMenuItem))
                        {
                            ToolStripMenuItem mn = (ToolStripMenuItem)((ContextMenuStrip)c).Items[i];
                            this.widgetsUebersetzen(mn);
                        }
                    } //for
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            // -> ToolStrip
            if (c.GetType() == typeof(ToolStrip))
            {
                try
                {
                    ToolStrip ts = (ToolStrip)c;
                    // Only plain ToolStripButton and ToolStripLabel items are translated; other
                    // item types keep their text. A MenuStrip or StatusStrip is a ToolStrip
                    // subclass but fails this exact check.
                    for (int i = 0; i < ts.Items.Count; i++)
                    {
                        if (ts.Items[i].GetType() == typeof(ToolStripButton))
                        {
                            ToolStripButton tsb = (ToolStripButton)ts.Items[i];
                            if (tsb.Tag == null)
                            {
                                tsb.Tag = tsb.Text;
                            }
                            tsb.Text = this.getSnippet(Convert.ToString(tsb.Tag));
                        }

                        else if (ts.Items[i].GetType() == typeof(ToolStripLabel))
                        {
                            ToolStripLabel tsb = (ToolStripLabel)ts.Items[i];
                            if (tsb.Tag == null)
                            {
                                tsb.Tag = tsb.Text;
                            }
                            tsb.Text = this.getSnippet(Convert.ToString(tsb.Tag));
                        }
                    } //for
                }
                catch (Exception)
                {
                    // ignore
                }
            }



            // Falls dieser Container Kinder hat - übersetzen:
            if (c.Controls == null) { return; }
            // Depth-first: the control itself first, then each child through this same method.
            foreach (Control cSub in c.Controls)
            {
                this.widgetsUebersetzen(cSub);
            } //foreach
        }

        /// <summary>
        /// Übersetzt Menüleisten/Menüpunkte. Der Aufruf erfolgt immer rekursiv.
        /// </summary>
        public void widgetsUebersetzen(ToolStripMenuItem mn)
        {
            // Translates the item with the same Tag rule as controls, then recurses into its
            // drop-down items.
            if (mn == null) { return; }

            // Menüpunkt selbst übersetzen:
            if (mn.Tag == null)
            {
                mn.Tag = mn.Text;
            }

            mn.Text = this.getSnippet(Convert.ToString(mn.Tag));

            // falls dieser Container Kinder hat - übersetzen:
            try
            {
                // Only exact ToolStripMenuItem entries are followed, so separators and other items
                // are skipped; an error in one submenu ends the loop for the remaining siblings.
                for (int i = 0; i < mn.DropDownItems.Count; i++)
                {
                    // Rekursion für Untermenüpunkte:
                    if (mn.DropDownItems[i].GetType() == typeof(ToolStripMenuItem))
                    {
                        this.widgetsUebersetzen((ToolStripMenuItem)mn.DropDownItems[i]);
                    }
                } //for
            }
            catch (Exception)
            {
                // ignore
            }
        }
    }
}
