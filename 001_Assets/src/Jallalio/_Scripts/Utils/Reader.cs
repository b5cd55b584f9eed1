/*
 * Parses UTF-8 CSV text from bytes, a file path or a stream, one record per line, into either a
 * list of first columns or a key-to-value dictionary.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;


public static class Reader
{
    public static List<string> CreateList(byte[] bytes)
    {
        var stream = new MemoryStream(bytes);


        return CreateList(stream);

    }

    public static List<string> CreateList(Stream stream)
    {

        var list = new List<string>();

        using( var reader = new StreamReader(stream, Encoding.UTF8) ){

            string line = string.Empty;
            // Splits only on commas followed by an even number of quotes, so commas inside quoted
            // fields stay: greet,"Hi, you" splits into greet and "Hi, you".
            var regex = new Regex(@",(?=(?:[^""]*""[^""]*"")*[^""]*$)");

            while (!reader.EndOfStream)
            {
                line = reader.ReadLine();
                // Quotes are then removed, and a literal backslash-n becomes a newline.
                var values  = regex.Split(line);
                //CSV -> key, value の順番
                list.Add(values[0].Replace("\"", string.Empty).Replace(@"\n", "\n"));
            }
        }
        return list;
    }



    public static Dictionary<string, string> CreateDictionary(byte[] bytes)
    {
        var stream = new MemoryStream(bytes);

        return CreateDictionary(stream);
    }

    public static Dictionary<string, string> CreateDictionary(string filePath)
    {
        var stream = File.OpenRead(filePath);
        return CreateDictionary(stream);
    }


    public static Dictionary<string, string> CreateDictionary(Stream stream)
    {

        var dic = new Dictionary<string, string>();

        using( var reader = new StreamReader(stream, Encoding.UTF8) ){

            string line = string.Empty;
            var regex = new Regex(@",(?=(?:[^""]*""[^""]*"")*[^""]*$)");

            while (!reader.EndOfStream)
            {
                line = reader.ReadLine();
                // The key keeps its quotes. A duplicate key makes Add throw, and a line without a
                // comma has no second column, so it throws too.
                var values  = regex.Split(line);
                //CSV -> key, value の順番
                dic.Add(values[0], values[1].Replace("\"", string.Empty).Replace(@"\n", "\n"));
            }
        }
        return dic;
    }
}
