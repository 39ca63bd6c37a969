namespace Radiatori
{
    public static class CSVUtils
    {
        public const string fieldDelimiter = ";";
        // separa le righe durante la costruzione: non compare nei dati, Trim() lo toglie, Regex.Split lo accetta
        public const string newLine = "\u2028";
        public const string singleNewLine = "\r\n";

        /// <summary>
        /// Null becomes an empty unquoted field. Embedded quotes are doubled, so a"b becomes
        /// "a""b".
        /// </summary>
        public static string quotedString(string s)
        {
            return s == null ? "" : "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Zero prints as an empty field.
        /// </summary>
        public static string intOrEmpty(int i)
        {
            return i == 0 ? "" : i.ToString();
        }

        public static string boolToStr(bool b)
        {
            return b ? "SI" : "NO";
        }
    }
}
