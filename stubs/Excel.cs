// Stands in for Excel's automation interface (Microsoft.Office.Interop.Excel), which these machines
// lack. It holds only the members that the program calls and reads and writes real .xls workbooks
// through NPOI's HSSF part. Cells are 1-based, as in Excel.
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
    }

    public class Workbooks
    {
        public Workbook Add(object Template)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            book.CreateSheet("Sheet1");
            return new Workbook(book);
        }

        public Workbook Open(string Filename)
        {
            using (FileStream fs = File.OpenRead(Filename)) return new Workbook(new HSSFWorkbook(fs));
        }
    }

    public interface _Workbook
    {
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public class Workbook : _Workbook
    {
        private readonly IWorkbook book;

        internal Workbook(IWorkbook book) { this.book = book; }

        public object ActiveSheet => new Worksheet(book.GetSheetAt(book.ActiveSheetIndex));

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            using (FileStream fs = File.Create((string)Filename)) book.Write(fs);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook) => book.Close();
    }

    public class Worksheet
    {
        private readonly ISheet sheet;

        internal Worksheet(ISheet sheet) { this.sheet = sheet; }

        public Range Cells => new Range(sheet);

        /// <summary>The cells from A1 to the last row and column in use.</summary>
        public Range UsedRange => new Range(sheet);
    }

    public class Range
    {
        private readonly ISheet sheet;

        internal Range(ISheet sheet) { this.sheet = sheet; }

        public object this[object RowIndex, object ColumnIndex]
        {
            set
            {
                int r = Convert.ToInt32(RowIndex) - 1;
                (sheet.GetRow(r) ?? sheet.CreateRow(r)).CreateCell(Convert.ToInt32(ColumnIndex) - 1).SetCellValue(Convert.ToString(value));
            }
        }

        /// <summary>The values as a 1-based array: numbers as double, other cells as text, empty cells null.</summary>
        public object Value2
        {
            get
            {
                int rows = sheet.LastRowNum + 1, columns = 0;
                for (int i = 0; i < rows; i++) columns = Math.Max(columns, sheet.GetRow(i)?.LastCellNum ?? 0);
                object[,] values = (object[,])Array.CreateInstance(typeof(object), new[] { rows, columns }, new[] { 1, 1 });
                for (int i = 0; i < rows; i++)
                    for (int j = 0; j < columns; j++)
                    {
                        ICell cell = sheet.GetRow(i)?.GetCell(j);
                        if (cell != null && cell.CellType != CellType.Blank) values[i + 1, j + 1] = cell.CellType == CellType.Numeric ? (object)cell.NumericCellValue : cell.ToString();
                    }
                return values;
            }
        }
    }
}
