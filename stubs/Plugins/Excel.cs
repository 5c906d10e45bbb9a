// Stand-in for the old "Excel" plug-in API (Excel.ExcelReaderFactory / IExcelDataReader.AsDataSet), an adapter
// over the served ExcelDataReader 3.6.0 package. AsDataSet builds the DataSet itself: one DataTable per sheet,
// columns = the sheet's widest row, every row including the first, empty cells as DBNull (ToString() == "").
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace Excel
{
    /// <summary>The reader's members the game calls.</summary>
    public interface IExcelDataReader
    {
        DataSet AsDataSet();
        void Close();
    }

    public static class ExcelReaderFactory
    {
        static bool s_Registered;

        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
        {
            if (!s_Registered)
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                s_Registered = true;
            }
            return new ExcelReaderAdapter(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }
    }

    class ExcelReaderAdapter : IExcelDataReader
    {
        readonly ExcelDataReader.IExcelDataReader r;

        public ExcelReaderAdapter(ExcelDataReader.IExcelDataReader reader) { r = reader; }

        public DataSet AsDataSet()
        {
            DataSet ds = new DataSet();
            r.Reset();
            do
            {
                List<object[]> rows = new List<object[]>();
                int width = r.FieldCount;
                while (r.Read())
                {
                    object[] row = new object[r.FieldCount];
                    for (int i = 0; i < row.Length; i++) row[i] = r.GetValue(i);
                    rows.Add(row);
                    width = Math.Max(width, row.Length);
                }
                DataTable t = new DataTable(r.Name);
                for (int i = 0; i < width; i++) t.Columns.Add("Column" + i, typeof(object));
                foreach (object[] row in rows)
                {
                    DataRow dr = t.NewRow();
                    for (int i = 0; i < row.Length; i++) dr[i] = row[i] ?? DBNull.Value;
                    t.Rows.Add(dr);
                }
                ds.Tables.Add(t);
            } while (r.NextResult());
            return ds;
        }

        public void Close() { r.Close(); }
    }
}
