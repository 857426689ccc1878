/*
 * Evaluates a ComparativeKey between two numbers; the int overload widens both to float and reuses
 * the float switch.
 */
namespace BKComparison
{
    public static class ComparisonTool
    {
        /// <summary>
        /// Compares a with b: CheckFloatComparativeKey(LT, 2, 3) is 2 &lt; 3.
        /// </summary>
        public static bool CheckFloatComparativeKey(ComparativeKey key, float a, float b)
        {
            switch (key)
            {
                // EQ and NE use exact float equality with no tolerance; a NaN operand makes every
                // key but NE false.
                case ComparativeKey.EQ: return a == b;
                case ComparativeKey.NE: return a != b;
                case ComparativeKey.LT: return a < b;
                case ComparativeKey.LE: return a <= b;
                case ComparativeKey.GT: return a > b;
                case ComparativeKey.GE: return a >= b;
            }
            // An undefined key value, such as a cast integer, yields false.
            return false;
        }

        public static bool CheckIntComparativeKey(ComparativeKey key, int a, int b)
        {
            return CheckFloatComparativeKey(key, a, b);
        }
    }
}
