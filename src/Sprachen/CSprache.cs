using System;
using System.Xml.Serialization;

namespace PelnoVex.DORLEVIA.Sprachen
{
    /// <summary>
    /// Eine Sprache mit ihren Textbausteinen (Id -> Text), gespeichert als XML-Datei.
    /// </summary>
    public class CSprache
    {
        private String _Bezeichnung;
        private String _SprachkennungISO639;
        private String _Filename;
        private CDict<String, String> _Snippets;

        public CSprache()
        {
            _Snippets = new CDict<String, String>();
        }

        public String Bezeichnung
        {
            get { return _Bezeichnung; }
            set { _Bezeichnung = value; }
        }

        public String SprachkennungISO639
        {
            get { return _SprachkennungISO639; }
            set { _SprachkennungISO639 = value; }
        }

        /// <summary>
        /// Die Datei der Sprache; wird vom CSprachManager gesetzt.
        /// </summary>
        [XmlIgnore()]
        public String Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }

        public CDict<String, String> Snippets
        {
            get { return _Snippets; }
            set { _Snippets = value; }
        }

        /// <summary>
        /// Der Text zur Id; fehlt er, wird die Id selbst zurückgegeben.
        /// </summary>
        public string getSnippet(string id)
        {
            string text;
            if (_Snippets.TryGetValue(id, out text))
            {
                return text;
            }
            return id;
        }

        /// <summary>
        /// Der Text zur Id, in dem {0}, {1}, ... durch die Variablen ersetzt sind.
        /// </summary>
        public string getSnippet(string id, string[] vars)
        {
            string text = this.getSnippet(id);
            for (int i = 0; i < vars.Length; i++)
            {
                text = text.Replace("{" + i + "}", vars[i]);
            }
            return text;
        }
    }
}
