/*
 * Chapter lookup result: a status flag plus the chapter's numeric id and its name.
 */
namespace TorteRex.CalneVo.Objects.Methods.Chapter.FindChapterFromApiKey
{
    public class FindChapterFromApiKeyResponse
    {
        public bool status { get; set; }
        public int chapterId { get; set; }
        public string chapterName { get; set; }
    }
}
