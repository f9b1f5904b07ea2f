/*
 * Base class that keeps the CSV special characters in one array per instance. Delimiter and Quote
 * read and write slots 0 and 1. Carriage return and line feed fill the remaining slots and have no
 * properties, so derived readers use SpecialChars directly for line breaks.
 */
namespace LauncherCsvFile
{
    /// <summary>
    /// Represents the CsvFile and CsvFileDescription shared class.
    /// </summary>
    public abstract class CsvFileCommon
    {
        /// <summary>
        /// Represents the byte index of the delimiter character in the SpecialChars collection.
        /// </summary>
        private const int DelimiterIndex = 0;

        /// <summary>
        /// Represents the byte index of the quote character in the SpecialChars collection.
        /// </summary>
        private const int QuoteIndex = 1;

        /// <summary>
        /// Gets or sets the delimiter character. It is always the first element.
        /// </summary>
        public char Delimiter
        {
            get { return SpecialChars[DelimiterIndex]; }
            // Writes into the shared array, so a subclass scanning SpecialChars sees the new
            // delimiter at once. Setting it equal to Quote makes the two slots indistinguishable.
            set { SpecialChars[DelimiterIndex] = value; }
        }

        /// <summary>
        /// Gets or sets the quote character. It is always the second element.
        /// </summary>
        public char Quote
        {
            get { return SpecialChars[QuoteIndex]; }
            set { SpecialChars[QuoteIndex] = value; }
        }

        /// <summary>
        /// Gets an array containing the text special characters in the order they are defined. The first element is always
        /// the delimiter character and the second is always the quote character.
        /// </summary>
        protected char[] SpecialChars = { ',', '"', '\r', '\n' };
    }
}
