using System;
using System.IO;
using OfficeOpenXml;
using System.Runtime.InteropServices;
using OfficeOpenXml.Style;

namespace ObvaRo.Tools.XlsxFile
{
/// <summary>
/// Klasse zum Erfassen eines XlsX-File mit EPPlus von https://github.com/EPPlusSoftware/EPPlus
/// Die Source-Code-Dateien können auch offline von https://epplussoftware.com/de
/// benutzt werden.
/// </summary>

[ComVisible(true)]
[Guid("30489AE6-93C4-4395-BE20-1D81A09DF96E")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("ObvaRo.Tools.XlsxFile.XlsxFile")]
	public class XlsxFile : IXlsxFile
	{
		#region Variablen

		/// <summary>
		/// Set after a successful open and cleared by CreatePackage; FileName hides it while no
		/// package is loaded.
		/// </summary>
		protected string _cFileName;

		protected ExcelPackage _oPackage;

		/// <summary>
		/// Error number and text are never cleared, so after a successful call they still describe
		/// the last failure; callers should check the return value first.
		/// </summary>
		protected int _nErrorNumber;

		protected string _cErrorText;

		#endregion Variablen

		#region Konstruktoren

		/// <summary>
		/// Konstruktor
		/// </summary>
		public XlsxFile() : base()
		{
		}

		#endregion Konstruktoren


		#region Properties

		/// <summary>
		/// Anzahl Tabellenblätter im XlsX-File
		/// </summary>
		public int NumSheets
		{
			get
			{
				if (IsValid)
				{
					return _oPackage.Workbook.Worksheets.Count;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Erfolgreich geöffnet?
		/// </summary>
		public bool IsValid
		{
			get
			{
				if (null != _oPackage)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Name und path des XlsX-Filename
		/// </summary>
		public string FileName
		{
			get
			{
				if (IsValid)
				{
					return _cFileName;
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Fehlernummer bei Methoden
		/// </summary>
		public int ErrorNumber
		{
			get { return _nErrorNumber; }
		}

		/// <summary>
		/// Fehlermeldung bei Methoden
		/// </summary>
		public string ErrorText
		{
			get { return _cErrorText; }
		}
		#endregion Properties

		#region Tabellenblatt

		/// <summary>
		/// Liefert das neugeschaffene Objekt für das gewünschte Tabellenblatt
		/// nSheet beginnt bei 1
		/// nach Benutzung des Objektes das Dispose() aufrufen!
		/// </summary>
		public IXlsxSheet GetSheet(int nSheet)
		{
			// Returns null on every failure path, with ErrorNumber 6, 4 or 5 telling them apart.
			XlsxSheet oSheet = null;
			if (!IsValid)
			{
				_nErrorNumber = 6;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			else
				if (nSheet == 0 || nSheet > NumSheets)
			{
				_nErrorNumber = 4;
				_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nSheet.ToString());
			}
			else 
			try
			{
				oSheet = new XlsxSheet(_oPackage.Workbook.Worksheets[nSheet]);
			}
			catch (Exception oException)
			{
				_nErrorNumber = 5;
				_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nSheet.ToString(), oException.Message);
			}

			return oSheet;
		}

		/// <summary>
		/// Lädt den gewünschten XlsX-File
		/// bzw. eine vorher benutzte Datei schließen und 
		/// die andere öffnen bzw. eine neue anlegen
		/// </summary>
		public bool OpenFile(string cFileName)
		{
			FileInfo oInfo;
			bool lReturn = false;
			// A null name throws here, outside the try, so the exception reaches the COM caller
			// instead of setting ErrorNumber.
			if (cFileName.Length == 0)
			{
				// Es wurde ein leerer Name übergeben
				_nErrorNumber = 2;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			else
				if (!File.Exists(cFileName))
			{
				// Die Datei existiert nicht
				_nErrorNumber = 3;
				_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), cFileName);
			}
			else
			{
				// Datei-Name ist vorhanden
				// Datei existiert 
				try // weil FileInfo() Fehler auslöst, wenn "fa?.xlsx"
				{
					// The old package is disposed, so its file is released at once.
					if (_oPackage != null)
						{
							_oPackage.Dispose();
							_oPackage = null;
						}
					oInfo = new FileInfo(cFileName); // crasht bei "fa?.xlsx"
					// If this throws, _oPackage is already null, so IsValid turns false even
					// though a package may have been loaded before.
					_oPackage = new ExcelPackage(oInfo);
					// Compatibility-Einstellung
					_oPackage.Compatibility.IsWorksheets1Based = true;
					_cFileName = cFileName;
					lReturn = true;
				}
				catch (Exception oException)
				{
					// Nicht öffnen möglich, z.b. schon geöffnet?
					_nErrorNumber = 1;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), cFileName, oException.Message);
				}
			}
			return lReturn;
		}

		/// <summary>
		/// Speichert den geöffneten XlsX-File mit dem neuem Namen ab
		/// </summary>
		public bool SaveAs(string cFileName)
		{
			FileInfo oInfo;
			bool lReturn = true;

			try
			{
				oInfo = new FileInfo(cFileName);
				// With no package loaded this throws and reports error 10 rather than error 6.
				_oPackage.SaveAs(oInfo);
			}
			catch (Exception oException)
			{
				_nErrorNumber = 10;
				_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), cFileName, oException.Message);
				lReturn = false;
			}
			return lReturn;
		}

		/// <summary>
		/// Fügt am Ende der Tabellenblätter einen neuen Tabellenblatt an 
		/// und liefert diesen als Sheet zurück
		/// </summary>
		public IXlsxSheet AddSheet(string cSheetName)
		{
			XlsxSheet oSheet = null;
			if (!IsValid)
			{
				_nErrorNumber = 6;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			else
				try
				{
					oSheet = new XlsxSheet(_oPackage.Workbook.Worksheets.Add(cSheetName));
				}
				catch (Exception oException)
				{
					_nErrorNumber = 11;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), cSheetName, oException.Message);
				}

			return oSheet;
		}

		#endregion Tabellenblatt

		/// <summary>
		/// Erstellt einen Dateiinhalt, nicht abspeichern vergessen!
		/// </summary>
		public bool CreatePackage()
		{
			var lReturn = false;
			try
			{
				// As in OpenFile, a previous package is disposed.
				if (_oPackage != null)
				{
					_oPackage.Dispose();
					_oPackage = null;
				}
				_oPackage = new ExcelPackage();
				_oPackage.Compatibility.IsWorksheets1Based = true;
				_cFileName = "";
				lReturn = true;
			}
            catch (Exception oException)
			{
				_nErrorNumber = 12;
				_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), oException.Message);
			}
			return lReturn;
		}

		/// <summary>
		/// Schließt eine geöffnete Exceldatei und gibt den Hauptspeicher des Objektes wieder frei
		/// </summary>
		public void Dispose()
		{
			// After Dispose, IsValid is false and GetSheet, AddSheet and FileName report the "no
			// sheet" state.
			if (IsValid)
			{
				_oPackage.Dispose();
			}
			_oPackage = null;
		}
	}
}
