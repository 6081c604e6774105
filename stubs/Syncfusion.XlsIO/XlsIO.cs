// Stand-in for Syncfusion.XlsIO, a paid library that is not to be had: only the members that the
// plug-in calls, handing the work to NPOI, which writes a real Excel 97-2003 .xls file.
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Syncfusion.XlsIO
{
    /// <summary>The Excel application, which creates NPOI workbooks</summary>
    public class ExcelEngine : IDisposable, IApplication
    {
        /// <summary>The application</summary>
        public IApplication Excel
        {
            get { return this; }
        }

        /// <summary>Not used: no workbook is kept</summary>
        public bool ThrowNotSavedOnDestroy { get; set; }

        /// <summary>The application's workbooks</summary>
        public IApplication Workbooks
        {
            get { return this; }
        }

        /// <summary>A new Excel 97-2003 workbook with this many worksheets</summary>
        public IWorkbook Create(int worksheetCount)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            for (int i = 1; i <= worksheetCount; i++)
                book.CreateSheet("Sheet" + i);
            return new Workbook(book);
        }

        /// <summary>Nothing to release</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>The Excel application, and its workbooks</summary>
    public interface IApplication
    {
        /// <summary>The application's workbooks</summary>
        IApplication Workbooks { get; }

        /// <summary>A new workbook with this many worksheets</summary>
        IWorkbook Create(int worksheetCount);
    }

    /// <summary>A workbook, and its worksheets</summary>
    public interface IWorkbook
    {
        /// <summary>The workbook's worksheets</summary>
        IWorkbook Worksheets { get; }

        /// <summary>The worksheet at this index, from 0</summary>
        IWorksheet this[int index] { get; }

        /// <summary>Writes the workbook to a file</summary>
        void SaveAs(string fileName);

        /// <summary>Closes the workbook</summary>
        void Close();
    }

    /// <summary>A worksheet, or one cell of it</summary>
    public interface IWorksheet
    {
        /// <summary>The worksheet's cells</summary>
        IWorksheet Range { get; }

        /// <summary>The cell at this row and column, both from 1</summary>
        IWorksheet this[int row, int column] { get; }

        /// <summary>Sets the cell: a number becomes a number cell, anything else text</summary>
        object Value2 { set; }

        /// <summary>Sets the cell as text</summary>
        string Text { set; }

        /// <summary>Sizes a column, from 1, to its content</summary>
        void AutofitColumn(int column);
    }

    /// <summary>A workbook over an NPOI workbook</summary>
    class Workbook : IWorkbook
    {
        HSSFWorkbook book;

        /// <summary>Wraps an NPOI workbook</summary>
        public Workbook(HSSFWorkbook book)
        {
            this.book = book;
        }

        /// <summary>The workbook's worksheets</summary>
        public IWorkbook Worksheets
        {
            get { return this; }
        }

        /// <summary>The worksheet at this index, from 0</summary>
        public IWorksheet this[int index]
        {
            get { return new Worksheet(book.GetSheetAt(index), 0, 0); }
        }

        /// <summary>Writes the workbook to a file</summary>
        public void SaveAs(string fileName)
        {
            using (FileStream stream = File.Create(fileName))
                book.Write(stream);
        }

        /// <summary>Closes the workbook</summary>
        public void Close()
        {
            book.Close();
        }
    }

    /// <summary>A worksheet over an NPOI sheet, or one cell of it</summary>
    class Worksheet : IWorksheet
    {
        ISheet sheet;
        int row;
        int column;

        /// <summary>Wraps an NPOI sheet, or with row and column, from 1, one cell of it</summary>
        public Worksheet(ISheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        /// <summary>The worksheet's cells</summary>
        public IWorksheet Range
        {
            get { return this; }
        }

        /// <summary>The cell at this row and column, both from 1</summary>
        public IWorksheet this[int row, int column]
        {
            get { return new Worksheet(sheet, row, column); }
        }

        /// <summary>Sets the cell: a number becomes a number cell, anything else text</summary>
        public object Value2
        {
            set
            {
                TypeCode code = Convert.GetTypeCode(value);
                if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                    Cell().SetCellValue(Convert.ToDouble(value));
                else
                    Text = Convert.ToString(value);
            }
        }

        /// <summary>Sets the cell as text</summary>
        public string Text
        {
            set { Cell().SetCellValue(value); }
        }

        /// <summary>Sizes a column, from 1, to its content</summary>
        public void AutofitColumn(int column)
        {
            sheet.AutoSizeColumn(column - 1);
        }

        /// <summary>The NPOI cell, created when missing</summary>
        ICell Cell()
        {
            IRow sheetRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            return sheetRow.GetCell(column - 1) ?? sheetRow.CreateCell(column - 1);
        }
    }
}
