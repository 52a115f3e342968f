// Part of the stand-in for the Unity engine's InputField and TextMesh Pro's TMP_InputField: the engine's
// per-character validation for the content types (integer, decimal, alphanumeric, name, e-mail), shared by both.
namespace UnityEngine.UI
{
    internal enum CharValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

    internal static class InputValidation
    {
        private const string kEmailSpecialCharacters = "!#$%&'*+-/=?^_`{|}~";

        // The character to insert at pos in text, or '\0' when the validation refuses it.
        public static char Validate(CharValidation validation, string text, int pos, char ch)
        {
            if (validation == CharValidation.None) return ch;
            if (validation == CharValidation.Integer || validation == CharValidation.Decimal)
            {
                bool cursorBeforeDash = pos == 0 && text.Length > 0 && text[0] == '-';
                if (!cursorBeforeDash)
                {
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0) return ch;
                    string separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    if ((ch == '.' || separator.IndexOf(ch) >= 0) && validation == CharValidation.Decimal
                        && !text.Contains(".") && !text.Contains(separator))
                        return ch;
                }
            }
            else if (validation == CharValidation.Alphanumeric)
            {
                if (ch >= 'A' && ch <= 'Z') return ch;
                if (ch >= 'a' && ch <= 'z') return ch;
                if (ch >= '0' && ch <= '9') return ch;
            }
            else if (validation == CharValidation.Name)
            {
                char lastChar = pos > 0 ? text[pos - 1] : ' ';
                if (char.IsLetter(ch))
                {
                    if (char.IsLower(ch) && lastChar == ' ') return char.ToUpper(ch);
                    if (char.IsUpper(ch) && lastChar != ' ' && lastChar != '\'') return char.ToLower(ch);
                    return ch;
                }
                if (ch == '\'')
                {
                    if (lastChar != ' ' && lastChar != '\'' && !text.Contains("'")) return ch;
                }
                else if (ch == ' ')
                {
                    if (lastChar != ' ' && lastChar != '\'') return ch;
                }
            }
            else if (validation == CharValidation.EmailAddress)
            {
                if (ch >= 'A' && ch <= 'Z') return ch;
                if (ch >= 'a' && ch <= 'z') return ch;
                if (ch >= '0' && ch <= '9') return ch;
                if (ch == '@' && text.IndexOf('@') == -1) return ch;
                if (kEmailSpecialCharacters.IndexOf(ch) != -1) return ch;
                if (ch == '.')
                {
                    char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
                    char nextChar = text.Length > 0 ? text[Mathf.Clamp(pos + 1, 0, text.Length - 1)] : '\n';
                    if (lastChar != '.' && nextChar != '.') return ch;
                }
            }
            return (char)0;
        }

        // One typed character: replaces the selection (anchor to focus) and leaves the caret after it; false when
        // the validation or the character limit refuses it.
        public static bool Insert(CharValidation validation, int characterLimit, ref string text, ref int anchor, ref int focus, char ch)
        {
            int start = Mathf.Clamp(Mathf.Min(anchor, focus), 0, text.Length);
            int end = Mathf.Clamp(Mathf.Max(anchor, focus), 0, text.Length);
            string rest = text.Substring(0, start) + text.Substring(end);
            // When the limit refuses the character, the selection stays; the engine deletes the
            // selection first and then drops the character.
            if (characterLimit > 0 && rest.Length >= characterLimit) return false;
            // Validates against the text with the selection already removed, at its start; the
            // engine validates against the text as it stands, at the caret, before deleting.
            char c = Validate(validation, rest, start, ch);
            if (c == 0) return false;
            text = rest.Insert(start, c.ToString());
            anchor = focus = start + 1;
            return true;
        }

        // Text set by code: each character validated in turn, then the character limit applied.
        public static string Apply(CharValidation validation, int characterLimit, string value)
        {
            value = (value ?? "").Replace("\0", string.Empty);
            if (validation != CharValidation.None)
            {
                var result = new System.Text.StringBuilder();
                foreach (char ch in value)
                {
                    char c = Validate(validation, result.ToString(), result.Length, ch);
                    if (c != 0) result.Append(c);
                }
                value = result.ToString();
            }
            return characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
        }
    }
}
