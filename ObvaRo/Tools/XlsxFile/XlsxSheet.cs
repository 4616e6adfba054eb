using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObvaRo.Tools.XlsxFile
{
	/// <summary>
	/// Klasse zum Umgang mit einer Tabelle innerhalb eines XlsX-File 
	/// </summary>
[ComVisible(true)]
[Guid("516E5919-499E-42E4-9B0D-7739D3588865")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("ObvaRo.Tools.XlsxFile.XlsxSheet")]
	public class XlsxSheet : IXlsxSheet
{
		#region Variablen

		/// <summary>
		/// Wraps a worksheet owned by the package; it stays usable only as long as the XlsxFile
		/// that created it keeps the same package.
		/// </summary>
		protected ExcelWorksheet _oSheet;

		protected int _nErrorNumber;

		protected string _cErrorText;


		#endregion Variablen


		#region Konstruktoren

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="oSheet">Sheet</param>
		public XlsxSheet(ExcelWorksheet oSheet) : base()
		{
			_oSheet = oSheet;
		}

		#endregion Konstruktoren


		#region Properties

		/// <summary>
		/// TotalRows - Anzahl Zeilen
		/// </summary>
		public int NumRows
		{
			get
			{
				// Dimension is null on a sheet with no cells, which counts as 0 rows.
				if (IsValid && null != _oSheet.Dimension)
				{
					return _oSheet.Dimension.End.Row;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// TotalCols - Anzahl Spalten
		/// </summary>
		/// <returns></returns>
		public int NumCols
		{
			get
			{
				if (IsValid && null != _oSheet.Dimension)
				{
					return _oSheet.Dimension.End.Column;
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
				if (null != _oSheet)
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
		/// Fehlernummer bei Methoden
		/// </summary>
		/// <returns></returns>
		public int ErrorNumber
		{
			get { return _nErrorNumber; }
		}

		/// <summary>
		/// Fehlermeldung bei Methoden
		/// </summary>
		/// <returns></returns>
		public string ErrorText
		{
			get { return _cErrorText; }
		}

		/// <summary>
		/// Name des Tabellenblattes
		/// </summary>
		public string SheetName
		{
			get
			{
				if (IsValid)
				{
					return _oSheet.Name;
				}
				else
				{
					return "";
				}
			}
		}
		#endregion Properties


		#region Methoden

		/// <summary>
		/// wert der Zelle
		/// </summary>
		public object GetValue(int nRow, int nCol)
		{
			object oResult = null;
			if (IsValid)
			{
				try
				{
					// Rows and columns count from 1; a value of 0 or less is passed on to EPPlus
					// and turns into error 7 only if EPPlus throws.
					oResult = _oSheet.GetValue(nRow, nCol);
				}
                catch (Exception oException)
				{
					_nErrorNumber = 7;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nRow.ToString(), nCol.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			return oResult;
		}

		/// <summary>
		/// schreibt in die Zelle Zeile/Spalte, Wert oValue
		/// </summary>
		public bool SetValue(int nRow, int nCol, object oValue)
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					_oSheet.SetValue(nRow, nCol, oValue);
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 9;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), Convert.ToString(oValue), nRow.ToString(), nCol.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			return lReturn;
		}

		/// <summary>
		/// passe die Spaltenbreite an
		/// </summary>
		public bool AutoSizeColumn(int nCol)
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					_oSheet.Column(nCol).AutoFit();
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 13;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nCol.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}

			return lReturn;
		}

		/// <summary>
		/// gibt den vom Objekt benutzten Hauptspeicher wieder frei
		/// </summary>
		public void Dispose()
		{
			// The worksheet belongs to the package and is released with it (XlsxFile.Dispose);
			// only this wrapper lets go of it, so other wrappers and a later save keep its cells.
			_oSheet = null;
		}

		/// <summary>
		/// Setzt den Font-Style einer Zelle aufgrund der Kennungen true|false
		/// </summary>
		/// <param name="nRow">Zeile</param>
		/// <param name="nCol">Spalte</param>
		/// <param name="lBold">Fett</param>
		/// <param name="lItalic">Kursiv</param>
		/// <param name="lUnderline">Unterstrichen</param>
		/// <returns></returns>
		public bool SetFontStyle(int nRow, int nCol, bool lBold, bool lItalic, bool lUnderline)
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					// Each of the three flags is written every time, so passing false clears a
					// style that was already on the cell.
					_oSheet.Cells[nRow, nCol].Style.Font.Bold = lBold;
					_oSheet.Cells[nRow, nCol].Style.Font.Italic = lItalic;
					_oSheet.Cells[nRow, nCol].Style.Font.UnderLine = lUnderline;
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 14;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nRow.ToString(), nCol.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}

			return lReturn;
		}

		/// <summary>
		///  Setzt die Hintergrund-Farbe einer Zelle aufgrund der RGB-Werte (0 bis 255)
		/// </summary>
		/// <param name="nRow">Zeile</param>
		/// <param name="nCol">Spalte</param>
		/// <param name="nRed">Rot</param>
		/// <param name="nGreen">Grün</param>
		/// <param name="nBlue">Blau</param>
		/// <returns></returns>
		public bool SetBackgroundColor(int nRow, int nCol, int nRed, int nGreen, int nBlue)
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					// The fill has to be Solid before the background colour is set, or the colour
					// is not shown.
					_oSheet.Cells[nRow, nCol].Style.Fill.PatternType = ExcelFillStyle.Solid;
					// Color.FromArgb throws for a component outside 0..255, which gives error 15;
					// for example (256, 0, 0) fails, while (255, 0, 0) is pure red.
					_oSheet.Cells[nRow, nCol].Style.Fill.BackgroundColor.SetColor(Color.FromArgb(nRed, nGreen, nBlue));
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 15;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nRow.ToString(), nCol.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}

			return lReturn;
		}

		/// <summary>
		/// Setzt die Font-Farbe einer Zelle aufgrund der RGB-Werte (0 bis 255)
		/// </summary>
		/// <param name="nRow">Zeile</param>
		/// <param name="nCol">Spalte</param>
		/// <param name="nRed">Rot</param>
		/// <param name="nGreen">Grün</param>
		/// <param name="nBlue">Blau</param>
		/// <returns></returns>
		public bool SetFontColor(int nRow, int nCol, int nRed, int nGreen, int nBlue)
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					// Same range rule as the background colour; a value out of range produces
					// error 16.
					_oSheet.Cells[nRow, nCol].Style.Font.Color.SetColor(Color.FromArgb(nRed, nGreen, nBlue));
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 16;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nRow.ToString(), nCol.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}

			return lReturn;
		}

		/// <summary>
		/// Fügt in das EXCEL-Blatt soviel Spalten 
		/// ab der Position nColumnFrom (beginnend bei eins) ein
		/// </summary>
		/// <param name="nColumnFrom">Spalte</param>
		/// <param name="nNumColumns">Anzahl einzufügender Spalten</param>
		/// <returns></returns>
		public bool InsertColumn(int nColumnFrom, int nNumColumns)
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					_oSheet.InsertColumn(nColumnFrom, nNumColumns);
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 17;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nColumnFrom.ToString(), nNumColumns.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			return lReturn;

		}

		/// <summary>
		/// Fügt in das EXCEL-Blatt soviel Zeilen 
		/// ab der Position nRowFrom (beginnend bei eins) ein
		/// </summary>
		/// <param name="nRowFrom">Zeile</param>
		/// <param name="nNumRows">Anzahl einzufügender Zeilen</param>
		/// <returns></returns>
		public bool InsertRow(int nRowFrom, int nNumRows)
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					_oSheet.InsertRow(nRowFrom, nNumRows);
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 18;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nRowFrom.ToString(), nNumRows.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			return lReturn;
		}

		/// <summary>
		/// Macht die bis zur Position_ freigegebenen Spalten und Zeilen fest, scrollt daher nur was rechts bzw unter dieser Position registriert wird
		/// </summary>
		/// <param name="nRow">Zeile</param>
		/// <param name="nColumn">Spalte</param>
		/// <returns></returns>
		public bool FreezePanes(int nRow, int nColumn)
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					// Rows above nRow and columns left of nColumn stay in place; for example (2,
					// 1) freezes only the first row.
					_oSheet.View.FreezePanes(nRow, nColumn);
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 19;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), nRow.ToString(), nColumn.ToString(), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			return lReturn;
		}

		/// <summary>
		/// Macht die Festlegung durch FreezePanes rückgängig
		/// </summary>
		/// <returns></returns>
		public bool UnFreezePanes()
		{
			bool lReturn = false;
			if (IsValid)
			{
				try
				{
					_oSheet.View.UnFreezePanes();
					lReturn = true;
				}
				catch (Exception oException)
				{
					_nErrorNumber = 20;
					_cErrorText = string.Format(EPPlusMessages.GetMessage(_nErrorNumber), oException.Message);
				}
			}
			else
			{
				_nErrorNumber = 8;
				_cErrorText = EPPlusMessages.GetMessage(_nErrorNumber);
			}
			return lReturn;
		}

		#endregion Methoden
	}
}
