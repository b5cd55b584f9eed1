/*
 * Builds a text from BaseString by going through ReplaceTags and swapping every occurrence of each
 * tag for what the subclass's Replace returns for it.
 */
using System;

namespace Jallalio
{
    /// <summary>
    /// 説明文生成
    /// </summary>
    public abstract class DescriptionGenerator
    {
        /// <summary>
        /// 変換タグリスト
        /// </summary>
        protected abstract string[] ReplaceTags
        {
            get;
        }

        /// <summary>
        /// 基本文字列
        /// </summary>
        protected abstract string BaseString
        {
            get;
        }

        /// <summary>
        /// タグを引数に適切な文字列に変換
        /// </summary>
        protected abstract string Replace(string tag);

        public string Generate()
        {
            var ret = BaseString;
            
            foreach (var tag in ReplaceTags)
            {
                // Tags are applied in array order to the text built so far, so text inserted by
                // one Replace can be matched by a later tag, and Replace runs only for tags that
                // are present.
                if (ret.Contains(tag))
                {
                    ret = ret.Replace(tag, Replace(tag));
                }
            }
            
            return ret;
        }
    }
    
}
