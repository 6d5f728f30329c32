/*
 * Parses a Profiler MAS text export into an in-memory set of records and exposes the ones that can
 * be migrated. The constructor stores the file name and calls LoadFile at once, so a missing or
 * malformed file makes construction fail. LoadFile reads three sections in order. First come
 * colon-separated header lines up to the first "HighRes" line. Next comes one details block per
 * record, as counted by the header's Items value. Last comes one numeric data block per record,
 * each introduced by an "Item " line. Data blocks are paired with details blocks by position, so
 * the n-th data block fills the n-th record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Globalization;
using Ralnotec.Desktop.DAL.Compact;


namespace Ralnotec.Desktop.MASDBConverter
{
    public class MASDBFileReader
    {
        /// <summary>
        /// Holds one parsed file: the header key/value pairs and the records in the order their
        /// details blocks appear. The data pass relies on that order when it indexes Records by
        /// position.
        /// </summary>
        private class MASDatabase
        {
            public Dictionary<string, string> HeaderRecords = new Dictionary<string, string>();
            public List<MASRecord> Records = new List<MASRecord>();
        }

        MASDatabase _MASDatabase;
        
        RalnotecCompact _LINQContext;
        String _MASFilename;

        public MASDBFileReader(RalnotecCompact LINQContext, String MASFilename)
        {
            _LINQContext = LINQContext;
            _MASFilename = MASFilename;

            LoadFile();
        }

        /// <summary>
        /// Builds a new list on every access, keeps file order, and includes only records that pass
        /// CanBeMigrated. Records that fail are left out without any error.
        /// </summary>
        public List<MASRecord> ProfileRecords { get
        {
            List<MASRecord> l = new List<MASRecord>();

            foreach (var r in _MASDatabase.Records)
            {
                if (r.CanBeMigrated)
                    l.Add(r);
            }

            return l;
        }}

        void LoadFile()
        {
            if (!File.Exists(_MASFilename))
            {
                throw new ApplicationException("Profiler MAS Data File '" + _MASFilename + "' does not exist,");
            }

            StreamReader srMASFile = null;
            try
            {
                _MASDatabase = new MASDatabase();

                String line;
                int startPosition;

                srMASFile = new StreamReader(_MASFilename);
                line = srMASFile.ReadLine();

                while (line != null)
                {
                    // Header lines are split at the first colon only, so "A:b:c" stores key "A"
                    // with value "b:c", and the value keeps any space that followed the colon. A
                    // repeated key makes Dictionary.Add throw.
                    while (line != null && !line.StartsWith("HighRes"))
                    {
                        startPosition = line.IndexOf(":");
                        if (startPosition >= 0)
                        {
                            String key = line.Substring(0, startPosition);
                            String value = line.Substring(startPosition + 1);
                            _MASDatabase.HeaderRecords.Add(key, value);
                        }

                        line = srMASFile.ReadLine();
                    }

                    string itemsText;
                    if (!_MASDatabase.HeaderRecords.TryGetValue("Items", out itemsText))
                    {
                        throw new DataException("Profiler MAS Data File '" + _MASFilename + "' is invalid or corrupt: missing 'Items' record");
                    }

                    int iItems;
                    try
                    {
                        // Convert.ToInt32 failures, whether bad format or overflow, are reported
                        // as a DataException that quotes the offending text.
                        iItems = Convert.ToInt32(itemsText);
                    }
                    catch (Exception)
                    {
                        throw new DataException("Profiler MAS Data File '" + _MASFilename + "' is invalid or corrupt: 'Items' value is non-numeric (" + itemsText + ")");
                    }

                    string masDatabaseName = Path.GetFileNameWithoutExtension(_MASFilename);

                    for (int i = iItems; i > 0; i--)
                    {
                        MASRecord r = new MASRecord();

                        // The record is labelled with the source file name without its extension,
                        // for example "plant.mas" gives "plant", which MASRecord.FolderName builds
                        // on.
                        r.MASDatabaseFilename = masDatabaseName;

                        // A details block starts at the current line, which is the "HighRes" line
                        // for the first record. It ends before the next "HighRes" or "Item 0"
                        // line. Lines without a colon are skipped, as in the header.
                        if (line == null)
                        {
                            throw new DataException("Profiler MAS Data File '" + _MASFilename + "' is invalid or corrupt: missing 'HighRes' record");
                        }
                        // A do-while is needed because each block begins on a "HighRes" line,
                        // which a plain while with this condition would reject before reading it.
                        // A duplicate key within one block makes Add throw.
                        do
                        {
                            startPosition = line.IndexOf(":");
                            if (startPosition >= 0)
                            {
                                String key = line.Substring(0, startPosition);
                                String value = line.Substring(startPosition + 1);
                                r.RecordingDetails.Add(key, value);
                            }
                            line = srMASFile.ReadLine();
                        } while (line != null && (!line.StartsWith("HighRes") && !line.StartsWith("Item 0")));

                        _MASDatabase.Records.Add(r);
                    }


                    // Record i receives the i-th data block. If the file ends early, the remaining
                    // records keep an empty RecordingData.
                    for (int i = 0; line != null && i < iItems; i++)
                    {
                        MASRecord r = _MASDatabase.Records[i];
                        // The "Item " marker line is skipped before the numbers are read. The
                        // block then runs to the next "Item " line or to the end of the file.
                        if (line.StartsWith("Item "))
                            line = srMASFile.ReadLine();

                        while (line != null && !line.StartsWith("Item "))
                        {
                            if (!line.Contains(' '))
                            {
                                Double displacement = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                                r.RecordingData.Add(displacement);
                            }
                            else
                            {
                                // Splitting on single spaces yields empty strings for runs of
                                // spaces, and those are skipped: "1.5  -2" gives 1.5 and -2.
                                // Numbers are parsed in invariant culture, so the decimal mark is
                                // a dot, and non-numeric text throws FormatException out of
                                // LoadFile.
                                String[] displacements = line.Split(' ');
                                foreach (String s in displacements)
                                {
                                    if (s != "")
                                    {
                                        Double displacement = Convert.ToDouble(s, CultureInfo.InvariantCulture);
                                        r.RecordingData.Add(displacement);
                                    }
                                }

                            }
                            line = srMASFile.ReadLine();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace, and the finally block closes the
                // reader on both success and failure.
                throw;
            }
            finally
            {
                if (srMASFile != null)
                    srMASFile.Close();
            }
        }
    }
}
