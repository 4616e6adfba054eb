using System;
using System.Runtime.InteropServices;

namespace ObvaRo.Tools.XlsxFile
{
	/// <summary>
	/// Interface zum Zugriff auf Excel-Dateien im XLsX-Format
	/// Hinweis: Der Zeilen/Spalten-Zeiger beginnt bei eins, nicht bei Null!
	/// </summary>
	[ComVisible(true)]
	[Guid("E5549605-0A75-4BB1-B66E-0363EADD469A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IXlsxFile
		{
		/// <summary>
		/// Anzahl Tabellenblätter im XlsX-File
		/// </summary>
		[DispId(01)]
			int NumSheets{get;}

		/// <summary>
		/// Erfolgreich geöffnet?
		/// </summary>
		[DispId(02)]
			bool IsValid{get;}

		/// <summary>
		/// Name und path des XlsX-Filename
		/// </summary>
		[DispId(03)]
			string FileName{get;}

		/// <summary>
		/// Fehlernummer bei Methoden
		/// </summary>
		[DispId(04)]
			int ErrorNumber{get;}

		/// <summary>
		/// Fehlermeldung bei Methoden
		/// </summary>
		[DispId(05)]
			string ErrorText{get;}


		/// <summary>
		/// Liefert das neugeschaffene Objekt für das gewünschte Tabellenblatt
		/// nSheet beginnt bei 1
		/// nach Benutzung des Objektes das Dispose() aufrufen!
		/// </summary>
		[DispId(101)]
		IXlsxSheet GetSheet(int nSheet);

		/// <summary>
		/// Lädt den gewünschten XlsX-File
		/// bzw. eine vorher benutzte Datei schließen und 
		/// die andere öffnen bzw. eine neue anlegen
		/// nach Benutzung des Objektes unbedingt Dispose() aufrufen!
		/// </summary>
		[DispId(102)]
		bool OpenFile(string cFileName);

		/// <summary>
		/// Schließt eine geöffnete Exceldatei und gibt den Hauptspeicher des Objektes wieder frei
		/// </summary>
		[DispId(103)]
	 	void Dispose();

		/// <summary>
		/// Speichert den geöffneten XlsX-File mit dem neuem Namen ab
		/// </summary>
		[DispId(104)]
		bool SaveAs(string cFileName);

		/// <summary>
		/// Fügt am Ende der Tabellenblätter einen neuen Tabellenblatt an 
		/// und liefert diesen als Sheet zurück
		/// </summary>
		[DispId(105)]
		IXlsxSheet AddSheet(string cSheetName);

		/// <summary>
		/// Legt einen neuen Excel-Content-Stream an
		/// </summary>
		[DispId(106)]
		bool CreatePackage();
	}
}
