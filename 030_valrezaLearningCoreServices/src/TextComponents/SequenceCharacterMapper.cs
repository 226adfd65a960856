/*
 * Holds one single-character code per text component kind; the component classes read these static
 * fields each time SequenceChar is called.
 */
using System;

namespace valreza.Learning.Core.Services.TextComponents
{
    public static class SequenceCharacterMapper
    {
        public static Char WordComponent = 'W';
        public static Char LetterComponent = 'L';
        public static Char NumberComponent = 'N';
        public static Char DividerComponent = 'D';
        public static Char SpacerComponent = 'S';
        public static Char CrapComponent = 'C';
    }
}
