/*
 * Joins any number of strings into one, with a backslash between each neighbouring pair.
 */
namespace Gecko
{
    public class MyFun {
        public static string Combine(params string[] strs) {
            string combined = "";
            for (int i=0;i<strs.Length;i++)
            {
                combined=combined+"\\" + strs[i];
            }
            if (combined.Length >= 1)
            {
                // Drops the leading backslash, so ("a","b") gives a\b; with no strings, the result
                // stays empty.
                combined=combined.Substring(1);
            }
            return combined;
        }
    }
}
