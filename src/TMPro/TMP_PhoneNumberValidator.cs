using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Builds "(ddd) ddd-dddd" as digits are typed and inserts the separators itself. Ten digits
    /// fill the 14 characters.
    /// </summary>
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            // Non-digits return (char)0 and leave text and pos unchanged.
            if (ch < '0' || ch > '9') // If the character is not a number character
                return (char)0;

            // Format field
            for (int i = 0, length = text.Length; i < length + 1; i++)
            {
                // Only the case equal to text.Length appends, so each call adds exactly one digit
                // at the end, whatever pos was on entry.
                switch (i)
                {
                    case 0:
                        if (i == length) // We are at the start of the field value
                            text = "(" + ch;
                        // Every case up to text.Length overwrites pos, so the last case run sets
                        // the caret to the new length.
                        pos = 2;
                        break;
                    case 1:
                        if (i == length) // We are at the start of the field value
                            text += ch;
                        pos = 2;
                        break;
                    case 2:
                        if (i == length) // We are at the start of the field value
                            text += ch;
                        pos = 3;
                        break;
                    case 3:
                        // Example: "(55" plus 5 gives "(555) " with pos 6.
                        if (i == length) // We are at the start of the field value
                            text += ch + ") ";
                        pos = 6;
                        break;
                    case 4:
                        // Cases 1, 4, 5 and 9 are reached only when the text ends partway through
                        // a separator. For example, "(555" plus 1 gives "(555) 1".
                        if (i == length) // We are at the start of the field value
                            text += ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length) // We are at the start of the field value
                            text += " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length) // We are at the start of the field value
                            text += ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == length) // We are at the start of the field value
                            text += ch;
                        pos = 8;
                        break;
                    case 8:
                        // Example: "(555) 12" plus 3 gives "(555) 123-" with pos 10.
                        if (i == length) // We are at the start of the field value
                            text += ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == length) // We are at the start of the field value
                            text += "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (i == length) // We are at the start of the field value
                            text += ch;
                        pos = 11;
                        break;
                    case 11:
                        if (i == length) // We are at the start of the field value
                            text += ch;
                        pos = 12;
                        break;
                    case 12:
                        if (i == length) // We are at the start of the field value
                            text += ch;
                        pos = 13;
                        break;
                    case 13:
                        if (i == length) // We are at the start of the field value
                            text += ch;
                        pos = 14;
                        break;
                    // At 14 characters or more nothing is appended and pos stays 14, yet ch is
                    // still returned.
                    default:
                        break;
                }
            }
            return ch;
        }
    }
}
