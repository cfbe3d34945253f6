using BosMon.Exceptions;

using System;
using System.Text;

namespace BosMon.Data.Variables
{
    /// <summary>
    /// A base class for variable collections. This class contains string replacement logic.
    /// </summary>
    public class VariablesCollection : IVariablesCollection
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VariablesCollection()
        {
        }

        /// <summary>
        /// Implementation of the IVariablesCollection interface
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string Get(string prefix, string key)
        {
            return this.Get(prefix, key, "");
        }

        /// <summary>
        /// Implementation of the IVariablesCollection interface
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string Get(string prefix, string key, string defaultValue)
        {
            string ret;

            // Get returns defaultValue only when the lookup fails; a found empty string is
            // returned as is.
            if (false == this.TryGetValue(prefix, key, out ret))
                return defaultValue;

            return ret;
        }


        /// <summary>
        /// Virtual method - called by ReplaceVariables: A method to get the actual value
        /// </summary>
        /// <param name="prefix">Optional collection prefix</param>
        /// <param name="key">value key</param>
        /// <param name="value">[OUT] Returned value</param>
        /// <returns>True if value was found</returns>
        public virtual bool TryGetValue(string prefix, string key, out string value)
        {
            // to be overriden
            value = "";
            // The base class knows no variables, so ReplaceVariables leaves the text unchanged.
            return false;
        }

        /// <summary>
        /// Replaces variables "%prefix.key%" with values got by TryGetValue.
        /// </summary>
        /// <param name="inString">Text - Input string</param>
        /// <returns>Text - Replaced string</returns>
        public string ReplaceVariables(string inString)
        {
            StringBuilder sb = new StringBuilder(inString);

            ReplaceVariables(sb);

            return sb.ToString();
        }


        /// <summary>
        /// Replaces a substring in supplied 'sb'. The span is defind by start and length.
        /// </summary>
        /// <param name="sb">Text - string to be replaced</param>
        /// <param name="with">Text - substring to be replaced with</param>
        /// <param name="start">Start index</param>
        /// <param name="length">Substring length</param>
        protected void Replace(StringBuilder sb, string with, int start, int length)
        {
            // Removes before inserting so start stays valid; start + length must lie within sb.
            sb.Remove(start, length);
            sb.Insert(start, with);
        }

