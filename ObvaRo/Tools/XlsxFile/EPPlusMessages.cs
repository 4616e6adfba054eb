using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaRo.Tools.XlsxFile
{
	/// <summary>
	/// Datenbank mit den Fehlermeldungen
	/// </summary>
	static public class EPPlusMessages
	{
		#region Variablen

		/// <summary>
		/// The list position is the error number used by the callers, so entries may only be added
		/// at the end; inserting one would shift every message after it.
		/// </summary>
		static public List<string> _oMessages;

		#endregion Variablen


		#region Konstruktoren

		// Konstruktor mit einer Collection füllen, EPPlus hat noch keine eigene Message Database
		static EPPlusMessages()
		{
			_oMessages = new List<string>();
			// Index 0 is the fallback for any number beyond the list.
			_oMessages.Add("unknown error!");
			_oMessages.Add("Error opening the XlsX-File {0}! ({1})");
			_oMessages.Add("No filename!");
			_oMessages.Add("The file {0} does not exists!");
			_oMessages.Add("Invalid sheet {0}!");
			_oMessages.Add("Error returning the sheet {0} ({1})");
			_oMessages.Add("No sheet");
			_oMessages.Add("Error reading the value in cell {0};{1} ({2})");
			_oMessages.Add("No active sheet!");
			_oMessages.Add("Error writing the value {0} to the cell {1};{2} ({3})");
			_oMessages.Add("Error saving the Xlsx file {0}! ({1})");
			_oMessages.Add("Error creating the sheet {0}! ({1})");
			_oMessages.Add("Error creating the Excel file! ({0})");
			_oMessages.Add("Error autosizing the column {0} ({1})");
			_oMessages.Add("Error setting the character format in cell {0} {1} ({2})");
			_oMessages.Add("Error setting the background color in cell {0} {1} ({2})");
			_oMessages.Add("Error setting the foreground color in cell {0} {1} ({2})");
			_oMessages.Add("Error inserting {1} columns from column {0} ({2})");
			_oMessages.Add("Error inserting {1} rows from row {0} ({2})");
			_oMessages.Add("Error in FreezePanes( {0}, {1} ) ({2})");
			_oMessages.Add("Error in UnFreezePanes() ({0})");
			_oMessages.Add("");
		}

		#endregion Konstruktoren


		#region Methoden

		/// <summary>
		/// Holt aus der Liste der Fehlermeldungen die Meldung nIndex
		/// darin steht der englische Text, 
		/// der mit string.format übergeben werden kann
		/// </summary>
		static public string GetMessage(int nIndex)
		{
			// Guards only against numbers that are too high; a negative index still throws
			// ArgumentOutOfRangeException.
			if (!(nIndex < _oMessages.Count))
			{
				nIndex = 0;
			}
			string cReturn = _oMessages[nIndex];
			return cReturn;
		}

		#endregion Methoden
	}
}
