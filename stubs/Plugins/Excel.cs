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
    public interface IExcelDataReader : IDataReader
    {
        DataSet AsDataSet();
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

        // IDataReader / IDataRecord, forwarded to the package's reader.
        public object this[int i] { get { return r[i]; } }
        public object this[string name] { get { return r[name]; } }
        public int Depth { get { return r.Depth; } }
        public bool IsClosed { get { return r.IsClosed; } }
        public int RecordsAffected { get { return r.RecordsAffected; } }
        public int FieldCount { get { return r.FieldCount; } }
        public void Close() { r.Close(); }
        public void Dispose() { r.Dispose(); }
        public DataTable GetSchemaTable() { return r.GetSchemaTable(); }
        public bool NextResult() { return r.NextResult(); }
        public bool Read() { return r.Read(); }
        public bool GetBoolean(int i) { return r.GetBoolean(i); }
        public byte GetByte(int i) { return r.GetByte(i); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return r.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return r.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return r.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public IDataReader GetData(int i) { return r.GetData(i); }
        public string GetDataTypeName(int i) { return r.GetDataTypeName(i); }
        public DateTime GetDateTime(int i) { return r.GetDateTime(i); }
        public decimal GetDecimal(int i) { return r.GetDecimal(i); }
        public double GetDouble(int i) { return r.GetDouble(i); }
        public Type GetFieldType(int i) { return r.GetFieldType(i); }
        public float GetFloat(int i) { return r.GetFloat(i); }
        public Guid GetGuid(int i) { return r.GetGuid(i); }
        public short GetInt16(int i) { return r.GetInt16(i); }
        public int GetInt32(int i) { return r.GetInt32(i); }
        public long GetInt64(int i) { return r.GetInt64(i); }
        public string GetName(int i) { return r.GetName(i); }
        public int GetOrdinal(string name) { return r.GetOrdinal(name); }
        public string GetString(int i) { return r.GetString(i); }
        public object GetValue(int i) { return r.GetValue(i); }
        public int GetValues(object[] values) { return r.GetValues(values); }
        public bool IsDBNull(int i) { return r.IsDBNull(i); }
    }
}
