/*
 * Reads a CSV file with TextFieldParser and flattens every non-blank field, row by row and left to
 * right, into one array of file paths. The file is closed when reading ends.
 */
namespace Azukeru
{
    using System.Collections.Generic;
    using System.Text;
    using Microsoft.VisualBasic.FileIO;

    /// <summary>
    /// 起動引数 /c で渡されるCSVファイルを読み込むクラスです
    /// </summary>
    public class ConvertCSV
    {
        /// <summary>
        /// CSVに書かれたファイルパスを、書かれた順に返します
        /// </summary>
        /// <param name="csvPath">CSVファイルのパスです(UTF-8、BOMがあればそれに従う)</param>
        /// <returns>ファイルパスの配列です。空欄は含みません</returns>
        public string[] GetFilePathFromCSV(string csvPath)
        {
            List<string> filePaths = new List<string>();

            // The true argument lets a byte order mark in the file override UTF-8.
            using (TextFieldParser parser = new TextFieldParser(csvPath, Encoding.UTF8, true))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                parser.TrimWhiteSpace = true;

                while (!parser.EndOfData)
                {
                    // 1行に複数のパスがあれば、その順に加える
                    foreach (string field in parser.ReadFields())
                    {
                        // Fields are already trimmed, so a field of only spaces is dropped too;
                        // for the line a.txt, ,"b,c.txt" the result gains a.txt and b,c.txt.
                        if (field != "")
                        {
                            filePaths.Add(field);
                        }
                    }
                }
            }

            return filePaths.ToArray();
        }
    }
}
