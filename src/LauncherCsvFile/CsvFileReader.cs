/*
 * Reads a CSV stream one row at a time, with the special characters of CsvFileCommon: a field in
 * quotes may hold the delimiter, line breaks and doubled quotes (one quote each). A line break
 * ends the row; an empty line is a row with no columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LauncherCsvFile
{
    /// <summary>
    /// Determines how empty lines are interpreted when reading CSV files.
    /// </summary>
    public enum EmptyLineBehavior
    {
        /// <summary>
        /// An empty line is read as a row with no columns.
        /// </summary>
        NoColumns
    }

    /// <summary>
    /// Reads rows from a CSV stream.
    /// </summary>
    public class CsvFileReader : CsvFileCommon, IDisposable
    {
        private StreamReader Reader;

        private EmptyLineBehavior EmptyLineBehavior;

        public CsvFileReader(Stream stream, EmptyLineBehavior emptyLineBehavior)
        {
            Reader = new StreamReader(stream);
            EmptyLineBehavior = emptyLineBehavior;
        }

        /// <summary>
        /// Reads the next row into columns, which is cleared first. Returns false at the end of
        /// the stream.
        /// </summary>
        public bool ReadRow(List<string> columns)
        {
            columns.Clear();
            if (Reader.Peek() < 0)
            {
                return false;
            }
            StringBuilder field = new StringBuilder();
            bool fieldStart = true;
            while (true)
            {
                int c = Reader.Read();
                if (c < 0 || c == SpecialChars[2] || c == SpecialChars[3])
                {
                    if (c == SpecialChars[2] && Reader.Peek() == SpecialChars[3])
                    {
                        Reader.Read();
                    }
                    if (columns.Count == 0 && fieldStart && EmptyLineBehavior == EmptyLineBehavior.NoColumns)
                    {
                        return true;
                    }
                    columns.Add(field.ToString());
                    return true;
                }
                if (c == Delimiter)
                {
                    columns.Add(field.ToString());
                    field.Clear();
                }
                else if (c == Quote && fieldStart)
                {
                    ReadQuoted(field);
                }
                else
                {
                    field.Append((char)c);
                }
                fieldStart = c == Delimiter;
            }
        }

        private void ReadQuoted(StringBuilder field)
        {
            for (int c = Reader.Read(); c >= 0; c = Reader.Read())
            {
                if (c == Quote)
                {
                    if (Reader.Peek() != Quote)
                    {
                        return;
                    }
                    Reader.Read();
                }
                field.Append((char)c);
            }
        }

        public void Dispose()
        {
            Reader.Dispose();
        }
    }
}
