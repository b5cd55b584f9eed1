/*
 * Checks entered text against two rules: whether it holds any word from NGWord.Data as a
 * substring, and whether it is null or whitespace only.
 */
using System.Text.RegularExpressions;
using Jallalio;
using System.Collections.Generic;

namespace Jallalio
{
public class InputWordValidator
{
    public static bool NGWordContains(string sentence)
    {
        List<string> ngWords = NGWord.Data;
        foreach(var ngWord in ngWords)
        {
            if(sentence.Contains(ngWord)) return true;
        }
        return false;
    }

    public static bool NoCharacter(string sentence)
    {
        if(sentence == null)
        {
            return true;
        }
        else if(Regex.Replace(sentence, @"\s", string.Empty).Length == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
}
