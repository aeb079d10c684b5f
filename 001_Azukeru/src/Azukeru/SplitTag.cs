/*
 * Splits tag input on commas and trims each piece, rejecting the whole input if any piece is
 * empty.
 */
namespace Azukeru
{
    /// <summary>
    /// タグ入力欄の文字列をタグに分けるクラスです
    /// </summary>
    public class SplitTag
    {
        /// <summary>
        /// 「,」区切りの文字列を前後の空白を除いたタグに分けます
        /// </summary>
        /// <param name="text">タグ入力欄の文字列です</param>
        /// <param name="tags">成功したときに分けたタグが入ります</param>
        /// <returns>StateList.SUCCESS、空のタグがあれば StateList.INVALID_TAG</returns>
        public int GetTags(string text, ref string[] tags)
        {
            string[] splitTags = text.Split(',');

            for (int i = 0; i < splitTags.Length; i++)
            {
                splitTags[i] = splitTags[i].Trim();
                // Input " a , b" gives ["a","b"], while "", "a," and "a,,b" return INVALID_TAG and
                // leave tags unchanged.
                if (splitTags[i] == "")
                {
                    return StateList.INVALID_TAG;
                }
            }

            tags = splitTags;
            return StateList.SUCCESS;
        }
    }
}
