// Stand-in for System.Data.SqlServerCe (SQL Server Compact): turns the SQL CE dialect that LINQ
// to SQL and the program send into SQLite's, and maps values between the two.
// Storage: DateTime as text "yyyy-MM-dd HH:mm:ss.fffffff" (full precision, so an equality test
// matches after a round trip, and text order is time order), Guid as lower-case text "D",
// bool as 0/1.
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    internal static class SqlCeDialect
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        public static string Rewrite(string sql)
        {
            string text = sql.Trim().TrimEnd(';');
            if (IndexOutside(text, ';', 0) >= 0)
                throw new SqlCeException("There was an error parsing the query: SQL Server Compact runs one statement per command.");
            text = Regex.Replace(text, @"CONVERT\s*\(\s*Int\s*,\s*@@IDENTITY\s*\)|@@IDENTITY", "last_insert_rowid()", Options);
            text = RewriteConvert(text);
            text = RewriteTop(text);
            return RewriteDdl(text);
        }

        // CREATE TABLE and ALTER TABLE ... ADD: an IDENTITY column becomes SQLite's
        // INTEGER PRIMARY KEY AUTOINCREMENT, text columns compare case-insensitively as in SQL CE,
        // and ALTER TABLE ... ADD a, b becomes one ALTER per column.
        private static string RewriteDdl(string text)
        {
            Match create = Regex.Match(text, @"^(CREATE\s+TABLE\s+\S+?)\s*\((.*)\)$", Options | RegexOptions.Singleline);
            if (create.Success)
            {
                var items = Split(create.Groups[2].Value);
                string identity = null;
                for (int i = 0; i < items.Count; i++)
                {
                    Match column = Regex.Match(items[i], @"^(\S+)\s+\w+(\s*\([^)]*\))?\s+IDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?(.*)$", Options | RegexOptions.Singleline);
                    if (!column.Success)
                        continue;
                    identity = column.Groups[1].Value.Trim('[', ']');
                    string rest = Regex.Replace(column.Groups[4].Value, @"\bPRIMARY\s+KEY\b|\b(NON)?CLUSTERED\b", "", Options);
                    // The seed and increment of IDENTITY(seed, increment) are dropped, so
                    // numbering starts at 1 and steps by 1; in SQL CE, IDENTITY(100, 5) would give
                    // 100, 105 and so on.
                    items[i] = column.Groups[1].Value + " INTEGER PRIMARY KEY AUTOINCREMENT" + rest;
                }
                items.RemoveAll(item => identity != null && Regex.IsMatch(item, @"^(CONSTRAINT\s+\S+\s+)?PRIMARY\s+KEY(\s+(NON)?CLUSTERED)?\s*\(\s*\[?" + Regex.Escape(identity) + @"\]?\s*\)$", Options));
                return create.Groups[1].Value + " (" + string.Join(", ", items.ConvertAll(Collate)) + ")";
            }
            Match alter = Regex.Match(text, @"^(ALTER\s+TABLE\s+\S+\s+ADD)\s+(?!CONSTRAINT\b)(.*)$", Options | RegexOptions.Singleline);
            if (alter.Success)
                return string.Join("; ", Split(alter.Groups[2].Value).ConvertAll(item => alter.Groups[1].Value + " " + Collate(item)));
            return text;
        }

        private static string Collate(string column)
        {
            // SQLite's NOCASE folds only the ASCII letters A to Z, so accented or other non-ASCII
            // letters still compare case-sensitively, unlike SQL CE's default case-insensitive
            // collation.
            return Regex.Replace(column, @"^(\S+\s+(nvarchar|nchar|ntext|varchar|char|text|national\s+character\s+varying)\b(\s*\([^)]*\))?)", "$1 COLLATE NOCASE", Options);
        }

        // The comma-separated items of a list, split at its top level.
        private static List<string> Split(string list)
        {
            var items = new List<string>();
            int start = 0, comma;
            while ((comma = IndexOutside(list, ',', start)) >= 0)
            {
                items.Add(list.Substring(start, comma - start).Trim());
                start = comma + 1;
            }
            items.Add(list.Substring(start).Trim());
            return items;
        }

        // SELECT [DISTINCT] TOP (n) ... becomes SELECT [DISTINCT] ... LIMIT n, at the end of that SELECT's scope.
        private static string RewriteTop(string text)
        {
            var top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(\(\s*([^)]+?)\s*\)|(\d+))\s*", Options);
            Match match;
            int from = 0;
            while ((match = top.Match(text, from)).Success)
            {
                from = match.Index + 1;
                if (InLiteral(text, match.Index))
                    continue;
                string count = match.Groups[3].Success ? match.Groups[3].Value : match.Groups[4].Value;
                int end = ScopeEnd(text, match.Index + match.Length);
                text = text.Substring(0, end).TrimEnd() + " LIMIT " + count + text.Substring(end);
                text = text.Substring(0, match.Index) + "SELECT" + match.Groups[1].Value + " " + text.Substring(match.Index + match.Length);
            }
            return text;
        }

        // CONVERT(type, expression) becomes CAST(expression AS type) with an SQLite type.
        private static string RewriteConvert(string text)
        {
            var convert = new Regex(@"\bCONVERT\s*\(", Options);
            Match match;
            int from = 0;
            while ((match = convert.Match(text, from)).Success)
            {
                from = match.Index + 1;
                if (InLiteral(text, match.Index))
                    continue;
                int open = match.Index + match.Length;
                int comma = IndexOutside(text, ',', open);
                int close = ScopeEnd(text, open);
                if (comma < 0 || comma > close)
                    continue;
                string type = text.Substring(open, comma - open).Trim();
                int style = IndexOutside(text.Substring(0, close), ',', comma + 1);
                string expression = text.Substring(comma + 1, (style < 0 ? close : style) - comma - 1).Trim();
                // For datetime, uniqueidentifier or binary types, or an unknown type, the CONVERT
                // is dropped and the expression is kept unconverted; a third style argument is
                // always discarded, where SQL CE would use it to format the value.
                string cast = CastType(type) == null ? "(" + expression + ")" : "CAST(" + expression + " AS " + CastType(type) + ")";
                text = text.Substring(0, match.Index) + cast + text.Substring(close + 1);
            }
            return text;
        }

        private static string CastType(string type)
        {
            Type field = FieldType(type);
            if (field == typeof(string)) return "TEXT";
            if (field == typeof(double) || field == typeof(float) || field == typeof(decimal)) return "REAL";
            if (field == typeof(DateTime) || field == typeof(Guid) || field == typeof(byte[]) || field == null) return null;
            return "INTEGER";
        }

        // The index of the ')' that closes the scope containing start (or the text's end).
        private static int ScopeEnd(string text, int start)
        {
            int depth = 0;
            for (int i = start; i < text.Length; i++)
            {
                i = SkipLiteral(text, i);
                if (i >= text.Length) break;
                if (text[i] == '(') depth++;
                else if (text[i] == ')' && depth-- == 0) return i;
            }
            return text.Length;
        }

        private static int IndexOutside(string text, char c, int start)
        {
            int depth = 0;
            for (int i = start; i < text.Length; i++)
            {
                i = SkipLiteral(text, i);
                if (i >= text.Length) break;
                if (text[i] == '(') depth++;
                else if (text[i] == ')') depth--;
                else if (text[i] == c && depth == 0) return i;
            }
            return -1;
        }

        private static bool InLiteral(string text, int index)
        {
            for (int i = 0; i < index; i++)
            {
                int end = SkipLiteral(text, i);
                if (end != i && end >= index) return true;
                i = end;
            }
            return false;
        }

        // From a quote or bracket, the index of its closing character; else i itself.
        private static int SkipLiteral(string text, int i)
        {
            char close = text[i] == '\'' ? '\'' : text[i] == '[' ? ']' : text[i] == '"' ? '"' : '\0';
            if (close == '\0') return i;
            int end = text.IndexOf(close, i + 1);
            return end < 0 ? text.Length : end;
        }

        // The .NET type of a declared SQL CE column type; null when there is none.
        public static Type FieldType(string declared)
        {
            string name = Regex.Replace(declared ?? "", @"\(.*$", "").Trim().ToLowerInvariant();
            switch (name)
            {
                case "int": case "integer": return typeof(int);
                case "bigint": return typeof(long);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bit": return typeof(bool);
                case "float": case "double": return typeof(double);
                case "real": return typeof(float);
                case "numeric": case "decimal": case "money": return typeof(decimal);
                case "datetime": return typeof(DateTime);
                case "uniqueidentifier": return typeof(Guid);
                case "nvarchar": case "nchar": case "ntext": case "varchar": case "char": case "text": case "national character varying": return typeof(string);
                case "image": case "varbinary": case "binary": case "rowversion": return typeof(byte[]);
                default: return null;
            }
        }

        // A parameter value in the form it is stored in.
        public static object ToStorage(object value)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is Guid) return ((Guid)value).ToString("D");
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is char) return value.ToString();
            if (value is Enum) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            // A decimal is stored as a double, so beyond about 15 significant digits it comes back
            // rounded, while SQL CE's numeric type keeps the exact value.
            if (value is decimal) return (double)(decimal)value;
            return value;
        }

        // A stored value as the type the reader is asked for.
        public static object FromStorage(object value, Type type)
        {
            if (value is DBNull)
                throw new SqlNullValueException();
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(Guid))
                return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
            if (type == typeof(DateTime) && value is string)
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.None);
            if (type == typeof(string) && value is DateTime)
                return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (type == typeof(string) && value is Guid)
                return ((Guid)value).ToString("D");
            if (type == typeof(byte[]) && value is string)
                return Encoding.Unicode.GetBytes((string)value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
