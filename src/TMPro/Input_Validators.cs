/*
 * Two TMP_InputValidator subclasses filter typing in TextMeshPro input fields. Each Validate
 * receives the current text, the caret position and the typed character. Returning char 0 rejects
 * the character; otherwise the method appends to text and sets pos itself. The digit validator
 * appends any 0 to 9, and the phone validator appends digits while inserting the bracket, space
 * and dash of a (000) 000-0000 layout, chosen by the current text length.
 */
using System;
using UnityEngine;


namespace TMPro
{
    /// <summary>
    ///  Sample Script that limits input to number 0 - 9.
    /// </summary>
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Any non-digit, including a dash or space, returns 0 and leaves text and pos
            // unchanged.
            if (ch < '0' || ch > '9')
                return (char)0;

            // The digit is appended at the end of text rather than inserted at pos, and then the
            // caret advances by one.
            text += ch;
            pos += 1;

            return ch;
        }
    }



    /// <summary>
    /// Sample Script that limits input to numbers formatted as (888) 888 - 8888.
    /// </summary>
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            if (ch < '0' || ch > '9')
                return (char)0;

            // The text length decides which slot the new digit fills. Only the case where i equals
            // length appends, while earlier cases just rewrite pos, so the final pos comes from
            // the last case reached.
            int length = text.Length;

            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // ()
                    case 0:
                        // For empty text, typing 5 gives "(5" with pos 2.
                        if (i == length)
                            text += '(' + ch.ToString();
                        pos = 2;
                        continue;
                    case 1:
                        if (i == length)
                            text += ch.ToString();
                        pos = 2;
                        continue;
                    case 2:
                        if (i == length)
                            text += ch.ToString();
                        pos = 3;
                        continue;
                    case 3:
                        // Given "(12" of length 3, typing 3 appends "3) ", producing "(123) " of
                        // length 6 with pos 6.
                        if (i == length)
                            text += ch + ") ";
                        pos = 6;
                        continue;
                    // (000)_
                    case 4:
                        // Given "(123" of length 4, typing 4 appends ") 4", producing "(123) 4".
                        if (i == length)
                            text += ") " + ch;
                        pos = 7;
                        continue;
                    case 5:
                        // Given "(123)" of length 5, typing 4 adds the space and digit, producing
                        // "(123) 4".
                        if (i == length)
                            text += " " + ch;
                        pos = 7;
                        continue;
                    case 6:
                        if (i == length)
                            text += ch.ToString();
                        pos = 7;
                        continue;
                    case 7:
                        // Given "(123) 4" of length 7, typing 5 gives "(123) 45" with pos 8.
                        if (i == length)
                            text += ch.ToString();
                        pos = 8;
                        continue;
                    // (000) 000
                    case 8:
                        // Given "(123) 45" of length 8, typing 6 appends "6-", producing "(123)
                        // 456-" with length and pos 10.
                        if (i == length)
                            text += ch + "-";
                        pos = 10;
                        continue;
                    // (000) 000-_
                    case 9:
                        // Given "(123) 456" of length 9, typing 7 inserts the dash first, giving
                        // "(123) 456-7".
                        if (i == length)
                            text += "-" + ch;
                        pos = 11;
                        continue;
                    // (000) 000-0
                    case 10:
                        if (i == length)
                            text += ch.ToString();
                        pos = 11;
                        continue;
                    case 11:
                        if (i == length)
                            text += ch.ToString();
                        pos = 12;
                        continue;
                    case 12:
                        if (i == length)
                            text += ch.ToString();
                        pos = 13;
                        continue;
                    case 13:
                        // At length 13, the final digit completes "(123) 456-7890", with length 14
                        // and pos 14. At 14 or more characters no case appends, yet ch is still
                        // returned.
                        if (i == length)
                            text += ch.ToString();
                        pos = 14;
                        continue;
                }
            }

            return ch;
        }
    }
}