        /// <summary>
        /// Returns the index of the next character inside of StringBuilder
        /// </summary>
        /// <param name="sb">Text containing the character</param>
        /// <param name="c">Character - Character to find</param>
        /// <param name="start">Start index for search</param>
        /// <returns>Index of character</returns>
        protected int IndexOf(StringBuilder sb, char c, int start)
        {
            for (int i = start; i < sb.Length; i++)
            {
                if (sb[i] == c)
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Returns the index of the next character inside of StringBuilder
        /// </summary>
        /// <param name="sb">Text containing the character</param>
        /// <param name="c">Character - Character to find</param>
        /// <param name="start">Start index for search</param>
        /// <param name="onlyAlphanumericOrDot">onlyAlphanumericOrDot - Tells if the skipped text is only alphanumeric or a dot</param>
        /// <returns>Index of character</returns>
        protected int IndexOf(StringBuilder sb, char c, int start, ref bool onlyAlphanumericOrDot)
        {
            for (int i = start; i < sb.Length; i++)
            {
                char currentChar = sb[i];
                if (currentChar == c)
                {
                    return i;
                }
                else if (onlyAlphanumericOrDot && !char.IsLetterOrDigit(currentChar) && (currentChar != '.'))
                {
                    onlyAlphanumericOrDot = false;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the next of the given characters inside of StringBuilder
        /// </summary>
        /// <param name="sb">Text containing the characters</param>
        /// <param name="cc">char[] - Chars to find</param>
        /// <param name="start">Start index for search</param>
        /// <returns>Index of character</returns>
        protected int IndexOf(StringBuilder sb, char[] cc, int start)
        {
            for (int i = start; i < sb.Length; i++)
            {
                foreach (char c in cc)
                {
                    if (sb[i] == c)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the next of the given characters inside of StringBuilder
        /// </summary>
        /// <param name="sb">Text containing the characters</param>
        /// <param name="cc">char[] - Chars to find</param>
        /// <param name="start">Start index for search</param>
        /// <param name="onlyAlphanumericOrDot">onlyAlphanumericOrDot - Tells if the skipped text is only alphanumeric or a dot</param>
        /// <returns>Index of character</returns>
        protected int IndexOf(StringBuilder sb, char[] cc, int start, ref bool onlyAlphanumericOrDot)
        {
            for (int i = start; i < sb.Length; i++)
            {
                char currentChar = sb[i];

                foreach (char c in cc)
                {
                    if (currentChar == c)
                    {
                        return i;
                    }
                }

                if (onlyAlphanumericOrDot && !char.IsLetterOrDigit(currentChar) && (currentChar != '.'))
                {
                    onlyAlphanumericOrDot = false;
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the next %xxxx% or %yyyy.xxxx% variable in StringBuilder 'sb'
        /// </summary>
        /// <param name="sb">Text - Variable container</param>
        /// <param name="start">Skip chars until "start" index</param>
        /// <param name="length">[OUT] Length of variable name</param>
        /// <param name="prefix">[OUT] Prefix string (yyyy of %yyyy.xxxx%)</param>
        /// <param name="variable">[OUT] Variable part (xxx of %yyyy.xxxx%)</param>
        /// <returns>True if variable was found, otherwise false</returns>
        public bool FindVariable(StringBuilder sb, ref int start, ref int length, ref string prefix, ref string variable)
        {
            // Finds the next candidate % from start, then checks that what follows it looks like a
            // name.
            int i = IndexOf(sb, '%', start);

            while (i >= 0)
            {
                int j, k;
                bool onlyAlphanumericOrDot = true;

                // A dot ends the prefix part; the flag checks that the text between is a plain
                // name.
                j = IndexOf(sb, new char[] { '%', '.' }, i + 1, ref onlyAlphanumericOrDot);

                if (j < 0)
                {
                    // End % not found, exit
                    return false;
                }
                else if (!onlyAlphanumericOrDot)
                {
                    // Names with other characters are skipped: the scan restarts at the closing %
                    // (which may open the next token), or after a dot at the next %, so "50% of
                    // 20%" finds no variable.
                    i = (sb[j] == '%') ? j : IndexOf(sb, '%', j + 1);
                }
                else
                {
                    if (sb[j] == '%')
                    {
                        // no prefix:
                        length = j - i - 1;
                        String sctr = sb.ToString();
                        prefix = "";
                        variable = sctr.Substring(i + 1, length);
                        length += 2;
                        start = i;
                        return true;
                    }
                    else
                    {
                        // Reset so only the characters after the dot are checked for the key.
                        onlyAlphanumericOrDot = true;

                        // Now find end of token:
                        k = IndexOf(sb, '%', j + 1, ref onlyAlphanumericOrDot);

                        if (k < 0)
                        {
                            // End % not found, exit
                            return false;
                        }
                        else if (!onlyAlphanumericOrDot)
                        {
                            // A bad key restarts the search at the closing %, which can begin the
                            // next token.
                            i = k;
                        }
                        else
                        {
                            String sctr = sb.ToString();
                            int l = j - i - 1;
                            prefix = sctr.Substring(i + 1, l);
                            int m = k - j - 1;
                            variable = sctr.Substring(j + 1, m);
                            // Prefix, dot, key and both % signs: "%a.bc%" gives 1 + 2 + 3 = 6.
                            length = l + m + 3;
                            start = i;
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Method called by ReplaceVariables to actually replace the variables in the given text.
        /// </summary>
        /// <param name="sb">Text - StringBuilder instance containing text to replace variables in.</param>
        public virtual void ReplaceVariables(StringBuilder sb)
        {
            int i = 0, len = 0;
            string variable = "", prefix = "";

            // FindVariable moves i to the token start, so i always names where the last token
            // began.
            while (FindVariable(sb, ref i, ref len, ref prefix, ref variable))
            {
                string s;
                if (TryGetValue(prefix, variable, out s))
                {
                    // The index jumps past the inserted text, so values containing % are never
                    // expanded again.
                    Replace(sb, s, i, len);
                    i += s.Length;
                }
                else
                {
                    // Steps to the closing % of the unknown token, so that % can open the next
                    // one, as in "%x%zeit%".
                    i += len - 1;
                }
            }
        }

    }
}
