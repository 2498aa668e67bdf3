/*
 * Plain struct for a Giphy upload: local path or source URL, tags, source post and hidden flag.
 */
namespace EasyMobile
{
    public struct GiphyUploadParams
    {
        public string localImagePath;
        public string sourceImageUrl;
        public string tags;
        public string sourcePostUrl;
        public bool isHidden;
    }
}
