namespace Gecko
{
    public class MyFun {
        public static string Combine(params string[] strs) {
            string base1 = "";
            for (int i=0;i<strs.Length;i++)
            {
                base1=base1+"\\" + strs[i];
            }
            // With no pieces the result stays empty and is returned as is.
            if (base1.Length >= 1)
            {
                // Every piece gets a leading backslash, so drop the first one; ("a","b") gives
                // "a\b".
                base1=base1.Substring(1);
            }
            return base1;
        }
    }
}
