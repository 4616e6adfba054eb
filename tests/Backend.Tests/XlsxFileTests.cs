/*
 * Exercises the XlsxFile wrapper three ways: a round trip that writes, styles and shifts a sheet,
 * saves it, then reads it back through the wrapper and directly with EPPlus; sheet numbering from
 * one; and the error number and text that failing calls leave behind.
 */
using System;
using System.IO;
using ObvaRo.Tools.XlsxFile;
using OfficeOpenXml;
using Xunit;

namespace Backend.Tests
{
    public class XlsxFileTests
    {
        [Fact]
        public void WrittenSheet_IsReadBackAtItsShiftedPlaces()
        {
            // A fresh GUID name in the temp folder keeps runs from reusing an old file.
            string cFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            var oFile = new XlsxFile();
            Assert.True(oFile.CreatePackage());
            IXlsxSheet oSheet = oFile.AddSheet("Data");
            Assert.True(oSheet.SetValue(1, 1, "Name"));
            Assert.True(oSheet.SetValue(1, 2, 42));
            Assert.True(oSheet.SetFontStyle(1, 1, true, true, false));
            Assert.True(oSheet.SetBackgroundColor(1, 1, 255, 255, 0));
            Assert.True(oSheet.SetFontColor(1, 1, 0, 0, 255));
            // One row and one column are inserted before the first, so Name moves from (1,1) to
            // (2,2) and 42 from (1,2) to (2,3), leaving row 1 and column 1 empty.
            Assert.True(oSheet.InsertRow(1, 1));
            Assert.True(oSheet.InsertColumn(1, 1));
            Assert.True(oSheet.FreezePanes(2, 1));
            Assert.True(oSheet.UnFreezePanes());
            // ErrorText is the assert message, so a failed autosize shows the wrapper's reason.
            Assert.True(oSheet.AutoSizeColumn(2), oSheet.ErrorText);
            oSheet.Dispose();
            Assert.True(oFile.SaveAs(cFile));
            oFile.Dispose();

            var oRead = new XlsxFile();
            Assert.True(oRead.OpenFile(cFile));
            Assert.Equal(1, oRead.NumSheets);
            IXlsxSheet oBack = oRead.GetSheet(1);
            Assert.Equal("Data", oBack.SheetName);
            Assert.Null(oBack.GetValue(1, 1));
            Assert.Equal("Name", oBack.GetValue(2, 2));
            Assert.Equal(42d, Convert.ToDouble(oBack.GetValue(2, 3)));
            // The counts reach the last used row 2 and column 3, not the number of filled cells.
            Assert.Equal(2, oBack.NumRows);
            Assert.Equal(3, oBack.NumCols);
            oRead.Dispose();

            // Styles are read straight from EPPlus, since the wrapper calls used here only read
            // values.
            using (var oPackage = new ExcelPackage(new FileInfo(cFile)))
            {
                ExcelRange oCell = oPackage.Workbook.Worksheets["Data"].Cells[2, 2];
                Assert.True(oCell.Style.Font.Bold);
                Assert.True(oCell.Style.Font.Italic);
                Assert.False(oCell.Style.Font.UnderLine);
                // ARGB hex: alpha FF, then red 255, green 255 and blue 0 give FFFFFF00.
                Assert.Equal("FFFFFF00", oCell.Style.Fill.BackgroundColor.Rgb);
                Assert.Equal("FF0000FF", oCell.Style.Font.Color.Rgb);
            }
            File.Delete(cFile);
        }

        [Fact]
        public void NewPackage_GetSheet_CountsFromOne()
        {
            var oFile = new XlsxFile();
            Assert.True(oFile.CreatePackage());
            oFile.AddSheet("A");
            oFile.AddSheet("B");
            Assert.Equal("A", oFile.GetSheet(1).SheetName);
            Assert.Equal("B", oFile.GetSheet(2).SheetName);
            oFile.Dispose();
        }

        [Fact]
        public void FailedCalls_SetErrorNumberAndText()
        {
            var oFile = new XlsxFile();
            Assert.Null(oFile.GetSheet(1));
            Assert.Equal(6, oFile.ErrorNumber);
            Assert.Equal("No sheet", oFile.ErrorText);

            // An empty path gives error 2; a file that does not exist gives 3 with its path in the
            // text.
            Assert.False(oFile.OpenFile(""));
            Assert.Equal(2, oFile.ErrorNumber);
            string cMissing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            Assert.False(oFile.OpenFile(cMissing));
            Assert.Equal(3, oFile.ErrorNumber);
            Assert.Contains(cMissing, oFile.ErrorText);

            Assert.True(oFile.CreatePackage());
            IXlsxSheet oSheet = oFile.AddSheet("Data");
            Assert.Equal(0, oSheet.NumRows);
            Assert.Equal(0, oSheet.NumCols);
            Assert.Null(oFile.GetSheet(2));
            Assert.Equal(4, oFile.ErrorNumber);
            Assert.Equal("Invalid sheet 2!", oFile.ErrorText);

            // 256 is past the 0 to 255 channel range, so the call fails with 15.
            Assert.False(oSheet.SetBackgroundColor(1, 1, 256, 0, 0));
            Assert.Equal(15, oSheet.ErrorNumber);
            Assert.StartsWith("Error setting the background color in cell 1 1", oSheet.ErrorText);
            oFile.Dispose();
        }
    }
}
