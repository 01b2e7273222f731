/*
 * Immutable value that holds three color tag strings, one each for the title, comment and icon
 * text of a search entry.
 */
namespace Evrerel.Interface
{
    public struct SearchColorTags
    {
        public readonly string TitleColorTag;
        public readonly string CommentColorTag;
        public readonly string IconColorTag;

        public SearchColorTags(string titleColorTag, string commentColorTag, string iconColorTag)
        {
            TitleColorTag = titleColorTag;
            CommentColorTag = commentColorTag;
            IconColorTag = iconColorTag;
        }

        /// <summary>
        /// Each read builds a new value whose three tags are null, the same as
        /// default(SearchColorTags).
        /// </summary>
        public static SearchColorTags Empty { get { return new SearchColorTags(null, null, null); } }
    }
}
