using System;
using System.Runtime.InteropServices;

namespace ObvaRo.Tools.XlsxFile
{
	/// <summary>
	/// Interface zum Zugriff auf Zellen innerhalb
	/// einer XlsX-Excel-Datei 
	/// </summary>
	[ComVisible(true)]
	[Guid("28C8ACE5-A094-4D68-A62D-3D6A04CFB866")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IXlsxSheet
		{
		/// <summary>
		/// TotalRows - Anzahl Zeilen
		/// </summary>
		[DispId(1)]
			int NumRows{get;}

		/// <summary>
		/// TotalCols - Anzahl Spalten
		/// </summary>
		[DispId(2)]
			int NumCols{get;}

		/// <summary>
		/// Erfolgreich geöffnet?
		/// </summary>
		[DispId(3)]
			bool IsValid{get;}

		/// <summary>
		/// Fehlernummer bei Methoden
		/// </summary>
		[DispId(4)]
			int ErrorNumber{get;}

		/// <summary>
		/// Fehlermeldung bei Methoden
		/// </summary>
		[DispId(5)]
			string ErrorText{get;}

		/// <summary>
		/// Name des Tabellenblattes
		/// </summary>
		[DispId(6)]
			string SheetName { get; }


		/// <summary>
		/// Wert der Zelle
		/// </summary>
		[DispId(101)]
		object GetValue(int nRow, int nCol);

		/// <summary>
		/// Schreibt in die Zelle Zeile/Spalte, Wert oValue
		/// </summary>
		[DispId(102)]
		bool SetValue(int nRow, int nCol, object oValue);

		/// <summary>
		/// Gibt den vom Objekt benutzten Hauptspeicher wieder frei
		/// </summary>
		[DispId(103)]
		void Dispose();

		/// <summary>
		/// Passt die Spaltenbreite an
		/// </summary>
		[DispId(104)]
		bool AutoSizeColumn(int nCol);


		/// <summary>
		/// Setzt den Schriftstil einer Zelle aufgrund der Kennungen true|false
		/// </summary>
		/// <param name="nRow">Zeile</param>
		/// <param name="nCol">Spalte</param>
		/// <param name="lBold">Fett</param>
		/// <param name="lItalic">Kursiv</param>
		/// <param name="lUnderline">Unterstrichen</param>
		/// <returns></returns>
		[DispId(105)]
		bool SetFontStyle(int nRow, int nCol, bool lBold, bool lItalic, bool lUnderline);

		/// <summary>
		///  Setzt die Hintergrund-Farbe einer Zelle aufgrund der RGB-Werte (0 bis 255)
		/// </summary>
		/// <param name="nRow">Zeile</param>
		/// <param name="nCol">Spalte</param>
		/// <param name="nRed">Rot</param>
		/// <param name="nGreen">Grün</param>
		/// <param name="nBlue">Blau</param>
		/// <returns></returns>
		[DispId(106)]
		bool SetBackgroundColor(int nRow, int nCol, int nRed, int nGreen, int nBlue);

		/// <summary>
		/// Setzt die Font-Farbe einer Zelle aufgrund der RGB-Werte (0 bis 255)
		/// </summary>
		/// <param name="nRow">Zeile</param>
		/// <param name="nCol">Spalte</param>
		/// <param name="nRed">Rot</param>
		/// <param name="nGreen">Grün</param>
		/// <param name="nBlue">Blau</param>
		/// <returns></returns>
		[DispId(107)]
		bool SetFontColor(int nRow, int nCol, int nRed, int nGreen, int nBlue);

		/// <summary>
		/// Fügt in das EXCEL-Blatt soviel Spalten 
		/// ab der Position nColumnFrom (beginnend bei eins) ein
		/// </summary>
		/// <param name="nColumnFrom">Spalte</param>
		/// <param name="nNumColumns">Anzahl einzufügender Spalten</param>
		/// <returns></returns>
		[DispId(108)]
		bool InsertColumn(int nColumnFrom, int nNumColumns);

		/// <summary>
		/// Fügt in das EXCEL-Blatt soviel Zeilen 
		/// ab der Position nRowFrom (beginnend bei eins) ein
		/// </summary>
		/// <param name="nRowFrom">Zeile</param>
		/// <param name="nNumRows">Anzahl einzufügender Zeilen</param>
		/// <returns></returns>
		[DispId(109)]
		bool InsertRow(int nRowFrom, int nNumRows);

		/// <summary>
		/// Macht die bis zur Position_ freigegebenen Spalten und Zeilen fest, scrollt daher nur was rechts bzw unter dieser Position registriert wird
		/// </summary>
		/// <param name="nRow">Zeile</param>
		/// <param name="nColumn">Spalte</param>
		/// <returns></returns>
		[DispId(110)]
		bool FreezePanes(int nRow, int nColumn);

		/// <summary>
		/// Macht die Festlegung durch FreezePanes rückgängig
		/// </summary>
		/// <returns></returns>
		[DispId(111)]
		bool UnFreezePanes();
	}
}
