/*
 * Performs and checks product activation. isActivated looks for a per-product text file under
 * PersistencePath and, if one is found, loads Key, Name, Firma and Email from it. activate sends
 * these values as a query string by HTTP GET to ServerUrl and maps the trimmed answer to
 * EActivationResult. Only a success answer writes the file and sets the properties; every other
 * answer throws. PersistencePath must be set before either call.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;

namespace PelnoVex.DORLEVIA.Activation {
	/// <summary>
	/// Aktiviert ein Produkt beim Aktivierungsserver und hält die Aktivierung im PersistencePath fest.
	/// </summary>
	public class CActivationManager {
		private string mPersistencePath;
		private string mServerUrl;
		private string mKey;
		private string mName;
		private string mFirma;
		private string mEmail;

		/// <summary>
		/// ServerUrl starts as the appSettings entry ActivationServerUrl (null if that entry is
		/// absent) and can be replaced through the property.
		/// </summary>
		public CActivationManager() {
			// Adresse des Aktivierungsservers aus den Einstellungen des Programms (appSettings)
			mServerUrl = ConfigurationManager.AppSettings["ActivationServerUrl"];
		}

		public string PersistencePath {
			get { return this.mPersistencePath; }
			set { this.mPersistencePath = value; }
		}

		public string ServerUrl {
			get { return this.mServerUrl; }
			set { this.mServerUrl = value; }
		}

		public string Key {
			get { return this.mKey; }
		}

		public string Name {
			get { return this.mName; }
		}

		public string Firma {
			get { return this.mFirma; }
		}

		public string Email {
			get { return this.mEmail; }
		}

		private string getActivationFile(int idProduct) {
			// For product 7 this is "Aktivierung7.txt" inside PersistencePath.
			return Path.Combine(mPersistencePath, "Aktivierung" + idProduct + ".txt");
		}

		public bool isActivated(int idProduct) {
			string lvFile = getActivationFile(idProduct);
			if(!File.Exists(lvFile)) {
				return false;
			}
			// The file is expected to hold key, name, firma and email on its first four lines, as
			// activate writes them; a shorter file throws IndexOutOfRangeException. When no file
			// exists, the properties keep their previous values.
			string[] lvLines = File.ReadAllLines(lvFile);
			mKey = lvLines[0];
			mName = lvLines[1];
			mFirma = lvLines[2];
			mEmail = lvLines[3];
			return true;
		}

		public void activate(int idProduct, string key, string name, string firma, string email) {
			// The four text values are escaped with Uri.EscapeDataString, which throws on null;
			// idProduct is inserted as a plain number.
			string lvUrl = mServerUrl + "?idProduct=" + idProduct
				+ "&key=" + Uri.EscapeDataString(key)
				+ "&name=" + Uri.EscapeDataString(name)
				+ "&firma=" + Uri.EscapeDataString(firma)
				+ "&email=" + Uri.EscapeDataString(email);
			string lvAnswer;
			using(WebClient lvClient = new WebClient()) {
				// Network failures throw a WebException here, before anything is written.
				lvAnswer = lvClient.DownloadString(lvUrl).Trim();
			}
			// The answer must exactly match a member name, because Enum.IsDefined compares strings
			// case-sensitively. Anything else stays Fehler and reaches the default branch.
			EActivationResult lvResult = EActivationResult.Fehler;
			if(Enum.IsDefined(typeof(EActivationResult), lvAnswer)) {
				lvResult = (EActivationResult)Enum.Parse(typeof(EActivationResult), lvAnswer);
			}
			switch(lvResult) {
				case EActivationResult.AktivierungErfolgreich:
					// The file is written before the properties are set, so a failed write leaves
					// the properties unchanged.
					File.WriteAllLines(getActivationFile(idProduct), new string[] { key, name, firma, email });
					mKey = key;
					mName = name;
					mFirma = firma;
					mEmail = email;
					break;
				case EActivationResult.UngueltigerKey:
					throw new Exception("Der Aktivierungsschlüssel ist ungültig!");
				case EActivationResult.KeyBereitsAktiviert:
					throw new Exception("Der Aktivierungsschlüssel wurde bereits aktiviert!");
				default:
					throw new Exception("Bei der Aktivierung ist ein Fehler aufgetreten!");
			}
		}
	}
}
